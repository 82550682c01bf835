namespace Evmenia.DranoNo.Windows.WinForms.MyControl
{
    partial class CnPrintRearSetting
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.grdCpTemplate = new XPTable.Models.Table();
            this.tbCpTemplateCols = new XPTable.Models.ColumnModel();
            this.tbCpTemplateRows = new XPTable.Models.TableModel();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbShop = new System.Windows.Forms.ComboBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdCpTemplate)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.grdCpTemplate);
            this.groupBox1.Location = new System.Drawing.Point(9, 69);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(853, 393);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "打印模板";
            // 
            // grdCpTemplate
            // 
            this.grdCpTemplate.ColumnModel = this.tbCpTemplateCols;
            this.grdCpTemplate.CustomEditKey = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E;
            this.grdCpTemplate.EditStartAction = XPTable.Editors.EditStartAction.DoubleClickAndF2Key;
            this.grdCpTemplate.GridLines = XPTable.Models.GridLines.Both;
            this.grdCpTemplate.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.grdCpTemplate.Location = new System.Drawing.Point(9, 32);
            this.grdCpTemplate.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.grdCpTemplate.Name = "grdCpTemplate";
            this.grdCpTemplate.NoItemsText = "请先点顶部菜单：订单管理--》电子面单--》菜鸟电子面单配置，钩上对应快递";
            this.grdCpTemplate.Size = new System.Drawing.Size(835, 350);
            this.grdCpTemplate.TabIndex = 6;
            this.grdCpTemplate.TableModel = this.tbCpTemplateRows;
            this.grdCpTemplate.Text = "table1";
            this.grdCpTemplate.BeginEditing += new XPTable.Events.CellEditEventHandler(this.grdCpTemplate_BeginEditing);
            this.grdCpTemplate.CellButtonClicked += new XPTable.Events.CellButtonEventHandler(this.grdCpTemplate_CellButtonClicked);
            // 
            // tbCpTemplateCols
            // 
            this.tbCpTemplateCols.HeaderHeight = 24;
            // 
            // tbCpTemplateRows
            // 
            this.tbCpTemplateRows.RowHeight = 24;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(12, 18);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 21);
            this.label1.TabIndex = 16;
            this.label1.Text = "充单店铺";
            // 
            // cmbShop
            // 
            this.cmbShop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbShop.FormattingEnabled = true;
            this.cmbShop.Location = new System.Drawing.Point(112, 11);
            this.cmbShop.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbShop.Name = "cmbShop";
            this.cmbShop.Size = new System.Drawing.Size(283, 29);
            this.cmbShop.TabIndex = 15;
            // 
            // CnPrintRearSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbShop);
            this.Name = "CnPrintRearSetting";
            this.Size = new System.Drawing.Size(870, 471);
            this.Load += new System.EventHandler(this.CnPrintRearSetting_Load);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdCpTemplate)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private XPTable.Models.Table grdCpTemplate;
        private XPTable.Models.ColumnModel tbCpTemplateCols;
        private XPTable.Models.TableModel tbCpTemplateRows;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbShop;
    }
}
