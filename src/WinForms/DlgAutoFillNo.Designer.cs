namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgAutoFillNo
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labCompany;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtBeginNo;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown numIncrement;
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
            this.labCompany = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtBeginNo = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.numIncrement = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numIncrement)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Text = "快递公司";
            this.label1.Location = new System.Drawing.Point(14, 18);
            this.label1.Name = "label1";
            // 
            // labCompany
            // 
            this.labCompany.AutoSize = true;
            this.labCompany.Location = new System.Drawing.Point(80, 18);
            this.labCompany.Name = "labCompany";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Text = "起始单号";
            this.label2.Location = new System.Drawing.Point(14, 46);
            this.label2.Name = "label2";
            // 
            // txtBeginNo
            // 
            this.txtBeginNo.Location = new System.Drawing.Point(80, 42);
            this.txtBeginNo.Size = new System.Drawing.Size(240, 21);
            this.txtBeginNo.Name = "txtBeginNo";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Text = "每次递增";
            this.label3.Location = new System.Drawing.Point(14, 76);
            this.label3.Name = "label3";
            // 
            // numIncrement
            // 
            this.numIncrement.Location = new System.Drawing.Point(80, 72);
            this.numIncrement.Size = new System.Drawing.Size(80, 21);
            this.numIncrement.Maximum = new decimal(new int[] {1000, 0, 0, 0});
            this.numIncrement.DecimalPlaces = 0;
            this.numIncrement.Minimum = new decimal(new int[] {1, 0, 0, 0});
            this.numIncrement.Name = "numIncrement";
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
            // DlgAutoFillNo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(340, 140);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.numIncrement);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtBeginNo);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labCompany);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "DlgAutoFillNo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "批量填写运单号";
            ((System.ComponentModel.ISupportInitialize)(this.numIncrement)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
