namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmCompanyEdit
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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FrmCompanyEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.ClientSize = new System.Drawing.Size(380, 379);
            this.Name = "FrmCompanyEdit";
            this.Text = "编辑客户资料";
            this.Load += new System.EventHandler(this.FrmCompanyEdit_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
