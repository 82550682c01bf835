namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmSkuMode
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labToMode = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnReady = new System.Windows.Forms.Button();
            this.grdProduct = new XPTable.Models.Table();
            this.grdProductCols = new XPTable.Models.ColumnModel();
            this.colIcon = new XPTable.Models.ImageColumn();
            this.colCode = new XPTable.Models.TextColumn();
            this.colName = new XPTable.Models.TextColumn();
            this.colReady = new XPTable.Models.TextColumn();
            this.colResult = new XPTable.Models.TextColumn();
            this.grdProductRows = new XPTable.Models.TableModel();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdProduct)).BeginInit();
            this.SuspendLayout();
            // 
            // labToMode
            // 
            this.labToMode.AutoSize = true;
            this.labToMode.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labToMode.Location = new System.Drawing.Point(31, 27);
            this.labToMode.Name = "labToMode";
            this.labToMode.Size = new System.Drawing.Size(207, 14);
            this.labToMode.TabIndex = 7;
            this.labToMode.Text = "产品模式由<{0}>切换至<{1}>";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(31, 52);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(269, 12);
            this.label2.TabIndex = 7;
            this.label2.Text = "切换前先进行库存备份，并把库存手动同步到淘宝";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnExport);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Controls.Add(this.btnReady);
            this.panel1.Controls.Add(this.labToMode);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(808, 99);
            this.panel1.TabIndex = 8;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label1.Location = new System.Drawing.Point(32, 75);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(311, 12);
            this.label1.TabIndex = 16;
            this.label1.Text = "SKU模式支持每个规格独立的成本价、库存警报、商家编码";
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(553, 19);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 44);
            this.btnCancel.TabIndex = 15;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "返回(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnExport
            // 
            this.btnExport.Enabled = false;
            this.btnExport.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_export;
            this.btnExport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExport.Location = new System.Drawing.Point(655, 19);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(117, 44);
            this.btnExport.TabIndex = 14;
            this.btnExport.Text = "导出报告(&E)";
            this.btnExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnOK
            // 
            this.btnOK.AutoSize = true;
            this.btnOK.Enabled = false;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_switch_32;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(427, 19);
            this.btnOK.Margin = new System.Windows.Forms.Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(117, 44);
            this.btnOK.TabIndex = 13;
            this.btnOK.Text = "开始切换(&A)";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnReady
            // 
            this.btnReady.AutoSize = true;
            this.btnReady.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_default;
            this.btnReady.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnReady.Location = new System.Drawing.Point(316, 19);
            this.btnReady.Margin = new System.Windows.Forms.Padding(10);
            this.btnReady.Name = "btnReady";
            this.btnReady.Size = new System.Drawing.Size(101, 44);
            this.btnReady.TabIndex = 12;
            this.btnReady.Text = "预检测(&R)";
            this.btnReady.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnReady.UseVisualStyleBackColor = true;
            this.btnReady.Click += new System.EventHandler(this.btnReady_Click);
            // 
            // grdProduct
            // 
            this.grdProduct.ColumnModel = this.grdProductCols;
            this.grdProduct.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdProduct.FullRowSelect = true;
            this.grdProduct.GridLines = XPTable.Models.GridLines.Both;
            this.grdProduct.Location = new System.Drawing.Point(0, 99);
            this.grdProduct.MultiSelect = true;
            this.grdProduct.Name = "grdProduct";
            this.grdProduct.NoItemsText = "没有产品资料";
            this.grdProduct.Size = new System.Drawing.Size(808, 390);
            this.grdProduct.TabIndex = 9;
            this.grdProduct.TableModel = this.grdProductRows;
            this.grdProduct.Text = "table1";
            // 
            // grdProductCols
            // 
            this.grdProductCols.Columns.AddRange(new XPTable.Models.Column[] {
            this.colIcon,
            this.colCode,
            this.colName,
            this.colReady,
            this.colResult});
            // 
            // colIcon
            // 
            this.colIcon.Alignment = XPTable.Models.ColumnAlignment.Center;
            this.colIcon.Width = 24;
            // 
            // colCode
            // 
            this.colCode.Editable = false;
            this.colCode.Text = "产品编码";
            this.colCode.Width = 100;
            // 
            // colName
            // 
            this.colName.Editable = false;
            this.colName.Text = "产品名称";
            this.colName.Width = 300;
            // 
            // colReady
            // 
            this.colReady.Editable = false;
            this.colReady.Text = "预检测";
            this.colReady.Width = 150;
            // 
            // colResult
            // 
            this.colResult.Editable = false;
            this.colResult.Text = "切换结果";
            this.colResult.Width = 200;
            // 
            // grdProductRows
            // 
            this.grdProductRows.RowHeight = 24;
            // 
            // FrmSkuMode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(808, 489);
            this.Controls.Add(this.grdProduct);
            this.Controls.Add(this.panel1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MinimizeBox = false;
            this.Name = "FrmSkuMode";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "切换SKU模式";
            this.Load += new System.EventHandler(this.FrmSkuMode_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdProduct)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labToMode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel1;
        protected System.Windows.Forms.Button btnReady;
        private XPTable.Models.Table grdProduct;
        private XPTable.Models.TableModel grdProductRows;
        private XPTable.Models.ColumnModel grdProductCols;
        private XPTable.Models.TextColumn colCode;
        private XPTable.Models.TextColumn colName;
        private XPTable.Models.ImageColumn colIcon;
        private XPTable.Models.TextColumn colReady;
        private XPTable.Models.TextColumn colResult;
        protected System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnExport;
        protected System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label1;
    }
}
