namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmCustomAreas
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
            this.lstAreas = new System.Windows.Forms.ListView();
            this.colTitle = new System.Windows.Forms.ColumnHeader();
            this.colAreas = new System.Windows.Forms.ColumnHeader();
            this.colCreated = new System.Windows.Forms.ColumnHeader();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnAdd = new System.Windows.Forms.ToolStripButton();
            this.btnEdit = new System.Windows.Forms.ToolStripButton();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnBack = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            this.lstAreas.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colTitle,
            this.colAreas,
            this.colCreated});
            this.lstAreas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstAreas.FullRowSelect = true;
            this.lstAreas.GridLines = true;
            this.lstAreas.HideSelection = false;
            this.lstAreas.MultiSelect = false;
            this.lstAreas.View = System.Windows.Forms.View.Details;
            this.lstAreas.Name = "lstAreas";
            this.lstAreas.TabIndex = 1;
            this.lstAreas.DoubleClick += new System.EventHandler(this.btnEdit_Click);
            this.colTitle.Width = 140;
            this.colTitle.Text = "地区名称";
            this.colAreas.Width = 460;
            this.colAreas.Text = "包含地区";
            this.colCreated.Width = 120;
            this.colCreated.Text = "创建时间";
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAdd,
            this.btnEdit,
            this.btnDelete,
            this.toolStripSeparator1,
            this.btnBack});
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Name = "toolStrip1";
            this.btnAdd.Image = Evmenia.DranoNo.Windows.Properties.Resources.icon_Add;
            this.btnAdd.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnAdd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Text = "新增(&A)";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            this.btnEdit.Image = Evmenia.DranoNo.Windows.Properties.Resources.icon_edit_notes;
            this.btnEdit.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Text = "编辑(&E)";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            this.btnDelete.Image = Evmenia.DranoNo.Windows.Properties.Resources.icon_DeleteRed;
            this.btnDelete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Text = "删除(&D)";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            this.btnBack.Image = Evmenia.DranoNo.Windows.Properties.Resources.icon_Previous;
            this.btnBack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnBack.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnBack.Name = "btnBack";
            this.btnBack.Text = "返回(&B)";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 500);
            this.Text = "自定义地区";
            this.Controls.Add(this.lstAreas);
            this.Controls.Add(this.toolStrip1);
            this.Name = "FrmCustomAreas";
            this.Load += new System.EventHandler(this.FrmCustomAreas_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmCustomAreas_FormClosed);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ListView lstAreas;
        private System.Windows.Forms.ColumnHeader colTitle;
        private System.Windows.Forms.ColumnHeader colAreas;
        private System.Windows.Forms.ColumnHeader colCreated;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnAdd;
        private System.Windows.Forms.ToolStripButton btnEdit;
        private System.Windows.Forms.ToolStripButton btnDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnBack;
    }
}
