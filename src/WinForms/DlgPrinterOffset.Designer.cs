namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgPrinterOffset
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labPrinter;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numLeft;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown numTop;
        private System.Windows.Forms.Label label4;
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

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.labPrinter = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.numLeft = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.numTop = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTop)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Text = "打印机";
            this.label1.Location = new System.Drawing.Point(14, 18);
            this.label1.Name = "label1";
            // 
            // labPrinter
            // 
            this.labPrinter.AutoSize = true;
            this.labPrinter.Location = new System.Drawing.Point(80, 18);
            this.labPrinter.Name = "labPrinter";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Text = "向右(毫米)";
            this.label2.Location = new System.Drawing.Point(14, 46);
            this.label2.Name = "label2";
            // 
            // numLeft
            // 
            this.numLeft.Location = new System.Drawing.Point(80, 42);
            this.numLeft.Size = new System.Drawing.Size(80, 21);
            this.numLeft.Maximum = new decimal(new int[] {100, 0, 0, 0});
            this.numLeft.DecimalPlaces = 1;
            this.numLeft.Minimum = new decimal(new int[] {100, 0, 0, -2147483648});
            this.numLeft.Increment = new decimal(new int[] {1, 0, 0, 65536});
            this.numLeft.Name = "numLeft";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Text = "向下(毫米)";
            this.label3.Location = new System.Drawing.Point(176, 46);
            this.label3.Name = "label3";
            // 
            // numTop
            // 
            this.numTop.Location = new System.Drawing.Point(240, 42);
            this.numTop.Size = new System.Drawing.Size(80, 21);
            this.numTop.Maximum = new decimal(new int[] {100, 0, 0, 0});
            this.numTop.DecimalPlaces = 1;
            this.numTop.Minimum = new decimal(new int[] {100, 0, 0, -2147483648});
            this.numTop.Increment = new decimal(new int[] {1, 0, 0, 65536});
            this.numTop.Name = "numTop";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Text = "负数表示向左、向上移动";
            this.label4.Location = new System.Drawing.Point(80, 74);
            this.label4.Name = "label4";
            // 
            // btnOK
            // 
            this.btnOK.Text = "确定(&O)";
            this.btnOK.Location = new System.Drawing.Point(150, 104);
            this.btnOK.Size = new System.Drawing.Size(80, 26);
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.Location = new System.Drawing.Point(240, 104);
            this.btnCancel.Size = new System.Drawing.Size(80, 26);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // DlgPrinterOffset
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(340, 140);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.numTop);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.numLeft);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labPrinter);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "DlgPrinterOffset";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "打印机偏移校准";
            ((System.ComponentModel.ISupportInitialize)(this.numTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLeft)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
