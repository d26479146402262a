/*
 * Dialog that either exports a given list of listings or imports listings from files. Initial must
 * be called first: it sets the mode, keeps the list and a refresh callback, and relabels the
 * controls. The OK button asks for a destination or for source files and then calls Export or
 * Import. Import saves each record as new, locally or to the cloud, and then runs the callback
 * through RefreshList. Any exception is logged and shown, and the dialog stays open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using DiskCommon;
using HouseClient;
using HouseCommon;

namespace HouseClientUIControls
{
    /// <summary>
    /// 房源导出、导入对话框（HouseMainHelper 打开）。
    /// 导出：房源备份（每条房源连同图片一个 .hd 文件，EncrypHouseDataHelper 打包，可再导入）、
    /// Excel 表格（.xls）、Word 文档（.doc）（DiskHelper）。
    /// 导入：.hd 房源备份、.csv、.xls/.xlsx（Excel，经 OleDb，只在 Windows 上可读）、.txt，作为新房源保存。
    /// </summary>
    public class HouseDataExportAndImport : BaseForm
    {
        private Label lblInfo;
        private RadioButton rbBackup;
        private RadioButton rbExcel;
        private RadioButton rbWord;
        private Button btnOk;
        private Button btnCancel;

        private bool _isExport = true;
        private List<HouseData> _list = null;
        private string _selectText = "选中的房源";
        /// <summary>
        /// Callback run after an import so the caller can reload its list; it may be null.
        /// </summary>
        private HouseClient.Action<object, EventArgs> _refreshHandler = null;
        /// <summary>
        /// Control used to move the callback onto its UI thread when RefreshList is reached from
        /// another thread.
        /// </summary>
        private Control _invokeControl = null;

        public HouseDataExportAndImport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 导出的是哪些房源（如“所有房源”），默认“选中的房源”
        /// </summary>
        public void SetSelectText(string text)
        {
            _selectText = text;
        }

        /// <summary>
        /// isExport 为 true 时导出 list；为 false 时导入，导入后经 invokeControl 调用 refreshHandler（刷新列表）
        /// </summary>
        public void Initial(bool isExport, List<HouseData> list, HouseClient.Action<object, EventArgs> refreshHandler, Control invokeControl)
        {
            _isExport = isExport;
            // A null list is stored as empty, so Export and the count in the label work with zero
            // items.
            _list = list ?? new List<HouseData>();
            _refreshHandler = refreshHandler;
            _invokeControl = invokeControl;
            // The three format choices matter only for export and are hidden when importing.
            rbBackup.Visible = rbExcel.Visible = rbWord.Visible = isExport;
            if (isExport)
            {
                // With the default text and 12 items, the label reads 导出选中的房源（12条），导出为：.
                lblInfo.Text = "导出" + _selectText + "（" + _list.Count + "条），导出为：";
                btnOk.Text = "导出";
            }
            else
            {
                lblInfo.Text = "选择要导入的文件：房源备份(*.hd)、Excel(*.xls;*.xlsx)、CSV(*.csv)、文本(*.txt)";
                btnOk.Text = "导入";
            }
        }

        /// <summary>
        /// 导出到 path：.xls 为 Excel 表格，.doc 为 Word 文档，否则 path 是文件夹，每条房源一个 .hd 备份文件。返回导出条数
        /// </summary>
        public int Export(string path)
        {
            // The extension picks the format; a path with any other extension, or with none, is
            // treated as a backup folder.
            string ext = Path.GetExtension(path).ToLowerInvariant();
            if (ext == ".xls")
            {
                DiskHelper.ExportExcel(_list, path);
            }
            else if (ext == ".doc")
            {
                DiskHelper.ExportWord(_list, path);
            }
            else
            {
                // Creates the folder if needed and does nothing if it already exists.
                Directory.CreateDirectory(path);
                for (int i = 0; i < _list.Count; i++)
                {
                    // Files are named by position and record id. For example, the third record
                    // with DbId 57 becomes "3_57.hd", so records that share an id still get
                    // distinct names.
                    string file = Path.Combine(path, string.Format("{0}_{1}.hd", i + 1, _list[i].DbId));
                    // Each backup file holds the bytes that EncrypHouseDataHelper produces for one
                    // record; an existing file with the same name is overwritten.
                    File.WriteAllBytes(file, EncrypHouseDataHelper.GetHouseDataXml(_list[i]));
                }
            }
            // The count is the list size for every format, not the number of files written.
            return _list.Count;
        }

        /// <summary>
        /// 读入文件里的房源，作为当前用户的新房源保存（云模式存到云端），然后刷新列表。返回导入条数
        /// </summary>
        public int Import(params string[] files)
        {
            List<HouseData> list = new List<HouseData>();
            foreach (string file in files)
            {
                switch (Path.GetExtension(file).ToLowerInvariant())
                {
                    case ".hd":
                        string imgPath;
                        // The image path returned by the parser is not used here; a file that
                        // yields no record is skipped.
                        HouseData data = EncrypHouseDataHelper.ParseHouseData(File.ReadAllBytes(file), out imgPath);
                        if (data != null) list.Add(data);
                        break;
                    case ".csv":
                        // 第一行是列名
                        list.AddRange(DiskHelper.ImportExcel(DiskHelper.ExcelToDataSet(file), 1));
                        break;
                    case ".xls":
                    case ".xlsx":
                        // A null DataSet adds nothing; otherwise rows from every table in it are
                        // imported, with 0 passed where the CSV branch passes 1.
                        DataSet ds = DiskHelper.ToDataTable(file);
                        if (ds != null)
                        {
                            foreach (DataTable dt in ds.Tables)
                            {
                                list.AddRange(DiskHelper.ImportExcel(dt, 0));
                            }
                        }
                        break;
                    case ".txt":
                        // A text file yields at most one record.
                        HouseData text = DiskHelper.ImportText(file);
                        if (text != null) list.Add(text);
                        break;
                }
            }
            // The save mode is read once, so every record in this import goes to the same store.
            bool isCloud = HouseGlobal.CurrentUser.SaveModel == HouseSaveMode.Cloud;
            for (int i = 0; i < list.Count; i++)
            {
                // 作为新房源：不沿用原来的编号和用户
                list[i].DbId = 0;
                list[i].UserId = 0;
                // A local save finishes before the loop moves on to the next record.
                if (!isCloud)
                {
                    HouseDbHelper.SaveHouseData(list[i]);
                }
                else
                {
                    // 云端按顺序保存，最后一条保存完再刷新
                    bool isLast = i == list.Count - 1;
                    // Only the callback for the last record refreshes, and it ignores the ok flag,
                    // so the list refreshes even if that last save failed.
                    HouseClient.CouldAres.CouldHelper.SaveHouseData(list[i], (ok, ret) => { if (isLast) RefreshList(); });
                }
            }
            // Local saves are done by this point, so the list refreshes now; in cloud mode with
            // nothing imported no save callback would ever run, so the refresh happens here as
            // well.
            if (!isCloud || list.Count == 0)
            {
                RefreshList();
            }
            // Returns the number of records read, counted before any cloud save completes.
            return list.Count;
        }

        private void RefreshList()
        {
            if (_refreshHandler == null)
            {
                return;
            }
            // When called off the UI thread, Invoke runs the handler on the control's thread and
            // waits for it to finish.
            if (_invokeControl != null && _invokeControl.InvokeRequired)
            {
                _invokeControl.Invoke(_refreshHandler, this, EventArgs.Empty);
            }
            else
            {
                _refreshHandler(this, EventArgs.Empty);
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                int count;
                if (_isExport)
                {
                    string path = null;
                    if (rbBackup.Checked)
                    {
                        using (FolderBrowserDialog dlg = new FolderBrowserDialog())
                        {
                            dlg.Description = "选择保存房源备份的文件夹";
                            // Closing either dialog with Cancel leaves path null, which ends the
                            // click without exporting.
                            if (dlg.ShowDialog(this) == DialogResult.OK) path = dlg.SelectedPath;
                        }
                    }
                    else
                    {
                        using (SaveFileDialog dlg = new SaveFileDialog())
                        {
                            dlg.Filter = rbExcel.Checked ? "Excel表格|*.xls" : "Word文档|*.doc";
                            if (dlg.ShowDialog(this) == DialogResult.OK) path = dlg.FileName;
                        }
                    }
                    if (path == null) return;
                    count = Export(path);
                    ShowInfo("导出完成，共" + count + "条房源");
                }
                else
                {
                    string[] files = null;
                    using (OpenFileDialog dlg = new OpenFileDialog())
                    {
                        dlg.Multiselect = true;
                        dlg.Filter = "房源文件|*.hd;*.xls;*.xlsx;*.csv;*.txt";
                        if (dlg.ShowDialog(this) == DialogResult.OK) files = dlg.FileNames;
                    }
                    // Cancelling the file dialog leaves files null and ends the click without
                    // importing.
                    if (files == null) return;
                    count = Import(files);
                    ShowInfo("导入完成，共" + count + "条房源");
                }
                // The dialog closes only after a successful run; after an exception it stays open.
                this.Close();
            }
            catch (Exception ex)
            {
                LogManager.Error("HouseDataExportAndImport.btnOk_Click", ex);
                ShowErrorEx((_isExport ? "导出" : "导入") + "失败：" + ex.Message, null);
            }
        }

        private void InitializeComponent()
        {
            this.lblInfo = new Label();
            this.rbBackup = new RadioButton();
            this.rbExcel = new RadioButton();
            this.rbWord = new RadioButton();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblInfo.Location = new System.Drawing.Point(12, 12);
            this.lblInfo.Size = new System.Drawing.Size(360, 36);
            this.rbBackup.Location = new System.Drawing.Point(24, 52);
            this.rbBackup.Size = new System.Drawing.Size(340, 20);
            this.rbBackup.Text = "房源备份（含图片，可再导入）";
            this.rbBackup.Checked = true;
            this.rbExcel.Location = new System.Drawing.Point(24, 76);
            this.rbExcel.Size = new System.Drawing.Size(340, 20);
            this.rbExcel.Text = "Excel表格(*.xls)";
            this.rbWord.Location = new System.Drawing.Point(24, 100);
            this.rbWord.Size = new System.Drawing.Size(340, 20);
            this.rbWord.Text = "Word文档(*.doc)";
            this.btnOk.Location = new System.Drawing.Point(210, 132);
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.btnCancel.Location = new System.Drawing.Point(295, 132);
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 168);
            this.Controls.AddRange(new Control[] { this.lblInfo, this.rbBackup, this.rbExcel, this.rbWord, this.btnOk, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
