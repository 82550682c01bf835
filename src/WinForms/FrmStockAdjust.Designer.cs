namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmStockAdjust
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
            this.colWareHouse = new System.Windows.Forms.ColumnHeader();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colSpec = new System.Windows.Forms.ColumnHeader();
            this.colStock = new System.Windows.Forms.ColumnHeader();
            this.colNum = new System.Windows.Forms.ColumnHeader();
            this.colDiff = new System.Windows.Forms.ColumnHeader();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.txtMaster = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtNote = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            this.lstItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colWareHouse,
            this.colName,
            this.colSpec,
            this.colStock,
            this.colNum,
            this.colDiff});
            this.lstItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstItems.FullRowSelect = true;
            this.lstItems.GridLines = true;
            this.lstItems.View = System.Windows.Forms.View.Details;
            this.lstItems.Name = "lstItems";
            this.lstItems.TabIndex = 0;
            this.colWareHouse.Width = 90;
            this.colWareHouse.Text = "仓库";
            this.colName.Width = 180;
            this.colName.Text = "产品";
            this.colSpec.Width = 120;
            this.colSpec.Text = "规格";
            this.colStock.Width = 70;
            this.colStock.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colStock.Text = "账面库存";
            this.colNum.Width = 70;
            this.colNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colNum.Text = "盘点数量";
            this.colDiff.Width = 70;
            this.colDiff.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colDiff.Text = "差异";
            this.pnlBottom.Controls.Add(this.label1);
            this.pnlBottom.Controls.Add(this.txtMaster);
            this.pnlBottom.Controls.Add(this.label2);
            this.pnlBottom.Controls.Add(this.txtNote);
            this.pnlBottom.Controls.Add(this.btnOK);
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(640, 70);
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Text = "经手人";
            this.txtMaster.Location = new System.Drawing.Point(60, 10);
            this.txtMaster.Name = "txtMaster";
            this.txtMaster.Size = new System.Drawing.Size(120, 21);
            this.txtMaster.TabIndex = 1;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(196, 14);
            this.label2.Text = "备注";
            this.txtNote.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtNote.Text = "盘点调整";
            this.txtNote.Location = new System.Drawing.Point(230, 10);
            this.txtNote.Name = "txtNote";
            this.txtNote.Size = new System.Drawing.Size(398, 21);
            this.txtNote.TabIndex = 2;
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(472, 38);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "保存(&S)";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(553, 38);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消(&C)";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(640, 420);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "盘点调整单";
            this.Controls.Add(this.lstItems);
            this.Controls.Add(this.pnlBottom);
            this.Name = "FrmStockAdjust";
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottom.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ListView lstItems;
        private System.Windows.Forms.ColumnHeader colWareHouse;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colSpec;
        private System.Windows.Forms.ColumnHeader colStock;
        private System.Windows.Forms.ColumnHeader colNum;
        private System.Windows.Forms.ColumnHeader colDiff;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtMaster;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtNote;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
