/*
 * Read-only view of one product, built on the shared product form. The constructor sets minimum
 * sizes and hides or locks the editing controls, then Load copies the product's fields into the
 * inherited controls. Cost is hidden when Utility.CheckOperation(1901) returns true. Attributes
 * appear as a SKU grid or as sale properties parsed from XML, depending on Utility.EnableSkuMode.
 */
using System;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using System.Xml;
using Evmenia.DranoNo.DataProviders;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmProductView : FrmProductBasic
    {
        public FrmProductView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Size rules apply after InitializeLastSize, so they win over what it set: SKU mode needs
        /// at least 540 height, non-SKU products without spec XML drop to 320, and width is at
        /// least 560.
        /// </summary>
        public FrmProductView(TabProductList from, Product product)
            : base(from, product)
        {
            InitializeComponent();

            InitializeLastSize();

            if (Utility.EnableSkuMode)
            {
                if (this.Height < 540)
                {
                    this.Height = 540;
                }
            }
            else
            {
                if (product.SpecProps == null)
                {
                    this.Height = 320;
                }
            }

            if (this.Width < 560)
            {
                this.Width = 560;
            }

            // Only the return button stays usable, and the category box is locked.
            btnOK.Visible = false;
            btnCancel.Text = "返回";
            cmbCatetory.Enabled = false;
        }

        //查看窗口初始加载
        private void FrmProductView_Load(object sender, EventArgs e)
        {
            this.Text = "产品资料(" + product.ItemId + ") - 查看";

            txtName.Text = product.Name;
            txtCode.Text = product.Code;

            cmbBrand.Text = product.Brand;
            txtModel.Text = product.Model;
            cmbUnit.Text = product.Unit;
            // When the check returns true, the cost box shows a mask and the grid's cost column is
            // hidden as well, so cost stays hidden in both views.
            if (Utility.CheckOperation(1901))
            {
                txtCost.Text = "*****";
                grdSkus.Columns["colCost"].Visible = false;
            }
            else
            {
                txtCost.Text = product.Cost.ToString();
            }

            // A null minimum or maximum stock shows the no-limit text instead of a number.
            if (product.MinStock != null)
            {
                cmbMinStock.Text = product.MinStock.Value.ToString();
            }
            else
            {
                cmbMinStock.Text = "不限";
            }

            if (product.MaxStock != null)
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
            txtWeight.Text = ((Decimal)product.Weight).ToString();
            txtNote.Text = product.Note;

            chkEnable.Checked = product.Enable.Equals("1");

            //显示产品属性
            if (Utility.EnableSkuMode)
            {
                grpProps.Visible = false;
                pnlSkus.Visible = true;

                BindSkus(product.SkuItems);
            }
            else
            {
                // SpecProps holds XML text; LoadXml throws XmlException when it is malformed, and
                // null leaves the property panel empty.
                if (product.SpecProps != null)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(product.SpecProps);
                    BindSalePropertys(Utility.ParseSalePropsXml(doc));
                }
            }

            panel14.Visible = false;
        }
    }
}
