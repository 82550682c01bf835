namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmWSHelper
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

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.txtContent = new System.Windows.Forms.TextBox();
            this.pnlButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnParse = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnSetting = new System.Windows.Forms.Button();
            this.cmbCompany = new System.Windows.Forms.ComboBox();
            this.btnPrint = new System.Windows.Forms.Button();
            this.grdOrders = new System.Windows.Forms.DataGridView();
            this.pnlButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdOrders)).BeginInit();
            this.SuspendLayout();
            // 
            // txtContent
            // 
            this.txtContent.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtContent.Multiline = true;
            this.txtContent.Name = "txtContent";
            this.txtContent.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtContent.Size = new System.Drawing.Size(900, 150);
            this.txtContent.TabIndex = 0;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnParse);
            this.pnlButtons.Controls.Add(this.btnDelete);
            this.pnlButtons.Controls.Add(this.btnSetting);
            this.pnlButtons.Controls.Add(this.cmbCompany);
            this.pnlButtons.Controls.Add(this.btnPrint);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(900, 32);
            // 
            // btnParse
            // 
            this.btnParse.Name = "btnParse";
            this.btnParse.Size = new System.Drawing.Size(100, 25);
            this.btnParse.Text = "识别订单(&R)";
            this.btnParse.Click += new System.EventHandler(this.btnParse_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(80, 25);
            this.btnDelete.Text = "删除";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnSetting
            // 
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(80, 25);
            this.btnSetting.Text = "设置";
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            // 
            // cmbCompany
            // 
            this.cmbCompany.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCompany.Name = "cmbCompany";
            this.cmbCompany.Size = new System.Drawing.Size(160, 20);
            // 
            // btnPrint
            // 
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(100, 25);
            this.btnPrint.Text = "打印快递单(&P)";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // grdOrders
            // 
            this.grdOrders.AllowUserToAddRows = false;
            this.grdOrders.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grdOrders.Columns.Add("colOrderId", "订单号");
            this.grdOrders.Columns.Add("colReceiverName", "收货人");
            this.grdOrders.Columns.Add("colReceiverMobile", "手机");
            this.grdOrders.Columns.Add("colReceiverProvince", "省");
            this.grdOrders.Columns.Add("colReceiverCity", "市");
            this.grdOrders.Columns.Add("colReceiverTown", "区县");
            this.grdOrders.Columns.Add("colReceiverAddress", "地址");
            this.grdOrders.Columns.Add("colOrderWareExplain", "商品");
            this.grdOrders.Columns.Add("colSenderName", "寄件人");
            this.grdOrders.Columns.Add("colSenderMobile", "寄件人电话");
            this.grdOrders.Columns.Add("colOrderNote", "备注");
            this.grdOrders.Columns.Add("colExpressCode", "运单号");
            this.grdOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdOrders.Name = "grdOrders";
            this.grdOrders.RowHeadersVisible = false;
            this.grdOrders.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdOrders.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdOrders_CellEndEdit);
            // 
            // FrmWSHelper
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 560);
            this.Controls.Add(this.grdOrders);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.txtContent);
            this.Name = "FrmWSHelper";
            this.Text = "微商打单助手（粘贴聊天记录，空行分隔多个订单）";
            this.Load += new System.EventHandler(this.FrmWSHelper_Load);
            this.pnlButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdOrders)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox txtContent;
        private System.Windows.Forms.FlowLayoutPanel pnlButtons;
        private System.Windows.Forms.Button btnParse;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnSetting;
        private System.Windows.Forms.ComboBox cmbCompany;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.DataGridView grdOrders;
    }
}
