namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgAskCaiNiaoPrint
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnYes;
        private System.Windows.Forms.Button btnNo;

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
            this.label1 = new System.Windows.Forms.Label();
            this.btnYes = new System.Windows.Forms.Button();
            this.btnNo = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Text = "菜鸟电子面单可使用菜鸟标准模板（通用模板），\r\n是否使用菜鸟标准模板打印？";
            this.label1.Location = new System.Drawing.Point(20, 18);
            this.label1.Size = new System.Drawing.Size(320, 40);
            this.label1.Name = "label1";
            // 
            // btnYes
            // 
            this.btnYes.Text = "使用标准模板(&Y)";
            this.btnYes.Location = new System.Drawing.Point(60, 74);
            this.btnYes.Size = new System.Drawing.Size(110, 28);
            this.btnYes.Name = "btnYes";
            this.btnYes.Click += new System.EventHandler(this.btnYes_Click);
            // 
            // btnNo
            // 
            this.btnNo.Text = "使用原模板(&N)";
            this.btnNo.Location = new System.Drawing.Point(190, 74);
            this.btnNo.Size = new System.Drawing.Size(110, 28);
            this.btnNo.Name = "btnNo";
            this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
            // 
            // DlgAskCaiNiaoPrint
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 120);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "DlgAskCaiNiaoPrint";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "菜鸟电子面单模板";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
