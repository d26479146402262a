/*
 * Flashing reminder. ShowTip puts text in a label, shows its panel and restarts a
 * System.Timers.Timer that fires every 250 ms. Each tick alternates the panel background between
 * two colors until 8000 ms have passed since the last ShowTip; the timer then stops and the first
 * color is restored. Ticks run on thread-pool threads, so each control change is marshaled through
 * label.Invoke after checking that the panel's form exists and is not disposed, and failures are
 * logged. syncLock keeps a restart from ShowTip and the stop in the tick from interleaving.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace HouseClient.UI 
{
    /// <summary>
    /// 闪烁提醒，如有配置，就让一个lable闪烁，并弹出一个气泡来提醒用户
    /// </summary>
    public class FlashTip
    {
        /// <summary>
        /// 闪烁间隔
        /// </summary>
        private int timerInterval = 250;
        /// <summary>
        /// 闪烁持续时间
        /// </summary>
        private long showDurationTime = 8000; // 8 * 1000;

        private Label label;
       
        private Panel backPanel;
        private System.DateTime startTime;

        /// <summary>
        /// Created stopped; only ShowTip starts it.
        /// </summary>
        private System.Timers.Timer timer;
        /// <summary>
        /// 闪烁提醒
        /// </summary>
        /// <param name="p_Label">需要闪烁的Label</param>
        /// <param name="p_BackPanel">Label所在的Panel</param>
        public FlashTip(Label p_Label,Panel p_BackPanel)
        {
            label = p_Label;
            backPanel = p_BackPanel;
            timer = new System.Timers.Timer(timerInterval);
            timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
        }

        /// <summary>
        /// 为true表示下次应该用颜色1，反之
        /// </summary>
        private bool colorMark = false;
        /// <summary>
        /// colorMark starts false, so the first tick paints backColor2 and the next backColor1;
        /// 8000 / 250 gives about 32 ticks per tip.
        /// </summary>
        private Color backColor1 = SystemColors.Info;
        private Color backColor2 = HouseHelper.GetColor(0xFFEB67);

        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            double i = (DateTime.Now - startTime).TotalMilliseconds;
            if (i < showDurationTime)
            {
                Flash();
            }
            else
            { 
                //到时间就关闭定时器，不让再触发
                bool isFlashTimeOver = false;
                lock (syncLock)
                {
                    // Checked again under the lock because ShowTip may have reset startTime since
                    // the first check; without this, a tip that was just restarted would be
                    // stopped at once.
                    i = (DateTime.Now - startTime).TotalMilliseconds;
                    isFlashTimeOver = i >= showDurationTime;
                    if (isFlashTimeOver) timer.Stop();
                }
                if (isFlashTimeOver)
                    this.ChangeBackColor(backColor1);
           }
        }

        private object syncLock = new object();//使用锁机制，防止同时多个线程

        /// <summary>
        /// 显示并提醒
        /// </summary>
        /// <param name="text"></param>
        public void ShowTip(string text)
        {
            //在界面线程上显示提示
            try
            {
                Form frm =backPanel.FindForm();
                if (frm != null && !frm.IsDisposed)
                {
                    // Invoke blocks the calling thread until the UI thread has run the delegate.
                    label.Invoke(new MethodInvoker(delegate
                    {
                        label.Text = text;
                         backPanel.Visible = true;
                    }));
                }
            }
            catch (Exception err)
            {
                LogManager.Error(this.ToString() + " ShowTip invoke 失败", err);
            }
            // Stopping, resetting startTime and starting again opens a fresh 8-second window, so a
            // second ShowTip during flashing extends it.
            lock (syncLock)//加线程锁，防止定时器中的进度被清
            {
                timer.Stop();//是先把定时器停了
                startTime = DateTime.Now;
                timer.Start();//再重开定时器
            }
        }

        /// <summary>
        /// 开始闪烁
        /// </summary>
        private void Flash()
        {
            this.ChangeBackColor(colorMark ? backColor1 : backColor2);
            colorMark = !colorMark;
        }

        /// <summary>
        /// 更改背景颜色
        /// </summary>
        /// <param name="c"></param>
        private void ChangeBackColor(Color c)
        {
            try
            {
                Form frm = backPanel.FindForm();
                if (frm != null && !frm.IsDisposed)
                {
                    label.Invoke(new MethodInvoker(delegate
                    {
                        backPanel.BackColor = c;
                    }));
                }
            }
            catch (Exception err)
            {
                LogManager.Error(this.ToString() + " ShowTip invoke 失败", err);
            }
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        public void Hide()
        {
            try
            {
                // Stops the timer first; the panel is hidden only if its form still exists.
                timer.Stop();
                Form frm = backPanel.FindForm();
                if (frm != null && !frm.IsDisposed)
                {
                    label.Invoke(new MethodInvoker(delegate
                    {
                        backPanel.Visible = false;
                    }));
                }
            }
            catch (Exception err)
            {
                LogManager.Error(this.ToString() + " ShowTip invoke 失败", err);
            }
        }
    }
}
