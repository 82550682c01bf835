namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgLockedTrade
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
            this.lstTrades = new System.Windows.Forms.ListView();
            this.colTid = new System.Windows.Forms.ColumnHeader();
            this.colBuyer = new System.Windows.Forms.ColumnHeader();
            this.colTitle = new System.Windows.Forms.ColumnHeader();
            this.colSpec = new System.Windows.Forms.ColumnHeader();
            this.colNum = new System.Windows.Forms.ColumnHeader();
            this.colCreated = new System.Windows.Forms.ColumnHeader();
            this.colStatus = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            this.lstTrades.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colTid,
            this.colBuyer,
            this.colTitle,
            this.colSpec,
            this.colNum,
            this.colCreated,
            this.colStatus});
            this.lstTrades.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstTrades.FullRowSelect = true;
            this.lstTrades.GridLines = true;
            this.lstTrades.View = System.Windows.Forms.View.Details;
            this.lstTrades.Name = "lstTrades";
            this.lstTrades.TabIndex = 0;
            this.colTid.Width = 120;
            this.colTid.Text = "订单号";
            this.colBuyer.Width = 100;
            this.colBuyer.Text = "买家";
            this.colTitle.Width = 200;
            this.colTitle.Text = "宝贝";
            this.colSpec.Width = 100;
            this.colSpec.Text = "规格";
            this.colNum.Width = 50;
            this.colNum.Text = "数量";
            this.colCreated.Width = 130;
            this.colCreated.Text = "下单时间";
            this.colStatus.Width = 100;
            this.colStatus.Text = "状态";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(720, 360);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "锁定库存的订单";
            this.Controls.Add(this.lstTrades);
            this.Name = "DlgLockedTrade";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ListView lstTrades;
        private System.Windows.Forms.ColumnHeader colTid;
        private System.Windows.Forms.ColumnHeader colBuyer;
        private System.Windows.Forms.ColumnHeader colTitle;
        private System.Windows.Forms.ColumnHeader colSpec;
        private System.Windows.Forms.ColumnHeader colNum;
        private System.Windows.Forms.ColumnHeader colCreated;
        private System.Windows.Forms.ColumnHeader colStatus;
    }
}
