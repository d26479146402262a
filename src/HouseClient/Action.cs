namespace HouseClient
{
    /// <summary>
    /// 两个参数的回调（文件中写作 HouseClient.Action&lt;T1,T2&gt;）。
    /// </summary>
    public delegate void Action<T1, T2>(T1 arg1, T2 arg2);
}
