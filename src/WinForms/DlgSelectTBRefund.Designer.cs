namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgSelectTBRefund
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.FlowLayoutPanel pnlSearch;
        private System.Windows.Forms.ComboBox cmbShop;
        private System.Windows.Forms.DateTimePicker dtBegin;
        private System.Windows.Forms.DateTimePicker dtEnd;
        private System.Windows.Forms.TextBox txtKeyword;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Button btnDownload;
        private System.Windows.Forms.DataGridView grdRefunds;
        private System.Windows.Forms.FlowLayoutPanel pnlButtons;
        private System.Windows.Forms.Button btnReplace;
        private System.Windows.Forms.Button btnManual;
        private System.Windows.Forms.Button btnMessage;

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
            this.pnlSearch = new System.Windows.Forms.FlowLayoutPanel();
            this.cmbShop = new System.Windows.Forms.ComboBox();
            this.dtBegin = new System.Windows.Forms.DateTimePicker();
            this.dtEnd = new System.Windows.Forms.DateTimePicker();
            this.txtKeyword = new System.Windows.Forms.TextBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnDownload = new System.Windows.Forms.Button();
            this.grdRefunds = new System.Windows.Forms.DataGridView();
            this.pnlButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnReplace = new System.Windows.Forms.Button();
            this.btnManual = new System.Windows.Forms.Button();
            this.btnMessage = new System.Windows.Forms.Button();
            this.pnlSearch.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdRefunds)).BeginInit();
            this.SuspendLayout();
            this.pnlSearch.Controls.Add(this.cmbShop);
            this.pnlSearch.Controls.Add(this.dtBegin);
            this.pnlSearch.Controls.Add(this.dtEnd);
            this.pnlSearch.Controls.Add(this.txtKeyword);
            this.pnlSearch.Controls.Add(this.btnSearch);
            this.pnlSearch.Controls.Add(this.btnDownload);
            this.pnlSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSearch.Size = new System.Drawing.Size(800, 32);
            this.cmbShop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbShop.Size = new System.Drawing.Size(150, 20);
            this.dtBegin.Size = new System.Drawing.Size(110, 21);
            this.dtEnd.Size = new System.Drawing.Size(110, 21);
            this.txtKeyword.Size = new System.Drawing.Size(150, 21);
            this.btnSearch.Size = new System.Drawing.Size(75, 23);
            this.btnSearch.Text = "查询(&Q)";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            this.btnDownload.Size = new System.Drawing.Size(100, 23);
            this.btnDownload.Text = "下载退款单(&D)";
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            this.grdRefunds.AllowUserToAddRows = false;
            this.grdRefunds.AllowUserToDeleteRows = false;
            this.grdRefunds.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grdRefunds.Columns.Add("colTid", "订单号");
            this.grdRefunds.Columns.Add("colBuyer", "买家");
            this.grdRefunds.Columns.Add("colTitle", "商品");
            this.grdRefunds.Columns.Add("colNum", "数量");
            this.grdRefunds.Columns.Add("colRefundFee", "退款金额");
            this.grdRefunds.Columns.Add("colStatus", "退款状态");
            this.grdRefunds.Columns.Add("colSid", "退货物流");
            this.grdRefunds.Columns.Add("colCreated", "申请时间");
            this.grdRefunds.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdRefunds.ReadOnly = true;
            this.grdRefunds.RowHeadersVisible = false;
            this.grdRefunds.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdRefunds.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.btnReplace_Click);
            this.pnlButtons.Controls.Add(this.btnReplace);
            this.pnlButtons.Controls.Add(this.btnManual);
            this.pnlButtons.Controls.Add(this.btnMessage);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Size = new System.Drawing.Size(800, 34);
            this.btnReplace.Size = new System.Drawing.Size(120, 27);
            this.btnReplace.Text = "退换货(&R)";
            this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);
            this.btnManual.Size = new System.Drawing.Size(140, 27);
            this.btnManual.Text = "无退款单退换货(&N)";
            this.btnManual.Click += new System.EventHandler(this.btnReplace_Click);
            this.btnMessage.Size = new System.Drawing.Size(100, 27);
            this.btnMessage.Text = "退款留言(&M)";
            this.btnMessage.Click += new System.EventHandler(this.btnMessage_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 480);
            this.Controls.Add(this.grdRefunds);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.pnlSearch);
            this.Name = "DlgSelectTBRefund";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "退换货（一站式）- 选择退款单（订单号或买家查询）";
            this.Load += new System.EventHandler(this.DlgSelectTBRefund_Load);
            this.pnlSearch.ResumeLayout(false);
            this.pnlSearch.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdRefunds)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
