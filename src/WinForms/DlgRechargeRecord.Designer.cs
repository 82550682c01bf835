namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgRechargeRecord
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labInfo;
        private System.Windows.Forms.DataGridView grdRecords;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colQuantity;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOperator;
        private System.Windows.Forms.DataGridViewTextBoxColumn colNote;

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
            this.labInfo = new System.Windows.Forms.Label();
            this.grdRecords = new System.Windows.Forms.DataGridView();
            this.colTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOperator = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colNote = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.grdRecords)).BeginInit();
            this.SuspendLayout();
            // labInfo
            this.labInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.labInfo.Size = new System.Drawing.Size(560, 24);
            this.labInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labInfo.Name = "labInfo";
            // grdRecords
            this.grdRecords.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colTime,
            this.colQuantity,
            this.colOperator,
            this.colNote});
            this.grdRecords.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdRecords.AllowUserToAddRows = false;
            this.grdRecords.AllowUserToDeleteRows = false;
            this.grdRecords.ReadOnly = true;
            this.grdRecords.RowHeadersVisible = false;
            this.grdRecords.BackgroundColor = System.Drawing.Color.White;
            this.grdRecords.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdRecords.Name = "grdRecords";
            // colTime
            this.colTime.HeaderText = "充值时间";
            this.colTime.Width = 130;
            this.colTime.Name = "colTime";
            // colQuantity
            this.colQuantity.HeaderText = "数量";
            this.colQuantity.Width = 70;
            this.colQuantity.Name = "colQuantity";
            // colOperator
            this.colOperator.HeaderText = "操作人";
            this.colOperator.Width = 90;
            this.colOperator.Name = "colOperator";
            // colNote
            this.colNote.HeaderText = "备注";
            this.colNote.Width = 240;
            this.colNote.Name = "colNote";
            // DlgRechargeRecord
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 360);
            this.Controls.Add(this.grdRecords);
            this.Controls.Add(this.labInfo);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "DlgRechargeRecord";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "充值记录";
            this.Load += new System.EventHandler(this.DlgRechargeRecord_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdRecords)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
