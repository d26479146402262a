using System.Collections.Generic;
using System.Windows.Forms;

namespace HouseClient
{
    /// <summary>
    /// 记录打开的非模态子窗体，主窗体关闭时据此逐个关闭。窗体关闭后自动移出。
    /// </summary>
    public class OpenWindowManager
    {
        private static readonly OpenWindowManager _instance = new OpenWindowManager();
        private readonly List<Form> _forms = new List<Form>();

        public static OpenWindowManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 登记一个窗体（重复登记只记一次）
        /// </summary>
        public void AddForm(Form form)
        {
            lock (_forms)
            {
                if (form == null || _forms.Contains(form)) return;
                _forms.Add(form);
            }
            form.FormClosed += (s, e) => { lock (_forms) _forms.Remove(form); };
        }

        /// <summary>
        /// 当前登记的窗体（副本，遍历时可关闭其中的窗体）
        /// </summary>
        public List<Form> OpenFormList
        {
            get { lock (_forms) return new List<Form>(_forms); }
        }
    }
}
