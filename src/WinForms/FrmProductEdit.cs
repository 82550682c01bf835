/*
 * Edits an existing product on top of FrmProductBasic. The Load handler copies the product into
 * the controls, CheckData validates them, and btnOK_Click applies the values to a clone and posts
 * its JSON to the server's ProductService Modify action on a BackgroundWorker. Only after a
 * response that is HTTP OK with no error does the completion handler apply the same control values
 * to the original product. It then takes SKU items from the response, replaces matching
 * AppCache.ProductList entries and notifies the list tab. In SKU mode the SKU grid replaces the
 * sale-property box; otherwise SpecProps XML feeds the property editors, and a category change can
 * load a template's properties.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 编辑产品：保存（ProductService.Modify）成功后把修改写回传入的 product 对象、缓存和列表
    /// </summary>
    public class FrmProductEdit : FrmProductBasic
    {
        public FrmProductEdit(TabProductList from, Product product)
            : base(from, product)
        {
            this.Name = "FrmProductEdit";
            this.Text = "产品资料(" + product.ItemId + ") - 编辑";
            this.Load += new EventHandler(this.FrmProductEdit_Load);
            // The last saved size is restored first, then raised to the minimums: at least 540 px
            // tall in SKU mode and always at least 560 px wide.
            this.InitializeLastSize();
            if (Utility.EnableSkuMode && this.Height < 540)
            {
                this.Height = 540;
            }
            if (this.Width < 560)
            {
                this.Width = 560;
            }
        }

        private void FrmProductEdit_Load(object sender, EventArgs e)
        {
            txtName.Text = product.Name;
            txtCode.Text = product.Code;
            cmbBrand.Text = product.Brand;
            txtModel.Text = product.Model;
            cmbUnit.Text = product.Unit;
            if (Utility.CheckOperation(1901))
            {
                // 隐藏成本：真实成本放在 Tag 中，保存时不修改
                txtCost.Text = "*****";
                // Because the box is read-only, ApplyTo never parses the masked text, and the
                // saved product keeps its cost.
                txtCost.Tag = product.Cost.ToString();
                txtCost.ReadOnly = true;
                grdSkus.Columns["colCost"].Visible = false;
            }
            else
            {
                txtCost.Text = product.Cost.ToString();
                // 加权平均成本由采购决定，不能直接修改
                txtCost.ReadOnly = Utility.WeightedAverageCost;
            }
            // No limit shows as "不限"; ApplyTo turns that text back into a null limit.
            cmbMinStock.Text = product.MinStock.HasValue ? product.MinStock.Value.ToString() : "不限";
            cmbMaxStock.Text = product.MaxStock.HasValue ? product.MaxStock.Value.ToString() : "不限";
            txtPrice1.Text = product.Price1.ToString();
            txtPrice2.Text = product.Price2.ToString();
            txtBarcode.Text = product.Barcode;
            txtShelf.Text = product.Shelf;
            // Converting to decimal gives plain digits: 0.00001 shows as 0.00001 instead of the
            // double form 1E-05.
            txtWeight.Text = ((decimal)product.Weight).ToString();
            txtNote.Text = product.Note;
            // Only the string "1" counts as enabled; ApplyTo writes "1" or "0".
            chkEnable.Checked = "1".Equals(product.Enable);

            if (Utility.EnableSkuMode)
            {
                grpProps.Visible = false;
                pnlSkus.Visible = true;
                // BindSkus already clears SkuChanged; the reset below also covers the non-SKU
                // path.
                BindSkus(product.SkuItems);
            }
            else if (product.SpecProps != null)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(product.SpecProps);
                // Stored properties are rebuilt into editors only when SpecProps is not null.
                BindSalePropertys(Utility.ParseSalePropsXml(doc));
            }
            SkuChanged = false;
        }

        protected override void cmbCatetory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 没有规格属性的产品换到有模板的类别时，带出模板的属性
            if (Utility.EnableSkuMode || cmbCatetory.Tag == null || product.SpecProps != null || AppCache.ProductTemplateList == null)
            {
                return;
            }
            // Acts only on ids above 2 that differ from the category last handled. Updating
            // category means reselecting the same one does not rebind the editors.
            if ((int)cmbCatetory.Tag > 2 && (category == null || (int)cmbCatetory.Tag != category.CategoryId))
            {
                category = AppCache.GetProductCategory((int)cmbCatetory.Tag);
                if (category != null && category.TemplateId > 0)
                {
                    // If the template is not found, the current editors stay as they are.
                    ProductTemplate template = Utility.findTemplate(category.TemplateId);
                    if (template != null)
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(template.Content);
                        BindSalePropertys(Utility.ParseSalePropsXml(doc));
                    }
                }
            }
        }

        protected override void btnRemoveProp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Clears every editor, so GetSalePropsList returns null and the product is saved
            // without SpecProps.
            BindSalePropertys(null);
        }

        protected override void btnOK_Click(object sender, EventArgs e)
        {
            if (!CheckData())
            {
                return;
            }
            Utility.ShowWait(this);
            // Edits go to a clone, so a failed save leaves the caller's product untouched.
            Product newProduct = product.Clone();
            ApplyTo(newProduct);
            // SKU 未修改时不发送 SKU 列表
            if (Utility.EnableSkuMode && !SkuChanged)
            {
                // Clears any SKU list taken over by the clone, so unchanged SKUs are not sent.
                newProduct.SkuItems = null;
            }
            BackgroundWorker requestWorker = new BackgroundWorker();
            requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            requestWorker.RunWorkerAsync(newProduct.ToJSONString());
        }

        /// <summary>
        /// 把界面上的值写入 p
        /// </summary>
        private void ApplyTo(Product p)
        {
            p.OrganId = Utility.Ticket.OrganId;
            // The cast relies on CheckData having rejected a null Tag.
            p.CategoryId = (int)cmbCatetory.Tag;
            p.Name = txtName.Text;
            p.Code = txtCode.Text.Trim();
            p.Brand = cmbBrand.Text;
            p.Model = txtModel.Text;
            p.Unit = cmbUnit.Text;
            p.Barcode = txtBarcode.Text.Trim();
            p.Shelf = txtShelf.Text.Trim();
            // Any text other than "不限" is parsed, so the stock pattern in CheckData must already
            // have passed.
            p.MinStock = cmbMinStock.Text.Equals("不限") ? (double?)null : Utility.ParseDouble(cmbMinStock.Text);
            p.MaxStock = cmbMaxStock.Text.Equals("不限") ? (double?)null : Utility.ParseDouble(cmbMaxStock.Text);
            // A read-only cost box (hidden or weighted-average cost) is skipped, so the target
            // keeps its current cost.
            if (!txtCost.ReadOnly)
            {
                p.Cost = txtCost.Text.Length > 0 ? Utility.ParseDouble(txtCost.Text) : 0;
            }
            // Blank price and weight boxes save as 0.
            p.Price1 = txtPrice1.Text.Length > 0 ? Utility.ParseDouble(txtPrice1.Text) : 0;
            p.Price2 = txtPrice2.Text.Length > 0 ? Utility.ParseDouble(txtPrice2.Text) : 0;
            p.Weight = txtWeight.Text.Length > 0 ? Utility.ParseDouble(txtWeight.Text) : 0;
            p.Note = txtNote.Text;
            p.Enable = chkEnable.Checked ? "1" : "0";
            if (Utility.EnableSkuMode)
            {
                if (SkuChanged)
                {
                    // Costs come from the original SKU rows, never from the grid; without changes
                    // the SKU list is left alone.
                    p.SkuItems = GetSkuItems(false);
                }
            }
            else
            {
                XmlDocument doc = GetSalePropsList();
                p.SpecProps = doc == null ? null : doc.OuterXml;
                // SalePropsValidOptions is cleared whenever the properties are rewritten.
                p.SalePropsValidOptions = null;
            }
        }

        private bool CheckData()
        {
            // A missing category id, or one of 2 or less, counts as no category selected.
            if (cmbCatetory.Tag == null || (int)cmbCatetory.Tag <= 2)
            {
                Utility.ShowToolTip(cmbCatetory, "请选择类别", ToolTipIcon.Info);
                cmbCatetory.Focus();
                return false;
            }
            // Read-only boxes are not validated, so a masked or weighted-average cost never blocks
            // saving.
            FormatTextBox[] boxes = { txtName, txtCode, txtWeight, txtCost, txtPrice1, txtPrice2 };
            foreach (FormatTextBox box in boxes)
            {
                if (!box.ReadOnly && !box.Validate(true))
                {
                    box.Focus();
                    return false;
                }
            }
            ComboBox[] stocks = { cmbMinStock, cmbMaxStock };
            foreach (ComboBox box in stocks)
            {
                // Each stock box must be "不限" or match the shared "num" pattern.
                if (!box.Text.Equals("不限") && !Regex.IsMatch(box.Text, FormatTextBox.matchExpSet["num"]))
                {
                    Utility.ShowToolTip(box, "格式错误", ToolTipIcon.Info);
                    box.Focus();
                    return false;
                }
            }
            if (Utility.EnableSkuMode && !this.CheckSkuRows())
            {
                return false;
            }
            string code = txtCode.Text.Trim();
            // The duplicate check runs only when the code changed. If another product already has
            // the new code, the user's answer decides whether saving goes on.
            if (!code.Equals(product.Code))
            {
                Product other = AppCache.GetProductByCode(code);
                if (other != null && other.ItemId != product.ItemId)
                {
                    return Utility.ShowConfirmDialog("编码为\"" + code + "\"的产品资料已存在，确认要保存为重复的编码吗？");
                }
            }
            return true;
        }

        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection pars = new NameValueCollection();
            pars.Add("service", "ProductService");
            pars.Add("action", "Modify");
            pars.Add("param1", (string)e.Argument);
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), pars);
            result.Status = client.StatusCode;
            e.Result = result;
        }

        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A form closed mid-request ignores the result.
            if (this.IsDisposed)
            {
                return;
            }
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            if (!result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                Utility.ShowError(Utility.ParseError(result.Status));
                return;
            }
            // An OK response can still hold an error body; nothing is written back in that case.
            ResponseError error = Utility.ParseError(result.Text);
            if (error != null)
            {
                Utility.ShowError(error);
                return;
            }
            // 修改写回调用者传入的对象（DlgSelectProps/DlgSelectSkus 保存后用它重建表格）
            ApplyTo(product);
            // If the response parses to a product with SKU items, those replace the ones ApplyTo
            // built, so server-assigned SKU data is kept.
            Product saved = Product.ParseJSON(result.Text);
            if (saved != null && saved.SkuItems != null)
            {
                product.SkuItems = saved.SkuItems;
            }
            // Every cache entry with this ItemId is replaced by the edited object, not just the
            // first one.
            for (int i = 0; i < AppCache.ProductList.Count; i++)
            {
                if (AppCache.ProductList[i].ItemId == product.ItemId)
                {
                    AppCache.ProductList[i] = product;
                }
            }
            if (parent != null)
            {
                parent.UpdateProduct(product);
            }
            // With the form shown through ShowDialog, this ends the dialog with OK.
            this.DialogResult = DialogResult.OK;
        }
    }
}
