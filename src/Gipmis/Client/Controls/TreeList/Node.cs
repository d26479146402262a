namespace Gipmis.Client.Controls.TreeList
{
    /// <summary>
    /// 导航树的节点：显示文字、图标序号和附带对象。
    /// </summary>
    public class Node
    {
        public Node() { }

        public Node(string text)
        {
            Text = text;
        }

        /// <summary>
        /// 显示文字
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 图标在所属图像列表中的序号
        /// </summary>
        public int ImageId { get; set; }

        /// <summary>
        /// 附带对象
        /// </summary>
        public object Tag { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
