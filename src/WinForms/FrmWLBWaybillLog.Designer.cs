namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmWLBWaybillLog
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlFilter;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbShop;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbCompany;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtWaybillCode;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtOrderId;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtMobile;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.DateTimePicker dtpBegin;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.DateTimePicker dtpEnd;
        private System.Windows.Forms.CheckBox chkOnlyCanceled;
        private System.Windows.Forms.Button btnQuery;
        private System.Windows.Forms.Button btnMore;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Label labCount;
        private System.Windows.Forms.DataGridView grdCodes;
        private System.Windows.Forms.DataGridViewTextBoxColumn colShop;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCP;
        private System.Windows.Forms.DataGridViewTextBoxColumn colWaybillCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOrderId;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPackageId;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMobile;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAddress;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCreated;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPrinted;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPrintCount;
        private System.Windows.Forms.DataGridViewTextBoxColumn colWeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn colBranch;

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
            this.pnlFilter = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbShop = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbCompany = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtWaybillCode = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtOrderId = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtMobile = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.dtpBegin = new System.Windows.Forms.DateTimePicker();
            this.label8 = new System.Windows.Forms.Label();
            this.dtpEnd = new System.Windows.Forms.DateTimePicker();
            this.chkOnlyCanceled = new System.Windows.Forms.CheckBox();
            this.btnQuery = new System.Windows.Forms.Button();
            this.btnMore = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.labCount = new System.Windows.Forms.Label();
            this.grdCodes = new System.Windows.Forms.DataGridView();
            this.colShop = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colWaybillCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOrderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPackageId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMobile = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCreated = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPrinted = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPrintCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBranch = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlFilter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdCodes)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlFilter
            // 
            this.pnlFilter.Controls.Add(this.labCount);
            this.pnlFilter.Controls.Add(this.btnExport);
            this.pnlFilter.Controls.Add(this.btnMore);
            this.pnlFilter.Controls.Add(this.btnQuery);
            this.pnlFilter.Controls.Add(this.chkOnlyCanceled);
            this.pnlFilter.Controls.Add(this.dtpEnd);
            this.pnlFilter.Controls.Add(this.label8);
            this.pnlFilter.Controls.Add(this.dtpBegin);
            this.pnlFilter.Controls.Add(this.label7);
            this.pnlFilter.Controls.Add(this.txtMobile);
            this.pnlFilter.Controls.Add(this.label6);
            this.pnlFilter.Controls.Add(this.txtName);
            this.pnlFilter.Controls.Add(this.label5);
            this.pnlFilter.Controls.Add(this.txtOrderId);
            this.pnlFilter.Controls.Add(this.label4);
            this.pnlFilter.Controls.Add(this.txtWaybillCode);
            this.pnlFilter.Controls.Add(this.label3);
            this.pnlFilter.Controls.Add(this.cmbCompany);
            this.pnlFilter.Controls.Add(this.label2);
            this.pnlFilter.Controls.Add(this.cmbShop);
            this.pnlFilter.Controls.Add(this.label1);
            this.pnlFilter.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlFilter.Size = new System.Drawing.Size(1000, 66);
            this.pnlFilter.Name = "pnlFilter";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Text = "店铺";
            this.label1.Location = new System.Drawing.Point(8, 12);
            this.label1.Name = "label1";
            // 
            // cmbShop
            // 
            this.cmbShop.Location = new System.Drawing.Point(44, 8);
            this.cmbShop.Size = new System.Drawing.Size(150, 20);
            this.cmbShop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbShop.Name = "cmbShop";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Text = "快递";
            this.label2.Location = new System.Drawing.Point(204, 12);
            this.label2.Name = "label2";
            // 
            // cmbCompany
            // 
            this.cmbCompany.Location = new System.Drawing.Point(240, 8);
            this.cmbCompany.Size = new System.Drawing.Size(110, 20);
            this.cmbCompany.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCompany.Name = "cmbCompany";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Text = "运单号";
            this.label3.Location = new System.Drawing.Point(360, 12);
            this.label3.Name = "label3";
            // 
            // txtWaybillCode
            // 
            this.txtWaybillCode.Location = new System.Drawing.Point(406, 8);
            this.txtWaybillCode.Size = new System.Drawing.Size(130, 21);
            this.txtWaybillCode.Name = "txtWaybillCode";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Text = "订单号";
            this.label4.Location = new System.Drawing.Point(546, 12);
            this.label4.Name = "label4";
            // 
            // txtOrderId
            // 
            this.txtOrderId.Location = new System.Drawing.Point(592, 8);
            this.txtOrderId.Size = new System.Drawing.Size(130, 21);
            this.txtOrderId.Name = "txtOrderId";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Text = "收件人";
            this.label5.Location = new System.Drawing.Point(8, 42);
            this.label5.Name = "label5";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(56, 38);
            this.txtName.Size = new System.Drawing.Size(90, 21);
            this.txtName.Name = "txtName";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Text = "手机";
            this.label6.Location = new System.Drawing.Point(156, 42);
            this.label6.Name = "label6";
            // 
            // txtMobile
            // 
            this.txtMobile.Location = new System.Drawing.Point(192, 38);
            this.txtMobile.Size = new System.Drawing.Size(100, 21);
            this.txtMobile.Name = "txtMobile";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Text = "取号时间";
            this.label7.Location = new System.Drawing.Point(302, 42);
            this.label7.Name = "label7";
            // 
            // dtpBegin
            // 
            this.dtpBegin.Location = new System.Drawing.Point(360, 38);
            this.dtpBegin.Size = new System.Drawing.Size(100, 21);
            this.dtpBegin.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpBegin.Name = "dtpBegin";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Text = "至";
            this.label8.Location = new System.Drawing.Point(464, 42);
            this.label8.Name = "label8";
            // 
            // dtpEnd
            // 
            this.dtpEnd.Location = new System.Drawing.Point(482, 38);
            this.dtpEnd.Size = new System.Drawing.Size(100, 21);
            this.dtpEnd.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpEnd.Name = "dtpEnd";
            // 
            // chkOnlyCanceled
            // 
            this.chkOnlyCanceled.AutoSize = true;
            this.chkOnlyCanceled.Text = "只看已取消";
            this.chkOnlyCanceled.Location = new System.Drawing.Point(592, 40);
            this.chkOnlyCanceled.Name = "chkOnlyCanceled";
            // 
            // btnQuery
            // 
            this.btnQuery.Text = "查询(&Q)";
            this.btnQuery.Location = new System.Drawing.Point(736, 6);
            this.btnQuery.Size = new System.Drawing.Size(80, 26);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // btnMore
            // 
            this.btnMore.Text = "下一页(&N)";
            this.btnMore.Location = new System.Drawing.Point(736, 35);
            this.btnMore.Size = new System.Drawing.Size(80, 26);
            this.btnMore.Enabled = false;
            this.btnMore.Name = "btnMore";
            this.btnMore.Click += new System.EventHandler(this.btnMore_Click);
            // 
            // btnExport
            // 
            this.btnExport.Text = "导出(&E)";
            this.btnExport.Location = new System.Drawing.Point(826, 6);
            this.btnExport.Size = new System.Drawing.Size(80, 26);
            this.btnExport.Name = "btnExport";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // labCount
            // 
            this.labCount.AutoSize = true;
            this.labCount.Location = new System.Drawing.Point(828, 42);
            this.labCount.Name = "labCount";
            // 
            // grdCodes
            // 
            this.grdCodes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colShop,
            this.colCP,
            this.colWaybillCode,
            this.colOrderId,
            this.colPackageId,
            this.colName,
            this.colMobile,
            this.colAddress,
            this.colStatus,
            this.colCreated,
            this.colPrinted,
            this.colPrintCount,
            this.colWeight,
            this.colBranch});
            this.grdCodes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdCodes.AllowUserToAddRows = false;
            this.grdCodes.AllowUserToDeleteRows = false;
            this.grdCodes.ReadOnly = true;
            this.grdCodes.RowHeadersVisible = false;
            this.grdCodes.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdCodes.Name = "grdCodes";
            // 
            // colShop
            // 
            this.colShop.HeaderText = "店铺";
            this.colShop.Width = 110;
            this.colShop.Name = "colShop";
            // 
            // colCP
            // 
            this.colCP.HeaderText = "快递";
            this.colCP.Width = 60;
            this.colCP.Name = "colCP";
            // 
            // colWaybillCode
            // 
            this.colWaybillCode.HeaderText = "运单号";
            this.colWaybillCode.Width = 120;
            this.colWaybillCode.Name = "colWaybillCode";
            // 
            // colOrderId
            // 
            this.colOrderId.HeaderText = "订单号";
            this.colOrderId.Width = 130;
            this.colOrderId.Name = "colOrderId";
            // 
            // colPackageId
            // 
            this.colPackageId.HeaderText = "包裹";
            this.colPackageId.Width = 50;
            this.colPackageId.Name = "colPackageId";
            // 
            // colName
            // 
            this.colName.HeaderText = "收件人";
            this.colName.Width = 70;
            this.colName.Name = "colName";
            // 
            // colMobile
            // 
            this.colMobile.HeaderText = "手机";
            this.colMobile.Width = 95;
            this.colMobile.Name = "colMobile";
            // 
            // colAddress
            // 
            this.colAddress.HeaderText = "地址";
            this.colAddress.Width = 220;
            this.colAddress.Name = "colAddress";
            // 
            // colStatus
            // 
            this.colStatus.HeaderText = "状态";
            this.colStatus.Width = 55;
            this.colStatus.Name = "colStatus";
            // 
            // colCreated
            // 
            this.colCreated.HeaderText = "取号时间";
            this.colCreated.Width = 110;
            this.colCreated.Name = "colCreated";
            // 
            // colPrinted
            // 
            this.colPrinted.HeaderText = "打印时间";
            this.colPrinted.Width = 110;
            this.colPrinted.Name = "colPrinted";
            // 
            // colPrintCount
            // 
            this.colPrintCount.HeaderText = "打印次数";
            this.colPrintCount.Width = 60;
            this.colPrintCount.Name = "colPrintCount";
            // 
            // colWeight
            // 
            this.colWeight.HeaderText = "重量";
            this.colWeight.Width = 50;
            this.colWeight.Name = "colWeight";
            // 
            // colBranch
            // 
            this.colBranch.HeaderText = "网点";
            this.colBranch.Width = 120;
            this.colBranch.Name = "colBranch";
            // 
            // FrmWLBWaybillLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 560);
            this.Controls.Add(this.grdCodes);
            this.Controls.Add(this.pnlFilter);
            this.Name = "FrmWLBWaybillLog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "电子面单对账表";
            this.Load += new System.EventHandler(this.FrmWLBWaybillLog_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmWLBWaybillLog_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.grdCodes)).EndInit();
            this.pnlFilter.ResumeLayout(false);
            this.pnlFilter.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
