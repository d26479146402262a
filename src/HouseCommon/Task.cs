namespace HouseCommon
{
    /// <summary>
    /// 任务过程：用参数执行处理方法，完成后通知
    /// </summary>
    public class Task
    {
        /// <summary>
        /// 处理方法
        /// </summary>
        public TaskHandler Handler;

        /// <summary>
        /// 参数
        /// </summary>
        public object[] Args;

        /// <summary>
        /// 处理方法的返回值
        /// </summary>
        public object Result;

        /// <summary>
        /// 完成时调用
        /// </summary>
        public TaskFinishHandler Finish;

        /// <summary>
        /// 执行任务
        /// </summary>
        public void Run()
        {
            Result = Handler(Args);
            if (Finish != null)
            {
                Finish(this);
            }
        }
    }
}
