namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgAdShow
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox txtContent;
        private System.Windows.Forms.LinkLabel lnkDetail;
        private System.Windows.Forms.Button btnClose;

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
            this.txtContent = new System.Windows.Forms.TextBox();
            this.lnkDetail = new System.Windows.Forms.LinkLabel();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.txtContent.Location = new System.Drawing.Point(10, 10);
            this.txtContent.Size = new System.Drawing.Size(415, 150);
            this.txtContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtContent.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtContent.Multiline = true;
            this.txtContent.ReadOnly = true;
            this.txtContent.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.lnkDetail.Location = new System.Drawing.Point(10, 180);
            this.lnkDetail.Size = new System.Drawing.Size(200, 18);
            this.lnkDetail.Text = "查看详情";
            this.lnkDetail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDetail_LinkClicked);
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(345, 174);
            this.btnClose.Size = new System.Drawing.Size(80, 27);
            this.btnClose.Text = "关闭(&C)";
            this.CancelButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(435, 211);
            this.Controls.Add(this.txtContent);
            this.Controls.Add(this.lnkDetail);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgAdShow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "通知";
            this.Load += new System.EventHandler(this.DlgAdShow_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
