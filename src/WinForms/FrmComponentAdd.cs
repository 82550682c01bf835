/*
 * Creates a combined product, either blank or as a copy of the product passed in; a non-empty
 * product name marks the copy case. On OK it validates with checkData and builds a fresh Product
 * from the controls plus the component items. It then posts the JSON to the ProductService Create
 * action on a BackgroundWorker. On success the numeric id from the response is stored in ItemId,
 * and the product is added to the TabComponentList that opened the form.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 新增组合产品（含复制）：保存（ProductService.Create）成功后加入组合产品列表
    /// </summary>
    public class FrmComponentAdd : FrmComponentBasic
    {
        /// <summary>
        /// List that receives the new product after saving; may be null.
        /// </summary>
        private TabComponentList list;

        public FrmComponentAdd(TabComponentList from, Product product)
            : base(from, product)
        {
            this.list = from;
            this.Name = "FrmComponentAdd";
            this.Text = "组合产品资料 - 新增";
            this.ClientSize = new System.Drawing.Size(569, 465);
            this.Load += new EventHandler(this.FrmComponentAdd_Load);
            // Cost cannot be typed here; the saved value comes from the box's text or, when
            // masked, from its Tag.
            this.txtCost.ReadOnly = true;
            this.txtCost.BackColor = System.Drawing.Color.Gainsboro;
        }

        private void FrmComponentAdd_Load(object sender, EventArgs e)
        {
            // 复制时带出原组合产品的资料和组件
            if (!string.IsNullOrEmpty(product.Name))
            {
                BindProduct();
                dynamicCostAndWeight();
                ItemChanged = true;
            }
            else
            {
                // For a blank add, only the unit is taken from the passed-in product.
                this.cmbUnit.Text = product.Unit;
            }
        }

        protected override void btnReset_Click(object sender, EventArgs e)
        {
            // Reset on this form does the same as the empty button.
            btnEmpty_Click(sender, e);
        }

        protected override void btnOK_Click(object sender, EventArgs e)
        {
            if (!checkData())
            {
                return;
            }
            Utility.ShowWait(this, null);
            // A new object replaces the passed-in product, so a copied source is left unchanged
            // and its id is not carried over.
            product = new Product();
            product.IsComponent = 1;
            product.OrganId = Utility.Ticket.OrganId;
            // The cast unboxes the combo's Tag, which must hold an int.
            product.CategoryId = (int)cmbCatetory.Tag;
            product.Name = txtName.Text;
            product.Code = txtCode.Text.Trim();
            product.Brand = cmbBrand.Text;
            product.Model = txtModel.Text;
            product.Unit = cmbUnit.Text;
            product.Barcode = txtBarcode.Text.Trim();
            product.Shelf = txtShelf.Text;
            // The literal 不限 stores null, meaning no limit; any other text is parsed.
            product.MinStock = cmbMinStock.Text.Equals("不限") ? (double?)null : Utility.ParseDouble(cmbMinStock.Text);
            product.MaxStock = cmbMaxStock.Text.Equals("不限") ? (double?)null : Utility.ParseDouble(cmbMaxStock.Text);
            // When the box shows the mask ***** and has a Tag, the double in Tag is saved: Text
            // ***** with Tag 12.5 saves 12.5, while Text 8 saves the parsed 8.
            product.Cost = txtCost.Tag != null && txtCost.Text.Equals("*****") ? (double)txtCost.Tag : Utility.ParseDouble(txtCost.Text);
            // Empty price and weight boxes are saved as 0.
            product.Price1 = txtPrice1.Text.Length > 0 ? Utility.ParseDouble(txtPrice1.Text) : 0;
            product.Price2 = txtPrice2.Text.Length > 0 ? Utility.ParseDouble(txtPrice2.Text) : 0;
            product.Weight = txtWeight.Text.Length > 0 ? Utility.ParseDouble(txtWeight.Text) : 0;
            product.Note = txtNote.Text;
            product.Enable = chkEnable.Checked ? "1" : "0";
            product.SkuMode = Utility.EnableSkuMode ? 1 : 0;
            product.ComponentList = GetComponentItems();

            BackgroundWorker requestWorker = new BackgroundWorker();
            requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            requestWorker.RunWorkerAsync(product.ToJSONString());
        }

        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection pars = new NameValueCollection();
            pars.Add("service", "ProductService");
            pars.Add("action", "Create");
            pars.Add("param1", (string)e.Argument);
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), pars);
            result.Status = client.StatusCode;
            e.Result = result;
        }

        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            ResponseResult result = (ResponseResult)e.Result;
            Utility.CancelWait(this);
            if (!result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                Utility.ShowError(Utility.ParseError(result.Status));
                return;
            }
            ResponseError error = Utility.ParseError(result.Text);
            if (error != null)
            {
                Utility.ShowError(error);
                return;
            }
            // 成功时返回新产品编号
            product.ItemId = int.Parse(result.Text);
            if (list != null)
            {
                list.AddNewProduct(product);
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
