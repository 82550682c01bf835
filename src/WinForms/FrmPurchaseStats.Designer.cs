namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmPurchaseStats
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
            this.listview1 = new System.Windows.Forms.ListView();
            this.colKey = new System.Windows.Forms.ColumnHeader();
            this.colNum = new System.Windows.Forms.ColumnHeader();
            this.colMoney = new System.Windows.Forms.ColumnHeader();
            this.colTax = new System.Windows.Forms.ColumnHeader();
            this.pnlFilter = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.txtDateBeign = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.txtDateEnd = new System.Windows.Forms.DateTimePicker();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbProduct = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbWareHouse = new System.Windows.Forms.ComboBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnDetail = new System.Windows.Forms.ToolStripButton();
            this.btnExportToExcel = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnBack = new System.Windows.Forms.ToolStripButton();
            this.pnlFilter.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            this.listview1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colKey,
            this.colNum,
            this.colMoney,
            this.colTax});
            this.listview1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listview1.FullRowSelect = true;
            this.listview1.GridLines = true;
            this.listview1.HideSelection = false;
            this.listview1.MultiSelect = false;
            this.listview1.View = System.Windows.Forms.View.Details;
            this.listview1.Name = "listview1";
            this.listview1.TabIndex = 2;
            this.listview1.DoubleClick += new System.EventHandler(this.listview1_DoubleClick);
            this.colKey.Width = 120;
            this.colKey.Text = "日期";
            this.colNum.Width = 100;
            this.colNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colNum.Text = "采购数量";
            this.colMoney.Width = 140;
            this.colMoney.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colMoney.Text = "采购金额(不含运费)";
            this.colTax.Width = 100;
            this.colTax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colTax.Text = "税金";
            this.pnlFilter.Controls.Add(this.label1);
            this.pnlFilter.Controls.Add(this.txtDateBeign);
            this.pnlFilter.Controls.Add(this.label2);
            this.pnlFilter.Controls.Add(this.txtDateEnd);
            this.pnlFilter.Controls.Add(this.label3);
            this.pnlFilter.Controls.Add(this.cmbProduct);
            this.pnlFilter.Controls.Add(this.label4);
            this.pnlFilter.Controls.Add(this.cmbWareHouse);
            this.pnlFilter.Controls.Add(this.btnSearch);
            this.pnlFilter.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlFilter.Name = "pnlFilter";
            this.pnlFilter.Size = new System.Drawing.Size(900, 36);
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 12);
            this.label1.Text = "日期范围：从";
            this.txtDateBeign.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.txtDateBeign.Location = new System.Drawing.Point(88, 8);
            this.txtDateBeign.Name = "txtDateBeign";
            this.txtDateBeign.Size = new System.Drawing.Size(110, 21);
            this.txtDateBeign.TabIndex = 0;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(204, 12);
            this.label2.Text = "至";
            this.txtDateEnd.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.txtDateEnd.Location = new System.Drawing.Point(224, 8);
            this.txtDateEnd.Name = "txtDateEnd";
            this.txtDateEnd.Size = new System.Drawing.Size(110, 21);
            this.txtDateEnd.TabIndex = 1;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(346, 12);
            this.label3.Text = "产品";
            this.cmbProduct.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProduct.Location = new System.Drawing.Point(376, 8);
            this.cmbProduct.Name = "cmbProduct";
            this.cmbProduct.Size = new System.Drawing.Size(160, 20);
            this.cmbProduct.TabIndex = 2;
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(546, 12);
            this.label4.Text = "仓库";
            this.cmbWareHouse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWareHouse.Location = new System.Drawing.Point(576, 8);
            this.cmbWareHouse.Name = "cmbWareHouse";
            this.cmbWareHouse.Size = new System.Drawing.Size(120, 20);
            this.cmbWareHouse.TabIndex = 3;
            this.btnSearch.Location = new System.Drawing.Point(708, 7);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 23);
            this.btnSearch.TabIndex = 4;
            this.btnSearch.Text = "查询(&F)";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnDetail,
            this.btnExportToExcel,
            this.toolStripSeparator1,
            this.btnBack});
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Name = "toolStrip1";
            this.btnDetail.Image = Evmenia.DranoNo.Windows.Properties.Resources.icon_form;
            this.btnDetail.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnDetail.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnDetail.Name = "btnDetail";
            this.btnDetail.Text = "明细表(&D)";
            this.btnDetail.Click += new System.EventHandler(this.btnDetail_Click);
            this.btnExportToExcel.Image = Evmenia.DranoNo.Windows.Properties.Resources.btn_export;
            this.btnExportToExcel.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnExportToExcel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnExportToExcel.Name = "btnExportToExcel";
            this.btnExportToExcel.Text = "导出(&O)";
            this.btnExportToExcel.Click += new System.EventHandler(this.btnExportToExcel_Click);
            this.btnBack.Image = Evmenia.DranoNo.Windows.Properties.Resources.icon_Previous;
            this.btnBack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnBack.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnBack.Name = "btnBack";
            this.btnBack.Text = "返回(&B)";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 560);
            this.Text = "采购统计";
            this.Controls.Add(this.listview1);
            this.Controls.Add(this.pnlFilter);
            this.Controls.Add(this.toolStrip1);
            this.Name = "FrmPurchaseStats";
            this.Load += new System.EventHandler(this.FrmPurchaseStats_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmPurchaseStats_FormClosed);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.pnlFilter.ResumeLayout(false);
            this.pnlFilter.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ListView listview1;
        private System.Windows.Forms.ColumnHeader colKey;
        private System.Windows.Forms.ColumnHeader colNum;
        private System.Windows.Forms.ColumnHeader colMoney;
        private System.Windows.Forms.ColumnHeader colTax;
        private System.Windows.Forms.Panel pnlFilter;
        private System.Windows.Forms.Label label1;
        protected System.Windows.Forms.DateTimePicker txtDateBeign;
        private System.Windows.Forms.Label label2;
        protected System.Windows.Forms.DateTimePicker txtDateEnd;
        private System.Windows.Forms.Label label3;
        protected System.Windows.Forms.ComboBox cmbProduct;
        private System.Windows.Forms.Label label4;
        protected System.Windows.Forms.ComboBox cmbWareHouse;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnDetail;
        private System.Windows.Forms.ToolStripButton btnExportToExcel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnBack;
    }
}
