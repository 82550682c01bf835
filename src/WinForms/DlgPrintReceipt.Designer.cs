namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgPrintReceipt
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtTitle;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox lstPrinter;
        private System.Windows.Forms.Label labCount;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Button btnPreview;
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
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lstPrinter = new System.Windows.Forms.ComboBox();
            this.labCount = new System.Windows.Forms.Label();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnPreview = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Text = "标题";
            this.label1.Location = new System.Drawing.Point(16, 20);
            this.label1.Name = "label1";
            // 
            // txtTitle
            // 
            this.txtTitle.Location = new System.Drawing.Point(62, 16);
            this.txtTitle.Size = new System.Drawing.Size(250, 21);
            this.txtTitle.Name = "txtTitle";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Text = "打印机";
            this.label2.Location = new System.Drawing.Point(16, 52);
            this.label2.Name = "label2";
            // 
            // lstPrinter
            // 
            this.lstPrinter.Location = new System.Drawing.Point(62, 48);
            this.lstPrinter.Size = new System.Drawing.Size(250, 20);
            this.lstPrinter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstPrinter.Name = "lstPrinter";
            // 
            // labCount
            // 
            this.labCount.AutoSize = true;
            this.labCount.Location = new System.Drawing.Point(60, 80);
            this.labCount.Name = "labCount";
            // 
            // btnPrint
            // 
            this.btnPrint.Text = "打印(&P)";
            this.btnPrint.Location = new System.Drawing.Point(62, 106);
            this.btnPrint.Size = new System.Drawing.Size(76, 28);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnPreview
            // 
            this.btnPreview.Text = "预览(&V)";
            this.btnPreview.Location = new System.Drawing.Point(149, 106);
            this.btnPreview.Size = new System.Drawing.Size(76, 28);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.Location = new System.Drawing.Point(236, 106);
            this.btnCancel.Size = new System.Drawing.Size(76, 28);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // DlgPrintReceipt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(330, 150);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnPreview);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.labCount);
            this.Controls.Add(this.lstPrinter);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtTitle);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "DlgPrintReceipt";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "打印发货单";
            this.Load += new System.EventHandler(this.DlgPrintReceipt_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
