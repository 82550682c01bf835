/*
 * Fills the combo boxes of a multi-tab settings dialog whose controls are created by
 * InitializeComponent, then loads its JD shop list. The constructor adds Option items to each
 * code-filled combo, so the combo shows each item's Text and yields its Value, and it picks a
 * default index for each one. BindJdShop runs before the JD transport and pick-up combos are
 * filled, because those two are filled only when at least one shop entry was found. The shop list
 * comes from AppCache, plus one optional entry built from JSON held in
 * UserSetting.JDELogisticsOption. Key handling is switched last, by UserSetting.UseEnterForTab.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgELogistics : Form
    {
        private int JdProvinceId;
        private int JdCityId;
        private int JdCountyId;
        private int JdTownId;
        private string CurrentJDNick;

        private System.ComponentModel.IContainer components;
        protected TableLayoutPanel pnlButtonBar;
        private FlowLayoutPanel flowLayoutPanel1;
        protected Button btnOK;
        protected Button btnCancel;
        private TabControl tabControl1;
        private TabPage tabYunda;
        private TabPage tabSF;
        private TabPage tabYtO;
        private Label label3;
        private FormatTextBox txtYDPwd;
        private Label label4;
        private FormatTextBox txtYDPartnerId;
        private FormatTextBox txtYDPort;
        private Label label5;
        private Label label6;
        private ComboBox cmbYDArea1;
        private ComboBox cmbYDArea2;
        private Label label7;
        private CheckBox chkYundaELogistics;
        private Label label8;
        private CheckBox chkSFELogistics;
        private ComboBox cmbSFArea;
        private Label label1;
        private Label label9;
        private ComboBox cmbSFWareExplain;
        private FormatTextBox txtSFAccount;
        private Label label10;
        private Label label11;
        private FormatTextBox txtSFPwd;
        private Label label12;
        private FormatTextBox txtSFPartnerId;
        private Label label13;
        private ComboBox cmbExpressType;
        private CheckBox chkYTOELogistics;
        private Label label2;
        private ComboBox cmbYTOWareExplain;
        private Label label15;
        private FormatTextBox txtYTOPartnerId;
        private Label label17;
        private FormatTextBox txtYTOClientId;
        private Label label18;
        private CheckBox chkYTOExtend;
        private Label label14;
        private CheckBox chkYTOPrintLogo;
        private CheckBox chkYTOBuyerMessage;
        private CheckBox chkYTOMemo;
        private CheckBox chkSFExtend210;
        private Label label16;
        private CheckBox chkYTOExtend180;
        private TabPage tabSTO;
        private CheckBox chkSTOELogistics;
        private Label label19;
        private FormatTextBox txtSTOCusPwd;
        private Label label22;
        private FormatTextBox txtSTOSiteName;
        private Label label23;
        private FormatTextBox txtSTOCusName;
        private Label label21;
        private TabPage tabUC;
        private CheckBox chkUCELogistics;
        private Label label20;
        private FormatTextBox txtUCPwd;
        private Label label24;
        private FormatTextBox txtUCCustomerId;
        private Label label25;
        private TabPage tabHTKY;
        private CheckBox chkHTKYELogistics;
        private Label label26;
        private FormatTextBox txtHTKYPassword;
        private Label label27;
        private FormatTextBox txtHTKYParternId;
        private Label label28;
        private TabPage tabZTO;
        private CheckBox chkZTOELogistics;
        private Label label29;
        private FormatTextBox txtZTOPassword;
        private Label label30;
        private FormatTextBox txtZTOPartnerId;
        private Label label31;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private ToolTip toolTip1;
        private CheckBox chkYDMergeArea1;
        private RadioButton rdoZTO180mm;
        private RadioButton rdoZTO190mm;
        private Label label32;
        private TabPage tabJD;
        private PictureBox pictureBox3;
        private CheckBox chkJDELogistics;
        private Label label33;
        private Label label34;
        private FormatTextBox txtJDCustomerId;
        private Label label35;
        private ComboBox cmbJDTransType;
        private ComboBox cmbJDPickMethod;
        private Label label36;
        private Label labJDLogisticsId;
        private Label label37;
        private ComboBox cmbJDCity;
        private ComboBox cmbJDProvince;
        private ComboBox comboBox1;
        private Label label38;
        private ComboBox comboBox2;
        private ComboBox comboBox3;
        private PictureBox pictureBox4;
        private CheckBox checkBox1;
        private Label label39;
        private Label label40;
        private Label label41;
        private Label label42;
        private FormatTextBox formatTextBox1;
        private Label label43;
        private ComboBox cmbJDTown;
        private ComboBox cmbJDCounty;
        private ComboBox cmbJDShops;
        private Label label44;
        private RadioButton rdoHTKY180mm;
        private RadioButton rdoHTKY170mm;
        private Label label46;
        private FormatTextBox txtSFWareKey;
        private Label label47;
        private LinkLabel btnJDAuth;
        private TabPage tabPage1;
        private CheckBox checkBox2;
        private CheckBox checkBox3;
        private ComboBox comboBox4;
        private Label label48;
        private Label label49;
        private ComboBox comboBox5;
        private FormatTextBox formatTextBox2;
        private Label label50;
        private Label label51;
        private FormatTextBox formatTextBox3;
        private Label label52;
        private FormatTextBox formatTextBox4;
        private Label label53;
        private TabPage tabPage2;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private RadioButton radioButton3;
        private CheckBox checkBox4;
        private Label label54;
        private ComboBox comboBox6;
        private CheckBox checkBox5;
        private ComboBox comboBox7;
        private Label label55;
        private Label label56;
        private ComboBox comboBox8;
        private Label label57;
        private Label label58;
        private Label label59;
        private FormatTextBox formatTextBox5;
        private Label label60;
        private FormatTextBox formatTextBox6;
        private Label label61;
        private Label label62;
        private FormatTextBox formatTextBox7;
        private FormatTextBox formatTextBox8;
        private TabPage tabPage3;
        private CheckBox checkBox6;
        private CheckBox checkBox7;
        private CheckBox checkBox8;
        private CheckBox checkBox9;
        private CheckBox checkBox10;
        private CheckBox checkBox11;
        private Label label63;
        private Label label64;
        private ComboBox comboBox9;
        private Label label65;
        private FormatTextBox formatTextBox9;
        private Label label66;
        private Label label67;
        private FormatTextBox formatTextBox10;
        private TabPage tabPage4;
        private CheckBox checkBox12;
        private Label label68;
        private FormatTextBox formatTextBox11;
        private Label label69;
        private Label label70;
        private Label label71;
        private FormatTextBox formatTextBox12;
        private FormatTextBox formatTextBox13;
        private TabPage tabPage5;
        private RadioButton radioButton4;
        private RadioButton radioButton5;
        private Label label72;
        private PictureBox pictureBox5;
        private PictureBox pictureBox6;
        private CheckBox checkBox13;
        private Label label73;
        private FormatTextBox formatTextBox14;
        private Label label74;
        private Label label75;
        private FormatTextBox formatTextBox15;
        private TabPage tabPage6;
        private RadioButton radioButton6;
        private RadioButton radioButton7;
        private CheckBox checkBox14;
        private Label label76;
        private Label label77;
        private FormatTextBox formatTextBox16;
        private Label label78;
        private Label label79;
        private FormatTextBox formatTextBox17;
        private TabPage tabPage7;
        private CheckBox checkBox15;
        private Label label80;
        private FormatTextBox formatTextBox18;
        private Label label81;
        private Label label82;
        private FormatTextBox formatTextBox19;
        private TabPage tabPage8;
        private LinkLabel linkLabel1;
        private ComboBox comboBox10;
        private Label label83;
        private ComboBox comboBox11;
        private ComboBox comboBox12;
        private ComboBox comboBox13;
        private ComboBox comboBox14;
        private Label label84;
        private ComboBox comboBox15;
        private ComboBox comboBox16;
        private PictureBox pictureBox7;
        private CheckBox checkBox16;
        private Label label85;
        private Label label86;
        private Label label87;
        private Label label88;
        private Label label89;
        private FormatTextBox formatTextBox20;
        private TabPage tabKYSY;
        private RadioButton rdoKYSY210;
        private RadioButton rdoKYSY136;
        private CheckBox checkBox17;
        private Label label90;
        private ComboBox ddlKYSYServiceMode;
        private CheckBox chkKYSYELogistics;
        private ComboBox comboBox18;
        private Label label91;
        private Label label92;
        private ComboBox comboBox19;
        private Label label93;
        private Label label94;
        private Label label95;
        private FormatTextBox txtKYSYWareKey;
        private Label label96;
        private Label label98;
        private FormatTextBox txtKYSYMonthCardNo;
        private FormatTextBox txtKYSYClientId;
        private Label label97;
        private FormatTextBox txtJDWareKey;
        private Label label99;
        private Label label100;
        private Label label101;
        private Label label102;
        private RadioButton rdoSFFM210;
        private RadioButton rdoSFFM150;
        private RadioButton rdoSFFM180;
        private Label label103;
        private CheckBox chkYTOExtend130;
        private RadioButton rdoSFFM130;
        private ComboBox cmbYDOrderType;
        private Label label45;
        private LinkLabel btnSFSenderAddress;

        private JsonObject JdJson = new JsonObject();

        public DlgELogistics()
        {
            // InitializeComponent must run first because it creates every control that the rest of
            // the constructor fills; any step moved above it would meet null control fields.
            InitializeComponent();

            // Three order-type choices for the cmbYDOrderType combo; the SelectedIndex of 0 makes
            // "common" the default.
            List<Option> logisticsArea = new List<Option>();
            logisticsArea.Add(new Option("common", "普通"));
            logisticsArea.Add(new Option("GSS", "国际件"));
            logisticsArea.Add(new Option("B2C", "电商"));
            cmbYDOrderType.DisplayMember = "Text";
            cmbYDOrderType.ValueMember = "Value";
            foreach (Option option in logisticsArea) cmbYDOrderType.Items.Add(option);
            cmbYDOrderType.SelectedIndex = 0;


            // Sixteen content choices shared by cmbYDArea1 and cmbYDArea2, each combo defaulting
            // to index 0, the "Empty" entry.
            List<Option> logisticsContent = new List<Option>();
            logisticsContent.Add(new Option("Empty", "空白"));
            logisticsContent.Add(new Option("BuyerMessage", "买家留言"));
            logisticsContent.Add(new Option("OrderNote", "卖家备注"));
            logisticsContent.Add(new Option("BuyerMessageOrderNote", "买家留言+卖家备注"));
            logisticsContent.Add(new Option("OrderWareExplain", "物件说明(自动)"));
            logisticsContent.Add(new Option("OrderWareExplain1", "物件说明(编码+规格+数量)"));
            logisticsContent.Add(new Option("OrderWareExplain2", "物件说明(名称+规格+数量)"));
            logisticsContent.Add(new Option("OrderWareExplain3", "物件说明(编码+数量)"));
            logisticsContent.Add(new Option("OrderWareExplain4", "物件说明(规格+数量)"));
            logisticsContent.Add(new Option("OrderWareExplain5", "物件说明(名称+数量)"));
            logisticsContent.Add(new Option("OrderWareExplain6", "物件说明(编码+SKU本地名+数量)"));
            logisticsContent.Add(new Option("OrderWareExplain7", "物件说明(编码+规格+数量+货架)"));
            logisticsContent.Add(new Option("OrderWareExplain8", "物件说明(名称+SKU本地名+数量)"));
            logisticsContent.Add(new Option("OrderNick", "买家会员名"));
            logisticsContent.Add(new Option("SellerNick", "卖家会员名"));
            logisticsContent.Add(new Option("Custom", "自定义内容"));
            cmbYDArea1.DisplayMember = "Text";
            cmbYDArea1.ValueMember = "Value";
            foreach (Option option in logisticsContent) cmbYDArea1.Items.Add(option);
            cmbYDArea1.SelectedIndex = 0;
            // cmbYDArea2 is filled from an array copied from the same list, so both combos offer
            // the same sixteen entries in the same order. CopyTo needs the array to be at least
            // logisticsContent.Count long, here 16.
            Option[] logisticsContent2 = new Option[logisticsContent.Count];
            logisticsContent.CopyTo(logisticsContent2);
            cmbYDArea2.DisplayMember = "Text";
            cmbYDArea2.ValueMember = "Value";
            foreach (Option option in logisticsContent2) cmbYDArea2.Items.Add(option);
            cmbYDArea2.SelectedIndex = 0;

            List<Option> expressType = new List<Option>();

            // One Option per productMap key, with the map's value for that key as the second
            // argument. The entries follow the map's key enumeration order.
            foreach (string key in SFApi.productMap.Keys)
            {
                expressType.Add(new Option(key, SFApi.productMap[key]));
            }
            // This combo is bound through DataSource rather than Items.Add, so the expressType
            // list itself backs the combo.
            cmbExpressType.DataSource = expressType;
            cmbExpressType.DisplayMember = "Text";
            cmbExpressType.ValueMember = "Value";
            // An index of 0 assumes productMap holds at least one key; with an empty map there is
            // no item at index 0.
            cmbExpressType.SelectedIndex = 0;
            // The variable is reused for a new list of 12 entries. The YD combos already hold
            // their items, so this list only feeds cmbSFWareExplain and cmbYTOWareExplain. It
            // drops the message, note, nick and custom entries, adds OrderWareExplain9 and
            // OrderWareExplain10, and lists OrderWareExplain8 before OrderWareExplain7.
            logisticsContent = new List<Option>();
            logisticsContent.Add(new Option("Empty", "空白"));
            logisticsContent.Add(new Option("OrderWareExplain", "物件说明(自动)"));
            logisticsContent.Add(new Option("OrderWareExplain1", "物件说明(编码+规格+数量)"));
            logisticsContent.Add(new Option("OrderWareExplain2", "物件说明(名称+规格+数量)"));
            logisticsContent.Add(new Option("OrderWareExplain3", "物件说明(编码+数量)"));
            logisticsContent.Add(new Option("OrderWareExplain4", "物件说明(规格+数量)"));
            logisticsContent.Add(new Option("OrderWareExplain5", "物件说明(名称+数量)"));
            logisticsContent.Add(new Option("OrderWareExplain6", "物件说明(编码+SKU本地名+数量)"));
            logisticsContent.Add(new Option("OrderWareExplain8", "物件说明(名称+SKU本地名+数量)"));
            logisticsContent.Add(new Option("OrderWareExplain7", "物件说明(编码+规格+数量+货架)"));
            logisticsContent.Add(new Option("OrderWareExplain9", "物件说明(编码+数量+货架)"));
            logisticsContent.Add(new Option("OrderWareExplain10", "物件说明(编码+名称+数量+货架)"));
            cmbSFWareExplain.DisplayMember = "Text";
            cmbSFWareExplain.ValueMember = "Value";
            foreach (Option option in logisticsContent) cmbSFWareExplain.Items.Add(option);
            // Index 1 selects "OrderWareExplain", the automatic choice, rather than the "Empty"
            // entry at index 0.
            cmbSFWareExplain.SelectedIndex = 1;
            List<Option> sfArea = new List<Option>();
            sfArea.Add(new Option("Empty", "空白"));
            sfArea.Add(new Option("BuyerMessage", "买家留言"));
            sfArea.Add(new Option("OrderNote", "卖家备注"));
            sfArea.Add(new Option("BuyerMessageOrderNote", "买家留言+卖家备注"));
            sfArea.Add(new Option("Custom", "自定义内容"));
            cmbSFArea.DisplayMember = "Text";
            cmbSFArea.ValueMember = "Value";
            foreach (Option option in sfArea) cmbSFArea.Items.Add(option);
            // In sfArea, index 2 is the "OrderNote" entry: Empty is 0, BuyerMessage is 1,
            // OrderNote is 2.
            cmbSFArea.SelectedIndex = 2;
            // The copy is taken after the reassignment above, so the YTO combo gets the 12
            // ware-explain entries. If this step moved above that reassignment, the combo would
            // get the 16 area entries, and its index 1 would then be BuyerMessage.
            Option[] logisticsContent3 = new Option[logisticsContent.Count];
            logisticsContent.CopyTo(logisticsContent3);
            cmbYTOWareExplain.DisplayMember = "Text";
            cmbYTOWareExplain.ValueMember = "Value";
            foreach (Option option in logisticsContent3) cmbYTOWareExplain.Items.Add(option);
            cmbYTOWareExplain.SelectedIndex = 1;

            // Each option's two arguments are the same string, so the combo's selected value is
            // the same Chinese text it displays.
            List<Option> expressType2 = new List<Option>();
            expressType2.Add(new Option("当天达", "当天达"));
            expressType2.Add(new Option("次日达", "次日达"));
            expressType2.Add(new Option("隔日达", "隔日达"));
            expressType2.Add(new Option("同城即日", "同城即日"));
            expressType2.Add(new Option("同城次日", "同城次日"));
            expressType2.Add(new Option("陆运件", "陆运件"));
            expressType2.Add(new Option("省内次日", "省内次日"));
            expressType2.Add(new Option("省内即日", "省内即日"));
            expressType2.Add(new Option("空运", "空运"));
            expressType2.Add(new Option("专运", "专运"));
            // The combo is bound before DisplayMember and ValueMember are set. SelectedIndex 1
            // makes "次日达" the default.
            ddlKYSYServiceMode.DataSource = expressType2;
            ddlKYSYServiceMode.DisplayMember = "Text";
            ddlKYSYServiceMode.ValueMember = "Value";
            ddlKYSYServiceMode.SelectedIndex = 1;

            // Called with null, so no shop is picked by nick. The count check below then decides
            // whether the JD combos get filled.
            BindJdShop(null);
            // With no shop entries, the JD transport and pick-up combos stay empty and have no
            // selection.
            if (cmbJDShops.Items.Count > 0)
            {
                cmbJDShops.SelectedIndex = 0;
                // The codes skip 3 and 9 through 15, so a choice must be read through its Value,
                // not its position. For example, index 6 yields "8", not "7".
                Option[] option2 =
                {
                    new Option("1","特惠送"),
                    new Option("2","特快送"),
                    new Option("4","城际闪送"),
                    new Option("5","同城当日达"),
                    new Option("6","次晨达"),
                    new Option("7","微小件"),
                    new Option("8","生鲜专送"),
                    new Option("16","生鲜特快"),
                    new Option("17","生鲜特惠"),
                };
                cmbJDTransType.DisplayMember = "Text";
                cmbJDTransType.ValueMember = "Value";
                foreach (var item in option2) cmbJDTransType.Items.Add(item);
                cmbJDTransType.SelectedIndex = 0;

                // Two pick-up methods; index 0 makes code "1" the default.
                Option[] option3 =
                {
                    new Option("1","上门收货"),
                    new Option("2","自送"),
                };
                cmbJDPickMethod.DisplayMember = "Text";
                cmbJDPickMethod.ValueMember = "Value";
                foreach (var item in option3) cmbJDPickMethod.Items.Add(item);
                cmbJDPickMethod.SelectedIndex = 0;
            }
            // KeyPreview lets the form receive key presses before the focused control, so the
            // shared Utility.Form_KeyPress handler sees them. It is hooked only when the
            // UseEnterForTab setting is on.
            if (UserSetting.UseEnterForTab)
            {
                this.KeyPreview = true;
                this.KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }
        }

        /// <summary>
        /// Appends JD shop entries to cmbJDShops without clearing it first, so each call adds to
        /// what is already there. defVal is a Nick to select; null leaves the selection alone.
        /// </summary>
        private void BindJdShop(string defVal)
        {
            foreach (TaobaoStatus status in AppCache.TaobaoStatusList)
            {
                // Only cache entries whose Nick starts with "JD:" are added. The match is
                // case-sensitive, so a nick written as "jd:" is skipped.
                if (status.Nick.StartsWith("JD:"))
                {
                    cmbJDShops.Items.Add(status);
                }
            }
            // 从系统配置读取的自研应用授权信息
            if (!string.IsNullOrEmpty(UserSetting.JDELogisticsOption))
            {
                // This is a local object, not the JdJson field; the parsed settings are used only
                // inside this method and the field is not touched.
                JsonObject jdJson = new JsonObject();
                try
                {
                    // Import reads the whole settings string. Malformed JSON throws here, control
                    // goes to the catch below, and the combo keeps only the "JD:" entries added
                    // above.
                    jdJson.Import(new JsonTextReader(new System.IO.StringReader(UserSetting.JDELogisticsOption)));
                    if (jdJson.Contains("自研授权"))
                    {
                        // If the value under this key is not a JSON object, the "as" cast yields
                        // null, and the first indexer on the next lines throws. That exception is
                        // logged, and no extra entry is added.
                        JsonObject json = jdJson["自研授权"] as JsonObject;
                        // Builds a TaobaoStatus that is not taken from AppCache and gives it a
                        // fixed Nick. Because ValueMember is Nick, passing that same text as
                        // defVal would select this entry.
                        TaobaoStatus status = new TaobaoStatus();
                        // Each explicit string cast throws if the stored JSON value is not a
                        // string. Since the Add call comes last, a failed cast leaves the list
                        // without this entry.
                        status.AppKey = (string)json["AppKey"];
                        status.AppSecret = (string)json["AppSecret"];
                        status.SessionKey = (string)json["SessionKey"];
                        status.Nick = "自研授权";
                        cmbJDShops.Items.Add(status);
                    }
                }
                catch (Exception ex)
                {
                    // The error is only logged, so the dialog still opens with whatever entries
                    // were added before the failure.
                    Utility.WriteLine(ex.ToString());
                }
            }
            // Value and display both use Nick, so the list shows each nick and SelectedValue is
            // compared against nicks. These are set after the items are added.
            cmbJDShops.ValueMember = "Nick";
            cmbJDShops.DisplayMember = "Nick";
            // A null defVal skips selection. The constructor then sets index 0 itself when the
            // list is not empty.
            if (defVal != null) cmbJDShops.SelectedValue = defVal;
        }
    }
}
