/*
 * Edit form for an existing component (combo) product, built on FrmComponentBasic, which supplies
 * the controls, product, parent and ItemChanged. OK validates the input and copies the edited
 * fields onto a clone of product. It then posts the clone as JSON to ProductService Modify on a
 * BackgroundWorker. On a successful reply, the parsed product replaces the matching AppCache
 * entries and product, is pushed to the parent list, and closes the form with OK. Cost is
 * read-only here and is changed only through the reset-cost dialog, which updates product and the
 * parent at once.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;


namespace Evmenia.DranoNo.Windows.WinForms
{
    public class FrmComponentEdit : FrmComponentBasic
    {
        /// <summary>
        /// Holds the request clone, then the product parsed from the server reply.
        /// </summary>
        Product newProduct = null;
        public FrmComponentEdit()
        {
            InitializeComponent();
        }

        public FrmComponentEdit(ITabProductList from, Product product)
            : base(from, product)
        {
            InitializeComponent();
            // The reset-cost button is shown only when editing an existing product through this
            // constructor.
            btnResetCost.Visible = true;
        }


        private void FrmComponentEdit_Load(object sender, EventArgs e)
        {
            this.Text = "组合产品资料(" + product.ItemId + ") - 编辑";
            BindProduct();
            txtCost.ReadOnly = true;
            txtCost.BackColor = System.Drawing.Color.Gainsboro;
        }

        protected override void btnReset_Click(object sender, EventArgs e)
        {
            // Rebuilds the grid with 100 blank rows before rebinding the components, then clears
            // ItemChanged so the reset grid alone does not count as an edit.
            grdProducts.Rows.Clear();
            for (int i = 0; i < 100; i++)
            {
                AddRow();
            }
            BindComponents();
            ItemChanged = false;
        }

        protected override void btnOK_Click(object sender, EventArgs e)
        {
            if (checkData())
            {
                // The wait indicator is cancelled in the completion handler; if checkData fails,
                // nothing is sent.
                Utility.ShowWait(this, null);
                //check ok
                newProduct = product.Clone();
                newProduct.IsComponent = 1;
                newProduct.OrganId = Utility.Ticket.OrganId;
                // The category combo's Tag must hold a boxed int, or this cast throws.
                newProduct.CategoryId = (int)cmbCatetory.Tag;
                newProduct.Name = txtName.Text;
                newProduct.Code = txtCode.Text.Trim();
                newProduct.Brand = cmbBrand.Text;
                newProduct.Model = txtModel.Text;
                newProduct.Unit = cmbUnit.Text;

                newProduct.Barcode = txtBarcode.Text.Trim();

                // The text "不限" means no limit and is sent as null.
                if (cmbMinStock.Text.Equals("不限"))
                {
                    newProduct.MinStock = null;
                }
                else
                {
                    newProduct.MinStock = Utility.ParseDouble(cmbMinStock.Text);
                }

                if (cmbMaxStock.Text.Equals("不限"))
                {
                    newProduct.MaxStock = null;
                }
                else
                {
                    newProduct.MaxStock = Utility.ParseDouble(cmbMaxStock.Text);
                }
                // When the cost shows the mask "*****" and Tag holds the real value, Tag is used.
                // For example, Tag 12.5 sends 12.5; otherwise the text is parsed.
                newProduct.Cost = txtCost.Tag != null && txtCost.Text.Equals("*****") ? (double)txtCost.Tag : Utility.ParseDouble(txtCost.Text);
                // Empty price, second price and weight boxes are sent as 0.
                if (txtPrice1.Text.Length > 0)
                {
                    newProduct.Price1 = Utility.ParseDouble(txtPrice1.Text);
                }
                else
                {
                    newProduct.Price1 = 0;
                }

                if (txtPrice2.Text.Length > 0)
                {
                    newProduct.Price2 = Utility.ParseDouble(txtPrice2.Text);
                }
                else
                {
                    newProduct.Price2 = 0;
                }

                if (txtWeight.Text.Length > 0)
                {
                    newProduct.Weight = Utility.ParseDouble(txtWeight.Text);
                }
                else
                {
                    newProduct.Weight = 0;
                }

                newProduct.Shelf = txtShelf.Text;
                newProduct.Note = txtNote.Text;
                newProduct.Enable = chkEnable.Checked ? "1" : "0";
                // The component list is sent only when the grid was edited; otherwise it is null
                // and the old list is restored after the reply.
                if (ItemChanged)
                {
                    newProduct.ComponentList = GetComponentItems();
                }
                else
                {
                    newProduct.ComponentList = null;
                }

                System.ComponentModel.BackgroundWorker requestWorker = new System.ComponentModel.BackgroundWorker();
                // Start the asynchronous operation.
                requestWorker.DoWork +=
                    new System.ComponentModel.DoWorkEventHandler(requestWorker_DoWork);
                requestWorker.RunWorkerCompleted +=
                    new System.ComponentModel.RunWorkerCompletedEventHandler(
                    requestWorker_RunWorkerCompleted);
                // The product is serialized on the UI thread, so the worker receives only a string
                // and touches no controls.
                requestWorker.RunWorkerAsync(newProduct.ToJSONString());


            }

        }

        private IContainer components;
        protected override void btnResetCost_Click(object sender, EventArgs e)
        {
            bool canDo = true;
            // With weighted-average costing, the user must confirm first, because cost is normally
            // derived from purchase amount divided by purchase quantity.
            if (Utility.WeightedAverageCost == true)
            {
                canDo = Utility.ShowConfirmDialog("成本均价由采购情况决定，公式为：\n平均成本=本期采购金额/本期采购数量.\n\n确定要重设吗？");
            }
            if (canDo)
            {
                DlgSetCost dlg = new DlgSetCost();
                dlg.ProductId = product.ItemId;
                dlg.Cost = product.Cost;
                dlg.Stock = product.CurrStock;
                if (dlg.ShowDialog(this).Equals(DialogResult.OK))
                {
                    // The new cost is applied to product and the parent at once, independently of
                    // OK, so the change holds even if this form is cancelled.
                    txtCost.Text = dlg.Cost.ToString();
                    product.Cost = dlg.Cost;
                    if (parent != null)
                    {
                        parent.UpdateProduct(product);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread; it posts the form fields service, action and param1 and returns
        /// the body with the HTTP status.
        /// </summary>
        private void requestWorker_DoWork(
            object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            Trans.MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection pars = new NameValueCollection();
            pars.Add("service", "ProductService");
            pars.Add("action", "Modify");
            pars.Add("param1", (string)e.Argument);
            ResponseResult ret = new ResponseResult();
            ret.Text = client.Post(Utility.GetHttpServerAddress(), pars);
            ret.Status = client.StatusCode;
            client = null;
            e.Result = ret;
        }

        private void requestWorker_RunWorkerCompleted(
            object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // If the form was closed while the request ran, the reply is ignored.
            if (IsDisposed)
            {
                return;
            }
            ResponseResult rr = (ResponseResult)e.Result;
            Utility.CancelWait(this);
            ResponseError err = null;
            // An OK status can still carry an error body, so the body is checked first; other
            // statuses become an error built from the status code.
            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                err = Utility.ParseError(rr.Text);
                if (err == null)
                {
                    newProduct = Product.ParseJSON(rr.Text);
                    // If the reply omits the component list, the previous list is kept.
                    if (product.ComponentList != null && newProduct.ComponentList == null)
                    {
                        newProduct.ComponentList = product.ComponentList;
                    }
                    // The loop does not stop at the first match, so every cache entry with this
                    // ItemId is replaced.
                    for (int i = 0; i < AppCache.ProductList.Count; i++)
                    {
                        if (AppCache.ProductList[i].ItemId == this.product.ItemId)
                        {
                            AppCache.ProductList[i] = newProduct;
                        }
                    }
                    // product now refers to the server's version, so later actions on this form
                    // use the saved data.
                    product = newProduct;
                    if (parent != null)
                    {
                        parent.UpdateProduct(newProduct);
                    }
                    this.DialogResult = DialogResult.OK;

                }
                else
                {
                    Utility.ShowError(err);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(rr.Status));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only sets the size, name and Load handler and reorders the base panels; all controls
        /// come from FrmComponentBasic.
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
            // FrmComponentEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.ClientSize = new System.Drawing.Size(569, 465);
            this.Name = "FrmComponentEdit";
            this.Load += new System.EventHandler(this.FrmComponentEdit_Load);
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

    }
}
