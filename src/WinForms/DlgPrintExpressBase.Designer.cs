namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgPrintExpressBase
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Button btnCreate;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Button btnPreview;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox lstPrinter;
        private System.Windows.Forms.CheckBox chkAll;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.DataGridView grdTrades;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colId;
        private System.Windows.Forms.DataGridViewTextBoxColumn colResult;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMainNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOrderId;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMobile;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAddress;
        private System.Windows.Forms.DataGridViewTextBoxColumn colExplain;
        private System.Windows.Forms.DataGridViewTextBoxColumn colWeight;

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
            this.pnlTop = new System.Windows.Forms.Panel();
            this.btnCreate = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnPreview = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.lstPrinter = new System.Windows.Forms.ComboBox();
            this.chkAll = new System.Windows.Forms.CheckBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.grdTrades = new System.Windows.Forms.DataGridView();
            this.colId = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colResult = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMainNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOrderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMobile = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colExplain = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdTrades)).BeginInit();
            this.SuspendLayout();
            // pnlTop
            this.pnlTop.Controls.Add(this.btnClose);
            this.pnlTop.Controls.Add(this.chkAll);
            this.pnlTop.Controls.Add(this.lstPrinter);
            this.pnlTop.Controls.Add(this.label1);
            this.pnlTop.Controls.Add(this.btnPreview);
            this.pnlTop.Controls.Add(this.btnPrint);
            this.pnlTop.Controls.Add(this.btnCancel);
            this.pnlTop.Controls.Add(this.btnCreate);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Size = new System.Drawing.Size(980, 44);
            this.pnlTop.Name = "pnlTop";
            // btnCreate
            this.btnCreate.Text = "生成面单(&E)";
            this.btnCreate.Location = new System.Drawing.Point(4, 5);
            this.btnCreate.Size = new System.Drawing.Size(100, 32);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // btnCancel
            this.btnCancel.Text = "取消面单(&C)";
            this.btnCancel.Location = new System.Drawing.Point(110, 5);
            this.btnCancel.Size = new System.Drawing.Size(100, 32);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // btnPrint
            this.btnPrint.Text = "打印面单(&P)";
            this.btnPrint.Location = new System.Drawing.Point(216, 5);
            this.btnPrint.Size = new System.Drawing.Size(100, 32);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // btnPreview
            this.btnPreview.Text = "打印预览(&V)";
            this.btnPreview.Location = new System.Drawing.Point(322, 5);
            this.btnPreview.Size = new System.Drawing.Size(100, 32);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // label1
            this.label1.AutoSize = true;
            this.label1.Text = "打印机";
            this.label1.Location = new System.Drawing.Point(436, 15);
            this.label1.Name = "label1";
            // lstPrinter
            this.lstPrinter.Location = new System.Drawing.Point(482, 11);
            this.lstPrinter.Size = new System.Drawing.Size(180, 20);
            this.lstPrinter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstPrinter.Name = "lstPrinter";
            // chkAll
            this.chkAll.AutoSize = true;
            this.chkAll.Text = "全选";
            this.chkAll.Location = new System.Drawing.Point(676, 13);
            this.chkAll.Checked = true;
            this.chkAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAll.Name = "chkAll";
            this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
            // btnClose
            this.btnClose.Text = "关闭(&X)";
            this.btnClose.Location = new System.Drawing.Point(890, 5);
            this.btnClose.Size = new System.Drawing.Size(80, 32);
            this.btnClose.Name = "btnClose";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // grdTrades
            this.grdTrades.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colId,
            this.colResult,
            this.colMainNo,
            this.colOrderId,
            this.colName,
            this.colMobile,
            this.colAddress,
            this.colExplain,
            this.colWeight});
            this.grdTrades.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdTrades.AllowUserToAddRows = false;
            this.grdTrades.AllowUserToDeleteRows = false;
            this.grdTrades.BackgroundColor = System.Drawing.Color.White;
            this.grdTrades.RowHeadersVisible = false;
            this.grdTrades.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grdTrades.Name = "grdTrades";
            this.grdTrades.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdTrades_CellClick);
            // colId
            this.colId.HeaderText = "";
            this.colId.Width = 25;
            this.colId.FalseValue = "False";
            this.colId.TrueValue = "True";
            this.colId.Name = "colId";
            // colResult
            this.colResult.HeaderText = "处理结果";
            this.colResult.Width = 110;
            this.colResult.ReadOnly = true;
            this.colResult.Name = "colResult";
            // colMainNo
            this.colMainNo.HeaderText = "运单号";
            this.colMainNo.Width = 120;
            this.colMainNo.ReadOnly = true;
            this.colMainNo.Name = "colMainNo";
            // colOrderId
            this.colOrderId.HeaderText = "订单编号";
            this.colOrderId.Width = 125;
            this.colOrderId.ReadOnly = true;
            this.colOrderId.Name = "colOrderId";
            // colName
            this.colName.HeaderText = "收货人";
            this.colName.Width = 70;
            this.colName.ReadOnly = true;
            this.colName.Name = "colName";
            // colMobile
            this.colMobile.HeaderText = "手机号码";
            this.colMobile.Width = 90;
            this.colMobile.ReadOnly = true;
            this.colMobile.Name = "colMobile";
            // colAddress
            this.colAddress.HeaderText = "收货地址";
            this.colAddress.Width = 220;
            this.colAddress.ReadOnly = true;
            this.colAddress.Name = "colAddress";
            // colExplain
            this.colExplain.HeaderText = "商品清单";
            this.colExplain.Width = 150;
            this.colExplain.ReadOnly = true;
            this.colExplain.Name = "colExplain";
            // colWeight
            this.colWeight.HeaderText = "重量";
            this.colWeight.Width = 55;
            this.colWeight.ReadOnly = true;
            this.colWeight.Name = "colWeight";
            // DlgPrintExpressBase
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(980, 520);
            this.Controls.Add(this.grdTrades);
            this.Controls.Add(this.pnlTop);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "DlgPrintExpressBase";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "打印电子面单";
            this.Load += new System.EventHandler(this.DlgPrintExpressBase_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdTrades)).EndInit();
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
