namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmTaobaoStockQuery
    {
        private System.ComponentModel.IContainer components = null;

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
            this.lstItems = new System.Windows.Forms.ListView();
            this.colNumIid = new System.Windows.Forms.ColumnHeader();
            this.colTitle = new System.Windows.Forms.ColumnHeader();
            this.colOuterId = new System.Windows.Forms.ColumnHeader();
            this.colPrice = new System.Windows.Forms.ColumnHeader();
            this.colNum = new System.Windows.Forms.ColumnHeader();
            this.colStock = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbShop = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtKeyword = new System.Windows.Forms.TextBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.labCount = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lstItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colNumIid,
            this.colTitle,
            this.colOuterId,
            this.colPrice,
            this.colNum,
            this.colStock});
            this.lstItems.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lstItems.FullRowSelect = true;
            this.lstItems.GridLines = true;
            this.lstItems.View = System.Windows.Forms.View.Details;
            this.lstItems.Location = new System.Drawing.Point(12, 44);
            this.lstItems.Name = "lstItems";
            this.lstItems.Size = new System.Drawing.Size(676, 340);
            this.lstItems.TabIndex = 3;
            this.colNumIid.Width = 100;
            this.colNumIid.Text = "宝贝ID";
            this.colTitle.Width = 250;
            this.colTitle.Text = "宝贝标题";
            this.colOuterId.Width = 100;
            this.colOuterId.Text = "商家编码";
            this.colPrice.Width = 60;
            this.colPrice.Text = "价格";
            this.colNum.Width = 70;
            this.colNum.Text = "店面库存";
            this.colStock.Width = 70;
            this.colStock.Text = "本地库存";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 16);
            this.label1.Text = "店铺";
            this.cmbShop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbShop.Location = new System.Drawing.Point(46, 12);
            this.cmbShop.Name = "cmbShop";
            this.cmbShop.Size = new System.Drawing.Size(180, 20);
            this.cmbShop.TabIndex = 0;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(240, 16);
            this.label2.Text = "关键字";
            this.txtKeyword.Location = new System.Drawing.Point(286, 12);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new System.Drawing.Size(180, 21);
            this.txtKeyword.TabIndex = 1;
            this.btnSearch.Location = new System.Drawing.Point(478, 10);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 25);
            this.btnSearch.TabIndex = 2;
            this.btnSearch.Text = "查询(&F)";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            this.labCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labCount.AutoSize = true;
            this.labCount.Location = new System.Drawing.Point(12, 396);
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(613, 392);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "关闭(&C)";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(700, 428);
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "淘宝店面库存查询";
            this.AcceptButton = this.btnSearch;
            this.Controls.Add(this.lstItems);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbShop);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtKeyword);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.labCount);
            this.Controls.Add(this.btnCancel);
            this.Name = "FrmTaobaoStockQuery";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ListView lstItems;
        private System.Windows.Forms.ColumnHeader colNumIid;
        private System.Windows.Forms.ColumnHeader colTitle;
        private System.Windows.Forms.ColumnHeader colOuterId;
        private System.Windows.Forms.ColumnHeader colPrice;
        private System.Windows.Forms.ColumnHeader colNum;
        private System.Windows.Forms.ColumnHeader colStock;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbShop;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtKeyword;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Label labCount;
        private System.Windows.Forms.Button btnCancel;
    }
}
