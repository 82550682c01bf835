namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgQuestionS1
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labMessage;
        private System.Windows.Forms.Button btnOne;
        private System.Windows.Forms.Button btnTow;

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
            this.labMessage = new System.Windows.Forms.Label();
            this.btnOne = new System.Windows.Forms.Button();
            this.btnTow = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labMessage
            // 
            this.labMessage.Location = new System.Drawing.Point(16, 16);
            this.labMessage.Name = "labMessage";
            this.labMessage.Size = new System.Drawing.Size(318, 64);
            this.labMessage.TabIndex = 0;
            // 
            // btnOne
            // 
            this.btnOne.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnOne.Location = new System.Drawing.Point(84, 90);
            this.btnOne.Name = "btnOne";
            this.btnOne.Size = new System.Drawing.Size(100, 28);
            this.btnOne.TabIndex = 1;
            this.btnOne.Text = "是(&Y)";
            // 
            // btnTow
            // 
            this.btnTow.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnTow.Location = new System.Drawing.Point(194, 90);
            this.btnTow.Name = "btnTow";
            this.btnTow.Size = new System.Drawing.Size(100, 28);
            this.btnTow.TabIndex = 2;
            this.btnTow.Text = "否(&N)";
            // 
            // DlgQuestionS1
            // 
            this.AcceptButton = this.btnOne;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(350, 130);
            this.Controls.Add(this.labMessage);
            this.Controls.Add(this.btnOne);
            this.Controls.Add(this.btnTow);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgQuestionS1";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "提示";
            this.ResumeLayout(false);
        }
    }
}
