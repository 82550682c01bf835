/*
 * Shows a composite product read-only by reusing the editing form from FrmComponentBasic and
 * hiding or disabling its editing controls in the constructor. On load it copies the product's
 * fields into the controls, then BindComponents writes one grid row per component with name, SKU
 * or spec text, unit, count, cost and price. Cost is masked when Utility.CheckOperation(1901)
 * returns true. Otherwise, with weighted average costing on, the shown cost becomes the sum of
 * each component's cost times its count.
 */
using System;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>组合产品资料添加界面，Tab分页内容</summary>
    public class FrmComponentView : FrmComponentBasic
    {
        /// <summary>
        /// 对话框的构造方法
        /// </summary>
        public FrmComponentView()
        {
            // Only builds the controls; unlike the other constructor it passes nothing to the base
            // and hides no editing buttons.
            InitializeComponent();
        }

        /// <summary>
        /// 对话框的构造方法
        /// </summary>
        public FrmComponentView(ITabProductList from, Product product)
            : base(from, product)
        {
            InitializeComponent();
            // Hides or disables every editing control so the form only displays data;
            // InitializeComponent makes the relabelled Cancel button the accept button.
            this.btnOK.Visible = false;
            this.btnCancel.Text = "返回";
            this.cmbCatetory.Enabled = false;
            this.grdProducts.Enabled = false;
            this.btnReset.Visible = false;
            this.btnEmpty.Visible = false;
            this.btnDel.Visible = false;
        }

        /// <summary>窗体装载时触发,初始化界面,绑定数据</summary>
        private void FrmComponentView_Load(object sender, System.EventArgs e)
        {
            this.txtName.Text = product.Name;
            this.txtCode.Text = product.Code;
            this.cmbBrand.Text = product.Brand;
            this.txtModel.Text = product.Model;
            this.cmbUnit.Text = product.Unit;
            this.txtCost.ReadOnly = true;
            this.txtCost.BackColor = System.Drawing.Color.Gainsboro;
            // BindComponents checks the same condition, so the masked text is never overwritten by
            // a computed total.
            if (Utility.CheckOperation(1901))
            {
                this.txtCost.Text = "*****";
                this.btnResetCost.Enabled = false;
            }
            else
                this.txtCost.Text = product.Cost.ToString();

            // A null limit is shown as the text "不限" instead of a number; MaxStock below follows
            // the same rule.
            if (product.MinStock != null)
                this.cmbMinStock.Text = product.MinStock.Value.ToString();
            else
                this.cmbMinStock.Text = "不限";
            if (product.MaxStock != null)
                this.cmbMaxStock.Text = product.MaxStock.Value.ToString();
            else
                this.cmbMaxStock.Text = "不限";
            this.txtPrice1.Text = product.Price1.ToString();
            this.txtPrice2.Text = product.Price2.ToString();
            this.txtBarcode.Text = product.Barcode;
            this.txtNote.Text = product.Note;
            // Enable is compared as a string, so only the exact value "1" checks the box.
            this.chkEnable.Checked = product.Enable.Equals("1");
            BindComponents();
            // Reset after all controls and the grid are filled, so the values written here are not
            // counted as user edits.
            this.ItemChanged = false;

            this.pnlProductCell.Visible = false;
            // Clears the selection that BindComponents leaves on the row after the last component.
            this.grdProducts.CurrentCell = null;
        }

        /// <summary>绑定组合子产品列表</summary>
        private void BindComponents()
        {
            // Without a component list the grid stays untouched and the cost text keeps
            // product.Cost.
            if (product.ComponentList == null)
                return;
            bool isSku = Utility.EnableSkuMode;

            // Detached while cells are written so filling the grid does not run the change
            // handler; reattached once all rows are written.
            this.grdProducts.CellValueChanged -= new DataGridViewCellEventHandler(grdProducts_CellValueChanged);
            int row = 0;
            double totalCost = 0d;
            foreach (Component child in product.ComponentList)
            {
                Product p = AppCache.GetProduct(child.CompItemId);
                // A missing product gets a placeholder name, zero cost and price, unit "件" and a
                // null row Tag.
                this.grdProducts.Rows[row].Cells[0].Value = p == null ? "<此产品已删除>" : "[" + p.Code + "]" + p.Name;
                this.grdProducts.Rows[row].Cells[4].Value = p == null ? 0d : p.Cost;
                double cost = p == null ? 0d : p.Cost;
                this.grdProducts.Rows[row].Cells[5].Value = p == null ? 0d : p.Price1;

                // In SKU mode the SKU's name, cost and price replace the product's; a missing SKU
                // adds zero to the total while cell 4 keeps the product cost, and the Tag keeps
                // the SkuCode even when the product is gone.
                if (isSku && !string.IsNullOrEmpty(child.SkuCode))
                {
                    if (p != null)
                    {
                        SkuItem sku = AppCache.FindSkuItem(p.SkuItems, child.SkuCode);
                        if (sku != null)
                        {
                            this.grdProducts.Rows[row].Cells[1].Value = sku.SkuName;
                            this.grdProducts.Rows[row].Cells[4].Value = sku.Cost;
                            cost = sku.Cost;
                            this.grdProducts.Rows[row].Cells[5].Value = sku.Price1;
                        }
                        else
                        {
                            this.grdProducts.Rows[row].Cells[1].Value = "<此SKU已删除>";
                            cost = 0d;
                        }
                    }
                    this.grdProducts.Rows[row].Cells[1].Tag = child.SkuCode;
                }
                else if (!string.IsNullOrEmpty(child.SpecProps))
                {
                    // Without a SKU, spec properties are shown as simplified text while the Tag
                    // holds the key parsed from them.
                    this.grdProducts.Rows[row].Cells[1].Value = FrmStockQuery.BuildSpecPropsSimplifyText(child.SpecProps);
                    this.grdProducts.Rows[row].Cells[1].Tag = DlgSelectProps.ParseKeyFromProps(Prop.ParseXml(child.SpecProps));
                }

                this.grdProducts.Rows[row].Cells[2].Value = p == null ? "件" : p.Unit;
                this.grdProducts.Rows[row].Cells[3].Value = child.Count;                
                // Example: costs 12.5 with count 2 and 3 with count 4 give 25 + 12 = 37.
                totalCost += cost * child.Count;
                this.grdProducts.Rows[row].Tag = p;
                row++;
            }
            // Rows are indexed directly, so the grid must already hold a row for each component
            // plus the one selected here.
            this.grdProducts.CurrentCell = this.grdProducts.Rows[row].Cells[0];
            this.grdProducts.CellValueChanged += new DataGridViewCellEventHandler(grdProducts_CellValueChanged);
            if (Utility.WeightedAverageCost && !Utility.CheckOperation(1901))
                this.txtCost.Text = totalCost.ToString();
        }
       
        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器变量
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Owned components are released only on an explicit dispose, not from a finalizer.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlSkus.SuspendLayout();
            this.pnlSearchBox.SuspendLayout();
            this.pnlProductCell.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.AcceptButton = this.btnCancel;
            // 
            // FrmComponentView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.ClientSize = new System.Drawing.Size(569, 465);
            this.Name = "FrmComponentView";
            this.Text = "组合产品资料 - 查看";
            this.Load += new System.EventHandler(this.FrmComponentView_Load);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.pnlSkus, 0);
            this.Controls.SetChildIndex(this.pnlSearchBox, 0);
            this.Controls.SetChildIndex(this.pnlProductCell, 0);
            this.pnlSkus.ResumeLayout(false);
            this.pnlSearchBox.ResumeLayout(false);
            this.pnlProductCell.ResumeLayout(false);
            this.pnlProductCell.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
