namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgLogisticsCompany
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckedListBox lstCompany;
        private System.Windows.Forms.Button btnAll;
        private System.Windows.Forms.Button btnRefresh;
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
            this.lstCompany = new System.Windows.Forms.CheckedListBox();
            this.btnAll = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lstCompany.CheckOnClick = true;
            this.lstCompany.Location = new System.Drawing.Point(10, 10);
            this.lstCompany.Size = new System.Drawing.Size(310, 360);
            this.btnAll.Location = new System.Drawing.Point(10, 380);
            this.btnAll.Size = new System.Drawing.Size(60, 25);
            this.btnAll.Text = "全选";
            this.btnAll.Click += new System.EventHandler(this.btnAll_Click);
            this.btnRefresh.Location = new System.Drawing.Point(75, 380);
            this.btnRefresh.Size = new System.Drawing.Size(60, 25);
            this.btnRefresh.Text = "刷新";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            this.btnOK.Location = new System.Drawing.Point(160, 380);
            this.btnOK.Size = new System.Drawing.Size(80, 25);
            this.btnOK.Text = "确定(&O)";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancel.Location = new System.Drawing.Point(245, 380);
            this.btnCancel.Size = new System.Drawing.Size(80, 25);
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(330, 420);
            this.Controls.Add(this.lstCompany);
            this.Controls.Add(this.btnAll);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgLogisticsCompany";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "物流公司管理（勾选要使用的物流公司）";
            this.Load += new System.EventHandler(this.DlgLogisticsCompany_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
