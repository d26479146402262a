/*
 * Defines part of the house listing edit form. It declares the control fields for the form's tabs,
 * group boxes and panels, plus three public fields typed HouseData, HouseDataType and
 * HouseDataSubType, a save flag, the Dispose override and ReloadHtmlEditor. ReloadHtmlEditor works
 * only through groupBox1 and btnFullSureen. It removes and disposes whatever editor htmlEditor1
 * holds, builds a fresh one, sizes it from groupBox1's current size and adds it back to groupBox1.
 * Because the size is read at call time, the method gives the intended bounds only once groupBox1
 * already has its final size, for example after layout or after a full-screen switch.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.CodeDom.Compiler;

using HousePostCommon;
using HouseClient.UI.Controls;
using HouseResource;
using Gipmis.Client.Utils;
using Gipmis.Client.Controls;
namespace HouseClient
{
    /// <summary>
    /// 房屋发布编辑类
    /// </summary>
    public partial class HouseEdit : BaseForm
    {

        /// <summary>
        /// Each form has its own editor. ReloadHtmlEditor replaces only this form's editor.
        /// </summary>
        private HtmlEditor htmlEditor1;//概况编辑器
        /// <summary>
        /// Apart from groupBox1, htmlEditor1 and btnFullSureen, the code here reads or changes none
        /// of these control fields. Renaming or retyping any other control field therefore has no
        /// effect on ReloadHtmlEditor or Dispose.
        /// </summary>
        private ComboBox txtWymc;
        private Panel panel2;
        private Label label12;
        private Label label4;
        private Label label34;
        private Label label7;
        private Label label5;
        private Label label33;
        private Label label2;
        private Label label15;
        private ComboBox cboHouseOri;
        private Label label6;
        private Label label3;
        private Label label8;
        private Label label19;
        private Label label14;
        private Label label10;
        private TextBox txtRDQY;
        /// <summary>
        /// groupBox1 is the parent of the HTML editor. ReloadHtmlEditor removes controls from and
        /// adds controls to its Controls collection, and derives the editor's width and height from
        /// its size. Replacing or resizing this group box changes the editor's bounds on the next
        /// reload.
        /// </summary>
        private GroupBox groupBox1;
        private TextBox txtProName;
        /// <summary>
        /// txtcommName is declared with the custom AutoCompleteTextbox type, unlike the standard
        /// TextBox fields around it. Code that assigns to this field must supply that type, not a
        /// plain TextBox.
        /// </summary>
        private AutoCompleteTextbox txtcommName;
        private Label label38;
        private Label label37;
        private Label label1;
        private Label label20;
        private Button btnCancel;
        private Button btnOK;
        /// <summary>
        /// The NumericTextBox fields from here on use a custom control type rather than TextBox.
        /// Swapping one for a standard TextBox changes the field's declared type for every piece of
        /// code that uses it.
        /// </summary>
        private NumericTextBox txtProFloor;
        private NumericTextBox txtFloorNum;
        private NumericTextBox txtroomNum;
        private NumericTextBox txthallNum;
        private NumericTextBox txttoiletNum;
        private NumericTextBox txtUseArea;
        private NumericTextBox txtprice;
        private NumericTextBox txtbuildArea;
        /// <summary>
        /// ilHouseImage, ilFXT and ilAreaPic are separate ImageList instances. Each keeps its own
        /// image collection, so an image added to one cannot be reached through the others.
        /// </summary>
        private ImageList ilHouseImage;
        private ImageList ilFXT;

        private ImageList ilAreaPic;
        private GroupBox gbRent;//出租信息
        private CheckBox cbHave4;
        private CheckBox cbHave12;
        private CheckBox cbHave1;
        private CheckBox cbHave6;
        private CheckBox cbHave5;
        private CheckBox cbHave2;
        private CheckBox cbHave7;
        private CheckBox cbHave8;
        private CheckBox cbHave10;
        private CheckBox cbHave9;
        private CheckBox cbHave3;
        private NumericTextBox txtBalconyNum;
        private Label label40;
        private Label label42;
        private NumericTextBox txtDepositNum;
        private Label label41;
        private Label label43;
        private NumericTextBox txtPayNum;
        private Label label44;
        private ComboBox cbShareType;
        private RadioButton rbRentModeSingle;
        private RadioButton rbRentModeAll;
        private Label label45;
        private Label label46;
        private RadioButton rbDataTypeSell;
        private RadioButton rbDataTypeRent;
        private Label label47;
        private ComboBox cbShareLimit;
        private Label label48;
        private NumericTextBox txtCookroomNum;
        private Label label49;
        private ImageButton But_TitleHelper;
        private ImageButton But_ContentHelper;
        private Label label50;
        private Label label29;
        private TextBox txtHouseCode;
        private Label label9;
        private TextBox txtAddress;
        /// <summary>
        /// tabControl1's pages are declared here as tabPage1 to tabPage5, and further down as
        /// tabPage6 to tabPage9 and tabPage_HouseFollowUp. The order of these field declarations
        /// does not set the tab order. In WinForms that follows the order in which pages are added
        /// to the TabControl's TabPages collection.
        /// </summary>
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private TabPage tabPage3;
        private TabPage tabPage4;
        private TabPage tabPage5;
        private LinkLabel lbOpenPicFolder;
        private LinkLabel lbOnlineDraw;
        private ScrollPanel spAraHouseType;
        private ScrollPanel spHouseTypImage;
        private ScrollPanel spHouseImage;
        private PictureBox pbAreaPic;
        private PictureBox pbFXT;
        private PictureBox pbHouseImage;
        private Button btnHousePhoto;
        private Button btnAreaPic;
        private Button btnFXTview;
        private Label label23;
        private Label label24;
        private Label label22;
        private ComboBox cbHouseType;
        private Label label28;
        private TextBox txtCustomerTel;
        private TextBox txtCustomer;
        private Label label31;
        private Label label30;
        private TextBox txtHouseAddress;
        private TextBox txtKey;
        private Label label36;
        private Label label32;
        private Label label51;
        private TextBox txtRemark;
        private Label label53;
        private Label label52;
        private Label label54;
        private Panel panel6;
        /// <summary>
        /// cbVillaGarden_2 and cbVillaGarden_1 are RadioButton fields despite the cb prefix that
        /// other fields here use for check boxes and combo boxes. Code that handles them should go
        /// by the declared type, not the prefix.
        /// </summary>
        private RadioButton cbVillaGarden_2;
        private RadioButton cbVillaGarden_1;
        private Label label55;
        private Label lbVillaCarCount;
        private Label lbVillaGarden;
        private Panel panel8;
        private RadioButton rbVillaHaveparking_2;
        private RadioButton rbVillaHaveparking_1;
        private Label label58;
        private Panel panel7;
        private RadioButton rbVillaCar_2;
        private RadioButton rbVillaCar_1;
        private Label label57;
        private Label lbVillaCar;
        private Panel panel9;
        private Label label61;
        private Label label62;
        private Label label63;
        private Label label65;
        private Label label64;
        private TextBox txtShopSrvCompany;
        private Label label66;
        private Label label67;
        private Panel panel13;
        private Label label68;
        private CheckBox cbShopHave_9;
        private CheckBox cbShopHave_8;
        private CheckBox cbShopHave_7;
        private CheckBox cbShopHave_6;
        private CheckBox cbShopHave_5;
        private CheckBox cbShopHave_4;
        private CheckBox cbShopHave_3;
        private CheckBox cbShopHave_2;
        private CheckBox cbShopHave_1;
        /// <summary>
        /// cbShopHave_All is declared next to the numbered cbShopHave_1 to cbShopHave_9 boxes.
        /// Nothing in this code links its checked state to theirs, so any such coupling has to live
        /// in event handlers.
        /// </summary>
        private CheckBox cbShopHave_All;
        private Panel panel14;
        /// <summary>
        /// These are eighteen check boxes, cbAimOperastion_1 to cbAimOperastion_18, declared out of
        /// numeric order. Their declaration order has no effect on layout or tab order, and the
        /// misspelled name stem must be kept as is wherever they are referenced.
        /// </summary>
        private CheckBox cbAimOperastion_6;
        private CheckBox cbAimOperastion_3;
        private CheckBox cbAimOperastion_2;
        private CheckBox cbAimOperastion_1;
        private Label label69;
        private CheckBox cbAimOperastion_5;
        private CheckBox cbAimOperastion_4;
        private CheckBox cbAimOperastion_9;
        private CheckBox cbAimOperastion_8;
        private CheckBox cbAimOperastion_7;
        private CheckBox cbAimOperastion_17;
        private CheckBox cbAimOperastion_16;
        private CheckBox cbAimOperastion_15;
        private CheckBox cbAimOperastion_14;
        private CheckBox cbAimOperastion_13;
        private CheckBox cbAimOperastion_12;
        private CheckBox cbAimOperastion_11;
        private CheckBox cbAimOperastion_10;
        private CheckBox cbAimOperastion_18;
        private TabPage tabPage6;
        private ComboBox cboIsRent;
        private ComboBox cboPrivilege;
        private ComboBox cbofitmentType;
        private ComboBox cboBuildType;
        private Label label17;
        private Label label18;
        private Label label25;
        private Label label16;
        private Label label39;
        private ComboBox cboJZWX;
        private Label label21;
        private ComboBox cboJyxz;
        private ComboBox cbVillaFitment;
        private Label label13;
        private ComboBox cbShopFitment;
        private Label label70;
        private Label label11;
        private ComboBox cbOfficeFitment;
        private Label label75;
        private TextBox txtOfficeSrvCompany;
        private Label label71;
        private Label label72;
        private Label label73;
        private Label label76;
        private Label label74;
        private Panel panel17;
        private Label label77;
        private CheckBox cbOfficeHave_1;
        private CheckBox cbOfficeHave_6;
        private CheckBox cbOfficeHave_5;
        private CheckBox cbOfficeHave_4;
        private CheckBox cbOfficeHave_3;
        private CheckBox cbOfficeHave_2;
        private NumericTextBox txtVillaNumber;
        private CheckBox cbVillaHave_4;
        private CheckBox cbVillaHave_All;
        private CheckBox cbVillaHave_3;
        private CheckBox cbVillaHave_1;
        private CheckBox cbVillaHave_2;
        private NumericTextBox txtVillaGarden;
        private NumericTextBox txtVillaCarCount;
        private ComboBox cbVillaBuildingType;
        private ComboBox cbVillaforward;
        private ComboBox cbVillaStructure;
        private ComboBox cbShopBuildType;
        private ComboBox cbShopType;
        private ComboBox cbShopIsSplit;
        private ComboBox cbOfficeType;
        private ComboBox cbOfficeIsSplit;
        private ComboBox cbOfficeLevel;
        private NumericTextBox txtShopSrvFee;
        private NumericTextBox txtOffceSrvFee;
        private Panel pnlHouseType;
        private GroupBox gbFee;
        private Label label59;
        private ComboBox cbIsFive;
        private LinkLabel lbSetHousePic;
        private CheckBox cbHave13;
        private CheckBox cbHave14;
        private CheckBox cbHave15;
        private CheckBox cbHave16;
        private TextBox txtUserDefine;
        private Label label35;
        private Panel pnlFloor;
        private ComboBox txtCommonName;
        private CheckBox cbResidence;
        private CheckBox cbRentSelAll;
        private Label label60;
        private ComboBox cbJzjg;
        private Label label79;
        private ComboBox cbVillaJzjg;
        private Label label80;
        private ComboBox cbBuildType;
        private LinkLabel lbWaterSetting;
        private CheckBox cbHaveKey;
        private Panel pnlSell;
        private CheckBox checkBox12;
        private CheckBox checkBox9;
        private CheckBox checkBox8;
        private CheckBox checkBox7;
        private CheckBox checkBox6;
        private CheckBox checkBox5;
        private CheckBox checkBox11;
        private CheckBox checkBox4;
        private CheckBox checkBox10;
        private CheckBox checkBox3;
        private CheckBox checkBox2;
        private CheckBox checkBox1;
        private CheckBox cbSellSelectAll;
        private Label lbYjh;
        private TextBox txtYjh;
        private CheckBox cbOtherAgent;
        private Label label56;
        private LinkLabel llFeeCount;
        private GroupBox gbSellFee;
        private NumericTextBox txtLandCess;
        private NumericTextBox txtBargainRate2;
        private Label lbLandCess;
        private NumericTextBox txtBargainRate1;
        /// <summary>
        /// txtLandCessUnit is a Label, not a TextBox, despite its txt prefix. It shows text but
        /// cannot take user input, and assigning a TextBox to it will not compile.
        /// </summary>
        private Label txtLandCessUnit;
        private Label label87;
        private Label label85;
        private NumericTextBox txtUserCess;
        private NumericTextBox txtDifPrice;
        private NumericTextBox txtSellCess;
        private ComboBox cbIsFull;
        private ComboBox cbIsPrivate;
        private TextBox txtFeeInfo;
        private Label label88;
        private Label label84;
        private Label label86;
        /// <summary>
        /// txtSellCessUnit is likewise declared as a Label, not a TextBox, so it displays text
        /// only.
        /// </summary>
        private Label txtSellCessUnit;
        private Label lbDifPrice;
        private Label label83;
        private Label label81;
        private Label lbSellCess;
        private Label label82;
        private ImageButton btnHideSellFee;
        private ImageButton btnBottom;
        private ImageButton btnHader;
        private TabPage tabPage7;
        private TextBox txtTs4;
        private TextBox txtTs3;
        private TextBox txtTs2;
        private TextBox txtTs1;
        private CheckBox checkBox17;
        private CheckBox checkBox16;
        private CheckBox checkBox15;
        private CheckBox checkBox14;
        private CheckBox checkBox13;
        private CheckBox checkBox24;
        private CheckBox checkBox18;
        private CheckBox checkBox23;
        private CheckBox checkBox22;
        private CheckBox checkBox21;
        private CheckBox checkBox20;
        private CheckBox checkBox19;
        private Label label78;
        private LinkLabel lbTransWater;
        private PictureBox picBox_FromPageTelUrl;
        private LinkLabel linkLabel_FromPageUrl;
        private CheckBox checkBox26;
        private CheckBox checkBox25;
        private ComboBox txtHouseAge;
        private Button btnAddHouseDb;
        private TabPage tabPage8;
        private CheckBox cbNewHouse;
        private CheckBox cbIsDipost;
        private Button button1;
        private Button button2;
        private Button button3;
        private Panel pnlWaiting;
        private Label label89;
        private PictureBox pbWaiting;
        private Label label90;
        private ComboBox cboPrivilegeYear;
        private Label label91;
        private TextBox txtAreaTs1;
        private TextBox txtAreaTs2;
        private TextBox txtAreaTs3;
        private Label label92;
        private TextBox textBox2;
        private TextBox textBox1;
        private LinkLabel linkLabel1;
        private LinkLabel linkLabel2;
        private Label label26;
        private ComboBox cbSchoolList;
        private CheckBox checkBox32;
        private CheckBox checkBox31;
        private CheckBox checkBox30;
        private CheckBox checkBox29;
        private CheckBox checkBox28;
        private CheckBox checkBox27;
        private CheckBox checkBox35;
        private CheckBox checkBox34;
        private CheckBox checkBox33;
        private Button btnTemplate;
        /// <summary>
        /// btnFullSureen's Text is compared with "返回" in ReloadHtmlEditor. Whoever changes
        /// full-screen state must set this caption before calling that method if the intended
        /// branch is to run.
        /// </summary>
        private Button btnFullSureen;
        private LinkLabel linkLabel3;
        private Label label27;
        private ComboBox cbMiddleSchool;
        private ComboBox comboBox1;
        private ComboBox comboBox2;
        private CheckBox cbNotAgentFee;
        private Label lbExpire1;
        private Label lbExpire2;
        private TabPage tabPage_HouseFollowUp;
        private TabPage tabPage9;
        private ImageButton btnSetWater;
        private CheckBox chkShopSewer;
        private CheckBox chkShopRestaurant;
        private TextBox txtShopOther;
        private TextBox txtShopHistory;
        private Label label94;
        private Label label93;
        private RadioButton rbShopRuning;
        private RadioButton rbShopEmpty;
        private RadioButton rbShopNew;
        private Label label95;
        private Label label96;
        private NumericTextBox txtTransferPrice;
        private TextBox textBox5;
        private NumericTextBox numericTextBox1;
        private Label label97;
        private Label label98;


        /// <summary>
        /// CurrentData, DataType and DataSubType are public fields, not properties. Assigning them
        /// runs no checks and raises no change notification, and any code holding the form can
        /// replace them at any time.
        /// </summary>
        public HouseData CurrentData;
        public HouseDataType DataType;
        public HouseDataSubType DataSubType;

        /// <summary>
        /// _isSave starts as false for each new form instance. As a plain field it keeps whatever
        /// value it was last given for the life of that instance.
        /// </summary>
        bool _isSave = false;
        ///编辑器原位置、大小
        private System.Drawing.Point htmlOldLocation;
        private System.Drawing.Size htmlOldSize;



        /// <summary>
        /// This follows the designer Dispose pattern. The components container is disposed only
        /// when disposing is true, meaning the call came from Dispose() and not from a finalizer.
        /// The base form then releases its own resources in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When called from a finalizer, other managed objects may already be finalized, so
            // they are left alone here.
            if (disposing)
            {
                // components stays null when the form holds no components that need a container.
                // This check keeps Dispose from failing in that case.
                if (components != null)
                {
                    // Disposing the container disposes each component that was added to it, so
                    // they need no separate cleanup here.
                    components.Dispose();
                }
            }
            // The base call runs last and for both values of disposing. The base form's cleanup is
            // therefore never skipped, even when components is null or the call comes from a
            // finalizer.
            base.Dispose(disposing);
        }

        /// <summary>
        /// htmlEditor1重新加载
        /// </summary>
        public void ReloadHtmlEditor()
        {
            // On the first call there is no previous editor, so there is nothing to detach or
            // dispose.
            if (htmlEditor1 != null)
            {
                // Detach the old editor from the group box before disposing it. This way the
                // collection only ever holds the editor that is about to be added.
                groupBox1.Controls.Remove(htmlEditor1);
                // Disposing after the removal releases the old editor's window handle and its
                // child controls. htmlEditor1 is overwritten right after, so the disposed instance
                // is no longer reachable through this form's field.
                htmlEditor1.Dispose();
            }
            // A new editor is built on every call. The old instance, its content and any handlers
            // attached to it are discarded, so callers must read what they need before reloading.
            htmlEditor1 = new global::HouseClient.UI.Controls.HtmlEditor();
            // Anchoring all four sides makes the editor stretch with groupBox1. The gaps to each
            // edge that are set below stay fixed when the panel is resized.
            htmlEditor1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            htmlEditor1.Location = new System.Drawing.Point(7, 17);
            // Every rebuilt editor gets the same Name. A lookup by that key in groupBox1.Controls
            // finds the current instance, and because the previous editor was removed first, there
            // is at most one match.
            htmlEditor1.Name = "htmlEditor1";

            // This is the position in effect. It replaces the one assigned a few lines above, so
            // change this line to move the editor.
            htmlEditor1.Location = new System.Drawing.Point(8, 20);
            // The caption of btnFullSureen acts as the full-screen mode flag. Renaming that
            // caption text changes which branch runs here.
            if (btnFullSureen.Text == "返回")
            {
                // The size comes from the current group box size. For example, a 600 x 400 group
                // box gives a 562 x 370 editor. That leaves 8 pixels left of the editor, 30 to its
                // right, 20 above and 10 below. A group box narrower than 38 or shorter than 30
                // pixels gives a negative width or height.
                htmlEditor1.Size = new System.Drawing.Size(groupBox1.Width - 38, groupBox1.Height - 30);
            }
            else
            {
                // This branch uses the same formula as the one above. The 600 x 400 example gives
                // 562 x 370 here too, so the editor's size does not depend on which caption
                // btnFullSureen shows.
                htmlEditor1.Size = new System.Drawing.Size(groupBox1.Width - 38, groupBox1.Height - 30);
            }

            // Tab index 0 puts the editor first in the tab order among the group box's children.
            htmlEditor1.TabIndex = 0;
            // The editor is added only after its anchor, position and size are set. Its anchor
            // distances are therefore taken from the final bounds, not from default ones.
            groupBox1.Controls.Add(htmlEditor1);
        }
    }
}
