namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmProductView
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
            // FrmProductView
            // 
            this.AcceptButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Name = "FrmProductView";
            this.Text = "产品资料 - 查看";
            this.Load += new System.EventHandler(this.FrmProductView_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
