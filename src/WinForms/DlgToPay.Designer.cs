namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgToPay
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labMessage;
        private System.Windows.Forms.LinkLabel lnkPay;
        private System.Windows.Forms.Button btnPay;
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
            this.labMessage = new System.Windows.Forms.Label();
            this.lnkPay = new System.Windows.Forms.LinkLabel();
            this.btnPay = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.labMessage.Location = new System.Drawing.Point(15, 15);
            this.labMessage.Size = new System.Drawing.Size(370, 80);
            this.labMessage.Text = "";
            this.labMessage.ForeColor = System.Drawing.Color.DarkRed;
            this.labMessage.Font = new System.Drawing.Font("宋体", 10F);
            this.lnkPay.Location = new System.Drawing.Point(15, 100);
            this.lnkPay.Size = new System.Drawing.Size(370, 18);
            this.lnkPay.Text = "";
            this.lnkPay.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkPay_LinkClicked);
            this.btnPay.Location = new System.Drawing.Point(180, 145);
            this.btnPay.Size = new System.Drawing.Size(90, 27);
            this.btnPay.Text = "立即续费(&P)";
            this.btnPay.Click += new System.EventHandler(this.btnPay_Click);
            this.btnClose.Location = new System.Drawing.Point(290, 145);
            this.btnClose.Size = new System.Drawing.Size(90, 27);
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(400, 190);
            this.Controls.Add(this.labMessage);
            this.Controls.Add(this.lnkPay);
            this.Controls.Add(this.btnPay);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgToPay";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "续费提醒";
            this.Load += new System.EventHandler(this.DlgToPay_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
