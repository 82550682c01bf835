namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmBasicDataTabHolder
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
            this.tabHolder = new System.Windows.Forms.TabControl();
            this.tabProduct = new System.Windows.Forms.TabPage();
            this.tabComponent = new System.Windows.Forms.TabPage();
            this.tabCategory = new System.Windows.Forms.TabPage();
            this.tabBrand = new System.Windows.Forms.TabPage();
            this.tabHolder.SuspendLayout();
            this.tabProduct.SuspendLayout();
            this.tabComponent.SuspendLayout();
            this.tabCategory.SuspendLayout();
            this.tabBrand.SuspendLayout();
            this.SuspendLayout();
            this.tabHolder.Controls.Add(this.tabProduct);
            this.tabHolder.Controls.Add(this.tabComponent);
            this.tabHolder.Controls.Add(this.tabCategory);
            this.tabHolder.Controls.Add(this.tabBrand);
            this.tabHolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabHolder.Name = "tabHolder";
            this.tabHolder.TabIndex = 0;
            this.tabProduct.Name = "tabProduct";
            this.tabProduct.Text = "产品资料";
            this.tabComponent.Name = "tabComponent";
            this.tabComponent.Text = "组合产品";
            this.tabCategory.Name = "tabCategory";
            this.tabCategory.Text = "产品类别";
            this.tabBrand.Name = "tabBrand";
            this.tabBrand.Text = "产品品牌";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 600);
            this.Text = "基础数据";
            this.Controls.Add(this.tabHolder);
            this.Name = "FrmBasicDataTabHolder";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmBasicDataTabHolder_FormClosed);
            this.tabBrand.ResumeLayout(false);
            this.tabBrand.PerformLayout();
            this.tabCategory.ResumeLayout(false);
            this.tabCategory.PerformLayout();
            this.tabComponent.ResumeLayout(false);
            this.tabComponent.PerformLayout();
            this.tabProduct.ResumeLayout(false);
            this.tabProduct.PerformLayout();
            this.tabHolder.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TabControl tabHolder;
        private System.Windows.Forms.TabPage tabProduct;
        private System.Windows.Forms.TabPage tabComponent;
        private System.Windows.Forms.TabPage tabCategory;
        private System.Windows.Forms.TabPage tabBrand;
    }
}
