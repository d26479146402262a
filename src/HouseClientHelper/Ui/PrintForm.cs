using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using HouseClient;

namespace HouseClientHelper.Ui
{
    /// <summary>
    /// 打印一条房源：预览房源的基本信息和描述，点“打印”选打印机打印。
    /// </summary>
    public class PrintForm : Form
    {
        private readonly PrintDocument _document = new PrintDocument();
        private readonly PrintPreviewControl _preview;
        private string _text = string.Empty;
        private int _printed;

        public PrintForm()
        {
            Text = "打印房源";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(600, 700);
            _preview = new PrintPreviewControl { Dock = DockStyle.Fill, Document = _document, Zoom = 0.8 };
            Panel bottom = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            Button btnPrint = new Button { Text = "打印", Location = new Point(420, 8), Width = 75 };
            btnPrint.Click += btnPrint_Click;
            Button btnClose = new Button { Text = "关闭", Location = new Point(505, 8), Width = 75, DialogResult = DialogResult.Cancel };
            bottom.Controls.Add(btnPrint);
            bottom.Controls.Add(btnClose);
            Controls.Add(_preview);
            Controls.Add(bottom);
            CancelButton = btnClose;
            _document.BeginPrint += (s, e) => _printed = 0;
            _document.PrintPage += Document_PrintPage;
        }

        /// <summary>
        /// 要打印的房源
        /// </summary>
        public void BindData(HouseData data)
        {
            _text = GetText(data);
            _document.DocumentName = data.Title ?? "房源";
            _preview.InvalidatePreview();
        }

        /// <summary>
        /// 房源的打印内容
        /// </summary>
        public static string GetText(HouseData data)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(data.Title);
            sb.AppendLine();
            sb.AppendLine("小区：" + data.AreaName);
            sb.AppendLine("地址：" + data.Address);
            sb.AppendLine("户型：" + data.HouseType);
            sb.AppendLine("面积：" + data.BuildArea + " 平方米");
            sb.AppendLine((data.DataType == HouseDataType.Sell ? "价格：" + data.Price + " 万元" : "租金：" + data.Price + " 元/月"));
            sb.AppendLine("楼层：" + data.HouseFloor);
            sb.AppendLine("朝向：" + data.HouseOri);
            sb.AppendLine("装修：" + data.FitmentType);
            sb.AppendLine("房龄：" + data.HouseAge);
            sb.AppendLine("状态：" + data.Status);
            sb.AppendLine();
            string content = Regex.Replace(data.Content ?? string.Empty, "<br\\s*/?>|</p>", "\r\n", RegexOptions.IgnoreCase);
            sb.AppendLine(System.Web.HttpUtility.HtmlDecode(Regex.Replace(content, "<[^>]+>", string.Empty)).Trim());
            return sb.ToString();
        }

        private void Document_PrintPage(object sender, PrintPageEventArgs e)
        {
            using (Font font = new Font("宋体", 11))
            {
                int chars, lines;
                string rest = _text.Substring(_printed);
                e.Graphics.MeasureString(rest, font, e.MarginBounds.Size, StringFormat.GenericTypographic, out chars, out lines);
                e.Graphics.DrawString(rest, font, Brushes.Black, e.MarginBounds, StringFormat.GenericTypographic);
                _printed += chars;
                e.HasMorePages = chars > 0 && _printed < _text.Length;
                if (!e.HasMorePages)
                {
                    _printed = 0;
                }
            }
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            using (PrintDialog dialog = new PrintDialog { Document = _document, UseEXDialog = true })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        _document.Print();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, "打印失败：" + ex.Message, "打印", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
    }
}
