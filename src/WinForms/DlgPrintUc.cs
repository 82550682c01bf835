/*
 * Shows the given express messages in an editable grid, sends the checked rows to the courier's
 * order API to get waybill numbers, can cancel those waybills, and prints them through a
 * FastReport template. The constructor fills the printer list. Load reads the customer id and
 * password from a JSON option string, picks the item-list field format from the template text,
 * then fills the grid. Create and cancel run their API calls on BackgroundWorkers, and each
 * response is written back to its row in ProgressChanged, matched by order id. Printing accepts
 * only rows whose order id is in orderResponses, so a waybill must be created in this dialog
 * before its row can print.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using Top.Api.Domain;
using Top.Api.Response;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// The dialog is shown modally; Back, and a missing credential on Load, set DialogResult to
    /// Cancel, which closes it.
    /// </summary>
    public class DlgPrintUC : BasicForm
    {
        /// <summary>
        /// Container for designer components such as the tooltip; Dispose releases it.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Code reads the check box as column 0 and the item list as column 4 by index, and reads
        /// every other column by name, so changing the AddRange order in the designer affects those
        /// two handlers and BuildListItem.
        /// </summary>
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

        private Button btnRecover;

        private Button btnTemplate;

        /// <summary>
        /// The check box column stores the strings "True" and "False" (TrueValue and FalseValue),
        /// and chkHeader1 and BuildListItem write exactly those strings.
        /// </summary>
        private DataGridViewCheckBoxColumn colId;

        private DataGridViewTextBoxColumn colResult;

        /// <summary>
        /// Read-only. It starts with the message's ExpressCode, receives the bill code after a
        /// successful push, and is set to "0" after a successful cancel.
        /// </summary>
        private DataGridViewTextBoxColumn colMainNo;

        /// <summary>
        /// Editable. FindRow matches API responses back to rows by this text, so editing it changes
        /// which row a later response updates.
        /// </summary>
        private DataGridViewTextBoxColumn colOrderId;

        /// <summary>
        /// Read-only in the grid; grdTrades_CellClick edits it through a text dialog instead.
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

        /// <summary>
        /// 要单独处理的订单列表
        /// </summary>    
        public List<ExpressMessage> ExpressList
        {
            get { return expressList; }
            set { expressList = value; }
        }

        /// <summary>
        /// 保存成功的结果数量
        /// </summary>
        public int SuccessCount
        {
            // The progress handlers assign 1 after saving express info for any trade, so a caller
            // can read any nonzero value as "at least one trade was updated".
            get { return sendSareSuccess; }
            set { sendSareSuccess = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.grdTrades = new System.Windows.Forms.DataGridView();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnRecover = new System.Windows.Forms.Button();
            this.btnTemplate = new System.Windows.Forms.Button();
            this.btnPreview = new System.Windows.Forms.Button();
            this.lstPrinter = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnCreate = new System.Windows.Forms.Button();
            this.chkHeader1 = new System.Windows.Forms.CheckBox();
            this.colId = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colResult = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMainNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOrderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colExplain1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPhone = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMobile = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colState = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDistrict = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colZipcode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBuyerMessage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMemo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.grdTrades)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdTrades
            // 
            this.grdTrades.AllowUserToAddRows = false;
            this.grdTrades.AllowUserToOrderColumns = true;
            this.grdTrades.BackgroundColor = System.Drawing.Color.White;
            this.grdTrades.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdTrades.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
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
            this.grdTrades.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdTrades.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grdTrades.Location = new System.Drawing.Point(0, 49);
            this.grdTrades.Name = "grdTrades";
            this.grdTrades.RowHeadersWidth = 45;
            this.grdTrades.RowTemplate.Height = 23;
            this.grdTrades.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.grdTrades.Size = new System.Drawing.Size(1055, 469);
            this.grdTrades.TabIndex = 15;
            this.grdTrades.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.grdTrades_RowPostPaint);
            this.grdTrades.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdTrades_CellClick);
            this.grdTrades.CurrentCellDirtyStateChanged += new System.EventHandler(this.grdTrades_CurrentCellDirtyStateChanged);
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
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1055, 49);
            this.panel2.TabIndex = 17;
            // 
            // btnRecover
            // 
            this.btnRecover.Location = new System.Drawing.Point(776, 5);
            this.btnRecover.Name = "btnRecover";
            this.btnRecover.Size = new System.Drawing.Size(111, 38);
            this.btnRecover.TabIndex = 14;
            this.btnRecover.Text = "恢复模板(&R)";
            this.btnRecover.UseVisualStyleBackColor = true;
            this.btnRecover.Click += new System.EventHandler(this.btnRecover_Click);
            // 
            // btnTemplate
            // 
            this.btnTemplate.Location = new System.Drawing.Point(659, 5);
            this.btnTemplate.Name = "btnTemplate";
            this.btnTemplate.Size = new System.Drawing.Size(111, 38);
            this.btnTemplate.TabIndex = 13;
            this.btnTemplate.Text = "模板设计(&D)";
            this.btnTemplate.UseVisualStyleBackColor = true;
            this.btnTemplate.Click += new System.EventHandler(this.btnTemplate_Click);
            // 
            // btnPreview
            // 
            this.btnPreview.Location = new System.Drawing.Point(893, 5);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(111, 38);
            this.btnPreview.TabIndex = 12;
            this.btnPreview.Text = "打印预览(&V)";
            this.btnPreview.UseVisualStyleBackColor = true;
            this.btnPreview.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // lstPrinter
            // 
            this.lstPrinter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstPrinter.FormattingEnabled = true;
            this.lstPrinter.Location = new System.Drawing.Point(507, 15);
            this.lstPrinter.Name = "lstPrinter";
            this.lstPrinter.Size = new System.Drawing.Size(138, 20);
            this.lstPrinter.TabIndex = 10;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label5.Location = new System.Drawing.Point(464, 19);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 11;
            this.label5.Text = "打印机";
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(243, 5);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(85, 38);
            this.btnBack.TabIndex = 2;
            this.btnBack.Text = "返回(&B)";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(126, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(111, 38);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消电子面单(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click_1);
            // 
            // btnPrint
            // 
            this.btnPrint.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_print;
            this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.Location = new System.Drawing.Point(334, 5);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(113, 38);
            this.btnPrint.TabIndex = 2;
            this.btnPrint.Text = "打印面单(&P)";
            this.btnPrint.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnCreate
            // 
            this.btnCreate.Location = new System.Drawing.Point(8, 5);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(112, 38);
            this.btnCreate.TabIndex = 1;
            this.btnCreate.Text = "生成电子面单(&E)";
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // chkHeader1
            // 
            this.chkHeader1.AutoSize = true;
            this.chkHeader1.Location = new System.Drawing.Point(52, 53);
            this.chkHeader1.Name = "chkHeader1";
            this.chkHeader1.Size = new System.Drawing.Size(15, 14);
            this.chkHeader1.TabIndex = 18;
            this.chkHeader1.UseVisualStyleBackColor = true;
            this.chkHeader1.CheckedChanged += new System.EventHandler(this.chkHeader1_CheckedChanged);
            // 
            // colId
            // 
            this.colId.FalseValue = "False";
            this.colId.Frozen = true;
            this.colId.HeaderText = "";
            this.colId.MinimumWidth = 25;
            this.colId.Name = "colId";
            this.colId.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colId.TrueValue = "True";
            this.colId.Width = 25;
            // 
            // colResult
            // 
            this.colResult.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.colResult.DefaultCellStyle = dataGridViewCellStyle1;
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
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colNum.DefaultCellStyle = dataGridViewCellStyle2;
            this.colNum.HeaderText = "数量";
            this.colNum.Name = "colNum";
            this.colNum.Width = 55;
            // 
            // colWeight
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colWeight.DefaultCellStyle = dataGridViewCellStyle3;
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
            // DlgPrintUC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1055, 518);
            this.Controls.Add(this.chkHeader1);
            this.Controls.Add(this.grdTrades);
            this.Controls.Add(this.panel2);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MinimizeBox = false;
            this.Name = "DlgPrintUC";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "打印优速电子面单";
            this.Load += new System.EventHandler(this.DlgPrintUC_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdTrades)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// The grid rows hold these same objects in their Tag, so edits copied from the grid and
        /// returned bill codes end up in the caller's list.
        /// </summary>
        private List<ExpressMessage> expressList = new List<ExpressMessage>();

        /// <summary>
        /// Filled by the push ProgressChanged handler for every non-error response, keyed by
        /// response order code, and emptied per order by a successful cancel. btnPrint_Click uses
        /// it as the gate for printing.
        /// </summary>
        private Dictionary<string, UCExpressApi.UCExpressOrderInfoPushResponse> orderResponses = new Dictionary<string, UCExpressApi.UCExpressOrderInfoPushResponse>();

        /// <summary>
        /// Written on the UI thread by OrderCreate, keyed by the order id cell text, and read on
        /// the worker thread by requestWorker_DoWork using the response order code. A second create
        /// for the same id overwrites the earlier entry.
        /// </summary>
        private Dictionary<string, WlbWaybillCodeV2> waybillCodeMap = new Dictionary<string, WlbWaybillCodeV2>();

        /// <summary>
        /// Key passed to the ExpressMessage indexer to get and set the item-list text.
        /// ParseExplainFormat can replace this default.
        /// </summary>
        private string wareExplainFormat = "OrderWareExplain";

        private int sendSareSuccess;

        /// <summary>
        /// QR code bytes cached per seller nick for the life of the dialog, so each shop website is
        /// encoded only once.
        /// </summary>
        private Dictionary<string, byte[]> shopMailQRCodeList = new Dictionary<string, byte[]>();

        /// <summary>
        /// Starts at MinValue, so the first print is always more than five hours after it and never
        /// triggers the repeat-print prompt.
        /// </summary>
        DateTime lastPrintAllTime = DateTime.MinValue;


        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="ds"></param>
        public DlgPrintUC(List<ExpressMessage> ds)
        {
            // Restores the saved window size after the designer layout is built.
            InitializeComponent();
            this.InitializeLastSize();

            // Only stored here; BindTrades runs in Load, after the credentials are checked.
            ExpressList = ds;
            bindPrinterList();
        }

        /// <summary>
        /// 绑定打印机列表
        /// </summary>
        private void bindPrinterList()
        {
            // Uses the saved default printer, or the system default from a fresh PrintDocument
            // when the saved name is empty.
            string defPrinter = UserSetting.DefaultPrinter;
            if (defPrinter.Length <= 0)
            {
                PrintDocument pd = new PrintDocument();
                defPrinter = pd.PrinterSettings.PrinterName;
            }
            lstPrinter.Items.Clear();

            try
            {
                // Selects the installed printer whose name equals the default. The remembered
                // "E-UC" printer below may then override that choice.
                for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++)
                {
                    string printer = PrinterSettings.InstalledPrinters[i];
                    lstPrinter.Items.Add(printer);
                    if (printer.Equals(defPrinter))
                    {
                        lstPrinter.SelectedIndex = i;
                    }
                }
                // "E-UC" is the key UpdatePrintStatus writes after each real print, so the dialog
                // reopens on the printer used last.
                if (UserSetting.ExpressTemplatePrinter.ContainsKey("E-UC"))
                {
                    SelectedPrinter(UserSetting.ExpressTemplatePrinter["E-UC"]);
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                MessageBox.Show("没有可用打印机：" + ex.Message);
            }
        }
        //选中上次打印的打印机
        private void SelectedPrinter(string printer)
        {
            // Exact, case-sensitive match on the item text. If nothing matches, the current
            // selection is left unchanged.
            for (int i = 0; i < lstPrinter.Items.Count; i++)
            {
                if (lstPrinter.Items[i].ToString().Equals(printer))
                {
                    lstPrinter.SelectedIndex = i;
                    return;
                }
            }
        }

        /// <summary>
        /// Read from the "CustomerId" key of the option JSON in Load and sent with every push and
        /// cancel call.
        /// </summary>
        private string customerId;

        private string customerPwd;
        /// <summary>
        /// Parsed copy of UserSetting.UCELogisticsOption; customerPwd comes from its "Pwd" key.
        /// </summary>
        private JsonObject ucOption;

        /// <summary>
        /// Holds the most recent push worker; Submit replaces it on every create.
        /// </summary>
        private BackgroundWorker requestWorker;

        /// <summary>
        /// Holds the most recent cancel worker; Cancel replaces it each time.
        /// </summary>
        private BackgroundWorker requestCancelWorker;

        private void DlgPrintUC_Load(object sender, EventArgs e)
        {
            // An empty option string skips parsing, which leaves both credentials null so the
            // check below closes the dialog.
            if (!String.IsNullOrEmpty(UserSetting.UCELogisticsOption))
            {
                ucOption = new JsonObject();
                // Bad JSON or a missing key raises an exception here. Any credential not assigned
                // before the failure stays null, and the check below then closes the dialog.
                try
                {
                    ucOption.Import(new JsonTextReader(new System.IO.StringReader(UserSetting.UCELogisticsOption)));
                    customerId = ucOption["CustomerId"].ToString();
                    customerPwd = ucOption["Pwd"].ToString();
                }
                catch (Exception)
                {
                    MessageBox.Show("电子面单尚未配置");
                }
            }
            if (string.IsNullOrEmpty(customerId) || string.IsNullOrEmpty(customerPwd))
            {
                MessageBox.Show("电子面单尚未配置");
                // Setting DialogResult on a modal form closes it, and the return skips template
                // parsing and BindTrades.
                this.DialogResult = DialogResult.Cancel;
                return;
            }

            // Lookup order: first the organization's own template (for OrganId 12,
            // "rptExpressUcOfficial_12.frx"), then the shared default. Print and btnTemplate_Click
            // use the same order. If neither file exists, wareExplainFormat keeps its default.
            string tmplName = "rptExpressUcOfficial_" + Utility.Ticket.OrganId + ".frx";
            string reportFile = Application.StartupPath + "/Reports/" + tmplName;
            if (System.IO.File.Exists(reportFile))
            {
                ParseExplainFormat(reportFile);
            }
            else
            {
                reportFile = Application.StartupPath + "/Reports/rptExpressUcOfficial.frx";
                if (System.IO.File.Exists(reportFile))
                {
                    ParseExplainFormat(reportFile);
                }
            }
            BindTrades();
        }

        /// <summary>
        /// Searches the template text for a field reference of the form "[快递单.&lt;label&gt;]" for
        /// each format. The first key whose label is found becomes wareExplainFormat, so
        /// BuildListItem and printing read and write the matching ExpressMessage field.
        /// </summary>
        private void ParseExplainFormat(string reportFile)
        {
            Dictionary<string, string> formatList = new Dictionary<string, string>();
            formatList.Add("OrderWareExplain", "物件说明(自动)");
            formatList.Add("OrderWareExplain1", "物件说明(编码+规格+数量)");
            formatList.Add("OrderWareExplain2", "物件说明(名称+规格+数量)");
            formatList.Add("OrderWareExplain3", "物件说明(编码+数量)");
            formatList.Add("OrderWareExplain4", "物件说明(规格+数量)");
            formatList.Add("OrderWareExplain5", "物件说明(名称+数量)");
            formatList.Add("OrderWareExplain6", "物件说明(编码+SKU本地名+数量)");
            formatList.Add("OrderWareExplain7", "物件说明(编码+规格+数量+货架)");
            formatList.Add("OrderWareExplain8", "物件说明(名称+SKU本地名+数量)");
            formatList.Add("OrderWareExplain9", "物件说明(编码+数量+货架)");
            // Null or empty content skips the search and keeps the current format.
            string content = Utility.ReadTextFile(reportFile);
            if (!string.IsNullOrEmpty(content))
            {
                foreach (string key in formatList.Keys)
                {
                    // IndexOf must be greater than 0, so a reference that starts the file at
                    // position 0 does not count as a match.
                    if (content.IndexOf("[快递单." + formatList[key] + "]") > 0)
                    {
                        wareExplainFormat = key;
                        break;
                    }
                }
            }
            content = null;
        }

        /// <summary>
        /// 绑定订单列表
        /// </summary>
        private void  BindTrades()
	    {
		  // Each row's Tag keeps its ExpressMessage, which OrderCreate, the progress handlers and
		  // btnPrint_Click later read and update.
		  grdTrades.Rows.Clear();
		  foreach (ExpressMessage form in ExpressList)
		  {
			  int rIdx = grdTrades.Rows.Add(this.BuildListItem(form));
			  grdTrades.Rows[rIdx].Tag = form;
		  }
          // The header box starts unchecked, so setting it here raises CheckedChanged, which
          // writes "True" into every row's check cell.
          chkHeader1.Checked = true;
          grdTrades.CancelEdit(); // Mono edits the current check box cell and reads its "True" as unchecked
	    }

        /// <summary>
        /// 构造表格行数据
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        private object[] BuildListItem(ExpressMessage form)
        {
            // The value order must match the column order in AddRange. For example,
            // form[wareExplainFormat] is the fifth value and fills colExplain1 at index 4, and the
            // leading "True" sets the check box.
            return new object[] {
                "True",                    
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
        /// EditedFormattedValue also reflects a check box the user is still editing. Its text,
        /// "True" or "False", is converted with bool.Parse.
        /// </summary>
        private List<DataGridViewRow> GetCheckedRows(DataGridView grd)
        {
            List<DataGridViewRow> ordersList = new List<DataGridViewRow>();
            for (int i = 0; i < grd.Rows.Count; i++)
            {
                // Rows come back in grid order, and that order sets the order of API calls and of
                // printed page numbers.
                if (bool.Parse(grd.Rows[i].Cells[0].EditedFormattedValue.ToString()))
                {
                    ordersList.Add(grd.Rows[i]);
                }
            }

            return ordersList;
        }

        /// <summary>
        /// 生成电子面单
        /// </summary>
        private void OrderCreate()
        {
            // Builds one push request and one pending waybill record per checked row, then hands
            // the requests to Submit. Validation is left to checkData, called before this by
            // btnCreate_Click.
            List<UCExpressApi.UCExpressOrderInfoPushRequest> orders = new List<UCExpressApi.UCExpressOrderInfoPushRequest>();
            List<DataGridViewRow> rows = this.GetCheckedRows(grdTrades);
            if (rows.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }
            for (int i = 0; i < rows.Count; i++)
            {
                ExpressMessage msg = rows[i].Tag as ExpressMessage;
                // The map key is this cell text, while the request carries msg.OrderId. DoWork
                // finds the record by the response order code, so a record is saved only when
                // these agree.
                string origOrderId = GetCellValue(rows[i].Cells["colOrderId"]);
                // Copies the edited grid values into the message first, so the request, the saved
                // record and later printing all use what the user typed.
                msg.ReceiverName = GetCellValue(rows[i].Cells["colName"]);
                msg.ReceiverProvince = GetCellValue(rows[i].Cells["colState"]);
                msg.ReceiverCity = GetCellValue(rows[i].Cells["colCity"]);
                msg.ReceiverTown = GetCellValue(rows[i].Cells["colDistrict"]);
                msg.ReceiverAddress = GetCellValue(rows[i].Cells["colAddress"]);
                msg.ReceiverTel = GetCellValue(rows[i].Cells["colPhone"]);
                msg.ReceiverMobile = GetCellValue(rows[i].Cells["colMobile"]);
                msg.Weight = GetCellValue(rows[i].Cells["colWeight"]);

                UCExpressApi.UCExpressOrderInfoPushRequest order = new UCExpressApi.UCExpressOrderInfoPushRequest();
                order.customerId = customerId;
                order.orderCode = msg.OrderId;
                order.senderName = msg.SenderName;
                order.senderPostcode = msg.SenderZipcode;
                order.senderPhone = msg.SenderTel;
                order.senderMobile = msg.SenderMobile;
                order.senderProvince = msg.SenderProvince;
                order.senderCity = msg.SenderCity;
                // An empty sender district is replaced with a fixed placeholder district name;
                // receiverCounty below gets the same treatment.
                order.senderCounty = string.IsNullOrEmpty(msg.SenderTown) ? "其他区" : msg.SenderTown;
                order.senderAddress = msg.SenderAddress;
                order.receiverName = msg.ReceiverName;
                order.receiverPostcode = msg.ReceiverZipcode;
                order.receiverPhone = msg.ReceiverTel;
                order.receiverMobile = msg.ReceiverMobile;
                // For seller nicks starting with "JD:", the mobile is always replaced by a string
                // of eleven zeros, and the phone is replaced only when it has a value.
                if (msg.SellerNick.StartsWith("JD:"))
                {
                    if (!string.IsNullOrEmpty(order.receiverPhone))
                    {
                        order.receiverPhone = "00000000000";
                    }
                    order.receiverMobile = "00000000000";
                }

                order.receiverProvince = msg.ReceiverProvince;
                order.receiverCity = msg.ReceiverCity;
                order.receiverCounty = string.IsNullOrEmpty(msg.ReceiverTown) ? "其他区" : msg.ReceiverTown;
                order.receiverAddress = msg.ReceiverAddress;
                // A null weight becomes an empty string before "KG" is removed. For example,
                // "1.5KG" becomes "1.5" and is parsed as 1.5.
                order.goodsWeight = Utility.ParseDouble((msg.Weight ?? string.Empty).Replace("KG", string.Empty));
                orders.Add(order);
                // 连接保存数据
                WlbWaybillCodeV2 code = new WlbWaybillCodeV2();
                // The record is built now but saved only by requestWorker_DoWork, after the API
                // returns a bill code for it.
                code.Branch = "优速直联";
                code.ProductType = "STANDARD_EXPRESS";
                code.SellerNick = msg.SellerNick;
                code.OrderId = origOrderId;
                code.CP = "UC";
                code.Province = msg.ReceiverProvince;
                code.City = msg.ReceiverCity;
                code.Town = msg.ReceiverTown;
                code.Address = msg.ReceiverAddress;
                code.Mobile = msg.ReceiverMobile;
                // The record's contact number falls back to the landline when the mobile cell is
                // empty.
                if (string.IsNullOrEmpty(code.Mobile))
                {
                    code.Mobile = msg.ReceiverTel;
                }
                code.Name = msg.ReceiverName;
                if (!string.IsNullOrEmpty(msg.Weight))
                {
                    // Removes "KG" and trims the rest; for example, " 2 KG" becomes "2" before
                    // parsing to a decimal.
                    code.Weight = Utility.ParseDecimal(msg.Weight.Replace("KG", string.Empty).Trim());
                }
                code.PrintConfig = GetCellValue(rows[i].Cells["colExplain1"]);
                code.Memo = GetCellValue(rows[i].Cells["colMemo"]);

                // Keyed by the order id cell, so checking the same id twice keeps only the last
                // row's record.
                waybillCodeMap[origOrderId] = code;
            }
            if (orders.Count <= 0)
            {
                MessageBox.Show("没有可打印的订单数据");
                return;
            }
            Submit(orders);
        }

        /// <summary>
        /// Marks every failing checked row with ErrorText, which the grid shows as a red mark in
        /// the row header. When a row fails several checks, the last failing check's text is kept.
        /// Returns true only when no checked row failed.
        /// </summary>
        private bool checkData()
        {
            bool checkStatus = false;
            List<DataGridViewRow> rows = this.GetCheckedRows(grdTrades);
            for (var i = 0; i < rows.Count; i++)
            {
                if (IsEmptyCell(rows[i].Cells["colOrderId"]))
                {
                    rows[i].ErrorText = "订单编号为空";
                    checkStatus = true;
                }
                if (IsEmptyCell(rows[i].Cells["colName"]))
                {
                    rows[i].ErrorText = "收件人为空";
                    checkStatus = true;
                }
                if (IsEmptyCell(rows[i].Cells["colState"]))
                {
                    rows[i].ErrorText = "省份/直辖市为空";
                    checkStatus = true;
                }
                if (IsEmptyCell(rows[i].Cells["colCity"]))
                {
                    rows[i].ErrorText = "城市为空";
                    checkStatus = true;
                }
                if (IsEmptyCell(rows[i].Cells["colAddress"]))
                {
                    rows[i].ErrorText = "街道地址为空";
                    checkStatus = true;
                }
                // At least one of landline or mobile is required. The "**" test runs only when the
                // mobile cell has a value, which also keeps Value.ToString from running on a null.
                if (IsEmptyCell(rows[i].Cells["colPhone"]) && IsEmptyCell(rows[i].Cells["colMobile"]))
                {
                    rows[i].ErrorText = "电话和手机号需提供一项";
                    checkStatus = true;
                }
                else if (!IsEmptyCell(rows[i].Cells["colMobile"]) && rows[i].Cells["colMobile"].Value.ToString().IndexOf("**") >= 0)
                {
                    rows[i].ErrorText = "手机号不完整";
                    checkStatus = true;
                }
            }
            // checkStatus records whether any error was found, so the result is its negation.
            return !checkStatus;
        }

        /// <summary>
        /// Treats both a null Value and text that converts to an empty string as empty.
        /// </summary>
        private bool IsEmptyCell(DataGridViewCell cell)
        {
            return cell.Value == null || string.IsNullOrEmpty(cell.Value.ToString());
        }
        /// <summary>
        /// Returns null for a null Value instead of an empty string, so callers and the fields they
        /// fill can receive null.
        /// </summary>
        private string GetCellValue(DataGridViewCell cell)
        {
            if (cell.Value == null)
            {
                return null;
            }
            return cell.Value.ToString();
        }
       

        /// <summary>
        /// Shows a progress bar sized to the request count, then runs the pushes on a new worker.
        /// ReportProgress carries the number of orders completed, not a percentage.
        /// </summary>
        private void Submit(List<UCExpressApi.UCExpressOrderInfoPushRequest> orders)
        {
            if (this.requestWorker != null)
            {
                this.requestWorker.CancelAsync();
            }
            Utility.ShowProgressBar(this, orders.Count, "正在准备...");
            this.requestWorker = new BackgroundWorker();
            this.requestWorker.WorkerSupportsCancellation = true;
            this.requestWorker.DoWork += new DoWorkEventHandler(this.requestWorker_DoWork);
            this.requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.requestWorker_RunWorkerCompleted);
            this.requestWorker.WorkerReportsProgress = true;
            this.requestWorker.ProgressChanged += new ProgressChangedEventHandler(this.requestWorker_ProgressChanged);
            // The request list is passed as the worker argument, so DoWork reads requests from it
            // and not from the grid.
            this.requestWorker.RunWorkerAsync(orders);
        }

        /// <summary>
        /// Runs on a worker thread and calls the API for each order in turn. Results reach the UI
        /// only through ReportProgress and RunWorkerCompleted.
        /// </summary>
        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<UCExpressApi.UCExpressOrderInfoPushRequest> orders = e.Argument as List<UCExpressApi.UCExpressOrderInfoPushRequest>;
            BackgroundWorker bgWorker = sender as BackgroundWorker;
            List<WlbWaybillCodeV2> resultList = new List<WlbWaybillCodeV2>();
            List<string> ipTracks = new List<string>();
            try
            {
            for (int i = 0; i < orders.Count; i++)
            {
                // Each call is synchronous, so orders are pushed one after another in checked-row
                // order.
                UCExpressApi.UCExpressOrderInfoPushResponse response = UCExpressApi.OrderInfoPush(customerId,customerPwd, orders[i]);
                // When the response has no order code, the request's code is used, so the map
                // lookup below and FindRow in ProgressChanged still find the order.
                if (response.orderCode == null)
                {
                    response.orderCode = orders[i].orderCode;
                }
                // A record is saved only for a successful response that has a bill code and a
                // matching map entry. The response destination is stored as the record's
                // ShortAddress.
                if (!response.IsError && !string.IsNullOrEmpty(response.billCode) && waybillCodeMap.ContainsKey(response.orderCode))
                {
                    WlbWaybillCodeV2 code = waybillCodeMap[response.orderCode];
                    code.WaybillCode = response.billCode;
                    code.ShortAddress = response.destination;
                    resultList.Add(code);
                }
                // The first argument is the completed count. For example, after the third order
                // ProgressPercentage is 3 and the progress text shows 3.
                bgWorker.ReportProgress(i + 1, response);
                // Order codes, split on commas, are collected only when an IP address is cached.
                // They are sent in batches once the list reaches 90 entries, and the list is then
                // cleared.
                if (!string.IsNullOrEmpty(AppCache.IpAddress))
                {
                    ipTracks.AddRange(response.orderCode.Split(','));
                    if (ipTracks.Count >= 90)
                    {
                        YchSDK.SendOrder(Utility.FirstTaobaoNick, AppCache.IpAddress, HardwareInfo.GetSID(), "http://www.uc-logistics.com/ucebill/services/OrderInfService?wsdl", ipTracks, "优速");
                        ipTracks.Clear();
                    }
                }
            }
            // Sends whatever codes are left after the last full batch.
            YchSDK.SendOrder(Utility.FirstTaobaoNick, AppCache.IpAddress, HardwareInfo.GetSID(), "http://www.uc-logistics.com/ucebill/services/OrderInfService?wsdl", ipTracks, "优速");
            }
            finally
            {
            if (resultList.Count > 0)
            {
                // Codes are saved in one batch only after the pushing stops, even when an
                // exception ends the loop early.
                WlbWaybillCodeV2Manager.SaveWlbWaybillCode(resultList);
                Utility.ReportUserLog("14", "非菜鸟面单", "1435", "优速直联", "生成优速电子面单(" + resultList.Count + "单)");
            }
            }
            // Reached only when the loop and the save finish. An exception skips it and reaches
            // RunWorkerCompleted as e.Error, after the finally block has run.
            e.Result = true;
        }

        // 处理成功结果
        private void requestWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread once per response. It updates the matching row, stores
            // successful responses for printing, and writes the bill code to local trade records.
            UCExpressApi.UCExpressOrderInfoPushResponse response = e.UserState as UCExpressApi.UCExpressOrderInfoPushResponse;
            // A row whose order id cell no longer equals the response code is not found, and it
            // keeps its "等待处理" status.
            DataGridViewRow row = this.FindRow(response.orderCode);
            if (row != null)
            {
                // Errors show the API message in red. Success shows a fixed text in blue and keeps
                // the response for btnPrint_Click.
                if (response.IsError)
                {
                    row.Cells["colResult"].Value = response.ErrorMessage;
                    row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Red;
                }
                else
                {
                    row.Cells["colResult"].Value = "下单成功";
                    row.Cells["colMainNo"].Value = response.billCode;
                    row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Blue;
                    orderResponses[response.orderCode] = response;
                }
                // The bill code goes into both the grid and the tagged message, so printing and
                // cancelling see it.
                if (!response.IsError && !string.IsNullOrEmpty(response.billCode))
                {
                    row.Cells["colMainNo"].Value = response.billCode;
                    if (row.Tag != null)
                    {
                        ExpressMessage msg = row.Tag as ExpressMessage;
                        msg.ExpressCode = response.billCode;
                        if (msg.Trade != null)
                        {
                            // 可能是合并物件
                            if (!string.IsNullOrEmpty(msg.Trade.BuyerMemo))
                            {
                                // BuyerMemo holds comma-separated trade ids of a merged order.
                                // Every non-empty piece must parse as a long, or long.Parse throws on the UI
                                // thread.
                                string[] tradeIdList = msg.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (string tidItem in tradeIdList)
                                {
                                    long tradeId = long.Parse(tidItem);
                                    // A local trade record is created first if none exists, then
                                    // the express company "UC" and the bill code are saved for
                                    // each trade id listed in BuyerMemo.
                                    if (TradeStatusManager.FindTrade(tradeId) <= 0)
                                    {
                                        TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tradeId, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
                                    }
                                    TradeStatusManager.SaveExpressInfo(tradeId, "UC", response.billCode);
                                    // Only trades that Utility.IsTBTrade accepts get a
                                    // "QIMEN_ERP_CHECK" trace event queued.
                                    if (Utility.IsTBTrade(msg.Trade.SellerNick))
                                    {
                                        Main.PushTBTradeTraceToQueue(tradeId.ToString(), msg.Trade.SellerNick, "QIMEN_ERP_CHECK");
                                    }
                                    SuccessCount = 1;
                                }
                            }
                            else
                            {
                                // With no merged id list, the single trade Tid gets the same
                                // create-then-save steps.
                                if (TradeStatusManager.FindTrade(msg.Trade.Tid) <= 0)
                                {
                                    TradeStatusManager.CreateTrade(msg.Trade.SellerNick, msg.Trade.Tid, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
                                }
                                TradeStatusManager.SaveExpressInfo(msg.Trade.Tid, "UC", response.billCode);
                                if (Utility.IsTBTrade(msg.Trade.SellerNick))
                                {
                                    Main.PushTBTradeTraceToQueue(msg.Trade.Tid.ToString(), msg.Trade.SellerNick, "QIMEN_ERP_CHECK");
                                }
                                SuccessCount = 1;
                            }
                        }
                    }
                }
            }
            // The progress text uses the completed count carried in ProgressPercentage.
            Utility.SetProgressBar(this, e.ProgressPercentage, "下单中，已完成 " + e.ProgressPercentage + " 个...");
        }

        /// <summary>
        /// Closes the progress bar and reports any exception raised by DoWork.
        /// </summary>
        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker can finish after the dialog has closed, so progress and message UI is
            // skipped for a disposed form.
            if (this.IsDisposed)
            {
                return;
            }            
            Utility.CancelProgressBar(this);
            // e.Error holds an exception thrown inside DoWork, including one from the final save
            // in its finally block.
            if (e.Error != null)
            {
                Utility.WriteLine(e.Error.ToString());
                MessageBox.Show("生成电子面单时错误：" + e.Error.Message);
            }
        }

        /// <summary>
        /// Linear scan that returns the first row whose order id text equals orderNo exactly. When
        /// ids repeat, only the first row is updated.
        /// </summary>
        private DataGridViewRow FindRow(string orderNo)
        {
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                if (grdTrades.Rows[i].Cells["colOrderId"].Value != null && orderNo.Equals(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString()))
                {
                    return grdTrades.Rows[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Nothing is sent unless every checked row passes checkData.
        /// </summary>
        private void btnCreate_Click(object sender, EventArgs e)
        {
            if (checkData())
            {
                this.OrderCreate();
            }
            else
            {
                MessageBox.Show("数据有误，请先排查红叹号标注的行");
            }
        }

				/// <summary>
				/// 取消下单
				/// </summary>
				/// <param name="sender"></param>
				/// <param name="e"></param>
        private void btnCancel_Click_1(object sender, EventArgs e)
        {
            // Collects the checked rows that have both an order id and a waybill cell value, asks
            // for confirmation with their count, then starts Cancel.
            List<DataGridViewRow> rows = this.GetCheckedRows(grdTrades);
            if (rows.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }
            List<string[]> orders = new List<string[]>();
            for (int i = 0; i < rows.Count; i++)
            {
                // A row whose waybill cell is null is skipped, so a row with no ExpressCode that
                // was never created is left out.
                if (rows[i].Cells["colOrderId"].Value != null && rows[i].Cells["colMainNo"].Value != null)
                {
                    orders.Add(new string[] { rows[i].Cells["colOrderId"].Value.ToString(), rows[i].Cells["colMainNo"].Value.ToString() });
                }
            }
            if (orders.Count > 0)
            {
                if (Utility.ShowConfirmDialog("确定取消这" + orders.Count + "个电子面单吗？"))
                {
                    this.Cancel(orders);
                }
            }
            else
            {
                MessageBox.Show("没有可取消的订单");
            }
        }

        /// <summary>
        /// Same worker setup as Submit, but each item is a string pair: order id at index 0 and
        /// waybill number at index 1.
        /// </summary>
        private void Cancel(List<string[]> orders)
        {
            if (this.requestCancelWorker != null)
            {
                this.requestCancelWorker.CancelAsync();
            }
            Utility.ShowProgressBar(this, orders.Count, "正在准备...");
            this.requestCancelWorker = new BackgroundWorker();
            this.requestCancelWorker.WorkerSupportsCancellation = true;
            this.requestCancelWorker.DoWork += new DoWorkEventHandler(this.requestCancelWorker_DoWork);
            this.requestCancelWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.requestCancelWorker_RunWorkerCompleted);
            this.requestCancelWorker.WorkerReportsProgress = true;
            this.requestCancelWorker.ProgressChanged += new ProgressChangedEventHandler(this.requestCancelWorker_ProgressChanged);
            this.requestCancelWorker.RunWorkerAsync(orders);
        }

        /// <summary>
        /// Runs on a worker thread. The API cancels by order id, and the waybill numbers of
        /// successful cancels are marked canceled in one batch after the loop.
        /// </summary>
        private void requestCancelWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<string[]> orders = e.Argument as List<string[]>;
            BackgroundWorker bgWorker = sender as BackgroundWorker;
            List<string> resultList = new List<string>();
            for (int i = 0; i < orders.Count; i++)
            {
                // Only the order id is sent; the waybill number is used only for the local batch
                // update.
                UCExpressApi.UCExpressOrderCancelResponse response = UCExpressApi.OrderCancel(customerId, customerPwd, orders[i][0]);
                if (response.orderCode == null)
                {
                    response.orderCode = orders[i][0];
                }
                // Uses the request's order id when the response has none, so the progress handler
                // can still find the row.
                if (!response.IsError)
                {
                    resultList.Add(orders[i][1]);
                }
                bgWorker.ReportProgress(i + 1, response);
            }
            // The batch update runs only when at least one cancel succeeded, and only after every
            // call has returned.
            if (resultList.Count > 0)
            {
                WlbWaybillCodeV2Manager.UpdateCanceled("UC", resultList);
            }
            e.Result = true;
        }

        /// <summary>
        /// 处理成功结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestCancelWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread per cancel response. On success it removes the stored push
            // response, so btnPrint_Click refuses the row until it is created again.
            UCExpressApi.UCExpressOrderCancelResponse msg = e.UserState as UCExpressApi.UCExpressOrderCancelResponse;
            DataGridViewRow row = this.FindRow(msg.orderCode);
            if (row != null)
            {
                if (msg.IsError)
                {
                    row.Cells["colResult"].Value = msg.ErrorMessage;
                    row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Red;
                }
                else
                {
                    // "0" in the waybill cell replaces the number; the trade updates below save
                    // the same "0".
                    row.Cells["colResult"].Value = "取消成功";
                    row.Cells["colMainNo"].Value = "0";
                    row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Blue;
                    orderResponses.Remove(msg.orderCode);
                }
                // The trade updates depend only on the response carrying a bill code, not on the
                // IsError branch above.
                if (!string.IsNullOrEmpty(msg.billCode))
                {
                    row.Cells["colMainNo"].Value = "0";
                    if (row.Tag != null)
                    {
                        ExpressMessage expMsg = row.Tag as ExpressMessage;
                        expMsg.ExpressCode = "0";
                        if (expMsg.Trade != null)
                        {
                            // 可能是合并物件
                            if (!string.IsNullOrEmpty(expMsg.Trade.BuyerMemo))
                            {
                                // Merged trades listed in BuyerMemo each get express info "0"; the
                                // single-trade branch below does the same for Tid.
                                string[] tradeIdList = expMsg.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (string tidItem in tradeIdList)
                                {
                                    long tradeId = long.Parse(tidItem);
                                    if (TradeStatusManager.FindTrade(tradeId) <= 0)
                                    {
                                        TradeStatusManager.CreateTrade(expMsg.Trade.SellerNick, tradeId, expMsg.Trade.BuyerNick, expMsg.Trade.Created, expMsg.Trade.Modified);
                                    }
                                    TradeStatusManager.SaveExpressInfo(tradeId, "UC", "0");
                                    SuccessCount = 1;
                                }
                            }
                            else
                            {
                                if (TradeStatusManager.FindTrade(expMsg.Trade.Tid) <= 0)
                                {
                                    TradeStatusManager.CreateTrade(expMsg.Trade.SellerNick, expMsg.Trade.Tid, expMsg.Trade.BuyerNick, expMsg.Trade.Created, expMsg.Trade.Modified);
                                }
                                TradeStatusManager.SaveExpressInfo(expMsg.Trade.Tid, "UC", "0");
                                SuccessCount = 1;
                            }
                        }
                    }
                }
            }

            Utility.SetProgressBar(this, e.ProgressPercentage, "取消运单，已完成 " + e.ProgressPercentage + " 个...");
        }

				/// <summary>
				/// 处理完成
				/// </summary>
				/// <param name="sender"></param>
				/// <param name="e"></param>
        private void requestCancelWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Only closes the progress bar; the cancel path shows no message for e.Error.
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelProgressBar(this);
        }

        /// <summary>
        /// Shared by the print and preview buttons, with sender choosing the mode. It copies the
        /// current grid values into each tagged message and builds the list that goes to the
        /// report.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = this.GetCheckedRows(grdTrades);
            if (rows.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }
            // Rows with a null order id cell are skipped before any lookup.
            List<string> origOrderIds = new List<string>();
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].Cells["colOrderId"].Value != null)
                {
                    origOrderIds.Add(rows[i].Cells["colOrderId"].Value.ToString());
                }
            }
            if (origOrderIds.Count > 0)
            {
                List<ExpressMessage> resultList = new List<ExpressMessage>();
                int pageNo = 1;
                foreach (string origOrderId in origOrderIds)
                {
                    // Only ids with a stored push response can print; the others are marked red in
                    // the else branch below.
                    if (orderResponses.ContainsKey(origOrderId))
                    {
                        UCExpressApi.UCExpressOrderInfoPushResponse response = orderResponses[origOrderId];
                        DataGridViewRow row = this.FindRow(origOrderId);
                        if (row != null)
                        {
                            ExpressMessage msg = row.Tag as ExpressMessage;
                            // The grid is read again at print time, so edits made after creation
                            // appear on the label.
                            msg.OrderId = GetCellValue(row.Cells["colOrderId"]);
                            msg.ExpressCode = GetCellValue(row.Cells["colMainNo"]);
                            msg[this.wareExplainFormat] = GetCellValue(row.Cells["colExplain1"]);
                            msg.OrderNum = GetCellValue(row.Cells["colNum"]);
                            // A weight that parses above 0 gets a "KG" suffix, so "1.2" prints as
                            // "1.2KG"; a value parsing to 0 or less prints as empty.
                            double weight = Utility.ParseDouble(GetCellValue(row.Cells["colWeight"]));
                            if (weight > 0)
                            {
                                msg.Weight = GetCellValue(row.Cells["colWeight"]) + "KG";
                            }
                            else
                            {
                                msg.Weight = string.Empty;
                            }

                            msg.ReceiverName = GetCellValue(row.Cells["colName"]);
                            msg.ReceiverTel = GetCellValue(row.Cells["colPhone"]);
                            msg.ReceiverMobile = GetCellValue(row.Cells["colMobile"]);
                            // The label mobile falls back to the landline when the mobile cell is
                            // empty.
                            if (string.IsNullOrEmpty(msg.ReceiverMobile))
                            {
                                msg.ReceiverMobile = msg.ReceiverTel;
                            }
                            msg.ReceiverProvince = GetCellValue(row.Cells["colState"]);
                            msg.ReceiverCity = GetCellValue(row.Cells["colCity"]);
                            msg.ReceiverTown = GetCellValue(row.Cells["colDistrict"]);
                            msg.ReceiverAddress = GetCellValue(row.Cells["colAddress"]);
                            msg.ReceiverZipcode = GetCellValue(row.Cells["colZipcode"]);
                            // Space-joined pieces; for example, province A, city B and district C
                            // give "A B C", and the full address appends the street.
                            msg.ReceiverForepartAdd = msg.ReceiverProvince + " " + msg.ReceiverCity + " " + msg.ReceiverTown;
                            msg.ReceiverFullAddress = msg.ReceiverProvince + " " + msg.ReceiverCity + " " + msg.ReceiverTown + " " + msg.ReceiverAddress;
                            // The site name from the city and district lookup is replaced by the
                            // API's destination whenever the response has one.
                            msg.ReceiverSite = FrmImportTaobaoOrder.GetSiteName(msg.ReceiverCity, msg.ReceiverTown);
                            msg.BuyerMessage = GetCellValue(row.Cells["colBuyerMessage"]);
                            msg.OrderNote = GetCellValue(row.Cells["colMemo"]);

                            if (!string.IsNullOrEmpty(response.destination))
                            {
                                msg.ReceiverSite = response.destination;
                            }
                            ShopMail shopMail = AppCache.GetShopMail(msg.SellerNick);
                            // A QR code is added only when the seller's shop mail has a non-blank
                            // website. The code is generated once per seller and then taken from
                            // shopMailQRCodeList.
                            if (shopMail != null && !string.IsNullOrEmpty(shopMail.Website.Trim()))
                            {
                                if (shopMailQRCodeList.ContainsKey(msg.SellerNick))
                                {
                                    msg.ShopQRCode = shopMailQRCodeList[msg.SellerNick];
                                }
                                else
                                {
                                    shopMailQRCodeList[msg.SellerNick] = Utility.GetQrCodeBytes(shopMail.Website.Trim());
                                    msg.ShopQRCode = shopMailQRCodeList[msg.SellerNick];
                                }
                            }
                            msg.Extend1 = "标准快递";
                            // Page numbers run 1, 2, 3 in checked-row order and count only the
                            // rows that actually print.
                            msg.PageNo = pageNo.ToString();
                            pageNo++;
                            resultList.Add(msg);
                        }
                    }
                    else
                    {
                        // Rows never created in this dialog get a red prompt in the result column
                        // instead of printing.
                        DataGridViewRow row = this.FindRow(origOrderId);
                        if (row != null)
                        {
                            row.Cells["colResult"].Value = "请生成面单后再打印";
                            row.Cells["colResult"].Style.ForeColor = Color.Red;
                        }
                    }
                }
                if (resultList.Count <= 0)
                {
                    MessageBox.Show("打印失败，无有效订单");
                    return;
                }
                // Preview is chosen by sender identity, so only btnPreview opens the report on
                // screen.
                Print(resultList, sender.Equals(btnPreview));
            }
            else
            {
                MessageBox.Show("没有可打印的订单");
            }
        }

        /// <summary>
        /// Loads the template, binds the messages and either previews or prints. Print status is
        /// recorded only after a real print succeeds.
        /// </summary>
        private void Print(List<ExpressMessage> ds, bool preview)
        {
            // A printer must be selected even for preview, and a tooltip is shown on the combo
            // instead of a message box.
            if (lstPrinter.SelectedIndex < 0)
            {
                Utility.ShowToolTip(lstPrinter, "请选择打印机", ToolTipIcon.Error);
                return;
            }
            // Applies only to a real print of more than one message with AlertRepeatPrint on and a
            // last print under 5 hours ago. For example, 12.3 minutes ago shows as 13 in the
            // prompt.
            if (!preview && ds.Count > 1 && UserSetting.AlertRepeatPrint)
            {
                TimeSpan ts = DateTime.Now - lastPrintAllTime;
                if (ts.TotalHours < 5)
                {
                    // Declining the prompt cancels the whole print.
                    if (!Utility.ShowConfirmDialog(Math.Ceiling(ts.TotalMinutes) + "分钟前已点过打印，是否再次打印？"))
                    {
                        return;
                    }
                }
            }

            // Same template lookup order as Load: the organization's file first, then the shared
            // default.
            string tmplName = "rptExpressUcOfficial_" + Utility.Ticket.OrganId + ".frx";
            string reportFile = Application.StartupPath + "/Reports/" + tmplName;
            if (!System.IO.File.Exists(reportFile))
            {
                reportFile = Application.StartupPath + "/Reports/rptExpressUcOfficial.frx";
            }
            // If neither template file exists, the method returns here with a message.
            FastReport.Report report = new FastReport.Report();
            if (!System.IO.File.Exists(reportFile))
            {
                MessageBox.Show("无法加载报表文件");
                return;
            }
            report.Load(reportFile);
            // The list is registered under the name "ExpressForm", which the template's data bands
            // must use.
            report.RegisterData(ds, "ExpressForm");
            try
            {
                // Preview only shows the report; it does not change lastPrintAllTime or any saved
                // print status.
                if (preview)
                {
                    report.Show();
                }
                else
                {
                    // The report is prepared first and then printed to the printer selected in the
                    // combo.
                    report.Prepare();
                    PrinterSettings printerSettings = new PrinterSettings();
                    printerSettings.PrinterName = lstPrinter.SelectedItem.ToString();
                    report.PrintPrepared(printerSettings);
                    // The time and status are updated only after PrintPrepared returns without an
                    // exception.
                    lastPrintAllTime = DateTime.Now;
                    UpdatePrintStatus(ds);
                }
            }
            catch (Exception ex)
            {
                // Load, prepare and print errors are all shown here, and the finally block
                // disposes the report in every case.
                MessageBox.Show("显示报表时错误：" + ex.Message);
            }
            finally
            {
                report.Dispose();
            }
        }

        /// <summary>
        /// Saves the printer used, marks the local trades and waybill codes as printed, and queues
        /// one notify event per seller.
        /// </summary>
        private void UpdatePrintStatus(List<ExpressMessage> ds)
        {
            // The saved printer is what bindPrinterList reselects the next time the dialog opens.
            UserSetting.ExpressTemplatePrinter["E-UC"] = lstPrinter.SelectedItem.ToString();
            UserSetting.SaveSettingValue("ExpressTemplatePrinter", UserSetting.ExpressTemplatePrinterToString());

            WSHelper.UserSetting.LastPrintEPlatform = "OTHER:UC";
            WSHelper.UserSetting.SaveSettingValue("LastPrintEPlatform", WSHelper.UserSetting.LastPrintEPlatform);

            // Every message's ExpressCode is collected. Only messages with a positive Tid mark
            // their trade as printed, along with each merged id in BuyerMemo other than the main
            // one.
            List<string> expressCodes = new List<string>();
            foreach (ExpressMessage msg in ds)
            {
                expressCodes.Add(msg.ExpressCode);
                if (msg.Trade != null && msg.Trade.Tid > 0)
                {
                    SetPrintedStatus(msg.Trade.Tid, msg);
                    // For Tid 100 and BuyerMemo "100,101", only 101 is handled here because 100
                    // was marked above; empty pieces are skipped.
                    if (msg.Trade.BuyerMemo != null && msg.Trade.BuyerMemo.Length > 0)
                    {
                        string[] tidArray = msg.Trade.BuyerMemo.Split(',');
                        foreach (string tid in tidArray)
                        {
                            if (tid.Length > 0 && long.Parse(tid) != msg.Trade.Tid)
                            {
                                SetPrintedStatus(long.Parse(tid), msg);
                            }
                        }
                    }
                }
            }
            // All collected codes are marked printed with flag 1 in one call.
            if (expressCodes.Count > 0)
            {
                WlbWaybillCodeV2Manager.UpdatePrinted("UC", expressCodes, 1);
            }

            // Groups trade ids by seller nick. Nicks with a ':' after their first character, such
            // as "JD:shop", are left out.
            Dictionary<string, List<long>> resultList = new Dictionary<string, List<long>>();
            foreach (ExpressMessage item in ds)
            {
                Top.Api.Domain.Trade trade = item.Trade;
                // Merged trades contribute every id in BuyerMemo, while single trades contribute
                // Tid.
                if (trade != null && !string.IsNullOrEmpty(trade.SellerNick) && trade.SellerNick.IndexOf(":") <= 0)
                {
                    if (!resultList.ContainsKey(trade.SellerNick))
                    {
                        resultList[trade.SellerNick] = new List<long>();
                    }

                    if (!string.IsNullOrEmpty(item.Trade.BuyerMemo))
                    {
                        string[] tidList = item.Trade.BuyerMemo.Split(',');
                        foreach (string bmTid in tidList)
                        {
                            if (bmTid.Length > 0) resultList[trade.SellerNick].Add(long.Parse(bmTid));
                        }
                    }
                    else
                    {
                        resultList[trade.SellerNick].Add(trade.Tid);
                    }
                }
            }
            // Ids are joined with ';', so [5, 6] becomes "5;6" and is queued as one
            // "QIMEN_CP_NOTIFY" event for that seller.
            foreach (string sellerNick in resultList.Keys)
            {
                StringBuilder tidList = new StringBuilder();
                foreach (long tid in resultList[sellerNick])
                {
                    if (tidList.Length > 0)
                    {
                        tidList.Append(";");
                    }
                    tidList.Append(tid);
                }
                if (tidList.Length > 0)
                {
                    Main.PushTBTradeTraceToQueue(tidList.ToString(), sellerNick, "QIMEN_CP_NOTIFY");
                }
            }
        }

        /// <summary>
        /// 设置订单已打印
        /// </summary>
        /// <param name="tradeId">订单编号</param>
        /// <param name="msg">运单信息，如果msg不为null，则添加重量、收货人和收货地址</param>
        private static void SetPrintedStatus(long tradeId, ExpressMessage msg)
        {
            // When no local record exists, one is created from msg.Trade, so callers must pass a
            // msg with a Trade. The printed-express flag is then set.
            if (TradeStatusManager.FindTrade(tradeId) <= 0)
            {
                TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tradeId, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
            }
            TradeStatusManager.SetPrintedExpress(tradeId, true);
        }

        /// <summary>
        /// The header check box sits over the check column and writes its state as "True" or
        /// "False" into every row.
        /// </summary>
        private void chkHeader1_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                // The strings match the column's TrueValue and FalseValue, which GetCheckedRows
                // relies on.
                grdTrades.Rows[i].Cells[0].Value = chk.Checked.ToString();
            }
        }

        /// <summary>
        /// Closes the modal dialog without any further action.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Index 4 is colExplain1 by its position in AddRange; user column reordering changes
        /// DisplayIndex, not ColumnIndex. Header clicks (index -1) are ignored.
        /// </summary>
        private void grdTrades_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && e.ColumnIndex == 4)
            {
                DlgWareExplainText dlg = new DlgWareExplainText();
                dlg.Title = "商品清单";
                dlg.Content = GetCellValue(grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex]);
                if (dlg.ShowDialog(this).Equals(DialogResult.OK))
                {
                    this.grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dlg.Content;
                }
            }
        }

        /// <summary>
        /// Commits a check box click at once, so Value changes before the user leaves the cell.
        /// Other columns keep normal edit behavior.
        /// </summary>
        private void grdTrades_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            DataGridView grid = sender as DataGridView;
            if (grid.IsCurrentCellDirty && grid.CurrentCell.ColumnIndex == 0)
            {
                grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// 模板设计
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTemplate_Click(object sender, EventArgs e)
        {
            // On first design, the shared default is copied to the organization's file, so changes
            // go to that copy and the default stays untouched.
            string tmplName = "rptExpressUcOfficial_" + Utility.Ticket.OrganId + ".frx";
            string reportFile = Application.StartupPath + "/Reports/" + tmplName;
            if (!System.IO.File.Exists(reportFile))
            {
                if (!System.IO.File.Exists(Application.StartupPath + "/Reports/rptExpressUcOfficial.frx"))
                {
                    MessageBox.Show("找不到报表模板文件");
                    return;
                }
                System.IO.File.Copy(Application.StartupPath + "/Reports/rptExpressUcOfficial.frx", reportFile);
            }
            if (!System.IO.File.Exists(reportFile))
            {
                MessageBox.Show("无法加载报表文件：" + reportFile);
                return;
            }
            FrmCustomDesigner dlg = new FrmCustomDesigner(reportFile);
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// Deleting the organization's file makes Load, Print and design fall back to the shared
        /// default template.
        /// </summary>
        private void btnRecover_Click(object sender, EventArgs e)
        {
            if (Utility.ShowConfirmDialog("恢复默认电子面单模板后，之前对该报表所做的修改将丢失.\n确定要恢复吗？"))
            {
                string tmplName = "rptExpressUcOfficial_" + Utility.Ticket.OrganId + ".frx";
                string reportFile = Application.StartupPath + "/Reports/" + tmplName;
                if (System.IO.File.Exists(reportFile))
                {
                    System.IO.File.Delete(reportFile);
                }
                MessageBox.Show("恢复成功！");
            }
        }

        /// <summary>
        /// Draws a 1-based row number in each row header, 12 pixels right and 5 pixels down from
        /// the row's corner; RowIndex 0 draws "1". The font falls back to the grid default when the
        /// row has none.
        /// </summary>
        private void grdTrades_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush drawBrush = new SolidBrush(Color.Black))
            {
                string strRowNumber = e.RowIndex.ToString();
                int RowNumber = 0;
                RowNumber = Convert.ToInt32((strRowNumber)) + 1;
                string strRN = RowNumber.ToString();
                e.Graphics.DrawString(strRN, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, drawBrush, e.RowBounds.Location.X + 12, e.RowBounds.Location.Y + 5);
            } 
        }

    }
}
