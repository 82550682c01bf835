namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class dlgAreaLogisticsMap
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView grdMap;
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
            this.grdMap = new System.Windows.Forms.DataGridView();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.grdMap.AllowUserToAddRows = false;
            this.grdMap.AllowUserToDeleteRows = false;
            this.grdMap.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grdMap.Location = new System.Drawing.Point(10, 10);
            this.grdMap.RowHeadersVisible = false;
            this.grdMap.Size = new System.Drawing.Size(540, 465);
            this.grdMap.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn() { HeaderText = "省份", ReadOnly = true, Width = 130 });
            this.grdMap.Columns.Add(new System.Windows.Forms.DataGridViewComboBoxColumn() { HeaderText = "首选物流", Width = 140, ValueMember = "Code", DisplayMember = "Name" });
            this.grdMap.Columns.Add(new System.Windows.Forms.DataGridViewComboBoxColumn() { HeaderText = "备选物流", Width = 140, ValueMember = "Code", DisplayMember = "Name" });
            this.grdMap.Columns.Add(new System.Windows.Forms.DataGridViewCheckBoxColumn() { HeaderText = "首选不可达用备选", Width = 120 });
            this.grdMap.DataError += delegate (object s, System.Windows.Forms.DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
            this.btnOK.Location = new System.Drawing.Point(385, 485);
            this.btnOK.Size = new System.Drawing.Size(80, 25);
            this.btnOK.Text = "保存(&S)";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancel.Location = new System.Drawing.Point(470, 485);
            this.btnCancel.Size = new System.Drawing.Size(80, 25);
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 520);
            this.Controls.Add(this.grdMap);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgAreaLogisticsMap";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "地区物流设置（收货省份对应的物流公司）";
            this.Load += new System.EventHandler(this.dlgAreaLogisticsMap_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
