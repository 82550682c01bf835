/*
 * Builds, previews and submits an outbound stock form from the product grid grdProducts. Rows are
 * filled either directly by PushProudctToRow or through a props or SKU dialog that ends in
 * PushStockFormItem, which keeps the Product in the row Tag and a dictionary of option quantities
 * in the spec cell's Tag. GetItems turns the rows into StockFormDetail lines, splitting option
 * rows through BuildDetailItem. btnPrint_Click feeds those lines to a FastReport preview, and the
 * add and modify workers post the form to the HTTP server as gzipped JSON. The handlers share the
 * fields changedItems, total, allmoney, printed and stockForm, and every handler that writes grid
 * cells unhooks CellValueChanged first and re-hooks it afterwards.
 */
namespace Evmenia.DranoNo.Windows.WinForms
{
    using FastReport;
    using MyControl;
    using LORLARA.MMS.Components.Enumerations;
    using Evmenia.DranoNo.Components.Enumerations;
    using Evmenia.DranoNo.DataProviders.Entities;
    using Evmenia.DranoNo.Windows.Entities;
    using Evmenia.DranoNo.Windows.Enumerations;
    using Evmenia.DranoNo.Windows.Trans;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;


public partial class FrmTakeOut : BasicForm
{
    /// <summary>
    /// Copies the current controls and grid rows into a StockForm, flattens it into one
    /// StockFormForPrint with StockFormDetailPlus lines, and shows that in a report preview.
    /// Nothing is sent to the server here. printed is set to 1 only when Show returns without
    /// throwing.
    /// </summary>
    private void btnPrint_Click(object sender, EventArgs e)
    {
        StockForm form = new StockForm();
        if (this.stockForm != null)
        {
            form.Code = this.stockForm.Code;
        }
        else
        {
            // A form that has no code yet gets a placeholder code: the form type's text, then the
            // year-month digits of the system time, then six zeros.
            form.Code = this.formType.ToString() + AppCache.SystemTime.ToString("yyyyMM") + "000000";
        }
        form.SBCID = (int)this.formType;
        form.SBCName = EnumCollection.GetFormTypeName(this.formType);
        form.OrganId = Utility.Ticket.OrganId;
        form.TradeType = 1;
        form.IOType = 2;
        // Month is the yyyyMM text of the chosen date parsed as an integer, which works out to
        // year × 100 + month.
        form.Month = int.Parse(this.txtDate.Value.ToString("yyyyMM"));
        form.CreateDate = this.txtDate.Value;
        if (this.cmbWareHouse.SelectedValue != null)
        {
            form.TargetWAID = (int)this.cmbWareHouse.SelectedValue;
        }
        else
        {
            // With no warehouse selected, the target is taken from the loaded stockForm, so this
            // path expects stockForm to be set.
            form.TargetWAID = this.stockForm.TargetWAID;
        }
        form.Company = this.cmbCompany.Text;
        form.Master = this.txtMaster.Text;
        if (this.formType.Equals(FormType.PR))
        {
            form.Reason = this.txtNode.Text;
        }
        else
        {
            form.Note = this.txtNode.Text;
        }
        if (this.cmbOrigin.Visible)
        {
            // An origin such as "a:b" puts the text before the first colon in Note1 and the second
            // part in OrderSource. Text with no colon, or with a colon only at position 0, fills
            // both fields with the whole text.
            if (this.cmbOrigin.SelectedItem.ToString().IndexOf(":") > 0)
            {
                string[] originParts = this.cmbOrigin.SelectedItem.ToString().Split(new char[] { ':' });
                form.Note1 = originParts[0];
                form.OrderSource = originParts[1];
            }
            else
            {
                form.Note1 = this.cmbOrigin.SelectedItem.ToString();
                form.OrderSource = form.Note1;
            }
        }
        else
        {
            form.Note1 = string.Empty;
            form.OrderSource = string.Empty;
        }
        form.LogisticsCompany = this.cmbLogisticsCompany.Text;
        form.Money = this.allmoney;
        // The tax box holds a percentage, so 13 becomes a rate of 0.13.
        form.TaxRate = Utility.ParseDouble(this.txtTaxRate.Text) * 0.01;
        form.Freight = Utility.ParseDouble(this.txtFreight.Text);
        form.FreightCost = Utility.ParseDouble(this.txtFreightCost.Text);
        form.Discount = Utility.ParseDouble(this.txtDiscount.Text);
        form.OperatorId = Utility.Ticket.UserId;
        form.Items = this.GetItems();
        List<Evmenia.DranoNo.Windows.Entities.StockFormForPrint> list = new List<Evmenia.DranoNo.Windows.Entities.StockFormForPrint>();
        Evmenia.DranoNo.Windows.Entities.StockFormForPrint item = new Evmenia.DranoNo.Windows.Entities.StockFormForPrint {
            IOType = form.IOType,
            Title = form.SBCName,
            Code = form.Code,
            TargetHouseWare = AppCache.GetWareHouseName(form.TargetWAID)
        };
        if (form.OldWAID > 0)
        {
            item.OldHouseWare = AppCache.GetWareHouseName(form.OldWAID);
        }
        item.Company = form.Company;
        item.Master = form.Master;
        item.Operator = AppCache.GetUserName(form.OperatorId);
        item.LogisticsCompany = form.LogisticsCompany;
        item.OrderSource = form.OrderSource;
        item.OrderSourceId = form.OrderSourceId;
        item.Freight = form.Freight;
        item.Discount = form.Discount;
        item.CreateDate = form.CreateDate.ToString("yyyy-MM-dd");
        item.Note = form.SBCID.Equals(2) ? form.Reason : form.Note;
        item.TaxRate = form.TaxRate;
        item.Items = new List<Evmenia.DranoNo.Windows.Entities.StockFormDetailPlus>();
        double totalNum = 0.0;
        double discountMoney = 0.0;
        // Each detail line is filled in from the product cache. When the product is not found,
        // only the stored item name is kept and code, model, unit, shelf and note stay empty.
        foreach (StockFormDetail detail in form.Items)
        {
            Evmenia.DranoNo.Windows.Entities.StockFormDetailPlus plus = new Evmenia.DranoNo.Windows.Entities.StockFormDetailPlus();
            Product product = AppCache.GetProduct(detail.ItemId);
            if (product == null)
            {
                plus.ItemName = detail.ItemName;
            }
            else
            {
                plus.ProductCode = product.Code;
                plus.ItemName = product.Name;
                plus.Model = product.Model;
                plus.Unit = product.Unit;
                plus.Shelf = product.Shelf;
                plus.Note = product.Note;
            }
            plus.Num = detail.Num;
            plus.Price = detail.Price;
            plus.Money = detail.Money;
            plus.DiscountMoney = detail.DiscountMoney;
            plus.DiscountPM = detail.DiscountPM;
            // In SKU mode the spec column shows the SKU's name, and a non-empty SKU shelf replaces
            // the product's shelf. An unknown SKU falls back to its raw code. Outside SKU mode the
            // stored SpecProps are turned into text by FrmStockForm.BuildSpecPropsText.
            if (Utility.EnableSkuMode)
            {
                SkuItem skuItem = null;
                if ((product != null) && !string.IsNullOrEmpty(detail.SkuCode))
                {
                    skuItem = AppCache.FindSkuItem(product.SkuItems, detail.SkuCode);
                }
                plus.SkuCode = detail.SkuCode;
                if (skuItem != null)
                {
                    plus.SpecProps = skuItem.SkuName;
                    if (!string.IsNullOrEmpty(skuItem.Shelf))
                    {
                        plus.Shelf = skuItem.Shelf;
                    }
                }
                else
                {
                    plus.SpecProps = detail.SkuCode;
                }
            }
            else
            {
                plus.SpecProps = FrmStockForm.BuildSpecPropsText(detail.SpecProps);
            }
            item.Items.Add(plus);
            totalNum += plus.Num;
            discountMoney += plus.DiscountMoney;
        }
        item.Num = totalNum;
        // The printed total is the sum of the discounted line amounts, plus freight, minus the
        // discount. Tax applies only to the discounted sum. Example: lines of 100 and 50, freight
        // 10, discount 5 and rate 0.13 give Money 155 and TaxMoney 19.5.
        item.Money = (discountMoney + form.Freight) - form.Discount;
        item.TaxMoney = Math.Round((double) (form.TaxRate * discountMoney), 2);
        list.Add(item);
        using (Report report = new Report())
        {
            // An organization-specific report file is tried first, then the generic one. If
            // neither exists, a message is shown and nothing is previewed.
            string filename = Application.StartupPath + @"/Reports/rptStockForm_Out_" + Utility.Ticket.OrganId + ".frx";
            if (!File.Exists(filename))
            {
                filename = Application.StartupPath + @"/Reports/rptStockForm_Out.frx";
            }
            if (File.Exists(filename))
            {
                report.Load(filename);
                // The data is registered under the name "StockForm", so the .frx file must use
                // that name for its data source.
                report.RegisterData(list, "StockForm");
                try
                {
                    report.Show();
                    this.printed = 1;
                }
                catch (Exception exception)
                {
                    MessageBox.Show("显示报表时错误：" + exception.Message);
                }
            }
            else
            {
                MessageBox.Show("无法加载报表文件");
            }
        }
    }

    /// <summary>
    /// Switches the form between its supplier layout and its customer layout. For IU and PR the
    /// origin picker is hidden and the company box uses CompanyType 2. For other types the picker
    /// is shown and CompanyType is 1. Hiding cmbOrigin also makes btnPrint_Click store empty Note1
    /// and OrderSource.
    /// </summary>
    private void cmbType_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (this.cmbType.SelectedValue.Equals("PR"))
        {
            this.labNode.Text = "退货原由";
        }
        else
        {
            this.labNode.Text = "备    注";
        }
        if (this.cmbType.SelectedValue.Equals("IU") || this.cmbType.SelectedValue.Equals("PR"))
        {
            this.labOrigin.Visible = false;
            this.cmbOrigin.Visible = false;
            this.labCompany.Text = "供 应 商";
            this.cmbCompany.CompanyType = 2;
        }
        else
        {
            this.labOrigin.Visible = true;
            this.cmbOrigin.Visible = true;
            this.labCompany.Text = "客户名称";
            this.cmbCompany.CompanyType = 1;
        }
    }

    /// <summary>
    /// Runs the checks in order and stops at the first failure, focusing the control at fault. A
    /// total within 1E-06 of zero counts as no products chosen. Tax, freight and freight cost are
    /// checked through their own Validate calls.
    /// </summary>
    private bool CheckData()
    {
        if (this.cmbWareHouse.SelectedValue == null)
        {
            Utility.ShowToolTip(this.cmbWareHouse, "请指定目标仓库", true);
            return false;
        }
        if (this.txtDate.Text.Length <= 0)
        {
            Utility.ShowToolTip(this.txtDate, "请输出库日期", true);
            return false;
        }
        if (Math.Abs(this.total) <= 1E-06)
        {
            MessageBox.Show("请选择出库产品");
            this.grdProducts.Focus();
            return false;
        }
        if (!this.txtTaxRate.Validate())
        {
            this.ActiveControl = this.txtTaxRate;
            return false;
        }
        if (!this.txtFreight.Validate())
        {
            this.ActiveControl = this.txtFreight;
            return false;
        }
        if (!this.txtFreightCost.Validate())
        {
            this.ActiveControl = this.txtFreightCost;
            return false;
        }
        return true;
    }

    private void grdProducts_Enter(object sender, EventArgs e)
    {
        Utility.WriteLine("grdProducts_Enter");
    }

    /// <summary>
    /// Draws a 1-based row number at offset (12, 5) inside each row. When the row style has no
    /// font, the grid's default cell font is used.
    /// </summary>
    private void grdProducts_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
    {
        using (SolidBrush brush = new SolidBrush(Color.Black))
        {
            string s = e.RowIndex.ToString();
            int rowNumber = 0;
            rowNumber = Convert.ToInt32(s) + 1;
            string rowNumberText = rowNumber.ToString();
            e.Graphics.DrawString(rowNumberText, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, brush, (float) (e.RowBounds.Location.X + 12), (float) (e.RowBounds.Location.Y + 5));
        }
    }

    /// <summary>
    /// Products that have SKU items (in SKU mode) or sale-prop options (otherwise) are handed to a
    /// dialog, which fills rows through PushStockFormItem. Plain products are written straight into
    /// the current row with quantity 1 and discount rate 1.0.
    /// </summary>
    private void PushProudctToRow(Product product)
    {
        // Outside SKU mode, a product's sale props are parsed once here when they have not been
        // parsed yet, so that the option test below can see them.
        if (!(Utility.EnableSkuMode || (product.SalePropsValidOptions != null)))
        {
            Utility.ParseSaleProps(product);
        }
        int index = this.grdProducts.CurrentRow.Index;
        if ((Utility.EnableSkuMode && (product.SkuItems != null)) || (!Utility.EnableSkuMode && (product.SalePropsValidOptions != null)))
        {
            this.pnlSearchBox.Visible = false;
            if (Utility.EnableSkuMode)
            {
                this.ShowSkusDialog(product);
            }
            else
            {
                this.ShowPropsDialog(product);
            }
        }
        else
        {
            this.grdProducts.CellValueChanged -= new DataGridViewCellEventHandler(this.grdProducts_CellValueChanged);
            this.grdProducts.CurrentRow.Cells[0].Value = "[" + product.Code + "]" + product.Name;
            this.grdProducts.CurrentRow.Cells[1].Value = null;
            this.grdProducts.CurrentRow.Cells[1].Tag = null;
            this.grdProducts.CurrentRow.Cells[2].Value = product.Unit;
            this.grdProducts.CurrentRow.Cells[3].Value = 1.0;
            this.grdProducts.CurrentRow.Cells[3].ReadOnly = false;
            double price = 0.0;
            // Default price: for IU the product cost is used, unless CheckOperation(1901) is true,
            // in which case the price stays 0. Otherwise the wholesale box chooses Price2, and
            // without it Price1 is used.
            if (this.formType.Equals(FormType.IU))
            {
                if (!Utility.CheckOperation(1901))
                {
                    price = product.Cost;
                }
            }
            else if (this.chkWholesale.Checked)
            {
                price = product.Price2;
            }
            else
            {
                price = product.Price1;
            }
            this.grdProducts.CurrentRow.Cells[4].Value = price;
            // Discount rate 1.0 means no discount, so the discounted amount in cell 7 equals the
            // price for one unit.
            this.grdProducts.CurrentRow.Cells[6].Value = 1.0;
            this.grdProducts.CurrentRow.Cells[7].Value = price;
            if (this.txtTaxRate.Visible && this.txtTaxRate.Validate())
            {
                // Tax per row is price × percentage / 100, rounded to 3 places. For example, price
                // 20 at 13 gives 2.6.
                this.grdProducts.CurrentRow.Cells[8].Value = Math.Round(price * Utility.ParseDouble(this.txtTaxRate.Text) * 0.01, 3);
            }
            else
            {
                this.grdProducts.CurrentRow.Cells[8].Value = 0.0;
            }
            this.grdProducts.EndEdit();
            this.grdProducts.CurrentRow.Tag = product;
            // Moves on only when a next row already exists. Unlike PushStockFormItem, this path
            // does not add a row at the end of the grid.
            if (index < (this.grdProducts.Rows.Count - 1))
            {
                this.grdProducts.CurrentCell = this.grdProducts.Rows[index + 1].Cells[0];
                this.grdProducts.BeginEdit(true);
            }
            this.SumMoney();
            this.changedItems = true;
            this.grdProducts.CellValueChanged += new DataGridViewCellEventHandler(this.grdProducts_CellValueChanged);
        }
        this.grdProducts.Focus();
    }

    /// <summary>
    /// Refills the search list from the product cache for the current keyword. The panel is hidden
    /// when the lookup returns null or the product cell panel is not visible.
    /// </summary>
    private void refreshList()
    {
        this.listView1.Items.Clear();
        List<Product> list = AppCache.FindProducts(this.txtKeyword.Text, 2, 500);
        if ((list == null) || !this.pnlProductCell.Visible)
        {
            this.pnlSearchBox.Visible = false;
        }
        else
        {
            this.pnlSearchBox.Visible = true;
            foreach (Product product in list)
            {
                this.addItemToList(product);
            }
            int visibleRows = (list.Count > 8) ? 8 : list.Count;
            // The panel height fits at most 8 rows: 25 + 17 per row, so 3 results give 76 and 20
            // results give 161. Another 20 is added when a horizontal scrollbar shows.
            this.pnlSearchBox.Height = 0x19 + (visibleRows * 0x11);
            if (FrmPutInBasic.HasHorizontalScroll(this.listView1))
            {
                this.pnlSearchBox.Height += 20;
            }
        }
    }

    private void addItemToList(Product item)
    {
        // The Product is kept in Tag so that a selected list entry leads back to its product. Name
        // is keyed by ItemId.
        ListViewItem listItem = new ListViewItem(new string[] { item.Code, item.Name, item.Model, item.CurrStock.ToString() }) {
            Name = "item_" + item.ItemId,
            Tag = item
        };
        this.listView1.Items.Add(listItem);
    }

    private int AddRow()
    {
        // Columns in order: name, spec, unit, quantity, price, amount, discount rate (1.0 = none),
        // discounted amount, tax, and the delete button text. The row is filled before it is added, so no
        // CellValueChanged fires for the placeholders (Mono's Rows.Add(values) would raise it).
        DataGridViewRow row = (DataGridViewRow)this.grdProducts.RowTemplate.Clone();
        row.CreateCells(this.grdProducts, new object[] { null, null, null, 0.0, 0.0, 0.0, 1.0, 0.0, 0.0, "删除" });
        return this.grdProducts.Rows.Add(row);
    }

    /// <summary>
    /// Returns false without opening the dialog when there is no product or it has no valid
    /// options. Otherwise the dialog is seeded from the current row: its earlier option dictionary,
    /// the quantity if it matches the "num" pattern, and the price if it matches "num+". Only on OK
    /// is the row rewritten through PushStockFormItem.
    /// </summary>
    private bool ShowPropsDialog(Product product)
    {
        if (product == null)
        {
            return false;
        }
        if (product.SalePropsValidOptions == null)
        {
            return false;
        }
        DlgSelectProps props = new DlgSelectProps(product, this.ReadOnly);
        props.Title = product.Name;
        props.Result = this.grdProducts.CurrentRow.Cells[1].Tag as Dictionary<string, double>;
        if ((this.grdProducts.CurrentRow.Cells[3].Value != null) && Regex.IsMatch(this.grdProducts.CurrentRow.Cells[3].Value.ToString(), FormatTextBox.matchExpSet["num"]))
        {
            props.Total = Utility.ParseDouble(this.grdProducts.CurrentRow.Cells[3].Value.ToString());
        }
        if ((this.grdProducts.CurrentRow.Cells[4].Value != null) && Regex.IsMatch(this.grdProducts.CurrentRow.Cells[4].Value.ToString(), FormatTextBox.matchExpSet["num+"]))
        {
            props.Price = Utility.ParseDouble(this.grdProducts.CurrentRow.Cells[4].Value.ToString());
        }
        // A price that is not positive is replaced by the same default rule PushProudctToRow uses.
        if (props.Price <= 0.0)
        {
            if (this.formType.Equals(FormType.IU))
            {
                if (!Utility.CheckOperation(1901))
                {
                    props.Price = product.Cost;
                }
                // HiddenPrice comes from the same check, so when CheckOperation(1901) is true the
                // dialog gets no cost price and hides the price.
                props.HiddenPrice = Utility.CheckOperation(1901);
            }
            else if (this.chkWholesale.Checked)
            {
                props.Price = product.Price2;
            }
            else
            {
                props.Price = product.Price1;
            }
        }
        props.WareHouseId = (this.cmbWareHouse.SelectedValue == null) ? 0 : ((int)this.cmbWareHouse.SelectedValue);
        props.IoType = StorageIO.Out;
        DialogResult result = props.ShowDialog(this);
        if (result.Equals(DialogResult.OK))
        {
            this.PushStockFormItem(product, props.Total, props.Price, props.Money, props.Result, BuildSalePropsText(props.Result, product.Unit));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same seeding as ShowPropsDialog, except that an existing price is kept only when positive,
    /// and PriceType is set to 0 for IU, 2 for wholesale and 1 otherwise. On OK it returns true
    /// even when every quantity is zero.
    /// </summary>
    private bool ShowSkusDialog(Product product)
    {
        if (product == null)
        {
            return false;
        }
        if (product.SkuItems == null)
        {
            return false;
        }
        DlgSelectSkus skus = new DlgSelectSkus(product, this.ReadOnly);
        skus.Title = product.Name;
        if ((this.grdProducts.CurrentRow.Cells[3].Value != null) && Regex.IsMatch(this.grdProducts.CurrentRow.Cells[3].Value.ToString(), FormatTextBox.matchExpSet["num"]))
        {
            skus.TotalNum = Utility.ParseDouble(this.grdProducts.CurrentRow.Cells[3].Value.ToString());
        }
        double price = 0.0;
        if ((this.grdProducts.CurrentRow.Cells[4].Value != null) && Regex.IsMatch(this.grdProducts.CurrentRow.Cells[4].Value.ToString(), FormatTextBox.matchExpSet["num+"]))
        {
            price = Utility.ParseDouble(this.grdProducts.CurrentRow.Cells[4].Value.ToString());
        }
        if (this.formType.Equals(FormType.IU))
        {
            if (!Utility.CheckOperation(1901) && (price <= 0.0))
            {
                price = product.Cost;
            }
            skus.PriceType = 0;
            skus.HiddenPrice = Utility.CheckOperation(1901);
        }
        else if (this.chkWholesale.Checked)
        {
            if (price <= 0.0)
            {
                price = product.Price2;
            }
            skus.PriceType = 2;
        }
        else
        {
            if (price <= 0.0)
            {
                price = product.Price1;
            }
            skus.PriceType = 1;
        }
        // Earlier quantities are passed back as pairs of quantity and price, and every SKU gets
        // the row's single price.
        Dictionary<string, double> tag = this.grdProducts.CurrentRow.Cells[1].Tag as Dictionary<string, double>;
        if (tag != null)
        {
            Dictionary<string, double[]> skuValues = new Dictionary<string, double[]>();
            foreach (string key in tag.Keys)
            {
                skuValues[key] = new double[] { tag[key], price };
            }
            skus.Result = skuValues;
        }
        if (this.cmbWareHouse.SelectedValue != null)
        {
            skus.WareHouseId = (int) this.cmbWareHouse.SelectedValue;
        }
        else
        {
            // Falls back to the loaded stockForm's warehouse, which requires stockForm to be set
            // when no warehouse is selected.
            skus.WareHouseId = this.stockForm.TargetWAID;
        }
        skus.IoType = StorageIO.Out;
        DialogResult result = skus.ShowDialog(this);
        if (result.Equals(DialogResult.OK))
        {
            // Each SKU with a non-zero quantity becomes its own grid row. PushStockFormItem moves
            // to the next row after each write, so the SKUs land on consecutive rows. Money is
            // quantity × price rounded to 2, for example 3 × 9.99 = 29.97.
            foreach (string skuKey in skus.Result.Keys)
            {
                tag = new Dictionary<string, double>();
                tag[skuKey] = skus.Result[skuKey][0];
                if (Math.Abs(tag[skuKey]) > 1E-06)
                {
                    this.PushStockFormItem(product, skus.Result[skuKey][0], skus.Result[skuKey][1], Math.Round(skus.Result[skuKey][0] * skus.Result[skuKey][1], 2), tag, BuildSalePropsText(product.SkuItems, tag, product.Unit));
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes a product line whose quantity comes from an option dictionary. The quantity cell is
    /// made read-only, so quantity changes go through the dialog again. The method then moves to
    /// the next row, adding one at the end of the grid, and opens it for editing.
    /// </summary>
    private void PushStockFormItem(Product product, double quantity, double price, double money, Dictionary<string, double> options, string spec)
    {
        this.grdProducts.CellValueChanged -= new DataGridViewCellEventHandler(this.grdProducts_CellValueChanged);
        this.grdProducts.CurrentRow.Cells[0].Value = "[" + product.Code + "]" + product.Name;
        this.grdProducts.CurrentRow.Cells[1].Value = spec;
        this.grdProducts.CurrentRow.Cells[1].ToolTipText = spec;
        this.grdProducts.CurrentRow.Cells[1].Tag = options;
        this.grdProducts.CurrentRow.Cells[2].Value = product.Unit;
        this.grdProducts.CurrentRow.Cells[3].Value = quantity;
        this.grdProducts.CurrentRow.Cells[3].ToolTipText = spec;
        this.grdProducts.CurrentRow.Cells[3].ReadOnly = true;
        this.grdProducts.CurrentRow.Cells[4].Value = price;
        this.grdProducts.CurrentRow.Cells[5].Value = Math.Round(money, 2);
        // The discounted amount is the rounded money × the rate in cell 6; for example, 100 at 0.9
        // gives 90. Cell 6 must hold a value, and AddRow seeds it with 1.0.
        this.grdProducts.CurrentRow.Cells[7].Value = Math.Round(money, 2) * Utility.ParseDouble(this.grdProducts.CurrentRow.Cells[6].Value.ToString());
        if (this.txtTaxRate.Visible && this.txtTaxRate.Validate())
        {
            // Tax here is worked from the undiscounted money and rounded to 3 places.
            this.grdProducts.CurrentRow.Cells[8].Value = Math.Round((money * Utility.ParseDouble(this.txtTaxRate.Text)) * 0.01, 3);
        }
        else
        {
            this.grdProducts.CurrentRow.Cells[8].Value = 0.0;
        }
        this.grdProducts.EndEdit();
        this.grdProducts.CurrentRow.Tag = product;
        this.ActiveControl = this.grdProducts;
        int nextRow = this.grdProducts.CurrentRow.Cells[0].RowIndex + 1;
        if (nextRow >= this.grdProducts.Rows.Count)
        {
            nextRow = this.AddRow();
        }
        this.grdProducts.CurrentCell = this.grdProducts.Rows[nextRow].Cells[0];
        this.grdProducts.BeginEdit(true);
        this.SumMoney();
        this.changedItems = true;
        this.grdProducts.CellValueChanged += new DataGridViewCellEventHandler(this.grdProducts_CellValueChanged);
    }

    /// <summary>
    /// Rows without a Product tag, or with error text on quantity or price, are skipped. A row
    /// without options yields one detail. A row with options yields one detail per option with a
    /// positive quantity, and all of those share a group number. Only option rows move the group
    /// counter on, so plain rows do not use up group numbers.
    /// </summary>
    private List<StockFormDetail> GetItems()
    {
        List<StockFormDetail> list = new List<StockFormDetail>();
        int group = 0;
        for (int i = 0; i < this.grdProducts.Rows.Count; i++)
        {
            DataGridViewRow row = this.grdProducts.Rows[i];
            if ((row.Tag == null) || (row.Cells[3].ErrorText != string.Empty) || (row.Cells[4].ErrorText != string.Empty))
            {
                continue;
            }
            Product product = row.Tag as Product;
            if (row.Cells[1].Tag == null)
            {
                StockFormDetail detail = new StockFormDetail();
                detail.ItemId = product.ItemId;
                detail.ItemName = product.Name;
                detail.IsComponent = product.IsComponent;
                detail.Num = Utility.ParseDouble(row.Cells[3].Value.ToString());
                detail.Money = Utility.ParseDouble(row.Cells[5].Value.ToString());
                detail.Price = Utility.ParseDouble(row.Cells[4].Value.ToString());
                detail.DiscountRate = Utility.ParseDouble(row.Cells[6].Value.ToString());
                detail.DiscountMoney = Utility.ParseDouble(row.Cells[7].Value.ToString());
                if (detail.Num > 0.0)
                {
                    // Discount price is the discounted amount ÷ quantity, rounded to 6 places; 90
                    // for 4 units gives 22.5. A zero or negative quantity keeps the list price.
                    detail.DiscountPrice = Math.Round(detail.DiscountMoney / detail.Num, 6);
                }
                else
                {
                    detail.DiscountPrice = detail.Price;
                }
                // DiscountValue is the amount taken off, and cost is quantity × the product's
                // cost. DiscountPM is the tax on the discounted amount rounded to 2, so 90 at 13
                // gives 11.7.
                detail.DiscountValue = detail.Money - detail.DiscountMoney;
                detail.Cost = detail.Num * product.Cost;
                double taxRate = Utility.ParseDouble(this.txtTaxRate.Text) * 0.01;
                detail.DiscountPM = Math.Round(taxRate * detail.DiscountMoney, 2);
                detail.Note = product.Code;
                detail.Note1 = product.Unit;
                list.Add(detail);
            }
            else
            {
                Dictionary<string, double> options = row.Cells[1].Tag as Dictionary<string, double>;
                foreach (string key in options.Keys)
                {
                    if (options[key] > 0.0)
                    {
                        list.Add(this.BuildDetailItem(product, group, i, key, options[key]));
                    }
                }
                group++;
            }
        }
        return list;
    }

    /// <summary>
    /// The key is a SKU code in SKU mode and a prop string otherwise; the prop string is parsed and
    /// stored as XML. Money is this option's quantity × the row price, rounded to 6 places.
    /// </summary>
    private StockFormDetail BuildDetailItem(Product product, int group, int row, string key, double quantity)
    {
        StockFormDetail detail = new StockFormDetail();
        detail.ItemId = product.ItemId;
        detail.ItemName = product.Name;
        detail.Num = quantity;
        if (Utility.EnableSkuMode)
        {
            detail.SkuCode = key;
        }
        else
        {
            detail.SpecProps = Prop.ToXml(DlgSelectProps.ParsePropFromString(key));
        }
        DataGridViewRow gridRow = this.grdProducts.Rows[row];
        detail.Price = Utility.ParseDouble(gridRow.Cells[4].Value.ToString());
        detail.Money = Math.Round(detail.Num * detail.Price, 6);
        detail.DiscountRate = Utility.ParseDouble(gridRow.Cells[6].Value.ToString());
        double rowDiscountMoney = Utility.ParseDouble(gridRow.Cells[7].Value.ToString());
        double rowNum = Utility.ParseDouble(gridRow.Cells[3].Value.ToString());
        // The row's discounted amount is split in proportion to quantity. A row of 10 units
        // discounted to 180 gives an option of 4 units 72. A zero row quantity gives 0.
        if (Math.Abs(rowNum) > 1E-06)
        {
            detail.DiscountMoney = Math.Round(rowDiscountMoney * (detail.Num / rowNum), 6);
        }
        else
        {
            detail.DiscountMoney = 0.0;
        }
        if (detail.Num > 0.0)
        {
            detail.DiscountPrice = Math.Round(detail.DiscountMoney / detail.Num, 6);
        }
        else
        {
            detail.DiscountPrice = detail.Price;
        }
        detail.DiscountValue = detail.Money - detail.DiscountMoney;
        double taxRate = Utility.ParseDouble(this.txtTaxRate.Text) / 100.0;
        detail.DiscountPM = Math.Round(taxRate * detail.DiscountMoney, 2);
        detail.Note = product.Code;
        detail.Note1 = product.Unit;
        detail.Group = group;
        return detail;
    }

    /// <summary>
    /// Runs on the worker thread and touches no controls. It posts the form as UTF-8 JSON
    /// compressed by GZipWrapper, then keeps the response text and HTTP status for the completed
    /// handler.
    /// </summary>
    private void requestAddWorker_DoWork(object sender, DoWorkEventArgs e)
    {
        StockForm form = (StockForm)e.Argument;
        MyWebClient client = new MyWebClient {
            Encoding = Encoding.UTF8
        };
        NameValueCollection data = new NameValueCollection();
        data.Add("service", "StockService");
        data.Add("action", "CreateStockFormWithGzipV2");
        data.Add("param1", GZipWrapper.Compress(form.ToJSONString(), Encoding.UTF8));
        ResponseResult result = new ResponseResult {
            Text = client.Post(Utility.GetHttpServerAddress(), data),
            Status = client.StatusCode
        };
        client = null;
        e.Result = result;
    }

    /// <summary>
    /// Does nothing once the form is disposed. A 200 response with no parsed error can still carry
    /// a stock error, which means the form was stored but its approval failed. In that case the
    /// shortage is shown and the dialog closes with Cancel. On success, stocks are refreshed when
    /// items changed and CheckOperation(0x4b2) holds, and the dialog closes with OK. On any other
    /// failure an error is shown and the dialog stays open.
    /// </summary>
    private void requestAddWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        if (!base.IsDisposed)
        {
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                ResponseError error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    StockError stockError = StockError.ParseJSON(result.Text);
                    if (stockError != null)
                    {
                        // The message shows the current stock, the requested amount, the minimum
                        // stock, and current − requested rounded to 2. For example, 10 and 12 give
                        // −2, which is below the minimum.
                        string text = string.Format("出库单已提交，但审核失败，原因是：{1}\n---------------------------------------\n出库产品：{2}\n当前库存：{4}\n请求出库：{5}\n库存底限：{3}\n{4}-{5}={6}，少于{3}导致库存不足。\n---------------------------------------\n请进入“单据管理”修改后再手工审核\n", new object[] { stockError.StockFormCode, stockError.Message, stockError.ProductName, stockError.MinStock, stockError.CurrSock, stockError.Request, Math.Round(stockError.CurrSock - stockError.Request, 2) });
                        MessageBox.Show(text);
                        base.DialogResult = DialogResult.Cancel;
                    }
                    else
                    {
                        if (this.changedItems && Utility.CheckOperation(0x4b2))
                        {
                            Main.RefreshStocks(FrmPutInBasic.GetItemIds(this.grdProducts));
                        }
                        base.DialogResult = DialogResult.OK;
                    }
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
    }

    /// <summary>
    /// Works like the add worker but calls a different action. param2 tells the server whether grid
    /// items changed, "1" or "0", read from changedItems at the moment the worker runs.
    /// </summary>
    private void requestModifyWorker_DoWork(object sender, DoWorkEventArgs e)
    {
        MyWebClient client = new MyWebClient {
            Encoding = Encoding.UTF8
        };
        NameValueCollection data = new NameValueCollection();
        data.Add("service", "StockService");
        data.Add("action", "ModifyStockFormGzipV2");
        data.Add("param1", GZipWrapper.Compress(((StockForm)e.Argument).ToJSONString(), Encoding.UTF8));
        data.Add("param2", this.changedItems ? "1" : "0");
        ResponseResult result = new ResponseResult {
            Text = client.Post(Utility.GetHttpServerAddress(), data),
            Status = client.StatusCode
        };
        client = null;
        e.Result = result;
    }

    /// <summary>
    /// Handles results the same way as the add handler, except that there is no stock-error path:
    /// every successful save closes the dialog with OK.
    /// </summary>
    private void requestModifyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        if (!base.IsDisposed)
        {
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                ResponseError error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    if (this.changedItems && Utility.CheckOperation(0x4b2))
                    {
                        Main.RefreshStocks(FrmPutInBasic.GetItemIds(this.grdProducts));
                    }
                    base.DialogResult = DialogResult.OK;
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
    }

    /// <summary>
    /// Shows the wait indicator, then fetches the form's details on a new BackgroundWorker with the
    /// form id as its argument.
    /// </summary>
    public void LoadDetailData(int sbid)
    {
        Utility.ShowWait(this, null);
        BackgroundWorker worker = new BackgroundWorker();
        worker.DoWork += new DoWorkEventHandler(this.requestDetailWorker_DoWork);
        worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.requestDetailWorker_RunWorkerCompleted);
        worker.RunWorkerAsync(sbid);
    }

    private void requestDetailWorker_DoWork(object sender, DoWorkEventArgs e)
    {
        MyWebClient client = new MyWebClient {
            Encoding = Encoding.UTF8
        };
        NameValueCollection data = new NameValueCollection();
        data.Add("service", "StockService");
        data.Add("action", "GetStockFormDetail");
        // The form id is sent as text in param1.
        data.Add("param1", e.Argument.ToString());
        ResponseResult result = new ResponseResult {
            Text = client.Post(Utility.GetHttpServerAddress(), data),
            Status = client.StatusCode
        };
        client = null;
        e.Result = result;
    }
}
}
