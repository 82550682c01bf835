/*
 * Creates a new product, either blank or prefilled as a copy of an existing one, and posts it to
 * the server. The constructor sizes the form and, when the product template cache is empty,
 * fetches the templates in the background; OK stays disabled until bindPropsList runs. On OK,
 * CheckData validates the inputs, a fresh Product is built from the controls and a
 * BackgroundWorker sends it as JSON. The completion handler stores the returned id, hands the
 * product to the parent list and closes the form. Utility.EnableSkuMode decides whether SKU rows
 * or sale-property XML are saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 新增产品对话框
    /// </summary>
    public class FrmProductAdd : FrmProductBasic
    {
        /// <summary>
        /// Designer container that InitializeComponent never fills, so Dispose only frees it if
        /// something else assigns it.
        /// </summary>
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
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Name = "FrmProductAdd";
            this.Load += new System.EventHandler(this.FrmProductAdd_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Wraps the inherited product field. btnOK_Click replaces that field with a new object, so
        /// after saving this returns the created product, not the one passed in.
        /// </summary>
        public Product Product
        {
            get
            {
                return product;
            }
            set
            {
                product = value;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmProductAdd()
            : base()
        {
            InitializeComponent();
        }

        public FrmProductAdd(
            TabProductList from,
            Product product)
            : base(from, product)
        {
            InitializeComponent();

            // Runs before the minimum-size checks so that they enlarge whatever size it sets but
            // never shrink it.
            this.InitializeLastSize();

            // SKU mode needs a taller form for the SKU grid. For example, a restored height of 400
            // becomes 540 with SKU mode on and 400 with it off.
            if (Utility.EnableSkuMode)
            {
                if (this.Height < 540)
                {
                    this.Height = 540;
                }
            }
            else
            {
                if (this.Height < 320)
                {
                    this.Height = 320;
                }
            }
            if (this.Width < 560)
            {
                this.Width = 560;
            }

            // The template fetch is asynchronous and binds the properties when it finishes; when
            // the cache is already filled they are bound here instead.
            if (AppCache.ProductTemplateList == null)
            {
                LoadTemplateData();
            }
            else
            {
                this.bindPropsList();
            }
        }

        /// <summary>
        /// 窗体载入时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmProductAdd_Load(object sender, EventArgs e)
        {
            // Only a saved product (ItemId above 0) is copied. The name gets the "(副本)" suffix,
            // and the id is not carried over because btnOK_Click builds a new Product.
            if (Product != null && product.ItemId > 0)
            {
                txtName.Text = product.Name + "(副本)";
                txtCode.Text = product.Code;
                cmbBrand.Text = product.Brand;
                txtModel.Text = product.Model;
                cmbUnit.Text = product.Unit;
                // When CheckOperation(1901) holds, the cost is not copied: the box shows 0 and is
                // read-only.
                if (Utility.CheckOperation(1901))
                {
                    txtCost.Text = "0";
                    txtCost.ReadOnly = true;
                }
                else
                {
                    txtCost.Text = product.Cost.ToString();
                }
                // A missing stock limit is shown as the literal "不限", which btnOK_Click maps back
                // to null.
                if (product.MinStock.HasValue)
                {
                    cmbMinStock.Text = product.MinStock.Value.ToString();
                }
                else
                {
                    cmbMinStock.Text = "不限";
                }
                if (product.MaxStock.HasValue)
                {
                    cmbMaxStock.Text = product.MaxStock.Value.ToString();
                }
                else
                {
                    cmbMaxStock.Text = "不限";
                }
                txtPrice1.Text = product.Price1.ToString();
                txtPrice2.Text = product.Price2.ToString();
                txtBarcode.Text = product.Barcode;
                txtShelf.Text = product.Shelf;
                txtNote.Text = product.Note;
                txtWeight.Text = product.Weight.ToString();
                // Enable is stored as the string "1" or "0".
                chkEnable.Checked = product.Enable.Equals("1");

                // Outside SKU mode the sale properties are parsed from the SpecProps XML; in SKU
                // mode the SKU items are bound instead.
                if (!Utility.EnableSkuMode && product.SpecProps != null)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(product.SpecProps);

                    BindSalePropertys(Utility.ParseSalePropsXml(doc));
                }
                else if (Utility.EnableSkuMode && product.SkuItems != null)
                {
                    BindSkus(product.SkuItems);
                }
            }
            // Applies to new and copied products alike: the property group is hidden, the SKU
            // panel is shown and the grid's cost column is made editable with a white background.
            if (Utility.EnableSkuMode)
            {
                this.grpProps.Visible = false;
                this.pnlSkus.Visible = true;
                this.grdSkus.Columns["colCost"].ReadOnly = false;
                this.grdSkus.Columns["colCost"].DefaultCellStyle.BackColor = Color.White;
            }
            // Cleared last so that the binding above does not leave the form marked as changed.
            this.SkuChanged = false;
        }

        #region 保存
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void btnOK_Click(object sender, EventArgs e)
        {
            // Nothing is built or sent unless every check in CheckData passes.
            if (CheckData())
            {
                // The wait indicator is cancelled in requestWorker_RunWorkerCompleted.
                Utility.ShowWait(this);

                // A new object is built rather than the source being edited, so a copied product
                // stays untouched; the completion handler later writes the server id into this new
                // object.
                product = new Product();
                product.OrganId = Utility.Ticket.OrganId;
                // CheckData has already rejected a null Tag or one of 2 or less, so this cast gets
                // a real category id.
                product.CategoryId = (int)cmbCatetory.Tag;
                product.Name = txtName.Text;
                product.Code = txtCode.Text.Trim();
                product.Brand = cmbBrand.Text;
                product.Model = txtModel.Text;
                product.Unit = cmbUnit.Text;
                product.Barcode = txtBarcode.Text.Trim();
                product.Shelf = txtShelf.Text.Trim();
                // "不限" means no limit and is saved as null; any other text has already matched the
                // "num" pattern in CheckData.
                if (cmbMinStock.Text.Equals("不限"))
                {
                    product.MinStock = null;
                }
                else
                {
                    product.MinStock = Utility.ParseDouble(cmbMinStock.Text);
                }
                if (cmbMaxStock.Text.Equals("不限"))
                {
                    product.MaxStock = null;
                }
                else
                {
                    product.MaxStock = Utility.ParseDouble(cmbMaxStock.Text);
                }
                if (txtCost.Text.Length > 0)
                {
                    // With CheckOperation(1901) true and the box holding the literal "*****", the
                    // cost is read from txtCost.Tag instead of the text.
                    if (Utility.CheckOperation(1901) && txtCost.Text.Equals("*****"))
                    {
                        product.Cost = Utility.ParseDouble((string)txtCost.Tag);
                    }
                    else
                    {
                        product.Cost = Utility.ParseDouble(txtCost.Text);
                    }
                }
                else
                {
                    product.Cost = 0;
                }
                // Empty price and weight fields are saved as 0; CheckData validates these fields
                // only when they are non-empty.
                if (txtPrice1.Text.Length > 0)
                {
                    product.Price1 = Utility.ParseDouble(txtPrice1.Text);
                }
                else
                {
                    product.Price1 = 0;
                }
                if (txtPrice2.Text.Length > 0)
                {
                    product.Price2 = Utility.ParseDouble(txtPrice2.Text);
                }
                else
                {
                    product.Price2 = 0;
                }
                if (txtWeight.Text.Length > 0)
                {
                    product.Weight = Utility.ParseDouble(txtWeight.Text);
                }
                else
                {
                    product.Weight = 0;
                }
                product.Note = txtNote.Text;
                product.Enable = chkEnable.Checked ? "1" : "0";

                product.SkuMode = Utility.EnableSkuMode ? 1 : 0;
                // In SKU mode an empty SKU list is saved as null, and TaobaoId, SpecProps and both
                // stock limits are cleared. A minimum of 5 typed by the user is therefore still
                // saved as null.
                if (Utility.EnableSkuMode)
                {
                    product.SkuItems = GetSkuItems(true);
                    if (product.SkuItems.Count <= 0)
                    {
                        product.SkuItems = null;
                    }

                    product.TaobaoId = 0;
                    product.SpecProps = null;
                    product.MaxStock = null;
                    product.MinStock = null;
                }
                else
                {
                    // When GetSalePropsList returns null, SpecProps keeps whatever default the new
                    // Product has.
                    XmlDocument doc = GetSalePropsList();
                    if (doc != null)
                    {
                        product.SpecProps = doc.OuterXml;
                    }
                    product.SkuItems = null;
                }

                // The JSON is built here on the UI thread and passed as the worker argument, so
                // DoWork never reads the controls.
                BackgroundWorker requestWorker = new BackgroundWorker();
                requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
                requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
                requestWorker.RunWorkerAsync(product.ToJSONString());
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread. It posts the service, action and param1 (the product JSON)
            // fields and returns the body and status to the completion handler in a
            // ResponseResult.
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection formdata = new System.Collections.Specialized.NameValueCollection();
            formdata.Add("service", "ProductService");
            formdata.Add("action", "Create");
            formdata.Add("param1", e.Argument as string);
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), formdata);
            // The status is read after Post; the completion handler uses it to choose between
            // parsing the body and reporting the HTTP error.
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the request ran; in that case nothing is
            // touched.
            if (this.IsDisposed)
            {
                return;
            }
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            // Only a 200 body is parsed. A null from ParseError means success, and the body is
            // taken as the new id: a body of "1024" sets ItemId to 1024.
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    product.ItemId = int.Parse(result.Text);

                    // Without a parent list the product is still created; it is just not added to
                    // any list.
                    if (this.parent != null)
                    {
                        this.parent.AddNewProduct(product);
                    }

                    this.Close();
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }
        #endregion
        #region 检查数据
        /// <summary>
        /// 检查数据
        /// </summary>
        /// <returns></returns>
        private bool CheckData()
        {
            // Checks run in screen order and stop at the first failure, focusing that control. A
            // Tag of 2 or less counts as no category chosen.
            if (cmbCatetory.Tag == null || (int)cmbCatetory.Tag <= 2)
            {
                Utility.ShowToolTip(cmbCatetory, "请选择类别", ToolTipIcon.Info);
                cmbCatetory.Focus();
                return false;
            }
            if (!txtName.Validate())
            {
                txtName.Focus();
                return false;
            }
            if (!txtCode.Validate())
            {
                txtCode.Focus();
                return false;
            }
            // Weight, cost and prices are optional: only non-empty text is validated.
            if (txtWeight.Text.Length > 0 && !txtWeight.Validate(true))
            {
                txtWeight.Focus();
                return false;
            }
            // Each stock limit must be either the literal "不限" or text matching FormatTextBox's
            // "num" expression; an empty box is rejected.
            if (cmbMinStock.Text.Length <= 0)
            {
                Utility.ShowToolTip(cmbMinStock, "请输入", ToolTipIcon.Info);
                cmbMinStock.Focus();
                return false;
            }
            else if (!cmbMinStock.Text.Equals("不限"))
            {
                Regex rx = new Regex(FormatTextBox.matchExpSet["num"]);
                if (!rx.IsMatch(cmbMinStock.Text))
                {
                    Utility.ShowToolTip(cmbMinStock, "格式错误", ToolTipIcon.Info);
                    cmbMinStock.Focus();
                    return false;
                }
            }
            if (cmbMaxStock.Text.Length <= 0)
            {
                Utility.ShowToolTip(cmbMaxStock, "请输入", ToolTipIcon.Info);
                cmbMaxStock.Focus();
                return false;
            }
            else if (!cmbMaxStock.Text.Equals("不限"))
            {
                Regex rx = new Regex(FormatTextBox.matchExpSet["num"]);
                if (!rx.IsMatch(cmbMaxStock.Text))
                {
                    Utility.ShowToolTip(cmbMaxStock, "格式错误", ToolTipIcon.Info);
                    cmbMaxStock.Focus();
                    return false;
                }
            }
            if (txtCost.Text.Length > 0)
            {
                // The "*****" value skips validation only when CheckOperation(1901) holds, which
                // matches the condition btnOK_Click uses to read the cost from the Tag.
                if (!Utility.CheckOperation(1901) || !txtCost.Text.Equals("*****"))
                {
                    if (!txtCost.Validate(true))
                    {
                        txtCost.Focus();
                        return false;
                    }
                }
            }
            if (txtPrice1.Text.Length > 0 && !txtPrice1.Validate(true))
            {
                txtPrice1.Focus();
                return false;
            }
            if (txtPrice2.Text.Length > 0 && !txtPrice2.Validate(true))
            {
                txtPrice2.Focus();
                return false;
            }
            // SKU rows are checked only in SKU mode.
            if (Utility.EnableSkuMode && !this.CheckSkuRows())
            {
                return false;
            }

            // The code is checked last and only against AppCache. If the user confirms the
            // duplicate, CheckData still returns true.
            if (AppCache.GetProductByCode(txtCode.Text.Trim()) != null)
            {
                if (Utility.ShowConfirmDialog(
                    "编码为\"" + txtCode.Text.Trim() +
                    "\"的产品资料已存在，确认要建重复的产品吗？"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 加载产品模板
        /// </summary>
        public void LoadTemplateData()
        {
            // Cancelled in requestListWorker_RunWorkerCompleted.
            Utility.ShowWait(this);

            BackgroundWorker requestWorker = new BackgroundWorker();
            requestWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            requestWorker.RunWorkerAsync();
            // OK is re-enabled only at the end of bindPropsList, so after a failed fetch it stays
            // disabled.
            btnOK.Enabled = false;
        }

        /// <summary>
        /// 读取产品模板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Same request shape as the save worker, but with no param1.
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection formdata = new System.Collections.Specialized.NameValueCollection();
            formdata.Add("service", "CategoryService");
            formdata.Add("action", "GetProductTemplateList");
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), formdata);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        /// <summary>
        /// 读取产品模板完成后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // Caches the templates for the whole application, so later dialogs skip this
                    // fetch in their constructor.
                    AppCache.ProductTemplateList = ProductTemplate.ParseJSONArray(result.Text);
                    this.bindPropsList();
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        protected override void cmbCatetory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only outside SKU mode does the category drive the property list. It is rebound only
            // when the chosen id differs from the current category and is above 2, so reselecting
            // the same category keeps edited properties.
            if (!Utility.EnableSkuMode)
            {
                if (cmbCatetory.Tag == null)
                {
                    return;
                }

                if ((category == null || (int)cmbCatetory.Tag != category.CategoryId)
                    && (int)cmbCatetory.Tag > 2)
                {
                    category = AppCache.GetProductCategory((int)cmbCatetory.Tag);
                    this.bindPropsList();
                }
            }
        }

        /// <summary>
        /// 绑定商品类目属性列表
        /// </summary>
        private void bindPropsList()
        {
            // With no category set, nothing is bound and btnOK is left as it is.
            if (category == null)
            {
                return;
            }

            List<CustomProperty> props = null;
            ProductTemplate template = null;
            // A category with no template, or with one not found in the cache, passes null to
            // BindSalePropertys, just as the remove link does.
            if (category.TemplateId > 0)
            {
                template = Utility.findTemplate(category.TemplateId);
                if (template != null)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(template.Content);
                    props = Utility.ParseSalePropsXml(doc);
                }
            }
            BindSalePropertys(props);
            btnOK.Enabled = true;
        }

        /// <summary>
        /// Removing the properties means binding null.
        /// </summary>
        protected override void btnRemoveProp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            BindSalePropertys(null);
        }
    }
}
