namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgPrintHTKY
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.grdTrades = new System.Windows.Forms.DataGridView();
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
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.colResult.DefaultCellStyle = dataGridViewCellStyle1;
            this.colResult.Frozen = true;
            this.colResult.HeaderText = "处理结果";
            this.colResult.Name = "colResult";
            this.colResult.ReadOnly = true;
            this.colResult.Width = 150;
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
            // DlgPrintHTKY
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1055, 518);
            this.Controls.Add(this.chkHeader1);
            this.Controls.Add(this.grdTrades);
            this.Controls.Add(this.panel2);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MinimizeBox = false;
            this.Name = "DlgPrintHTKY";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "打印百世快递电子面单";
            this.Load += new System.EventHandler(this.DlgPrintHTKY_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdTrades)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView grdTrades;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Button btnCreate;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox chkHeader1;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.ComboBox lstPrinter;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colId;
        private System.Windows.Forms.DataGridViewTextBoxColumn colResult;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMainNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOrderId;
        private System.Windows.Forms.DataGridViewTextBoxColumn colExplain1;
        private System.Windows.Forms.DataGridViewTextBoxColumn colNum;
        private System.Windows.Forms.DataGridViewTextBoxColumn colWeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPhone;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMobile;
        private System.Windows.Forms.DataGridViewTextBoxColumn colState;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCity;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDistrict;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAddress;
        private System.Windows.Forms.DataGridViewTextBoxColumn colZipcode;
        private System.Windows.Forms.DataGridViewTextBoxColumn colBuyerMessage;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMemo;
        private System.Windows.Forms.Button btnPreview;
        private System.Windows.Forms.Button btnRecover;
        private System.Windows.Forms.Button btnTemplate;
    }
}
