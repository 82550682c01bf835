namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgSFSender
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView grdSender;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.grdSender = new System.Windows.Forms.DataGridView();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.grdSender.AllowUserToAddRows = false;
            this.grdSender.AllowUserToDeleteRows = false;
            this.grdSender.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grdSender.Location = new System.Drawing.Point(10, 10);
            this.grdSender.RowHeadersVisible = false;
            this.grdSender.Size = new System.Drawing.Size(310, 275);
            this.grdSender.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn() { HeaderText = "项目", ReadOnly = true, Width = 90 });
            this.grdSender.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn() { HeaderText = "内容", Width = 200 });
            this.btnOK.Location = new System.Drawing.Point(155, 295);
            this.btnOK.Size = new System.Drawing.Size(80, 25);
            this.btnOK.Text = "确定(&O)";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancel.Location = new System.Drawing.Point(240, 295);
            this.btnCancel.Size = new System.Drawing.Size(80, 25);
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(330, 330);
            this.Controls.Add(this.grdSender);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSFSender";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "顺丰寄件人地址";
            this.Load += new System.EventHandler(this.DlgSFSender_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
