namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgEditSkuProperty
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
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.labTitle13 = new System.Windows.Forms.Label();
            this.labTitle = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labSkuProperty = new System.Windows.Forms.Label();
            this.tbProperty = new XPTable.Models.Table();
            this.tbPropertyCols = new XPTable.Models.ColumnModel();
            this.colName = new XPTable.Models.TextColumn();
            this.colValue = new XPTable.Models.ComboBoxColumn();
            this.tbPropertyRows = new XPTable.Models.TableModel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbProperty)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(8, 195);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.Size = new System.Drawing.Size(409, 70);
            this.pnlButtonBar.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(95, 6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(218, 58);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(10, 10);
            this.btnOK.Margin = new System.Windows.Forms.Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(89, 38);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "确定(&A)";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(119, 10);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 38);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // labTitle13
            // 
            this.labTitle13.AutoSize = true;
            this.labTitle13.Location = new System.Drawing.Point(2, 7);
            this.labTitle13.Name = "labTitle13";
            this.labTitle13.Size = new System.Drawing.Size(65, 12);
            this.labTitle13.TabIndex = 6;
            this.labTitle13.Text = "商品名称：";
            // 
            // labTitle
            // 
            this.labTitle.AutoSize = true;
            this.labTitle.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labTitle.Location = new System.Drawing.Point(61, 7);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(47, 12);
            this.labTitle.TabIndex = 7;
            this.labTitle.Text = "label1";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(2, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "规格属性：";
            // 
            // labSkuProperty
            // 
            this.labSkuProperty.AutoSize = true;
            this.labSkuProperty.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labSkuProperty.Location = new System.Drawing.Point(63, 30);
            this.labSkuProperty.Name = "labSkuProperty";
            this.labSkuProperty.Size = new System.Drawing.Size(47, 12);
            this.labSkuProperty.TabIndex = 7;
            this.labSkuProperty.Text = "label1";
            // 
            // tbProperty
            // 
            this.tbProperty.ColumnModel = this.tbPropertyCols;
            this.tbProperty.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbProperty.EditStartAction = XPTable.Editors.EditStartAction.CustomKey;
            this.tbProperty.GridLines = XPTable.Models.GridLines.Both;
            this.tbProperty.Location = new System.Drawing.Point(8, 52);
            this.tbProperty.Name = "tbProperty";
            this.tbProperty.Size = new System.Drawing.Size(409, 143);
            this.tbProperty.TabIndex = 8;
            this.tbProperty.TableModel = this.tbPropertyRows;
            this.tbProperty.Text = "table1";
            this.tbProperty.BeginEditing += new XPTable.Events.CellEditEventHandler(this.tbProperty_BeginEditing);
            // 
            // tbPropertyCols
            // 
            this.tbPropertyCols.Columns.AddRange(new XPTable.Models.Column[] {
            this.colName,
            this.colValue});
            this.tbPropertyCols.HeaderHeight = 25;
            // 
            // colName
            // 
            this.colName.Editable = false;
            this.colName.Text = "属性名称";
            this.colName.Width = 150;
            // 
            // colValue
            // 
            this.colValue.Text = "新属性值";
            this.colValue.Width = 220;
            // 
            // tbPropertyRows
            // 
            this.tbPropertyRows.RowHeight = 20;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labTitle13);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.labSkuProperty);
            this.panel1.Controls.Add(this.labTitle);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(8, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(409, 52);
            this.panel1.TabIndex = 9;
            // 
            // DlgEditSkuProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(425, 265);
            this.Controls.Add(this.tbProperty);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlButtonBar);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgEditSkuProperty";
            this.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "修改订单属性";
            this.Load += new System.EventHandler(this.DlgEditSkuProperty_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbProperty)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label labTitle13;
        private System.Windows.Forms.Label labTitle;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labSkuProperty;
        private XPTable.Models.Table tbProperty;
        private XPTable.Models.ColumnModel tbPropertyCols;
        private XPTable.Models.TableModel tbPropertyRows;
        private XPTable.Models.TextColumn colName;
        private XPTable.Models.ComboBoxColumn colValue;
        private System.Windows.Forms.Panel panel1;
    }
}
