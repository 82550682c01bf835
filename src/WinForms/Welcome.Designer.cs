namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class Welcome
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
            this.labTitle = new System.Windows.Forms.Label();
            this.linkProducts = new System.Windows.Forms.LinkLabel();
            this.linkCompanys = new System.Windows.Forms.LinkLabel();
            this.linkStocktake = new System.Windows.Forms.LinkLabel();
            this.linkStockForm = new System.Windows.Forms.LinkLabel();
            this.linkStockStats = new System.Windows.Forms.LinkLabel();
            this.linkSaleProfit = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            this.labTitle.AutoSize = true;
            this.labTitle.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Bold);
            this.labTitle.Location = new System.Drawing.Point(40, 30);
            this.labTitle.Text = "银狐库存管家";
            this.linkProducts.AutoSize = true;
            this.linkProducts.Font = new System.Drawing.Font("宋体", 12F);
            this.linkProducts.Location = new System.Drawing.Point(44, 90);
            this.linkProducts.Name = "linkProducts";
            this.linkProducts.TabIndex = 0;
            this.linkProducts.Text = "产品资料";
            this.linkProducts.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_LinkClicked);
            this.linkCompanys.AutoSize = true;
            this.linkCompanys.Font = new System.Drawing.Font("宋体", 12F);
            this.linkCompanys.Location = new System.Drawing.Point(44, 122);
            this.linkCompanys.Name = "linkCompanys";
            this.linkCompanys.TabIndex = 1;
            this.linkCompanys.Text = "客户/供应商资料";
            this.linkCompanys.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_LinkClicked);
            this.linkStocktake.AutoSize = true;
            this.linkStocktake.Font = new System.Drawing.Font("宋体", 12F);
            this.linkStocktake.Location = new System.Drawing.Point(44, 154);
            this.linkStocktake.Name = "linkStocktake";
            this.linkStocktake.TabIndex = 2;
            this.linkStocktake.Text = "库存盘点";
            this.linkStocktake.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_LinkClicked);
            this.linkStockForm.AutoSize = true;
            this.linkStockForm.Font = new System.Drawing.Font("宋体", 12F);
            this.linkStockForm.Location = new System.Drawing.Point(44, 186);
            this.linkStockForm.Name = "linkStockForm";
            this.linkStockForm.TabIndex = 3;
            this.linkStockForm.Text = "单据管理";
            this.linkStockForm.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_LinkClicked);
            this.linkStockStats.AutoSize = true;
            this.linkStockStats.Font = new System.Drawing.Font("宋体", 12F);
            this.linkStockStats.Location = new System.Drawing.Point(44, 218);
            this.linkStockStats.Name = "linkStockStats";
            this.linkStockStats.TabIndex = 4;
            this.linkStockStats.Text = "库存统计";
            this.linkStockStats.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_LinkClicked);
            this.linkSaleProfit.AutoSize = true;
            this.linkSaleProfit.Font = new System.Drawing.Font("宋体", 12F);
            this.linkSaleProfit.Location = new System.Drawing.Point(44, 250);
            this.linkSaleProfit.Name = "linkSaleProfit";
            this.linkSaleProfit.TabIndex = 5;
            this.linkSaleProfit.Text = "销售利润";
            this.linkSaleProfit.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_LinkClicked);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(800, 500);
            this.ControlBox = false;
            this.ShowIcon = false;
            this.Text = "首页";
            this.Controls.Add(this.labTitle);
            this.Controls.Add(this.linkProducts);
            this.Controls.Add(this.linkCompanys);
            this.Controls.Add(this.linkStocktake);
            this.Controls.Add(this.linkStockForm);
            this.Controls.Add(this.linkStockStats);
            this.Controls.Add(this.linkSaleProfit);
            this.Name = "Welcome";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labTitle;
        private System.Windows.Forms.LinkLabel linkProducts;
        private System.Windows.Forms.LinkLabel linkCompanys;
        private System.Windows.Forms.LinkLabel linkStocktake;
        private System.Windows.Forms.LinkLabel linkStockForm;
        private System.Windows.Forms.LinkLabel linkStockStats;
        private System.Windows.Forms.LinkLabel linkSaleProfit;
    }
}
