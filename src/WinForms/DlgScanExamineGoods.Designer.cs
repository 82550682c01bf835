namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgScanExamineGoods
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtWaybill;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtBarcode;
        private System.Windows.Forms.CheckBox chkAutoNext;
        private System.Windows.Forms.Label labMessage;
        private System.Windows.Forms.DataGridView grdItems;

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
            this.label1 = new System.Windows.Forms.Label();
            this.txtWaybill = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtBarcode = new System.Windows.Forms.TextBox();
            this.chkAutoNext = new System.Windows.Forms.CheckBox();
            this.labMessage = new System.Windows.Forms.Label();
            this.grdItems = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.grdItems)).BeginInit();
            this.SuspendLayout();
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Size = new System.Drawing.Size(70, 20);
            this.label1.Text = "运单号：";
            this.txtWaybill.Font = new System.Drawing.Font("宋体", 12F);
            this.txtWaybill.Location = new System.Drawing.Point(85, 12);
            this.txtWaybill.Size = new System.Drawing.Size(220, 26);
            this.txtWaybill.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtWaybill_KeyDown);
            this.label2.Location = new System.Drawing.Point(320, 15);
            this.label2.Size = new System.Drawing.Size(70, 20);
            this.label2.Text = "商品条码：";
            this.txtBarcode.Font = new System.Drawing.Font("宋体", 12F);
            this.txtBarcode.Location = new System.Drawing.Point(393, 12);
            this.txtBarcode.Size = new System.Drawing.Size(220, 26);
            this.txtBarcode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtBarcode_KeyDown);
            this.chkAutoNext.AutoSize = true;
            this.chkAutoNext.Location = new System.Drawing.Point(630, 16);
            this.chkAutoNext.Text = "验完自动下一单";
            this.chkAutoNext.CheckedChanged += new System.EventHandler(this.chkAutoNext_CheckedChanged);
            this.labMessage.Font = new System.Drawing.Font("宋体", 12F);
            this.labMessage.Location = new System.Drawing.Point(12, 48);
            this.labMessage.Size = new System.Drawing.Size(736, 30);
            this.labMessage.Text = "请扫描运单号";
            this.labMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.grdItems.AllowUserToAddRows = false;
            this.grdItems.AllowUserToDeleteRows = false;
            this.grdItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.grdItems.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grdItems.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn() { HeaderText = "商品", Width = 300 });
            this.grdItems.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn() { HeaderText = "SKU编码", Width = 120 });
            this.grdItems.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn() { HeaderText = "规格", Width = 150 });
            this.grdItems.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn() { HeaderText = "数量", Width = 70 });
            this.grdItems.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn() { HeaderText = "已验", Width = 70 });
            this.grdItems.Location = new System.Drawing.Point(12, 85);
            this.grdItems.ReadOnly = true;
            this.grdItems.RowHeadersVisible = false;
            this.grdItems.Size = new System.Drawing.Size(736, 360);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(760, 457);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtWaybill);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtBarcode);
            this.Controls.Add(this.chkAutoNext);
            this.Controls.Add(this.labMessage);
            this.Controls.Add(this.grdItems);
            this.KeyPreview = true;
            this.Name = "DlgScanExamineGoods";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "扫描验货";
            this.Load += new System.EventHandler(this.DlgScanExamineGoods_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdItems)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
