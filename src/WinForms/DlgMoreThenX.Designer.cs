namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgMoreThenX
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labTitle;
        private System.Windows.Forms.NumericUpDown txtNum;
        private System.Windows.Forms.Label labUnit;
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
            this.labTitle = new System.Windows.Forms.Label();
            this.txtNum = new System.Windows.Forms.NumericUpDown();
            this.labUnit = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.txtNum)).BeginInit();
            this.SuspendLayout();
            this.labTitle.Location = new System.Drawing.Point(12, 20);
            this.labTitle.Size = new System.Drawing.Size(80, 20);
            this.labTitle.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.txtNum.Location = new System.Drawing.Point(96, 20);
            this.txtNum.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            this.txtNum.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.txtNum.Size = new System.Drawing.Size(70, 21);
            this.txtNum.Value = new decimal(new int[] { 2, 0, 0, 0 });
            this.labUnit.Location = new System.Drawing.Point(170, 20);
            this.labUnit.Size = new System.Drawing.Size(40, 20);
            this.labUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(40, 60);
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.Text = "确定(&O)";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(125, 60);
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.Text = "取消(&C)";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(240, 100);
            this.Controls.Add(this.labTitle);
            this.Controls.Add(this.txtNum);
            this.Controls.Add(this.labUnit);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgMoreThenX";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "筛选条件";
            this.Load += new System.EventHandler(this.DlgMoreThenX_Load);
            ((System.ComponentModel.ISupportInitialize)(this.txtNum)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
