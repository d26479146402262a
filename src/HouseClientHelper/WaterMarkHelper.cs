namespace HouseClientHelper
{
    public enum TextType
    {
        Custom,
        Mobile,
        Company
    }
    public enum WaterItemType
    {
        Text,
        Image,
        Background
    }
    
    /// <summary>
    /// 渲染显示的水印对齐方式
    /// </summary>
    public enum TextAlign
    {
        /// <summary>
        /// 横向
        /// </summary>
        Horizontal,

        /// <summary>
        /// 垂直
        /// </summary>
        Vertical
    }
}
