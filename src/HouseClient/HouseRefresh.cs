using System;
using System.Collections.Generic;
using System.Windows.Forms;
using HouseCommon;

namespace HouseClient
{
    /// <summary>
    /// 刷新接口
    /// </summary>
    public abstract class HouseRefresh
    {
        /// <summary>
        /// 更新列表回调
        /// </summary>
        public Action<int, List<HouseData>> UpdateHandler = null;
        /// <summary>
        /// 更新状态回报
        /// </summary>
        public System.Action<string> UpdateStautsHandler = null;
        /// <summary>
        /// 发布基类
        /// </summary>
        public HousePostBase PostBase = null;
        /// <summary>
        /// Starts true and no member here sets it back. Once stopped, a helper stays stopped;
        /// every GetList implementation checks it before each page.
        /// </summary>
        protected bool _isRunning = true;

        /// <summary>
        /// 获取列表
        /// </summary>
        public abstract void GetList();
        /// <summary>
        /// 一个选项卡最大页数
        /// </summary>
        public abstract int MaxPage { get;}
        /// <summary>
        /// 是否存在下一页
        /// </summary>
        public abstract bool IsHaveNextPage { get;}
        /// <summary>
        /// 选项卡
        /// </summary>
        public abstract string[] Tabs { get; }
        /// <summary>
        /// 停止当前任务
        /// </summary>
        public void Stop()
        {
            // Cooperative: only clears the flag and does not interrupt a request already in
            // progress.
            _isRunning = false;
        }
    }
}
