namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class TabWaybillCodeRecordUsed
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DateTimePicker dtpBegin;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DateTimePicker dtpEnd;
        private System.Windows.Forms.Button btnQuery;
        private System.Windows.Forms.DataGridView grdCodes;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCP;
        private System.Windows.Forms.DataGridViewTextBoxColumn colWaybillCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOrderId;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colBranch;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCreated;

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
            this.label1 = new System.Windows.Forms.Label();
            this.dtpBegin = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.dtpEnd = new System.Windows.Forms.DateTimePicker();
            this.btnQuery = new System.Windows.Forms.Button();
            this.grdCodes = new System.Windows.Forms.DataGridView();
            this.colCP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colWaybillCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOrderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBranch = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCreated = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdCodes)).BeginInit();
            this.SuspendLayout();
            // pnlTop
            this.pnlTop.Controls.Add(this.btnQuery);
            this.pnlTop.Controls.Add(this.dtpEnd);
            this.pnlTop.Controls.Add(this.label2);
            this.pnlTop.Controls.Add(this.dtpBegin);
            this.pnlTop.Controls.Add(this.label1);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Size = new System.Drawing.Size(760, 36);
            this.pnlTop.Name = "pnlTop";
            // label1
            this.label1.AutoSize = true;
            this.label1.Text = "取号时间";
            this.label1.Location = new System.Drawing.Point(8, 11);
            this.label1.Name = "label1";
            // dtpBegin
            this.dtpBegin.Location = new System.Drawing.Point(66, 7);
            this.dtpBegin.Size = new System.Drawing.Size(100, 21);
            this.dtpBegin.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpBegin.Name = "dtpBegin";
            // label2
            this.label2.AutoSize = true;
            this.label2.Text = "至";
            this.label2.Location = new System.Drawing.Point(172, 11);
            this.label2.Name = "label2";
            // dtpEnd
            this.dtpEnd.Location = new System.Drawing.Point(190, 7);
            this.dtpEnd.Size = new System.Drawing.Size(100, 21);
            this.dtpEnd.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpEnd.Name = "dtpEnd";
            // btnQuery
            this.btnQuery.Text = "查询(&Q)";
            this.btnQuery.Location = new System.Drawing.Point(300, 5);
            this.btnQuery.Size = new System.Drawing.Size(80, 26);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // grdCodes
            this.grdCodes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCP,
            this.colWaybillCode,
            this.colOrderId,
            this.colName,
            this.colBranch,
            this.colStatus,
            this.colCreated});
            this.grdCodes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdCodes.AllowUserToAddRows = false;
            this.grdCodes.AllowUserToDeleteRows = false;
            this.grdCodes.ReadOnly = true;
            this.grdCodes.RowHeadersVisible = false;
            this.grdCodes.BackgroundColor = System.Drawing.Color.White;
            this.grdCodes.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdCodes.Name = "grdCodes";
            // colCP
            this.colCP.HeaderText = "快递";
            this.colCP.Width = 60;
            this.colCP.Name = "colCP";
            // colWaybillCode
            this.colWaybillCode.HeaderText = "运单号";
            this.colWaybillCode.Width = 130;
            this.colWaybillCode.Name = "colWaybillCode";
            // colOrderId
            this.colOrderId.HeaderText = "订单号";
            this.colOrderId.Width = 130;
            this.colOrderId.Name = "colOrderId";
            // colName
            this.colName.HeaderText = "收件人";
            this.colName.Width = 80;
            this.colName.Name = "colName";
            // colBranch
            this.colBranch.HeaderText = "网点";
            this.colBranch.Width = 150;
            this.colBranch.Name = "colBranch";
            // colStatus
            this.colStatus.HeaderText = "状态";
            this.colStatus.Width = 60;
            this.colStatus.Name = "colStatus";
            // colCreated
            this.colCreated.HeaderText = "取号时间";
            this.colCreated.Width = 120;
            this.colCreated.Name = "colCreated";
            // TabWaybillCodeRecordUsed
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Size = new System.Drawing.Size(760, 420);
            this.Controls.Add(this.grdCodes);
            this.Controls.Add(this.pnlTop);
            this.Name = "TabWaybillCodeRecordUsed";
            ((System.ComponentModel.ISupportInitialize)(this.grdCodes)).EndInit();
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
