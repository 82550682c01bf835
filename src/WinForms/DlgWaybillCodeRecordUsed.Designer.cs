namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgWaybillCodeRecordUsed
    {
        private System.ComponentModel.IContainer components = null;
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
            this.grdCodes = new System.Windows.Forms.DataGridView();
            this.colCP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colWaybillCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOrderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBranch = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCreated = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.grdCodes)).BeginInit();
            this.SuspendLayout();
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
            // DlgWaybillCodeRecordUsed
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(760, 420);
            this.Controls.Add(this.grdCodes);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "DlgWaybillCodeRecordUsed";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "面单使用记录";
            this.Load += new System.EventHandler(this.DlgWaybillCodeRecordUsed_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdCodes)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
