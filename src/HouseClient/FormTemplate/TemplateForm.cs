/*
 * Shows a pop-up list of text templates for a house listing inside an embedded browser and hands
 * back the one the user clicks through SelectHandler. The constructor loads about:blank and waits
 * for DocumentCompleted, which triggers ReLoadData. ReLoadData asks FormTemplateHelper for
 * template keys, and CreateItem renders each key as a table cell filled in from HouseData. Hover
 * handlers restyle the cells, and the click handler reports the cell's HTML with the TemplateType
 * and then closes the form. The previous, next and get-more buttons all rerun ReLoadData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace HouseClient.FormTemplate
{
    public class TemplateForm : BaseForm
    {
        /// <summary>
        /// Chooses between title and content templates in ReLoadData, and is passed back to
        /// SelectHandler on a click.
        /// </summary>
        public TemplateType TemplateType;
        private WebBrowser WebBrowser;
        protected Button But_P;
        protected Button But_N;
        private Label Lab_Page;
        protected Button But_GetMore;

        public int ShowCountOneTime = 10;
        public Dictionary<int, string> TemplateDic = null;
        private int[] TemplateDicIndexMap = null;
        /// <summary>
        /// Supplies DataType and SubType for the template lookup and the values that FormatContent
        /// fills in; the constructor refuses null.
        /// </summary>
        public HouseData HouseData = null;
        /// <summary>
        /// Optional callback; when it is null, a click still closes the form without reporting a
        /// choice.
        /// </summary>
        public SelectHandler SelectHandler = null;
        /// <summary>
        /// Shared cell style; the hover handlers put it in front of their colours so the border and
        /// font size stay when the colours change.
        /// </summary>
        private string borderStyle = "border-color:#BBD5F0;border-width:1px;border-style:Solid; font-size:14px;";
        private System.ComponentModel.IContainer components = null;

        public TemplateForm(HouseData hd, TemplateType tt)
        {
            // ReLoadData and CreateItem read HouseData without a null check, so a null value is
            // refused here with ArgumentException.
            if (hd == null) throw new ArgumentException();
            InitializeComponent();
            But_N.Visible = false;
            But_P.Visible = false;
            Lab_Page.Text = "";
            
            this.HouseData = hd;
            this.TemplateType = tt;

            SetButtonText();

            // The handler is attached before navigating so the first DocumentCompleted is not
            // missed; ReLoadData writes into Document.Body, so the first load waits for
            // about:blank to finish.
            WebBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(NavigateOver);
            WebBrowser.Navigate("about:blank");
        }

        protected void NavigateOver(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            ReLoadData();
        }

        private void But_P_Click(object sender, EventArgs e)
        {
            ReLoadData();
        }

        private void But_N_Click(object sender, EventArgs e)
        {
            ReLoadData();
        }

        private void But_GetMore_Click(object sender, EventArgs e)
        {
            ReLoadData();
        }

        protected void SetButtonText()
        {
            // Only the four Render_*2 types get a label; any other type keeps the designer text
            // "But".
            switch (TemplateType)
            {
                case TemplateType.Render_RentTitle2:
                    But_GetMore.Text = "获取更多出租标题描述";
                    break;
                case TemplateType.Render_RentContent2:
                    But_GetMore.Text = "获取更多出租内容描述";
                    break;
                case TemplateType.Render_SellTitle2:
                    But_GetMore.Text = "获取更多出售标题描述";
                    break;
                case TemplateType.Render_SellContent2:
                    But_GetMore.Text = "获取更多出售内容描述";
                    break;
            }
        }

        protected virtual void ReLoadData()
        {
            // Overwriting the body clears the table from any earlier load, so each rerun starts
            // from an empty page.
            WebBrowser.Document.Body.InnerHtml = "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\"><html><body></body></html>";
            try
            {
                bool isContent = false;
                // Only the two content types ask for content templates; every other type asks for
                // titles.
                if (TemplateType == TemplateType.Render_RentContent2 || TemplateType == TemplateType.Render_SellContent2)
                {
                    isContent = true;
                }
                // The lookup runs again on every call with 10 as its count argument, so each
                // button rebuilds the list from whatever FormTemplateHelper returns at that
                // moment.
                List<string> templateKeys = FormTemplateHelper.GetTemplateList(HouseData.DataType, HouseData.SubType, 10, isContent);
                if (templateKeys.Count > 0)
                {
                    HtmlDocument doc = WebBrowser.Document;

                    HtmlElement table = doc.CreateElement("table");
                    table.SetAttribute("width", "100%");
                    table.SetAttribute("border", "0");
                    table.SetAttribute("cellpadding", "5");
                    table.SetAttribute("cellspacing", "0");
                    table.Style = "border-color:#BBD5F0;border-width:1px;border-style:Solid;border-collapse:collapse;";

                    HtmlElement tbody = doc.CreateElement("tbody");
                    foreach (string item in templateKeys)
                    {
                        // The key is always 1 here; CreateItem writes it as the cell's id.
                        var templateItem = new KeyValuePair<int, string>(1, item);
                        CreateItem(templateItem, tbody);
                    }

                    table.AppendChild(tbody);
                    doc.Body.AppendChild(table);

                    // Returning here skips the empty-result path below, which sets the label and
                    // disables But_GetMore.
                    return;
                }
            }
            catch (Exception exc)
            {
                // Exceptions from the lookup or from building the DOM are logged and then fall
                // through to the empty-result handling below.
                LogManager.Error("TemplateForm.ReLoadData", exc);
                Lab_Page.Text = "获取模板时发生异常.";
            }

            Lab_Page.Text = "还没获取到相关的模板.";
            But_GetMore.Enabled = false;
        }

        /// <summary>
        /// Appends one row with a single cell to the element passed as table, which ReLoadData
        /// supplies as the tbody. The cell's HTML is the template text with HouseData values
        /// applied by FormatContent.
        /// </summary>
        protected virtual void CreateItem(KeyValuePair<int, string> item, HtmlElement table)
        {
            HtmlDocument doc = WebBrowser.Document;
            HtmlElement tr = doc.CreateElement("tr");
            HtmlElement td = doc.CreateElement("td");

            td.Id = item.Key.ToString();
            td.InnerHtml = FormTemplateHelper.FormatContent(HouseData, item.Value);

            td.Style = "border-color:#BBD5F0;border-width:1px;border-style:Solid; font-size:14px;";

            tr.AppendChild(td);
            table.AppendChild(tr);
            // Each cell gets its own handlers, and the click handler reads the cell back through
            // sender.
            td.MouseLeave += new HtmlElementEventHandler(MouseLeaveEventHandler);
            td.MouseEnter += new HtmlElementEventHandler(MouseEnterEventHandler);
            td.Click += new HtmlElementEventHandler(MouseClickEventHandler);
        }

        protected virtual void MouseEnterEventHandler(object sender, HtmlElementEventArgs e)
        {
            // ToElement is the element the pointer moved onto, and that element is the one
            // highlighted.
            HtmlElement item = e.ToElement as HtmlElement;
            item.Style = borderStyle + "background-color ='#D8E8F9'; color='red';cursor:hand;";
        }

        protected virtual void MouseLeaveEventHandler(object sender, HtmlElementEventArgs e)
        {
            // FromElement is the element the pointer left; this resets it to a white background
            // and black text.
            HtmlElement item = e.FromElement as HtmlElement;
            item.Style = borderStyle + "background-color ='#ffffff'; color='#000000';";
        }

        protected virtual void MouseClickEventHandler(object sender, HtmlElementEventArgs e)
        {
            HtmlElement item = sender as HtmlElement;
            if (this.SelectHandler != null)
            {
                // The cell's InnerHtml is the text after formatting, so the receiver gets the
                // final wording and not the template key.
                this.SelectHandler(item.InnerHtml, TemplateType);
            }
            // The form closes after every click, whether or not a handler is set.
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.WebBrowser = new System.Windows.Forms.WebBrowser();
            this.But_P = new System.Windows.Forms.Button();
            this.But_N = new System.Windows.Forms.Button();
            this.Lab_Page = new System.Windows.Forms.Label();
            this.But_GetMore = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // WebBrowser
            // 
            this.WebBrowser.Location = new System.Drawing.Point(8, 32);
            this.WebBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.WebBrowser.Name = "WebBrowser";
            this.WebBrowser.Size = new System.Drawing.Size(701, 432);
            this.WebBrowser.TabIndex = 1;
            // 
            // But_P
            // 
            this.But_P.Location = new System.Drawing.Point(349, 3);
            this.But_P.Name = "But_P";
            this.But_P.Size = new System.Drawing.Size(94, 23);
            this.But_P.TabIndex = 2;
            this.But_P.Text = "上一页";
            this.But_P.UseVisualStyleBackColor = true;
            this.But_P.Click += new System.EventHandler(this.But_P_Click);
            // 
            // But_N
            // 
            this.But_N.Location = new System.Drawing.Point(249, 3);
            this.But_N.Name = "But_N";
            this.But_N.Size = new System.Drawing.Size(94, 23);
            this.But_N.TabIndex = 3;
            this.But_N.Text = "下一页";
            this.But_N.UseVisualStyleBackColor = true;
            this.But_N.Click += new System.EventHandler(this.But_N_Click);
            // 
            // Lab_Page
            // 
            this.Lab_Page.AutoSize = true;
            this.Lab_Page.Location = new System.Drawing.Point(217, 8);
            this.Lab_Page.Name = "Lab_Page";
            this.Lab_Page.Size = new System.Drawing.Size(29, 12);
            this.Lab_Page.TabIndex = 4;
            this.Lab_Page.Text = "Page";
            // 
            // But_GetMore
            // 
            this.But_GetMore.Location = new System.Drawing.Point(12, 3);
            this.But_GetMore.Name = "But_GetMore";
            this.But_GetMore.Size = new System.Drawing.Size(181, 23);
            this.But_GetMore.TabIndex = 5;
            this.But_GetMore.Text = "But";
            this.But_GetMore.UseVisualStyleBackColor = true;
            this.But_GetMore.Click += new System.EventHandler(this.But_GetMore_Click);
            // 
            // TemplateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(721, 476);
            this.Controls.Add(this.But_GetMore);
            this.Controls.Add(this.Lab_Page);
            this.Controls.Add(this.But_N);
            this.Controls.Add(this.But_P);
            this.Controls.Add(this.WebBrowser);
            this.Name = "TemplateForm";
            this.Text = "HelperForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
