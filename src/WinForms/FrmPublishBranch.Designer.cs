namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmPublishBranch
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.DataGridView grdBranchs;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPlatform;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCpCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn colBranchCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn colBranchName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colShop;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAddress;
        private System.Windows.Forms.DataGridViewTextBoxColumn colContact;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPhone;
        private System.Windows.Forms.DataGridViewTextBoxColumn colNote;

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
            this.pnlTop = new System.Windows.Forms.Panel();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.grdBranchs = new System.Windows.Forms.DataGridView();
            this.colPlatform = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCpCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBranchCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBranchName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colShop = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colContact = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPhone = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colNote = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdBranchs)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.btnRefresh);
            this.pnlTop.Controls.Add(this.btnAdd);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Size = new System.Drawing.Size(900, 40);
            this.pnlTop.Name = "pnlTop";
            // 
            // btnAdd
            // 
            this.btnAdd.Text = "分享网点(&A)";
            this.btnAdd.Location = new System.Drawing.Point(8, 7);
            this.btnAdd.Size = new System.Drawing.Size(100, 26);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Text = "刷新(&R)";
            this.btnRefresh.Location = new System.Drawing.Point(116, 7);
            this.btnRefresh.Size = new System.Drawing.Size(80, 26);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // grdBranchs
            // 
            this.grdBranchs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colPlatform,
            this.colCpCode,
            this.colBranchCode,
            this.colBranchName,
            this.colShop,
            this.colAddress,
            this.colContact,
            this.colPhone,
            this.colNote});
            this.grdBranchs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdBranchs.AllowUserToAddRows = false;
            this.grdBranchs.AllowUserToDeleteRows = false;
            this.grdBranchs.ReadOnly = true;
            this.grdBranchs.RowHeadersVisible = false;
            this.grdBranchs.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdBranchs.Name = "grdBranchs";
            // 
            // colPlatform
            // 
            this.colPlatform.HeaderText = "平台";
            this.colPlatform.Width = 60;
            this.colPlatform.Name = "colPlatform";
            // 
            // colCpCode
            // 
            this.colCpCode.HeaderText = "快递";
            this.colCpCode.Width = 70;
            this.colCpCode.Name = "colCpCode";
            // 
            // colBranchCode
            // 
            this.colBranchCode.HeaderText = "网点编码";
            this.colBranchCode.Width = 90;
            this.colBranchCode.Name = "colBranchCode";
            // 
            // colBranchName
            // 
            this.colBranchName.HeaderText = "网点名称";
            this.colBranchName.Width = 140;
            this.colBranchName.Name = "colBranchName";
            // 
            // colShop
            // 
            this.colShop.HeaderText = "店铺";
            this.colShop.Width = 120;
            this.colShop.Name = "colShop";
            // 
            // colAddress
            // 
            this.colAddress.HeaderText = "地址";
            this.colAddress.Width = 240;
            this.colAddress.Name = "colAddress";
            // 
            // colContact
            // 
            this.colContact.HeaderText = "联系人";
            this.colContact.Width = 70;
            this.colContact.Name = "colContact";
            // 
            // colPhone
            // 
            this.colPhone.HeaderText = "电话";
            this.colPhone.Width = 100;
            this.colPhone.Name = "colPhone";
            // 
            // colNote
            // 
            this.colNote.HeaderText = "备注";
            this.colNote.Width = 150;
            this.colNote.Name = "colNote";
            // 
            // FrmPublishBranch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 520);
            this.Controls.Add(this.grdBranchs);
            this.Controls.Add(this.pnlTop);
            this.Name = "FrmPublishBranch";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "分享网点管理";
            this.Load += new System.EventHandler(this.FrmPublishBranch_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmPublishBranch_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.grdBranchs)).EndInit();
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
