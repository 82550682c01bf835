namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmStockQuery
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
            this.label1 = new System.Windows.Forms.Label();
            this.txtKeyword = new System.Windows.Forms.TextBox();
            this.btnQuery = new System.Windows.Forms.Button();
            this.lvProduct = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grdSkus = new XPTable.Models.Table();
            this.grdSkusCols = new XPTable.Models.ColumnModel();
            this.colPName = new XPTable.Models.TextColumn();
            this.colSkuCode = new XPTable.Models.TextColumn();
            this.colSpecProp = new XPTable.Models.TextColumn();
            this.colTotalStock = new XPTable.Models.NumberColumn();
            this.grdSkusRows = new XPTable.Models.TableModel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdSkus)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "商品关键字";
            // 
            // txtKeyword
            // 
            this.txtKeyword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtKeyword.Location = new System.Drawing.Point(70, 9);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new System.Drawing.Size(222, 21);
            this.txtKeyword.TabIndex = 1;
            this.txtKeyword.Text = "商品名称/编码/型号";
            this.txtKeyword.TextChanged += new System.EventHandler(this.txtKeyword_TextChanged);
            this.txtKeyword.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.txtKeyword_PreviewKeyDown);
            this.txtKeyword.Enter += new System.EventHandler(this.txtKeyword_Enter);
            // 
            // btnQuery
            // 
            this.btnQuery.Location = new System.Drawing.Point(298, 5);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new System.Drawing.Size(87, 29);
            this.btnQuery.TabIndex = 2;
            this.btnQuery.Text = "查询库存(&A)";
            this.btnQuery.UseVisualStyleBackColor = true;
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // lvProduct
            // 
            this.lvProduct.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvProduct.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4});
            this.lvProduct.FullRowSelect = true;
            this.lvProduct.GridLines = true;
            this.lvProduct.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvProduct.Location = new System.Drawing.Point(85, 41);
            this.lvProduct.MultiSelect = false;
            this.lvProduct.Name = "lvProduct";
            this.lvProduct.Size = new System.Drawing.Size(330, 107);
            this.lvProduct.TabIndex = 4;
            this.lvProduct.UseCompatibleStateImageBehavior = false;
            this.lvProduct.View = System.Windows.Forms.View.Details;
            this.lvProduct.Visible = false;
            this.lvProduct.Leave += new System.EventHandler(this.lvProduct_Leave);
            this.lvProduct.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.lvProduct_PreviewKeyDown);
            this.lvProduct.Click += new System.EventHandler(this.lvProduct_Click);
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "商品编号";
            this.columnHeader3.Width = 80;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "商品名称(请选择一个再继续)";
            this.columnHeader4.Width = 220;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_search_161;
            this.pictureBox1.Location = new System.Drawing.Point(273, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.txtKeyword);
            this.panel1.Controls.Add(this.btnExport);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnQuery);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(15, 10);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(712, 40);
            this.panel1.TabIndex = 6;
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(393, 5);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(87, 29);
            this.btnExport.TabIndex = 2;
            this.btnExport.Text = "导出Excel(&E)";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(489, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 29);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "关闭(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // grdSkus
            // 
            this.grdSkus.ColumnModel = this.grdSkusCols;
            this.grdSkus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdSkus.FullRowSelect = true;
            this.grdSkus.GridLines = XPTable.Models.GridLines.Both;
            this.grdSkus.Location = new System.Drawing.Point(15, 50);
            this.grdSkus.Name = "grdSkus";
            this.grdSkus.NoItemsText = "";
            this.grdSkus.Size = new System.Drawing.Size(712, 293);
            this.grdSkus.TabIndex = 7;
            this.grdSkus.TableModel = this.grdSkusRows;
            this.grdSkus.Text = "table1";
            // 
            // grdSkusCols
            // 
            this.grdSkusCols.Columns.AddRange(new XPTable.Models.Column[] {
            this.colPName,
            this.colSkuCode,
            this.colSpecProp,
            this.colTotalStock});
            // 
            // colPName
            // 
            this.colPName.Editable = false;
            this.colPName.Text = "产品名称";
            this.colPName.Width = 250;
            // 
            // colSkuCode
            // 
            this.colSkuCode.Editable = false;
            this.colSkuCode.Text = "Sku编码";
            // 
            // colSpecProp
            // 
            this.colSpecProp.Editable = false;
            this.colSpecProp.Text = "规格属性";
            this.colSpecProp.Width = 180;
            // 
            // colTotalStock
            // 
            this.colTotalStock.Alignment = XPTable.Models.ColumnAlignment.Right;
            this.colTotalStock.Editable = false;
            this.colTotalStock.Text = "总库存";
            this.colTotalStock.Width = 60;
            // 
            // grdSkusRows
            // 
            this.grdSkusRows.RowHeight = 22;
            // 
            // FrmStockQuery
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(742, 353);
            this.Controls.Add(this.lvProduct);
            this.Controls.Add(this.grdSkus);
            this.Controls.Add(this.panel1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmStockQuery";
            this.Padding = new System.Windows.Forms.Padding(15, 10, 15, 10);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "库存查询";
            this.Load += new System.EventHandler(this.FrmStockQuery_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FrmStockQuery_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdSkus)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtKeyword;
        private System.Windows.Forms.Button btnQuery;
        private System.Windows.Forms.ListView lvProduct;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        protected System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnExport;
        private XPTable.Models.Table grdSkus;
        private XPTable.Models.TableModel grdSkusRows;
        private XPTable.Models.ColumnModel grdSkusCols;
        private XPTable.Models.TextColumn colPName;
        private XPTable.Models.TextColumn colSkuCode;
        private XPTable.Models.TextColumn colSpecProp;
        private XPTable.Models.NumberColumn colTotalStock;
    }
}
