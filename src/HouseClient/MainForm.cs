/*
 * Builds the main window's toolbar and menu bar from XML descriptions and routes their clicks to
 * commands. MenuInit reads Toolbar.xml from resources and Menu.xml from the city folder, falling
 * back to the bundled copy, and stores each XmlNode in the Tag of the item it creates. Menu items,
 * list view items and tree nodes pass that node to MainProcessCmd, which reads its cmd attribute
 * as "kind,key". Toolbar buttons skip that parsing and send their whole cmd straight to
 * MenuClicked. Image indexes recorded during building are looked up later when tabs open, so
 * MenuInit must run before any dispatch.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Threading;

using Gipmis.Client.Controls;
using Gipmis.Client.Controls.TreeList;

using HouseCommon;
using HouseClientHelper;
using HouseClient.UI;
using HouseResource;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.UI;
using HouseClient.WorkerRemind.UI;
using HouseClient.HouseManage.HasRentedHouse.UI;
using System.Web;

namespace HouseClient
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// XML attribute names read from toolbar and menu nodes; the value of each attribute is a
        /// resource image name.
        /// </summary>
        private const string BigImageAttribute = "image";
        private const string SmallImageAttribute = "smallimage";

        #region 私有变量
        private ImageList _smallImageList = new ImageList();
        private ImageList _bigImageList = new ImageList();
        /// <summary>
        /// Maps an image resource name to its index in the image lists; MainProcessCmd uses it to
        /// pick a tab icon.
        /// </summary>
        private Dictionary<string, int> _dictImageIndex;
        private Dictionary<string, List<string>> _dictAdvList = new Dictionary<string, List<string>>();
        int advMaxId = int.MaxValue;
        private SelectPostSite curPostForm = null;
        //临时保存
        private List<HouseData> _tempPostList = null;
        /// <summary>
        /// Caches one BaseForm per command key, so reopening a menu entry reuses its form and tab
        /// page instead of building a new one.
        /// </summary>
        private Dictionary<string, BaseForm> _dictFormList = null;
        //房源选项
        private Dictionary<string, TabPage> _houseTabList = null;
        private Dictionary<string, TabPage> _houseViewList = null;
        private bool isCloseAll = false;
        private List<string> dataUrlList = null;
        private List<int> _selectHouseList = null;

        private Action ShowPostDetailHandler;
        private Action RefreshPostDetailHandler;
        private ShowPostDataDetail showPostDataDetail;

        private AddHouseData _addHouseDataHandler;

        private FlashTip flashTip = null;
        //我发布的房源
        private PersonalHouseListForm personalHouseListForm;
        private PerhouseSVHouseListForm perhouseSVHouseListForm;
        //提醒设置
        private WorkerRemindConfigFrom workerRemindConfigFrom = null;

        private HasRentedHouseListForm hasRentedHouseListForm;
        System.Threading.Timer remindTimer;
        public Action<string> ShowTipHandler;
        public Action<string> ShowNotiryWindowHandler;
        private Action NotifyHandler = null;
        List<int> sellSelList = new List<int>();
        List<int> rentSelList = new List<int>();
        //临时房源编号
        int houseTempId = 0;
        private int privilinMinWidth;
        private Gipmis.Client.Controls.NotifyWindow _notify;
        #endregion

        #region 初始化菜单
        bool _isShow = false;
        private SelectPostSite tempRefreshForm;
        private SelectPostSite tempDeleteForm;
        MarqueeItem lastAddRemindItem;
        Gipmis.Client.Controls.NotifyWindow personalHouseNotifyForm;
        Gipmis.Client.Controls.NotifyWindow workerRemindNotifyForm;
        private HouseClient.WebInfoImport.WebInfoImportForm _webInfoImportForm;
        private string _ShareMesage = string.Empty;
        private Gipmis.Client.Controls.NotifyWindow renewNotifyForm;
        private string deleteInfo = "您确认删除选择的数据？";
        private bool _valueChangeSearch = true;
        private bool _isSellSelectAll = false;
        private bool _isRentSelectAll = false;
        private object _saveObj = new object();
        private int _rowIndex = 0;
        private Dictionary<int, DateTime> _dictDbClick = new Dictionary<int, DateTime>();
        private bool sellExpand;
        private bool rentExpand;
        /// <summary>
        /// Must run before any toolbar or menu click, because it creates _dictImageIndex and
        /// _dictFormList, which the click handlers read.
        /// </summary>
        private void MenuInit() {
            _dictImageIndex = new Dictionary<string, int>(128);
            _dictFormList = new Dictionary<string, BaseForm>(48);

            // Small images (16x16) serve the tab strip and large ones (32x32) the list view, as
            // wired just below.
            this._smallImageList.ImageSize = new Size(16, 16);
            this._bigImageList.ImageSize = new Size(32, 32);
            this._smallImageList.ColorDepth = ColorDepth.Depth32Bit;
            this._bigImageList.ColorDepth = ColorDepth.Depth32Bit;

            //设置图标列表
            mainListView.LargeImageList = this._bigImageList;
            mainTab.ImageList = this._smallImageList;

            #region 工具栏菜单
            // Running index of images added to _smallImageList by the toolbar loop, so each
            // resource name maps to the slot it was just stored in.
            int imgCount2 = 0;

            XmlDocument docTool = ResourceManager.GetXmlDocument("Toolbar.xml");
            if (docTool != null && docTool.DocumentElement != null) {
                foreach (XmlNode node in docTool.DocumentElement.ChildNodes) {
                    XmlNode toolNode = node as XmlNode;
                    // Each toolbar node needs "image", "text" and "cmd" attributes; the image goes
                    // into the small list even though it is also shown at the strip's 32x32
                    // scaling size.
                    Image image = ResourceManager.GetImage(toolNode.Attributes[BigImageAttribute].Value);
                    _smallImageList.Images.Add(image);
                    _dictImageIndex[toolNode.Attributes[BigImageAttribute].Value] = imgCount2;
                    imgCount2++;
                    ToolStripItem t = new ToolStripButton(toolNode.Attributes["text"].Value, image);
                    toolStrip.Items.Add(t);
                    t.Tag = toolNode;
                    // Only the exact string "false" hides a button; a missing attribute or any
                    // other value leaves it visible.
                    if (toolNode.Attributes["visible"] != null && toolNode.Attributes["visible"].Value == "false") {
                        t.Visible = false;
                    }
                    // The handler reads Tag from the sender at click time, so it dispatches
                    // whatever node the button holds then, not a captured loop variable.
                    t.Click += (sender, e) => { ToolBarClickHandler(((ToolStripItem)sender).Tag); };
                    // The ApplyAgent button is red and shown only when the user's area has no
                    // agent. Its text is a format string whose {0} receives the user's city.
                    if (toolNode.Attributes["cmd"].Value == "ApplyAgent")
                    {
                        t.ForeColor = Color.Red;
                        t.Visible = !HouseGlobal.HasAgentInUserArea;
                        t.Text = string.Format(toolNode.Attributes["text"].Value, HouseGlobal.CurrentUser.City);
                    }
                }
            }
            mainListView.DoubleClick += new EventHandler(mainListView_DoubleClick);
            #endregion

            #region 菜单
            string menuFile = Path.Combine(CityManager.ZalvavanPath, "Menu.xml");

            XmlDocument docMenu = null;
            // A city-specific Menu.xml overrides the bundled one; if that file exists but fails to
            // load, the bundled resource is used instead.
            if (File.Exists(menuFile)) {
                try {
                    docMenu = new XmlDocument();
                    docMenu.Load(menuFile);
                }
                catch {
                    docMenu = ResourceManager.GetXmlDocument("Menu.xml");
                }
            }
            else {
                docMenu = ResourceManager.GetXmlDocument("Menu.xml");
            }

            if (docMenu != null && docMenu.DocumentElement != null) {
                foreach (XmlNode node in docMenu.DocumentElement.ChildNodes) {
                    ToolStripMenuItem item = CreateToolStripMenuItem(node);

                    // Submenus are built before the top item is added to the strip, so each
                    // top-level entry arrives complete.
                    CreateSubMenu(node, item);
                    item.Click += new EventHandler(item_Click);
                    this.msMain.Items.Add(item);
                }
            }
            #endregion
        }

        void mainListView_DoubleClick(object sender, EventArgs e) {
            var listView = sender as ListView;
            // The list view is set to single selection in the designer, so only the first selected
            // item's node is dispatched.
            if (listView.SelectedItems[0] != null) {
                MainProcessCmd(listView.SelectedItems[0].Tag);
            }
        }

        /// <summary>
        /// 工具栏点击
        /// </summary>
        /// <param name="sender"></param>
        private void ToolBarClickHandler(object sender) {
            // Toolbar commands are not split on commas: the whole cmd value becomes the
            // HouseMenuItem key. A node without a cmd attribute does nothing.
            XmlNode toolNode = sender as XmlNode;
            if (toolNode != null) {
                if (toolNode.Attributes["cmd"] != null) {
                    var item = new HouseMenuItem {
                        Key = toolNode.Attributes["cmd"].Value,
                        Text = toolNode.Attributes["text"].Value
                    };
                    MenuClicked(item);
                }
            }
        }

        /// <summary>
        /// Tree nodes carry XmlNode tags (see BuilderNode), so selection goes through the same cmd
        /// parsing as menu items.
        /// </summary>
        void tree_AfterNodeSelect(object sender, Node node) {
            if (node != null) {
                MainProcessCmd(node.Tag);
            }
        }
        /// <summary>
        /// Adds the node's small and large images at the same position in both lists and maps both
        /// resource names to imgCount. The ref counter then advances, so each node gets the next
        /// index.
        /// </summary>
        private Node BuilderNode(XmlNode node, ref int imgCount) {
            Node rNode = new Node(node.Attributes["text"].Value);
            rNode.Tag = node;
            _smallImageList.Images.Add(ResourceManager.GetImage(node.Attributes[SmallImageAttribute].Value));
            _bigImageList.Images.Add(ResourceManager.GetImage(node.Attributes[BigImageAttribute].Value));
            rNode.ImageId = imgCount;

            _dictImageIndex[node.Attributes[BigImageAttribute].Value] = imgCount;
            _dictImageIndex[node.Attributes[SmallImageAttribute].Value] = imgCount;
            imgCount++;
            return rNode;
        }
        /// <summary>
        /// Walks the menu XML recursively. A child with a "text" attribute becomes a menu item with
        /// its own submenu. A child without one becomes a separator and must then carry a "name".
        /// </summary>
        private void CreateSubMenu(XmlNode fNode, ToolStripMenuItem fItem) {
            foreach (XmlNode node in fNode.ChildNodes) {
                if (node.Attributes["text"] != null) {
                    try {
                        string cmd = node.Attributes["cmd"] == null ? string.Empty : node.Attributes["cmd"].Value;
                        // Entries whose cmd contains "HasRentedHouse" are added only for one fixed
                        // user name and are skipped for everyone else.
                        if (cmd.Contains("HasRentedHouse")) {
                            if(HouseGlobal.CurrentUser.UserName=="sample_user01"){
                                ToolStripMenuItem item2 = CreateToolStripMenuItem(node);
                                fItem.DropDownItems.Add(item2);
                                item2.Click += new EventHandler(item_Click);

                                if (node.Attributes[BigImageAttribute] != null && !string.IsNullOrEmpty(node.Attributes[BigImageAttribute].Value)) {
                                    item2.Image = ResourceManager.GetImage(node.Attributes[BigImageAttribute].Value);
                                }
                                CreateSubMenu(node, item2);
                            }
                            continue;
                        }
                    }
                    catch { }
                    ToolStripMenuItem item = CreateToolStripMenuItem(node);
                    fItem.DropDownItems.Add(item);
                    item.Click += new EventHandler(item_Click);
                    if (node.Attributes[BigImageAttribute] != null && !string.IsNullOrEmpty(node.Attributes[BigImageAttribute].Value))
                    {
                        item.Image = ResourceManager.GetImage(node.Attributes[BigImageAttribute].Value);
                    }

                    CreateSubMenu(node, item);
                }
                else {
                    ToolStripSeparator item = new ToolStripSeparator();
                    item.Name = node.Attributes["name"].Value;
                    fItem.DropDownItems.Add(item);
                }
            }
        }
        /// <summary>
        /// A missing "name" gives an empty item name, but "text" is required. The node is kept in
        /// Tag so item_Click can later pass it to MainProcessCmd.
        /// </summary>
        static ToolStripMenuItem CreateToolStripMenuItem(XmlNode node) {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = node.Attributes["name"] == null ? string.Empty : node.Attributes["name"].Value;
            item.Text = node.Attributes["text"].Value;
            item.Tag = node;
            if (node.Attributes[BigImageAttribute] != null) item.Image = ResourceManager.GetImage(node.Attributes[BigImageAttribute].Value);
            return item;
        }

        /// <summary>
        /// Separators never reach here, and items whose Tag is null are ignored.
        /// </summary>
        void item_Click(object sender, EventArgs e) {
            ToolStripDropDownItem item = sender as ToolStripDropDownItem;
            if (item != null && item.Tag != null) {
                MainProcessCmd(item.Tag);
            }
        }
        /// <summary>
        /// The cmd attribute is read as "kind,key" and must contain a comma, because every handled
        /// kind reads cmds[1]. For "0,Sell", kind "0" opens the tab cached under "Sell". Kinds "1"
        /// and "2" both hand the key to MenuClicked, and any other kind is ignored.
        /// </summary>
        private void MainProcessCmd(object objNode) {
            BaseForm form = null;
            XmlNode node = objNode as XmlNode;
            if (node != null) {
                if (node.Attributes["cmd"] != null) {
                    string strCmd = node.Attributes["cmd"].Value;

                    if (!string.IsNullOrEmpty(strCmd)) {
                        string[] cmds = strCmd.Split(',');
                        if (cmds.Length > 0) {
                            switch (cmds[0]) {
                                case "0":
                                    #region 打开窗口页
                                    if (!_dictFormList.TryGetValue(cmds[1], out form)) {
                                        // TryGetValue gives null for a new key, so the page's form is made here.
                                        form = new BaseForm();
                                        if (form != null) {
                                            TabPage page = new TabPage(node.Attributes["text"].Value);
                                            page.BackColor = this.BackColor;
                                            form.CurrentPage = page;
                                            form.CurrentTab = this.mainTab;
                                            form.Icon = this.Icon;
                                            _dictFormList[cmds[1]] = form;
                                            // The node's "image" value must already be in
                                            // _dictImageIndex, from the toolbar loop or
                                            // BuilderNode; otherwise this Dictionary indexer
                                            // throws KeyNotFoundException.
                                            page.ImageIndex = _dictImageIndex[node.Attributes[BigImageAttribute].Value];
                                            // Only direct children of the form are searched. The
                                            // found panel is moved into the tab page, so the form
                                            // itself is never shown; it only owns the panel.
                                            Control[] cs = form.Controls.Find("mainPanel", false);
                                            if (cs.Length > 0) {
                                                page.Controls.Add(cs[0]);
                                            }
                                            this.mainTab.TabPages.Add(page);
                                            this.mainTab.SelectedTab = page;
                                        }
                                    }
                                    else {
                                        // The form is still cached, but its page may have been
                                        // removed from the tab control; IndexOf returns -1 then,
                                        // and the same page is added back rather than rebuilt.
                                        if (mainTab.TabPages.IndexOf(form.CurrentPage) == -1) {
                                            mainTab.TabPages.Add(form.CurrentPage);
                                        }
                                        mainTab.SelectedTab = form.CurrentPage;
                                    }
                                    break;
                                    #endregion
                                case "1":
                                    #region 内部菜单
                                    HouseMenuItem item = new HouseMenuItem {
                                        Key = cmds[1],
                                        Text = node.Attributes["text"].Value
                                    };
                                    MenuClicked(item);
                                    break;
                                #endregion
                                case "2":
                                    #region 菜单命令
                                    HouseMenuItem cmdItem = new HouseMenuItem {
                                        Key = cmds[1],
                                        Text = node.Attributes["text"].Value
                                    };
                                    MenuClicked(cmdItem);
                                    break;
                                    #endregion
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike tree_AfterNodeSelect, these nodes carry a HouseMenuItem in Tag, which goes
        /// directly to MenuClicked; other tag types are ignored.
        /// </summary>
        void LeftNavMenu_Click(object sender, Node node) {
            HouseMenuItem item = node.Tag as HouseMenuItem;
            if (item != null) {
                MenuClicked(item);
            }
        }
        #endregion

        private BaseForm loginForm;
    }
}
