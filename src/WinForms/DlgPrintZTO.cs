/*
 * Shows a list of ExpressMessage shipments in an editable grid and lets the user create, cancel
 * and print electronic waybills for the checked rows through ZTOApi. On load, the JSON settings
 * are parsed into an API token and a label height, the matching FastReport template is chosen, and
 * the grid is filled. Creating copies the edited cells back into each ExpressMessage, builds one
 * ZTOOrder and one WlbWaybillCodeV2 per row, and posts them on a BackgroundWorker. The progress
 * handler runs on the UI thread: it writes each result into its row, keeps successful responses in
 * orderResponses, and records the waybill number against the trade. Printing only accepts rows
 * whose order id is in orderResponses, so creating has to succeed in the same dialog session
 * before printing works, and a successful cancel removes the entry again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.IO;
using FastReport;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using System.Drawing.Printing;
using WSHelper;
using Top.Api;
using Top.Api.Request;
using Top.Api.Response;
using Top.Api.Domain;
using Jayrock.Json;
using static Evmenia.DranoNo.Windows.ZTOApi;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// Modal dialog; the caller passes the shipments to the constructor and can read SuccessCount
    /// and the edited ExpressList after it closes.
    /// </summary>
    public class DlgPrintZTO : BasicForm
    {
        private List<ExpressMessage> expressList = new List<ExpressMessage>();
        /// <summary>
        /// The grid rows keep references to these same ExpressMessage objects in their Tag, so
        /// edits copied back from the grid show up in this list.
        /// </summary>
        public List<ExpressMessage> ExpressList
        {
            get { return expressList; }
            set { expressList = value; }
        }

        private int sendSareSuccess;
        /// <summary>
        /// Not a counter: the progress handlers set it to 1 whenever a trade record receives a
        /// waybill number or a cancel marker, so it stays 0 only when no trade was touched.
        /// </summary>
        public int SuccessCount
        {
            get { return sendSareSuccess; }
            set { sendSareSuccess = value; }
        }
        /// <summary>
        /// Parsed from UserSetting.ZTOELogisticsOption in Load and read only there.
        /// </summary>
        private JsonObject ztoOption;
        /// <summary>
        /// Stays null when the settings are missing or cannot be parsed; Load then closes the
        /// dialog, so every other handler can assume it is set.
        /// </summary>
        private ZTOToken token;

        /// <summary>
        /// Successful create responses keyed by order id; btnPrint_Click reads the mark and site
        /// fields from here, and a successful cancel removes the key.
        /// </summary>
        private Dictionary<string, ZTOOrderResponse> orderResponses = new Dictionary<string, ZTOOrderResponse>();
        /// <summary>
        /// Filled on the UI thread by OrderCreate and read by requestWorker_DoWork by the order id
        /// the API returns. Entries are only overwritten, never removed, so a second create for the
        /// same id replaces the earlier record.
        /// </summary>
        private Dictionary<string, WlbWaybillCodeV2> waybillCodeMap = new Dictionary<string, WlbWaybillCodeV2>();
        /// <summary>
        /// Only 190 or 180; GetDefaultReportName turns it into the template file name.
        /// </summary>
        private int reportHeight = 190;

        /// <summary>
        /// The grid is not filled here because the item-list column depends on wareExplainFormat,
        /// which Load sets only after it reads the template.
        /// </summary>
        public DlgPrintZTO(List<ExpressMessage> ds)
        {
            InitializeComponent();
            this.InitializeLastSize();

            ExpressList = ds;
            bindPrinterList();
        }

        /// <summary>
        /// Key passed to the ExpressMessage indexer for the item-list column; it stays at the
        /// default when no template is found or none of its placeholders match.
        /// </summary>
        private string wareExplainFormat = "OrderWareExplain";
        /// <summary>
        /// 绑定打印机列表
        /// </summary>
        private void bindPrinterList()
        {
            string defaultPrinter = UserSetting.DefaultPrinter;
            // An empty setting falls back to the printer that a fresh PrintDocument reports as the
            // system default.
            if (defaultPrinter.Length <= 0)//如果配置中的默认
            {
                PrintDocument printDoc = new PrintDocument();
                defaultPrinter = printDoc.PrinterSettings.PrinterName;//获取系统默认安装的打印机
            }

            this.lstPrinter.Items.Clear();
            try
            {
                for (int iCounter = 0; iCounter < PrinterSettings.InstalledPrinters.Count; iCounter++)
                {
                    string printerName = PrinterSettings.InstalledPrinters[iCounter];
                    this.lstPrinter.Items.Add(printerName);
                    if (printerName.Equals(defaultPrinter))
                        this.lstPrinter.SelectedIndex = iCounter;
                }
                // The key is written by UpdatePrintStatus once a print has succeeded.
                if (UserSetting.ExpressTemplatePrinter.ContainsKey("E-ZTO"))
                {
                    SelectedPrinter(UserSetting.ExpressTemplatePrinter["E-ZTO"]);
                }
            }
            catch (Win32Exception err)
            {
                Utility.WriteLine(err.ToString());
                // Enumerating installed printers throws Win32Exception when no print service is
                // available; the list is then left partly filled or empty.
                MessageBox.Show("没有可用打印机：" + err.Message);
            }
        }

        /// <summary>
        /// Selects the first item whose text matches exactly; when nothing matches, the current
        /// selection is kept.
        /// </summary>
        private void SelectedPrinter(string printer)
        {
            for (int z = 0; z < this.lstPrinter.Items.Count; z++)
            {
                if (this.lstPrinter.Items[z].ToString().Equals(printer))
                {
                    this.lstPrinter.SelectedIndex = z;
                    break;
                }
            }
        }


        /// <summary>
        /// Order matters here: the token and height must be known before the template name is
        /// built, and the template must be parsed before BindTrades fills the explain column.
        /// </summary>
        private void DlgPrintZTO_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(UserSetting.ZTOELogisticsOption))
            {
                ztoOption = new JsonObject();
                try
                {
                    // A missing "PartnerId" or "Password" key, or malformed JSON, throws into the
                    // catch below. The token then stays null, so the user sees the not-configured
                    // message twice before the dialog closes.
                    ztoOption.Import(new JsonTextReader(new StringReader(UserSetting.ZTOELogisticsOption)));
                    string partnerId = ztoOption["PartnerId"].ToString();
                    string password = ztoOption["Password"].ToString();
                    token = ZTOApi.CreateToken(partnerId, password);
                    // "Height" of "190" gives 190; any other value, such as "180" or "200", gives
                    // 180; a missing key gives 190.
                    if (ztoOption.Contains("Height"))
                    {
                        if ("190".Equals(ztoOption["Height"].ToString()))
                        {
                            reportHeight = 190;
                        }
                        else
                        {
                            reportHeight = 180;
                        }
                    }
                    else
                    {
                        reportHeight = 190;
                    }
                }
                catch (Exception) { MessageBox.Show("电子面单尚未配置"); }
            }
            if (token == null)
            {
                MessageBox.Show("电子面单尚未配置");
                // Setting DialogResult while the modal form loads closes it right away.
                this.DialogResult = DialogResult.Cancel;
                return;
            }

            // Looks for the organisation's own copy first, for example
            // "rptExpressZtoOfficial_7.frx" for OrganId 7, then falls back to the shared
            // "rptExpressZtoOfficial.frx". When neither exists, the default explain key is kept
            // and Print reports the missing file later.
            String rptName = GetDefaultReportName() + "_" + Utility.Ticket.OrganId + ".frx";
            String reportFile = System.Windows.Forms.Application.StartupPath + "/Reports/"
                + rptName;

            if (File.Exists(reportFile))
            {
                ParseExplainFormat(reportFile);
            }
            else
            {
                reportFile = System.Windows.Forms.Application.StartupPath + "/Reports/"
                + GetDefaultReportName() + ".frx";
                if (File.Exists(reportFile))
                {
                    ParseExplainFormat(reportFile);
                }
            }
            BindTrades();
        }

        /// <summary>
        /// 解析配置模板是使用哪个字段
        /// </summary>
        /// <param name="reportFile"></param>
        private void ParseExplainFormat(String reportFile)
        {
            Dictionary<string, string> explains = new Dictionary<string, string>();
            explains["OrderWareExplain"] = "物件说明(自动)";
            explains["OrderWareExplain1"] = "物件说明(编码+规格+数量)";
            explains["OrderWareExplain2"] = "物件说明(名称+规格+数量)";
            explains["OrderWareExplain3"] = "物件说明(编码+数量)";
            explains["OrderWareExplain4"] = "物件说明(规格+数量)";
            explains["OrderWareExplain5"] = "物件说明(名称+数量)";
            explains["OrderWareExplain6"] = "物件说明(编码+SKU本地名+数量)";
            explains["OrderWareExplain7"] = "物件说明(编码+规格+数量+货架)";			
            explains["OrderWareExplain8"] = "物件说明(名称+SKU本地名+数量)";			
            explains["OrderWareExplain9"] = "物件说明(编码+数量+货架)";

            string text = Utility.ReadTextFile(reportFile);
            if (!string.IsNullOrEmpty(text))
            {
                foreach (string key in explains.Keys)
                {
                    if (text.IndexOf("[快递单." + explains[key] + "]") > 0)
                    {
                        wareExplainFormat = key;
                        break;
                    }
                }
            }
            text = null;
        }

        /// <summary>
        /// 根据面单配置，获取当前的运单上应该使用的报表模板名称（不含路径）
        /// </summary>
        /// <returns></returns>
        private string GetDefaultReportName()
        {
            if (reportHeight == 190) return "rptExpressZtoOfficial";
            return "rptExpressZtoOfficial180";
        }

        /// <summary>
        /// Each row's Tag holds its ExpressMessage, and later handlers read and update shipments
        /// through that Tag.
        /// </summary>
        private void BindTrades()
        {
            this.grdTrades.Rows.Clear();
            int index;
            foreach (ExpressMessage tradePost in ExpressList)
            {
                index = grdTrades.Rows.Add(BuildListItem(tradePost));
                grdTrades.Rows[index].Tag = tradePost;
            }
            // Rows already start checked from BuildListItem, so it does not matter that this
            // raises no CheckedChanged when the header box is already checked.
            chkHeader1.Checked = true;
            grdTrades.CancelEdit(); // Mono edits the current check box cell and reads its "True" as unchecked
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The column order in AddRange must match the array order in BuildListItem. Other code
        /// also depends on it by index: the check box is column 0 and the item list is column 4.
        /// btnPreview and btnPrint share btnPrint_Click, which tells them apart by sender.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle resultCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle numCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle weightCellStyle = new DataGridViewCellStyle();
            this.grdTrades = new DataGridView();
            this.toolTip1 = new ToolTip(this.components);
            this.panel2 = new Panel();
            this.btnRecover = new Button();
            this.btnTemplate = new Button();
            this.btnPreview = new Button();
            this.lstPrinter = new ComboBox();
            this.label5 = new Label();
            this.btnBack = new Button();
            this.btnCancel = new Button();
            this.btnPrint = new Button();
            this.btnCreate = new Button();
            this.chkHeader1 = new CheckBox();
            this.colId = new DataGridViewCheckBoxColumn();
            this.colResult = new DataGridViewTextBoxColumn();
            this.colMainNo = new DataGridViewTextBoxColumn();
            this.colOrderId = new DataGridViewTextBoxColumn();
            this.colExplain1 = new DataGridViewTextBoxColumn();
            this.colNum = new DataGridViewTextBoxColumn();
            this.colWeight = new DataGridViewTextBoxColumn();
            this.colName = new DataGridViewTextBoxColumn();
            this.colPhone = new DataGridViewTextBoxColumn();
            this.colMobile = new DataGridViewTextBoxColumn();
            this.colState = new DataGridViewTextBoxColumn();
            this.colCity = new DataGridViewTextBoxColumn();
            this.colDistrict = new DataGridViewTextBoxColumn();
            this.colAddress = new DataGridViewTextBoxColumn();
            this.colZipcode = new DataGridViewTextBoxColumn();
            this.colBuyerMessage = new DataGridViewTextBoxColumn();
            this.colMemo = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)(this.grdTrades)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdTrades
            // 
            this.grdTrades.AllowUserToAddRows = false;
            this.grdTrades.AllowUserToOrderColumns = true;
            this.grdTrades.BackgroundColor = Color.White;
            this.grdTrades.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdTrades.Columns.AddRange(new DataGridViewColumn[] {
            this.colId,
            this.colResult,
            this.colMainNo,
            this.colOrderId,
            this.colExplain1,
            this.colNum,
            this.colWeight,
            this.colName,
            this.colPhone,
            this.colMobile,
            this.colState,
            this.colCity,
            this.colDistrict,
            this.colAddress,
            this.colZipcode,
            this.colBuyerMessage,
            this.colMemo});
            this.grdTrades.Dock = DockStyle.Fill;
            this.grdTrades.EditMode = DataGridViewEditMode.EditOnEnter;
            this.grdTrades.Location = new Point(0, 49);
            this.grdTrades.Name = "grdTrades";
            this.grdTrades.RowHeadersWidth = 45;
            this.grdTrades.RowTemplate.Height = 23;
            this.grdTrades.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.grdTrades.Size = new Size(1055, 469);
            this.grdTrades.TabIndex = 15;
            this.grdTrades.RowPostPaint += new DataGridViewRowPostPaintEventHandler(this.grdTrades_RowPostPaint);
            this.grdTrades.CellClick += new DataGridViewCellEventHandler(this.grdTrades_CellClick);
            this.grdTrades.CurrentCellDirtyStateChanged += new EventHandler(this.grdTrades_CurrentCellDirtyStateChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnRecover);
            this.panel2.Controls.Add(this.btnTemplate);
            this.panel2.Controls.Add(this.btnPreview);
            this.panel2.Controls.Add(this.lstPrinter);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.btnBack);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnPrint);
            this.panel2.Controls.Add(this.btnCreate);
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Location = new Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(1055, 49);
            this.panel2.TabIndex = 17;
            // 
            // btnRecover
            // 
            this.btnRecover.Location = new Point(776, 5);
            this.btnRecover.Name = "btnRecover";
            this.btnRecover.Size = new Size(111, 38);
            this.btnRecover.TabIndex = 14;
            this.btnRecover.Text = "恢复模板(&R)";
            this.btnRecover.UseVisualStyleBackColor = true;
            this.btnRecover.Click += new EventHandler(this.btnRecover_Click);
            // 
            // btnTemplate
            // 
            this.btnTemplate.Location = new Point(659, 5);
            this.btnTemplate.Name = "btnTemplate";
            this.btnTemplate.Size = new Size(111, 38);
            this.btnTemplate.TabIndex = 13;
            this.btnTemplate.Text = "模板设计(&D)";
            this.btnTemplate.UseVisualStyleBackColor = true;
            this.btnTemplate.Click += new EventHandler(this.btnTemplate_Click);
            // 
            // btnPreview
            // 
            this.btnPreview.Location = new Point(893, 5);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new Size(111, 38);
            this.btnPreview.TabIndex = 12;
            this.btnPreview.Text = "打印预览(&V)";
            this.btnPreview.UseVisualStyleBackColor = true;
            this.btnPreview.Click += new EventHandler(this.btnPrint_Click);
            // 
            // lstPrinter
            // 
            this.lstPrinter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.lstPrinter.FormattingEnabled = true;
            this.lstPrinter.Location = new Point(507, 15);
            this.lstPrinter.Name = "lstPrinter";
            this.lstPrinter.Size = new Size(138, 20);
            this.lstPrinter.TabIndex = 10;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label5.Location = new Point(464, 19);
            this.label5.Name = "label5";
            this.label5.Size = new Size(41, 12);
            this.label5.TabIndex = 11;
            this.label5.Text = "打印机";
            // 
            // btnBack
            // 
            this.btnBack.Location = new Point(243, 5);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new Size(85, 38);
            this.btnBack.TabIndex = 2;
            this.btnBack.Text = "返回(&B)";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(126, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(111, 38);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消电子面单(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click_1);
            // 
            // btnPrint
            // 
            this.btnPrint.Image = Properties.Resources.btn_print;
            this.btnPrint.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnPrint.Location = new Point(334, 5);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new Size(113, 38);
            this.btnPrint.TabIndex = 2;
            this.btnPrint.Text = "打印面单(&P)";
            this.btnPrint.TextAlign = ContentAlignment.MiddleRight;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new EventHandler(this.btnPrint_Click);
            // 
            // btnCreate
            // 
            this.btnCreate.Location = new Point(8, 5);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new Size(112, 38);
            this.btnCreate.TabIndex = 1;
            this.btnCreate.Text = "生成电子面单(&E)";
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new EventHandler(this.btnCreate_Click);
            // 
            // chkHeader1
            // 
            this.chkHeader1.AutoSize = true;
            this.chkHeader1.Location = new Point(52, 53);
            this.chkHeader1.Name = "chkHeader1";
            this.chkHeader1.Size = new Size(15, 14);
            this.chkHeader1.TabIndex = 18;
            this.chkHeader1.UseVisualStyleBackColor = true;
            this.chkHeader1.CheckedChanged += new EventHandler(this.chkHeader1_CheckedChanged);
            // 
            // colId
            // 
            this.colId.FalseValue = "False";
            this.colId.Frozen = true;
            this.colId.HeaderText = "";
            this.colId.MinimumWidth = 25;
            this.colId.Name = "colId";
            this.colId.Resizable = DataGridViewTriState.False;
            this.colId.TrueValue = "True";
            this.colId.Width = 25;
            // 
            // colResult
            // 
            this.colResult.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            resultCellStyle.BackColor = Color.WhiteSmoke;
            this.colResult.DefaultCellStyle = resultCellStyle;
            this.colResult.Frozen = true;
            this.colResult.HeaderText = "处理结果";
            this.colResult.Name = "colResult";
            this.colResult.ReadOnly = true;
            this.colResult.Width = 78;
            // 
            // colMainNo
            // 
            this.colMainNo.Frozen = true;
            this.colMainNo.HeaderText = "运单号";
            this.colMainNo.Name = "colMainNo";
            this.colMainNo.ReadOnly = true;
            // 
            // colOrderId
            // 
            this.colOrderId.HeaderText = "订单编号";
            this.colOrderId.Name = "colOrderId";
            // 
            // colExplain1
            // 
            this.colExplain1.HeaderText = "商品清单";
            this.colExplain1.Name = "colExplain1";
            this.colExplain1.ReadOnly = true;
            this.colExplain1.ToolTipText = "点击编辑";
            this.colExplain1.Width = 150;
            // 
            // colNum
            // 
            numCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.colNum.DefaultCellStyle = numCellStyle;
            this.colNum.HeaderText = "数量";
            this.colNum.Name = "colNum";
            this.colNum.Width = 55;
            // 
            // colWeight
            // 
            weightCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.colWeight.DefaultCellStyle = weightCellStyle;
            this.colWeight.HeaderText = "重量";
            this.colWeight.Name = "colWeight";
            this.colWeight.ToolTipText = "点击可编辑";
            this.colWeight.Width = 55;
            // 
            // colName
            // 
            this.colName.HeaderText = "收货人";
            this.colName.Name = "colName";
            this.colName.Width = 70;
            // 
            // colPhone
            // 
            this.colPhone.HeaderText = "固定电话";
            this.colPhone.Name = "colPhone";
            this.colPhone.Width = 80;
            // 
            // colMobile
            // 
            this.colMobile.HeaderText = "手机号码";
            this.colMobile.Name = "colMobile";
            this.colMobile.Width = 80;
            // 
            // colState
            // 
            this.colState.HeaderText = "省份/直辖市";
            this.colState.Name = "colState";
            // 
            // colCity
            // 
            this.colCity.HeaderText = "城市";
            this.colCity.Name = "colCity";
            this.colCity.Width = 80;
            // 
            // colDistrict
            // 
            this.colDistrict.HeaderText = "城区/县";
            this.colDistrict.Name = "colDistrict";
            this.colDistrict.Width = 80;
            // 
            // colAddress
            // 
            this.colAddress.HeaderText = "街道地址";
            this.colAddress.Name = "colAddress";
            this.colAddress.Width = 150;
            // 
            // colZipcode
            // 
            this.colZipcode.HeaderText = "邮编";
            this.colZipcode.Name = "colZipcode";
            this.colZipcode.Width = 60;
            // 
            // colBuyerMessage
            // 
            this.colBuyerMessage.HeaderText = "买家留言";
            this.colBuyerMessage.Name = "colBuyerMessage";
            // 
            // colMemo
            // 
            this.colMemo.HeaderText = "卖家备注";
            this.colMemo.Name = "colMemo";
            // 
            // DlgPrintZTO
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1055, 518);
            this.Controls.Add(this.chkHeader1);
            this.Controls.Add(this.grdTrades);
            this.Controls.Add(this.panel2);
            this.Icon = Properties.Resources.app;
            this.MinimizeBox = false;
            this.Name = "DlgPrintZTO";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "打印中通电子面单";
            this.Load += new EventHandler(this.DlgPrintZTO_Load);
            ((ISupportInitialize)(this.grdTrades)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Owns toolTip1 and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private DataGridView grdTrades;
        private ToolTip toolTip1;
        private Panel panel2;
        private Button btnPrint;
        private Button btnCreate;
        private Button btnCancel;
        private CheckBox chkHeader1;
        private Button btnBack;
        private ComboBox lstPrinter;
        private Label label5;
        private Button btnPreview;
        /// <summary>
        /// The check box stores the strings "True" and "False" rather than booleans, which is why
        /// GetCheckedRows uses bool.Parse and the header handler writes Checked.ToString().
        /// </summary>
        private DataGridViewCheckBoxColumn colId;
        private DataGridViewTextBoxColumn colResult;
        private DataGridViewTextBoxColumn colMainNo;
        private DataGridViewTextBoxColumn colOrderId;
        /// <summary>
        /// Read-only in the grid; it is edited only through the popup opened by
        /// grdTrades_CellClick.
        /// </summary>
        private DataGridViewTextBoxColumn colExplain1;
        private DataGridViewTextBoxColumn colNum;
        private DataGridViewTextBoxColumn colWeight;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colPhone;
        private DataGridViewTextBoxColumn colMobile;
        private DataGridViewTextBoxColumn colState;
        private DataGridViewTextBoxColumn colCity;
        private DataGridViewTextBoxColumn colDistrict;
        private DataGridViewTextBoxColumn colAddress;
        private DataGridViewTextBoxColumn colZipcode;
        private DataGridViewTextBoxColumn colBuyerMessage;
        private DataGridViewTextBoxColumn colMemo;
        private Button btnRecover;
        private Button btnTemplate;


        /// <summary>
        /// The first value "True" matches colId.TrueValue so every row starts checked, and the
        /// second is the initial status text. The item list comes from the ExpressMessage field
        /// chosen by wareExplainFormat.
        /// </summary>
        private object[] BuildListItem(ExpressMessage form)
        {
            return new object[]
            {
                "True",//选中，默认为选中
                "等待处理",
				form.ExpressCode,
                form.OrderId,
                form[wareExplainFormat],
                form.OrderNum,
                form.Weight,
                form.ReceiverName,
                form.ReceiverTel,
                form.ReceiverMobile,
                form.ReceiverProvince,
                form.ReceiverCity,
                form.ReceiverTown,
                form.ReceiverAddress,
                form.ReceiverZipcode,
                form.BuyerMessage,
                form.OrderNote
            };
        }

        /// <summary>
        /// 获取表格中被选中的行
        /// </summary>
        /// <param name="grd">表格</param>
        /// <returns></returns>
        private List<DataGridViewRow> GetCheckedRows(DataGridView grd)
        {
            List<DataGridViewRow> list = new List<DataGridViewRow>();
            for (int r = 0; r < grd.Rows.Count; r++)
            {
                if (bool.Parse(grd.Rows[r].Cells[0].EditedFormattedValue.ToString()))
                {
                    list.Add(grd.Rows[r]);
                }
            }
            return list;
        }

        /// <summary>
        /// Copies the edited receiver, waybill number and weight cells back into each checked row's
        /// ExpressMessage, builds one ZTOOrder per row, and keeps a WlbWaybillCodeV2 in
        /// waybillCodeMap for the worker to complete. The order id serves as both id and tradeid,
        /// and the same id later finds the row and the waybill record again.
        /// </summary>
        private void OrderCreate()
        {
            List<ZTOApi.ZTOOrder> logsiticsOrders = new List<ZTOApi.ZTOOrder>();
            List<DataGridViewRow> trdes = GetCheckedRows(this.grdTrades);
            if (trdes.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }
            for (int d = 0; d < trdes.Count; d++)
            {
                ExpressMessage form = trdes[d].Tag as ExpressMessage;
                string orderid = GetCellValue(trdes[d].Cells["colOrderId"]);
                form.OrderId = orderid;
                form.ReceiverName = GetCellValue(trdes[d].Cells["colName"]);
                form.ReceiverProvince = GetCellValue(trdes[d].Cells["colState"]);
                form.ReceiverCity = GetCellValue(trdes[d].Cells["colCity"]);
                form.ReceiverTown = GetCellValue(trdes[d].Cells["colDistrict"]);
                form.ReceiverAddress = GetCellValue(trdes[d].Cells["colAddress"]);
                form.ReceiverTel = GetCellValue(trdes[d].Cells["colPhone"]);
                form.ReceiverMobile = GetCellValue(trdes[d].Cells["colMobile"]);

                // An existing waybill number from the grid is sent as mailno, so the request
                // carries the number already shown in the row.
                form.ExpressCode = GetCellValue(trdes[d].Cells["colMainNo"]);
                form.Weight = GetCellValue(trdes[d].Cells["colWeight"]);

                ZTOApi.ZTOOrder order = new ZTOApi.ZTOOrder();
                order.id = orderid;
                order.tradeid = orderid;
                if (!string.IsNullOrEmpty(form.ExpressCode))
                {
                    order.mailno = form.ExpressCode;
                }
                if (!string.IsNullOrEmpty(form.Weight))
                {
                    // Weight "1.5KG" becomes "1.5"; the unit is stripped because the grid may hold
                    // values that already carry it.
                    order.weight = form.Weight.Replace("KG", string.Empty);
                }
                order.quantity = "1";
                order.sender.name = form.SenderName;
                order.sender.company = form.SenderOrgan;
                order.sender.mobile = form.SenderMobile;
                order.sender.phone = form.SenderTel;
                // City fields are joined with commas, so province A, city B and town C become
                // "A,B,C"; a null part becomes an empty string between the commas.
                order.sender.city = string.Format("{0},{1},{2}", form.SenderProvince, form.SenderCity, form.SenderTown);
                order.sender.address = form.SenderAddress;
                order.sender.zipcode = form.SenderZipcode;

                order.receiver.name = form.ReceiverName;
                order.receiver.company = form.ReceiverOrgan;
                order.receiver.mobile = form.ReceiverMobile;
                order.receiver.phone = form.ReceiverTel;
                order.receiver.city = string.Format("{0},{1},{2}", form.ReceiverProvince, form.ReceiverCity, form.ReceiverTown);
                order.receiver.address = form.ReceiverAddress;
                order.receiver.zipcode = form.ReceiverZipcode;

                // For shipments whose SellerNick starts with "JD:", the mobile is always replaced
                // with eleven zeros, and the landline only when it was filled in. SellerNick must
                // not be null here.
                if (form.SellerNick.StartsWith("JD:"))
                {
                    if (!string.IsNullOrEmpty(order.receiver.phone))
                    {
                        order.receiver.phone = "00000000000";
                    }
                    order.receiver.mobile = "00000000000";
                }

                //商品名称
                ZTOApi.ZTOItem item = new ZTOApi.ZTOItem();
                item.name = "普通货物";
                item.quantity = "1";

                order.items.Add(item);
                logsiticsOrders.Add(order);

                // This record is what gets saved after a successful create; the worker adds the
                // waybill number, short address and package-centre fields from the response.
                WlbWaybillCodeV2 waybill = new WlbWaybillCodeV2();
                waybill.Branch = "中通直联";
                waybill.ProductType = "STANDARD_EXPRESS";
                waybill.SellerNick = form.SellerNick;
                waybill.OrderId = orderid;
                waybill.CP = "ZTO";

                waybill.Province = form.ReceiverProvince;
                waybill.City = form.ReceiverCity;
                waybill.Town = form.ReceiverTown;
                waybill.Address = form.ReceiverAddress;

                waybill.Mobile = form.ReceiverMobile;
                // When there is no mobile, the landline is stored instead, so at least one contact
                // number is kept.
                if (string.IsNullOrEmpty(waybill.Mobile))
                {
                    waybill.Mobile = form.ReceiverTel;
                }
                waybill.Name = form.ReceiverName;
                if (!string.IsNullOrEmpty(form.Weight))
                {
                    waybill.Weight = Utility.ParseDecimal(form.Weight.Replace("KG", string.Empty).Trim());
                }

                // The item-list cell and the memo are saved with the record as edited in the grid.
                waybill.PrintConfig = GetCellValue(trdes[d].Cells["colExplain1"]);
                waybill.Memo = GetCellValue(trdes[d].Cells["colMemo"]);

                // Two checked rows with the same order id both post an order, but only the later
                // row's record stays in the map.
                waybillCodeMap[orderid] = waybill;
            }
            if (logsiticsOrders.Count <= 0)
            {
                MessageBox.Show("没有可打印的订单数据");
                return;
            }
            Submit(logsiticsOrders);
        }

        /// <summary>
        /// Marks each bad checked row with ErrorText (a red icon in the row header) and returns
        /// true only when every checked row passes. Each failing check overwrites ErrorText, so a
        /// row with several problems shows the last one.
        /// </summary>
        private bool checkData()
        {
            bool valid = false;
            List<DataGridViewRow> trdes = this.GetCheckedRows(this.grdTrades);
            for (int d = 0; d < trdes.Count; d++)
            {
                if (IsEmptyCell(trdes[d].Cells["colOrderId"]))
                {
                    trdes[d].ErrorText = "订单编号为空";
                    valid = true;
                }
                if (IsEmptyCell(trdes[d].Cells["colName"]))
                {
                    trdes[d].ErrorText = "收件人为空";
                    valid = true;
                }
                if (IsEmptyCell(trdes[d].Cells["colState"]))
                {
                    trdes[d].ErrorText = "省份/直辖市为空";
                    valid = true;
                }
                if (IsEmptyCell(trdes[d].Cells["colCity"]))
                {
                    trdes[d].ErrorText = "城市为空";
                    valid = true;
                }
                if (IsEmptyCell(trdes[d].Cells["colAddress"]))
                {
                    trdes[d].ErrorText = "街道地址为空";
                    valid = true;
                }

                // At least one of landline and mobile must be present; a mobile given alongside is
                // then checked for masking.
                if (IsEmptyCell(trdes[d].Cells["colPhone"]) && IsEmptyCell(trdes[d].Cells["colMobile"]))
                {
                    trdes[d].ErrorText = "电话和手机号需提供一项";
                    valid = true;
                }
                else if (!IsEmptyCell(trdes[d].Cells["colMobile"]))
                {
                    // A masked mobile such as "138****5678" contains "**" and is rejected.
                    if (trdes[d].Cells["colMobile"].Value.ToString().IndexOf("**") >= 0)
                    {
                        trdes[d].ErrorText = "手机号不完整";
                        valid = true;
                    }
                }
            }
            return !valid;
        }

        private bool IsEmptyCell(DataGridViewCell cell)
        {
            // Treats null and a value whose text is empty alike.
            return (cell.Value == null) || (string.IsNullOrEmpty(cell.Value.ToString()));
        }

        private string GetCellValue(DataGridViewCell cell)
        {
            // Returns null rather than an empty string for an empty cell; OrderCreate and printing
            // pass that null on into the ExpressMessage fields.
            if (cell.Value == null)
            {
                return null;
            }
            return cell.Value.ToString();
        }

        private BackgroundWorker requestWorker;
        /// <summary>
        /// Asks a previous create worker, if any, to cancel and starts a new one with the order
        /// list as its argument. The progress bar maximum is the order count, matching the
        /// completed counts the worker reports.
        /// </summary>
        private void Submit(List<ZTOApi.ZTOOrder> orders)
        {
            if (requestWorker != null)
            {
                requestWorker.CancelAsync();
            }

            Utility.ShowProgressBar(this, orders.Count, "正在准备...");
            requestWorker = new BackgroundWorker();
            requestWorker.WorkerSupportsCancellation = true;
            requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            requestWorker.WorkerReportsProgress = true;
            requestWorker.ProgressChanged += new ProgressChangedEventHandler(requestWorker_ProgressChanged);
            requestWorker.RunWorkerAsync(orders);
        }

        /// <summary>
        /// Runs on a worker thread and posts the orders one at a time. A response without an order
        /// id is given the request's id, so the progress handler can find the row. An exception
        /// from PostOrder ends the loop and reaches RunWorkerCompleted as e.Error, after the
        /// finally block has saved the waybills created so far.
        /// </summary>
        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<ZTOApi.ZTOOrder> data = e.Argument as List<ZTOApi.ZTOOrder>;
            BackgroundWorker back = sender as BackgroundWorker;
            List<WlbWaybillCodeV2> logsiticsOrders = new List<WlbWaybillCodeV2>();
            List<string> orderIdList = new List<string>();

            try
            {
            for (int c = 0; c < data.Count; c++)
            {
                ZTOOrderResponse result = ZTOApi.PostOrder(data[c], token);
                if (result.orderid == null)
                {
                    result.orderid = data[c].id;
                }
                // Only a non-error response that carries a waybill number fills its stored record
                // and queues it for saving.
                if (!result.IsError && !string.IsNullOrEmpty(result.mailno))
                {
                    if (waybillCodeMap.ContainsKey(result.orderid))
                    {
                        WlbWaybillCodeV2 waybill = waybillCodeMap[result.orderid];
                        waybill.WaybillCode = result.mailno;
                        waybill.ShortAddress = result.mark;
                        waybill.PackageCenterCode = result.sitecode;
                        waybill.PackageCenterName = result.sitename;
                        logsiticsOrders.Add(waybill);
                    }
                }
                // The first argument is the number of orders done so far, not a percentage; the
                // progress handler shows it as a count.
                back.ReportProgress(c + 1, result);

                if (!string.IsNullOrEmpty(AppCache.IpAddress))
                {
                    // The order id is split on commas because one id may stand for several orders.
                    // Ids are sent in batches once 90 or more have gathered, and whatever remains
                    // is sent after the loop.
                    orderIdList.AddRange(result.orderid.Split(','));
                    if (orderIdList.Count >= 90)
                    {
                        YchSDK.SendOrder(Utility.FirstTaobaoNick, AppCache.IpAddress, HardwareInfo.GetSID(), "http://customerewms.yto.net.cn/", orderIdList, "中通");
                        orderIdList.Clear();
                    }
                }
            }//~for
            YchSDK.SendOrder(Utility.FirstTaobaoNick, AppCache.IpAddress, HardwareInfo.GetSID(), "http://customerewms.yto.net.cn/", orderIdList, "中通");
            }
            finally
            {
            // Waybills are saved in one call after the loop, also when the loop throws, so the
            // ones already created are stored.
            if (logsiticsOrders.Count > 0)
            {
                WlbWaybillCodeV2Manager.SaveWlbWaybillCode(logsiticsOrders);
                Utility.ReportUserLog("14", "非菜鸟面单", "1438",
                    "中通直联", "生成中通电子面单(" + logsiticsOrders.Count + "单)");
            }
            }
            e.Result = true;
        }

        
        /// <summary>
        /// Runs on the UI thread for each response. Errors are shown in red; successes are stored
        /// in orderResponses so they can be printed. Whenever the response carries a waybill
        /// number, the shipment and its trade records are updated, which also covers an error
        /// response that still returns a number, although that one stays unprintable.
        /// </summary>
        private void requestWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ZTOOrderResponse res = e.UserState as ZTOOrderResponse;
            DataGridViewRow row = FindRow(res.orderid);
            if (row != null)
            {
                if (res.IsError)
                {
                    row.Cells["colResult"].Value = res.ErrorMessage;
                    row.Cells["colResult"].Style.ForeColor = Color.Red;
                }
                else
                {
                    row.Cells["colResult"].Value = "下单成功";
                    row.Cells["colMainNo"].Value = res.mailno;
                    row.Cells["colResult"].Style.ForeColor = Color.Blue;
                    // Storing the response here is what allows btnPrint_Click to print this row
                    // later.
                    this.orderResponses[res.orderid] = res;
                }
                if (!string.IsNullOrEmpty(res.mailno))
                {
                    row.Cells["colMainNo"].Value = res.mailno;

                    if (row.Tag != null)
                    {
                        ExpressMessage expressMsg = row.Tag as ExpressMessage;
                        expressMsg.ExpressCode = res.mailno;

                        if (expressMsg.Trade != null)
                        {
                            if (!string.IsNullOrEmpty(expressMsg.Trade.BuyerMemo))
                            {
                                // BuyerMemo is treated as a comma-separated list of merged trade
                                // ids. Empty pieces are skipped, and each other piece goes
                                // through long.Parse. In this branch only the listed ids are
                                // recorded, not Trade.Tid itself.
                                string[] merageTids = expressMsg.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                long merageTid;
                                foreach (string tid in merageTids)
                                {
                                    merageTid = long.Parse(tid);
                                    if (TradeStatusManager.FindTrade(merageTid) <= 0)
                                    {
                                        TradeStatusManager.CreateTrade(expressMsg.Trade.SellerNick, merageTid, expressMsg.Trade.BuyerNick,
                                            expressMsg.Trade.Created, expressMsg.Trade.Modified);
                                    }
                                    TradeStatusManager.SaveExpressInfo(merageTid, "ZTO", res.mailno);
                                    // Only trades that Utility.IsTBTrade accepts are queued for
                                    // the trace push; the others just get the saved express info.
                                    if (Utility.IsTBTrade(expressMsg.Trade.SellerNick))
                                    {
                                        Main.PushTBTradeTraceToQueue(merageTid.ToString(), expressMsg.Trade.SellerNick, "QIMEN_ERP_CHECK");
                                    }
                                    SuccessCount = 1;
                                }
                            }
                            else
                            {
                                // When BuyerMemo is empty, the shipment's own Tid gets the trade
                                // record and waybill number.
                                if (TradeStatusManager.FindTrade(expressMsg.Trade.Tid) <= 0)
                                {
                                    TradeStatusManager.CreateTrade(expressMsg.Trade.SellerNick, expressMsg.Trade.Tid, expressMsg.Trade.BuyerNick,
                                            expressMsg.Trade.Created, expressMsg.Trade.Modified);
                                }
                                TradeStatusManager.SaveExpressInfo(expressMsg.Trade.Tid, "ZTO", res.mailno);
                                if (Utility.IsTBTrade(expressMsg.Trade.SellerNick))
                                {
                                    Main.PushTBTradeTraceToQueue(expressMsg.Trade.Tid.ToString(), expressMsg.Trade.SellerNick, "QIMEN_ERP_CHECK");
                                }
                                SuccessCount = 1;
                            }
                        }
                    }
                }
            }
            // ProgressPercentage holds the completed count passed by ReportProgress, so the text
            // reads like "已完成 3 个".
            Utility.SetProgressBar(this, e.ProgressPercentage, "下单中，已完成 " + e.ProgressPercentage + " 个...");
        }

        /// <summary>
        /// The dialog may have been closed while the worker ran; the guard skips touching the
        /// disposed form.
        /// </summary>
        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelProgressBar(this);
            if (e.Error != null)
            {
                Utility.WriteLine(e.Error.ToString());
                MessageBox.Show("下单失败：" + e.Error.Message);
            }
        }

        /// <summary>
        /// Linear search that returns the first row whose order id text equals orderNo, so with
        /// duplicate ids only the first row is updated. orderNo must not be null.
        /// </summary>
        private DataGridViewRow FindRow(string orderNo)
        {
            for (int e = 0; e < this.grdTrades.Rows.Count; e++)
            {
                if (this.grdTrades.Rows[e].Cells["colOrderId"].Value != null &&
                    orderNo.Equals(this.grdTrades.Rows[e].Cells["colOrderId"].Value.ToString()))
                {
                    return this.grdTrades.Rows[e];
                }
            }
            return null;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Orders are submitted only when every checked row passes checkData.
        /// </summary>
        private void btnCreate_Click(object sender, EventArgs e)
        {
            if (checkData())
            {
                OrderCreate();
            }
            else
            {
                MessageBox.Show("数据有误，请先排查红叹号标注的行");
            }
        }

        /// <summary>
        /// Collects an (order id, waybill number) pair for each checked row that has both cells
        /// set. A row already cancelled still holds "0" in the waybill cell and so is sent again.
        /// </summary>
        private void btnCancel_Click_1(object sender, EventArgs e)
        {
            List<DataGridViewRow> trdes = this.GetCheckedRows(this.grdTrades);
            if (trdes.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }
            List<string[]> orders = new List<string[]>();
            for (int d = 0; d < trdes.Count; d++)
            {
                if (trdes[d].Cells["colOrderId"].Value != null &&
                    trdes[d].Cells["colMainNo"].Value != null)
                {
                    orders.Add(new string[]{ 
                        trdes[d].Cells["colOrderId"].Value.ToString(),
                        trdes[d].Cells["colMainNo"].Value.ToString() });
                }
            }
            if (orders.Count > 0)
            {
                Cancel(orders);
            }
            else
            {
                MessageBox.Show("没有可取消的订单");
            }
        }

        private BackgroundWorker requestCancelWorker;
        /// <summary>
        /// Follows the same pattern as Submit: cancels any previous cancel worker, then runs a new
        /// one over the pairs with a progress bar sized to their count.
        /// </summary>
        private void Cancel(List<string[]> orders)
        {
            if (requestCancelWorker != null)
            {
                requestCancelWorker.CancelAsync();
            }

            Utility.ShowProgressBar(this, orders.Count, "正在准备...");
            requestCancelWorker = new BackgroundWorker();
            requestCancelWorker.WorkerSupportsCancellation = true;
            requestCancelWorker.DoWork += new DoWorkEventHandler(requestCancelWorker_DoWork);
            requestCancelWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCancelWorker_RunWorkerCompleted);
            requestCancelWorker.WorkerReportsProgress = true;
            requestCancelWorker.ProgressChanged += new ProgressChangedEventHandler(requestCancelWorker_ProgressChanged);
            requestCancelWorker.RunWorkerAsync(orders);
        }

        /// <summary>
        /// Cancels by order id (element 0) and collects the waybill numbers (element 1) of the
        /// successful ones. The finally block marks them cancelled even when a later request
        /// throws.
        /// </summary>
        private void requestCancelWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<string[]> data = e.Argument as List<string[]>;
            BackgroundWorker back = sender as BackgroundWorker;
            List<string> cancelOderNos = new List<string>();
            try
            {
            for (int c = 0; c < data.Count; c++)
            {
                ZTOCancelResponse result = ZTOApi.CancelOrder(data[c][0], token);
                if (result.orderid == null)
                {
                    result.orderid = data[c][0];
                }
                if (!result.IsError)
                {
                    cancelOderNos.Add(data[c][1]);
                }
                back.ReportProgress(c + 1, result);
            }
            }
            finally
            {
            if (cancelOderNos.Count > 0)
            {
                WlbWaybillCodeV2Manager.UpdateCanceled("ZTO", cancelOderNos);
            }
            }
            e.Result = true;
        }


        /// <summary>
        /// On success, the row and the ExpressMessage get "0" as the waybill number, the same "0"
        /// is saved to the trade records, and the response is dropped from orderResponses so the
        /// row can no longer be printed.
        /// </summary>
        private void requestCancelWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ZTOCancelResponse res = e.UserState as ZTOCancelResponse;
            DataGridViewRow row = this.FindRow(res.orderid);
            if (row != null)
            {
                if (res.IsError)
                {
                    row.Cells["colResult"].Value = res.ErrorMessage;
                    row.Cells["colResult"].Style.ForeColor = Color.Red;
                }
                else
                {
                    row.Cells["colResult"].Value = "取消成功";
                    row.Cells["colMainNo"].Value = "0";
                    row.Cells["colResult"].Style.ForeColor = Color.Blue;
                    this.orderResponses.Remove(res.orderid);
                }
                if (!res.IsError)
                {
                    row.Cells["colMainNo"].Value = "0";

                    if (row.Tag != null)
                    {
                        ExpressMessage expressMsg = row.Tag as ExpressMessage;
                        expressMsg.ExpressCode = "0";

                        if (expressMsg.Trade != null)
                        {
                            if (!string.IsNullOrEmpty(expressMsg.Trade.BuyerMemo))
                            {
                                // Unlike the create path, no trace is pushed for a cancel; each
                                // merged trade id in BuyerMemo, or else the Tid itself, simply
                                // gets "0" saved.
                                string[] merageTids = expressMsg.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                long merageTid;
                                foreach (string tid in merageTids)
                                {
                                    merageTid = long.Parse(tid);
                                    if (TradeStatusManager.FindTrade(merageTid) <= 0)
                                    {
                                        TradeStatusManager.CreateTrade(expressMsg.Trade.SellerNick, merageTid, expressMsg.Trade.BuyerNick,
                                            expressMsg.Trade.Created, expressMsg.Trade.Modified);
                                    }
                                    TradeStatusManager.SaveExpressInfo(merageTid, "ZTO", "0");
                                    SuccessCount = 1;
                                }
                            }
                            else
                            {
                                if (TradeStatusManager.FindTrade(expressMsg.Trade.Tid) <= 0)
                                {
                                    TradeStatusManager.CreateTrade(expressMsg.Trade.SellerNick, expressMsg.Trade.Tid, expressMsg.Trade.BuyerNick,
                                            expressMsg.Trade.Created, expressMsg.Trade.Modified);
                                }
                                TradeStatusManager.SaveExpressInfo(expressMsg.Trade.Tid, "ZTO", "0");
                                SuccessCount = 1;
                            }
                        }
                    }
                }
            }
            Utility.SetProgressBar(this, e.ProgressPercentage, "取消运单，已完成 " + e.ProgressPercentage + " 个...");
        }

        private void requestCancelWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelProgressBar(this);
            if (e.Error != null)
            {
                Utility.WriteLine(e.Error.ToString());
                MessageBox.Show("取消运单失败：" + e.Error.Message);
            }
        }

        /// <summary>
        /// Caches one QR-code image per SellerNick for the life of the dialog, so each shop's
        /// website is encoded only once.
        /// </summary>
        private Dictionary<string, byte[]> shopMailQRCodeList = new Dictionary<string, byte[]>();
        /// <summary>
        /// MinValue makes the first print in a session look hours old, so the repeat-print prompt
        /// never appears for it.
        /// </summary>
        private DateTime lastPrintAllTime = DateTime.MinValue;
        /// <summary>
        /// 打印
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> trdes = this.GetCheckedRows(this.grdTrades);
            if (trdes.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }
            List<string> orderIds = new List<string>();
            for (int d = 0; d < trdes.Count; d++)
            {
                if (trdes[d].Cells["colOrderId"].Value != null)
                {
                    orderIds.Add(trdes[d].Cells["colOrderId"].Value.ToString());
                }
            }
            if (orderIds.Count > 0)
            {

                List<ExpressMessage> expressMsgs = new List<ExpressMessage>();
                // Page numbers count only the rows that get printed: with three checked rows where
                // the middle one has no response, the others get pages 1 and 2.
                int pageNo = 1;
                foreach (string orderId in orderIds)
                {
                    if (orderResponses.ContainsKey(orderId))
                    {
                        ZTOOrderResponse res = orderResponses[orderId];
                        DataGridViewRow target = FindRow(orderId);
                        if (target != null)
                        {
                            ExpressMessage msg = target.Tag as ExpressMessage;
                            msg.OrderId = GetCellValue(target.Cells["colOrderId"]);
                            msg.ExpressCode = GetCellValue(target.Cells["colMainNo"]);
                            msg[wareExplainFormat] = GetCellValue(target.Cells["colExplain1"]);
                            msg.OrderNum = GetCellValue(target.Cells["colNum"]);
                            // A positive weight such as "1.5" is printed as "1.5KG"; zero gives an
                            // empty weight.
                            double weight = Utility.ParseDouble(GetCellValue(target.Cells["colWeight"]));
                            if (weight > 0)
                            {
                                msg.Weight = GetCellValue(target.Cells["colWeight"]) + "KG";
                            }
                            else
                            {
                                msg.Weight = string.Empty;
                            }

                            msg.ReceiverName = GetCellValue(target.Cells["colName"]);
                            msg.ReceiverTel = GetCellValue(target.Cells["colPhone"]);
                            msg.ReceiverMobile = GetCellValue(target.Cells["colMobile"]);

                            msg.ReceiverProvince = GetCellValue(target.Cells["colState"]);
                            msg.ReceiverCity = GetCellValue(target.Cells["colCity"]);
                            msg.ReceiverTown = GetCellValue(target.Cells["colDistrict"]);
                            msg.ReceiverAddress = GetCellValue(target.Cells["colAddress"]);
                            msg.ReceiverZipcode = GetCellValue(target.Cells["colZipcode"]);

                            msg.ReceiverForepartAdd = msg.ReceiverProvince + " " + msg.ReceiverCity + " " + msg.ReceiverTown;
                            msg.ReceiverFullAddress = msg.ReceiverProvince + " " + msg.ReceiverCity + " " + msg.ReceiverTown + " " + msg.ReceiverAddress;
                            // A site name is first derived from city and town, then replaced by
                            // the response's mark when one was returned.
                            msg.ReceiverSite = FrmImportTaobaoOrder.GetSiteName(msg.ReceiverCity, msg.ReceiverTown);
                            msg.BuyerMessage = GetCellValue(target.Cells["colBuyerMessage"]);
                            msg.OrderNote = GetCellValue(target.Cells["colMemo"]);

                            if (!string.IsNullOrEmpty(res.mark))
                            {
                                msg.ReceiverSite = res.mark;
                            }
                            msg.ReceiverSiteCode = res.sitecode;
                            msg.PackageCenterCode = res.sitecode;
                            msg.PackageCenterName = res.sitename;

                            ShopMail mail = AppCache.GetShopMail(msg.SellerNick);
                            // A shop with a non-empty website gets a QR code on the label; Website
                            // must not be null here.
                            if ((mail != null) && (!string.IsNullOrEmpty(mail.Website.Trim())))
                            {
                                if (shopMailQRCodeList.ContainsKey(msg.SellerNick))
                                {
                                    msg.ShopQRCode = shopMailQRCodeList[msg.SellerNick];
                                }
                                else
                                {
                                    shopMailQRCodeList[msg.SellerNick] = Utility.GetQrCodeBytes(mail.Website.Trim());
                                    msg.ShopQRCode = shopMailQRCodeList[msg.SellerNick];
                                }
                            }

                            // Formatted as, for example, "2024年3月5日", using the application's
                            // system time rather than the local clock.
                            msg.CurrDate = AppCache.SystemTime.ToString("yyyy年M月d日");
                            msg.PageNo = pageNo.ToString();
                            pageNo++;

                            expressMsgs.Add(msg);
                        }
                    }
                    else
                    {
                        DataGridViewRow target = FindRow(orderId);
                        if (target != null)
                        {
                            target.Cells["colResult"].Value = "请生成面单后再打印";
                            target.Cells["colResult"].Style.ForeColor = Color.Red;
                        }
                    }
                }//~foreach
                if (expressMsgs.Count <= 0)
                {
                    MessageBox.Show("打印失败，无有效订单");
                    return;
                }
                // The same handler serves both buttons; only btnPreview opens the preview.
                Print(expressMsgs, sender.Equals(btnPreview));
            }
            else
            {
                MessageBox.Show("没有可打印的订单");
            }
        }

        /// <summary>
        /// 打印快递单
        /// </summary>
        /// <param name="ds">物流单对象的列表</param>
        /// <param name="preview">是否预览</param>
        private void Print(List<ExpressMessage> ds, bool preview)
        {
            if (this.lstPrinter.SelectedIndex < 0)
            {
                Utility.ShowToolTip(this.lstPrinter, "请选择打印机", ToolTipIcon.Error);
                return;
            }

            // Asks for confirmation only for a real print of more than one label within 5 hours of
            // the last one; 30.2 minutes ago shows as "31分钟前".
            if (!preview && ds.Count > 1 && UserSetting.AlertRepeatPrint)
            {
                TimeSpan ts = DateTime.Now - lastPrintAllTime;
                if (ts.TotalHours < 5 && !Utility.ShowConfirmDialog(Math.Ceiling(ts.TotalMinutes)
                    + "分钟前已点过打印，是否再次打印？"))
                {
                    return;
                }
            }
            String rptName = GetDefaultReportName() + "_" + Utility.Ticket.OrganId + ".frx";

            String reportFile = System.Windows.Forms.Application.StartupPath + "/Reports/" + rptName;

            if (!File.Exists(reportFile))
            {
                reportFile = System.Windows.Forms.Application.StartupPath + "/Reports/" +
                 GetDefaultReportName() + ".frx";
            }

            Report report = new Report();
            if (!File.Exists(reportFile))
            {
                MessageBox.Show("无法加载报表文件");
                return;
            }

            report.Load(reportFile);
            report.RegisterData(ds, "ExpressForm");



            try
            {
                if (preview)
                {
                    report.Show();
                }
                else
                {
                    report.Prepare();
                    PrinterSettings printerSettings = new PrinterSettings();
                    printerSettings.PrinterName = this.lstPrinter.SelectedItem.ToString();
                    report.PrintPrepared(printerSettings);
                    lastPrintAllTime = DateTime.Now;
                    // This runs inside the try, so a failure while updating status shows the same
                    // message box although the labels were already sent to the printer.
                    this.UpdatePrintStatus(ds);
                }

            }
            catch (Exception e)
            {
                MessageBox.Show("显示报表时错误：" + e.Message);
            }
            finally
            {
                report.Dispose();
            }
        }

        /// <summary>
        /// 更新打印状态
        /// </summary>
        /// <param name="ds">快递单的集合</param>
        private void UpdatePrintStatus(List<ExpressMessage> ds)
        {
            UserSetting.ExpressTemplatePrinter["E-ZTO"] = this.lstPrinter.SelectedItem.ToString();
            UserSetting.SaveSettingValue("ExpressTemplatePrinter", UserSetting.ExpressTemplatePrinterToString());

            WSHelper.UserSetting.LastPrintEPlatform = "OTHER:ZTO";
            WSHelper.UserSetting.SaveSettingValue("LastPrintEPlatform", WSHelper.UserSetting.LastPrintEPlatform);

            List<string> waybillCodeList = new List<string>();
            foreach (ExpressMessage msg in ds)
            {
                waybillCodeList.Add(msg.ExpressCode);
                if (msg.Trade != null && msg.Trade.Tid > 0)
                {
                    SetPrintedStatus(msg.Trade.Tid, msg);
                    if (msg.Trade.BuyerMemo != null && msg.Trade.BuyerMemo.Length > 0)
                    {
                        string[] tids = msg.Trade.BuyerMemo.Split(',');
                        foreach (string tid in tids)
                        {
                            // Empty pieces from a trailing comma are skipped, and the shipment's
                            // own Tid is not marked twice. A non-numeric piece makes long.Parse
                            // throw, which ends up in Print's catch.
                            if (tid.Length > 0 && long.Parse(tid) != msg.Trade.Tid)
                            {
                                SetPrintedStatus(long.Parse(tid), msg);
                            }
                        }
                    }
                }
            }
            if (waybillCodeList.Count > 0)
            {
                WlbWaybillCodeV2Manager.UpdatePrinted("ZTO", waybillCodeList, 1);
            }

            {
                Dictionary<string, List<long>> orderMap = new Dictionary<string, List<long>>();
                Top.Api.Domain.Trade trade;
                foreach (ExpressMessage msg in ds)
                {
                    trade = msg.Trade;
                    // A SellerNick with a colon after its first character, such as "JD:shop", is
                    // left out of the notifications; names without a colon are kept.
                    if (trade != null && !string.IsNullOrEmpty(trade.SellerNick)
                        && trade.SellerNick.IndexOf(":") <= 0)
                    {
                        if (!orderMap.ContainsKey(trade.SellerNick))
                        {
                            orderMap[trade.SellerNick] = new List<long>();
                        }
                        // When merged ids are present, only those ids are notified for the shop,
                        // not the trade's own Tid.
                        if (msg.Trade.BuyerMemo != null && msg.Trade.BuyerMemo.Length > 0)
                        {
                            string[] tids = msg.Trade.BuyerMemo.Split(',');
                            foreach (string tid in tids)
                            {
                                if (tid.Length > 0) orderMap[trade.SellerNick].Add(long.Parse(tid));
                            }
                        }
                        else
                        {
                            orderMap[trade.SellerNick].Add(trade.Tid);
                        }
                    }
                }
                foreach (string shopId in orderMap.Keys)
                {
                    StringBuilder tids = new StringBuilder();
                    foreach (long tid in orderMap[shopId])
                    {
                        if (tids.Length > 0)
                        {
                            tids.Append(";");
                        }
                        tids.Append(tid);
                    }
                    if (tids.Length > 0)
                    {
                        Main.PushTBTradeTraceToQueue(tids.ToString(), shopId, "QIMEN_CP_NOTIFY");
                    }
                }
            }
        }

        /// <summary>
        /// Creates a local trade record from the shipment's trade fields when none exists yet, then
        /// sets its printed flag.
        /// </summary>
        private static void SetPrintedStatus(long tradeId, ExpressMessage msg)
        {
            if (TradeStatusManager.FindTrade(tradeId) <= 0)
            {
                TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tradeId, msg.Trade.BuyerNick,
                    msg.Trade.Created, msg.Trade.Modified);
            }
            TradeStatusManager.SetPrintedExpress(tradeId, true);
        }

        /// <summary>
        /// 表头复选框状态改变时，全选或全不选所有行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkHeader1_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            for (int r = 0; r < grdTrades.Rows.Count; r++)
            {
                grdTrades.Rows[r].Cells[0].Value = chk.Checked.ToString();
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Column 4 is the read-only item-list column; clicking it opens a text editor, and the
        /// cell changes only when the user confirms with OK.
        /// </summary>
        private void grdTrades_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                if (e.ColumnIndex == 4)//商品清单
                {
                    DlgWareExplainText pop = new DlgWareExplainText();
                    pop.Title = "商品清单";
                    pop.Content = GetCellValue(this.grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex]);
                    if (pop.ShowDialog(this).Equals(DialogResult.OK))
                    {
                        this.grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = pop.Content;
                    }
                }
            }
        }

        /// <summary>
        /// 激发dataGridView1_CellValueChanged事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdTrades_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            DataGridView currentGrid = sender as DataGridView;
            if (currentGrid.IsCurrentCellDirty)
            {
                if (currentGrid.CurrentCell.ColumnIndex == 0)
                {
                    currentGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
        }

        /// <summary>
        /// 模板设计
        /// </summary>
        private void btnTemplate_Click(object sender, EventArgs e)
        {
            String designFile = Application.StartupPath + "/Reports/" + GetDefaultReportName() + "_" + Utility.Ticket.OrganId + ".frx";
            if (!File.Exists(designFile))
            {
                String file = Application.StartupPath + "/Reports/" + GetDefaultReportName() + ".frx";
                if (!File.Exists(file))
                {
                    MessageBox.Show("找不到报表模板文件");
                    return;
                }
                File.Copy(file, designFile);
            }
            if (!File.Exists(designFile))
            {
                MessageBox.Show("无法加载报表文件：" + designFile);
                return;
            }

            FrmCustomDesigner d = new FrmCustomDesigner(designFile);
            d.ShowDialog(this);
        }

        /// <summary>
        /// 恢复模板
        /// </summary>
        private void btnRecover_Click(object sender, EventArgs e)
        {
            if (Utility.ShowConfirmDialog("恢复默认电子面单模板后，之前对该报表所做的修改将丢失.\n确定要恢复吗？"))
            {
                String designFile = Application.StartupPath + "/Reports/" + GetDefaultReportName() + "_" + Utility.Ticket.OrganId + ".frx";
                if (File.Exists(designFile))
                {
                    File.Delete(designFile);
                }
                MessageBox.Show("恢复成功！");
            }
        }

        /// <summary>
        /// Paints a 1-based row number into each row header, 12 pixels right and 5 pixels down from
        /// the row's corner, using the row font or the grid's default font.
        /// </summary>
        private void grdTrades_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush solidBrush = new SolidBrush(Color.Black))
            {
                String rowIdx = e.RowIndex.ToString();
                int intRowIdx = 0;
                // The string round trip simply yields e.RowIndex + 1, so row index 0 is drawn as
                // "1".
                intRowIdx = Convert.ToInt32(rowIdx) + 1;
                String strRowIdx = intRowIdx.ToString();

                e.Graphics.DrawString(strRowIdx, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, solidBrush,
                    e.RowBounds.Location.X + 12,
                    e.RowBounds.Location.Y + 5);
            }
        }
    }
}
