namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class dlgTradeColumnFilter
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckedListBox lstColumns;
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
            this.lstColumns = new System.Windows.Forms.CheckedListBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lstColumns.CheckOnClick = true;
            this.lstColumns.Location = new System.Drawing.Point(10, 10);
            this.lstColumns.Size = new System.Drawing.Size(240, 310);
            this.btnOK.Location = new System.Drawing.Point(90, 325);
            this.btnOK.Size = new System.Drawing.Size(80, 25);
            this.btnOK.Text = "确定(&O)";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancel.Location = new System.Drawing.Point(175, 325);
            this.btnCancel.Size = new System.Drawing.Size(80, 25);
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(260, 360);
            this.Controls.Add(this.lstColumns);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgTradeColumnFilter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "订单列表显示的列（取消勾选则隐藏）";
            this.Load += new System.EventHandler(this.dlgTradeColumnFilter_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
