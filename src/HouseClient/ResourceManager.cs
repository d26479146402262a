namespace HouseClient
{
    /// <summary>
    /// HouseClient 各命名空间里不加限定地写的 ResourceManager，即 HouseClientHelper.ResourceManager。
    /// </summary>
    public class ResourceManager : HouseClientHelper.ResourceManager
    {
    }
}
