/*
 * Edits and views a stock-in document: the header inputs and a ten-column product grid become a
 * StockForm, which is posted gzip-compressed to StockService through BackgroundWorkers. The
 * constructor fills the combo boxes from AppCache and UserSetting, then either locks everything
 * for viewing or adds 100 blank rows. Load binds an existing document and first fetches its
 * details when Items is null. Each row keeps its Product in the row Tag and any per-spec
 * quantities in the spec cell's Tag. CellValueChanged is detached whenever code writes cells, and
 * SumMoney then recomputes amounts, tax and totals.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.DataProviders.Entities;
using System.Text.RegularExpressions;
using System.Text;
using Evmenia.DranoNo.Windows.Enumerations;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Net;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Components.Enumerations;
using LORLARA.MMS.Components.Enumerations;
using System.Xml;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 入库单基类。
    /// </summary>
    public class FrmPutInBasic : BasicForm
    {
        /// <summary>
        /// Document being shown or edited. Null, or an SBID of zero or less, means a new document:
        /// btnOK_Click then replaces it with a freshly built StockForm. An existing one is updated
        /// in place and sent to the modify action.
        /// </summary>
        private StockForm stockForm;
        /// <summary>
        /// Chooses the SR behaviour throughout: a reason instead of a note, Price1 as the default
        /// price, a tax rate forced to 0, customers instead of suppliers, and an origin that is
        /// saved with the document.
        /// </summary>
        private FormType formType;
        /// <summary>
        /// Sum of the quantity column over countable rows, rebuilt by SumMoney. CheckData refuses
        /// to save while it is within 0.000001 of zero, so it must be current before btnOK_Click
        /// runs.
        /// </summary>
        private double total = 0;    //合计数量
        /// <summary>
        /// Sum of discounted amounts plus valid freight, rebuilt by SumMoney. It is sent as
        /// StockForm.Money and is the base for the total-tax label, so that tax includes freight.
        /// </summary>
        private double allmoney = 0; //合计金额
        /// <summary>
        /// Starts a day back so the one-second guard in grdProducts_CellEnter does nothing until
        /// Load resets it to the load moment. Cell-enter events raised while the form first appears
        /// then do not pop up the search box.
        /// </summary>
        private DateTime setupTime = AppCache.SystemTime.AddDays(-1);
        /// <summary>
        /// Stamped by txtKeyword_Enter; txtKeyword_Leave pulls focus back when the box loses it
        /// within 100 ms of getting it.
        /// </summary>
        private DateTime txtKeywordEnterTime = AppCache.SystemTime; //txtKeyword的获取焦点的时间
        /// <summary>
        /// True once grid lines differ from what was last bound. Edits, deletes, product pushes
        /// and, for existing documents, a tax-rate change set it; BindGridViewItems clears it. It
        /// is sent as param2 of the modify request and gates the stock refresh after a save.
        /// </summary>
        private bool changedItems;
        /// <summary>
        /// 是否只读，非只读时可以编辑选项框的文本
        /// </summary>
        public bool readOnly;
        /// <summary>
        /// Set once in the constructor, before InitializeComponent. When true, the constructor
        /// hides OK and the delete column and disables the header inputs. CellClick then ignores
        /// delete clicks, and both spec dialogs are opened with the flag.
        /// </summary>
        [DefaultValue("false"), Description("是否只读，非只读时可以编辑选项框的文本"),
          Browsable(true), Category("自定义")]
        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }
        /// <summary>
        /// Leaves stockForm null, formType at its default value and every combo box unbound; only
        /// the designer layout is built.
        /// </summary>
        public FrmPutInBasic()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Main constructor. The fields are assigned first because the rest of the constructor
        /// reads them, and InitializeComponent must run before any control is touched. Combo
        /// contents, default selections, read-only locking, blank rows and tax visibility are all
        /// decided here; the document's own values are bound later in Load.
        /// </summary>
        public FrmPutInBasic(FormType type, StockForm stockForm, bool readOnly)
            : base()
        {
            this.stockForm = stockForm;
            formType = type;
            ReadOnly = readOnly;
            InitializeComponent();

            this.Width = 810;
            InitializeLastSize();

            // With KeyPreview on, the form receives key presses before the focused control, so
            // Utility.Form_KeyPress sees Enter wherever focus is.
            if (UserSetting.UseEnterForTab)
            {
                KeyPreview = true;
                KeyPress += Utility.Form_KeyPress;   //设置回车为Tab键
            }
            this.cmbCompany.KeyDown += Utility.Combobox_KeyDown;

            // The title comes from the form type; the code and status are appended further down.
            this.Text = EnumCollection.GetFormTypeName(type);
            txtDate.Value = AppCache.SystemTime;
            // The data source is a new list holding the cached warehouses, so the combo box's
            // binding does not share the AppCache list object itself.
            var list = new List<WareHouse>();
            list.AddRange(AppCache.WareHouseList);
            cmbWareHouse.DataSource = list;
            cmbWareHouse.DisplayMember = "Name";
            cmbWareHouse.ValueMember = "WareHouseId";

            // 默认仓库
            int wareHouseId = UserSetting.DefaultWarehouse;
            // Falls back to the default out-warehouse when no in-warehouse is set. When both are
            // zero or less, the combo keeps whatever selection binding gave it.
            if (wareHouseId <= 0) wareHouseId = UserSetting.DefaultOutWarehouse;
            if (wareHouseId > 0)
            {
                // Linear scan by WareHouseId; a setting that matches no cached warehouse leaves
                // the selection unchanged.
                for (int i = 0; i < cmbWareHouse.Items.Count; i++)
                {
                    WareHouse wh = cmbWareHouse.Items[i] as WareHouse;
                    if (wh.WareHouseId == wareHouseId)
                    {
                        cmbWareHouse.SelectedIndex = i;
                        break;
                    }
                }
            }

            // Type options; the stock-count entry is offered only on an IA form. The matching
            // option is then selected by comparing its Value with formType's name. That raises
            // cmbType_SelectedIndexChanged, which sets the labels, origin visibility and company
            // type.
            List<Option> options = new List<Option>();
            options.Add(new Option("PI", "采购入库"));
            options.Add(new Option("SR", "退货入库"));
            options.Add(new Option("II", "其他入库"));
            if (formType.Equals(FormType.IA))
            {
                options.Add(new Option("IA", "库存盘点"));
            }
            cmbType.DataSource = options;
            cmbType.DisplayMember = "Text";
            cmbType.ValueMember = "Value";
            foreach (var item in cmbType.Items)
            {
                if (((Option)item).Value.Equals(formType.ToString()))
                {
                    cmbType.SelectedValue = ((Option)item).Value;
                }
            }

            //往来单位
            cmbOrigin.Items.Clear();
            // Origin entries: the physical-store entry is always index 0 and the other-shop entry
            // always last, with one entry per cached shop status in between. A nick with a known
            // two-letter prefix plus colon loses those three characters and gets the matching
            // platform label; any other nick gets the Taobao-shop label. For example, nick
            // "PD:abc" becomes that platform's label, a colon and "abc", which btnOK_Click later
            // splits at the colon into Note1 and OrderSource.
            cmbOrigin.Items.Add("实体店");
            if (AppCache.TaobaoStatusList != null)
            {
                foreach (TaobaoStatus item in AppCache.TaobaoStatusList)
                {
                    if (item.Nick.StartsWith("JD:"))
                        cmbOrigin.Items.Add("京东网店:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("AL:"))
                        cmbOrigin.Items.Add("阿里巴巴:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("AS:"))
                        cmbOrigin.Items.Add("阿里淘工厂:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("WD:"))
                        cmbOrigin.Items.Add("微店网店:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("YZ:"))
                        cmbOrigin.Items.Add("有赞网店:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("ZH:"))
                        cmbOrigin.Items.Add("折800商城:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("PD:"))
                        cmbOrigin.Items.Add("拼多多:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("DY:"))
                        cmbOrigin.Items.Add("抖音:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("KS:"))
                        cmbOrigin.Items.Add("快手:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("HS:"))
                        cmbOrigin.Items.Add("小红书:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("WX:"))
                        cmbOrigin.Items.Add("微信小店:" + item.Nick.Remove(0, 3));
                    else
                        cmbOrigin.Items.Add("淘宝网店:" + item.Nick);
                }
            }
            cmbOrigin.Items.Add("其他网店");
            // Logistics companies are bound straight from the cache when already loaded. Otherwise
            // they are fetched in the background and bound when the worker completes.
            if (AppCache.LogisticsCompanyList != null)
            {
                BindLogisticsCompany();
            }
            else
            {
                LoadCompanyData();
            }

            // SR preselects index 1: the first shop entry, or the other-shop entry when no shop
            // statuses are cached. Every other type preselects the physical store.
            if (type.Equals(FormType.SR))
            {
                labNode.Text = "退货原由";
                cmbOrigin.SelectedIndex = 1;
                txtTaxRate.Text = "0";
            }
            else
            {
                cmbOrigin.SelectedIndex = 0;
            }


            // The box is enabled only when CheckOperation for SetMaster returns false, and the
            // master list is bound only then. Either way the text starts as the ticket's nickname,
            // falling back to the user name when that is empty.
            this.txtMaster.Enabled = !Utility.CheckOperation((int)Roles.SetMaster);
            if (this.txtMaster.Enabled)
            {
                this.txtMaster.DataSource = AppCache.MasterList;
            }
            this.txtMaster.Text = Utility.Ticket.NickName;
            if (string.IsNullOrEmpty(txtMaster.Text))
            {
                txtMaster.Text = Utility.Ticket.UserName;
            }

            // Viewing mode: the title gets the code and a status. An OrganId starting with DEL
            // takes precedence over the audit flag, and an IsAudit of "1" reads as audited.
            // Everything that could change the document is then disabled, and Cancel becomes a
            // return button.
            if (ReadOnly)
            {
                Text = Text + " [" + stockForm.Code + "]";
                if (stockForm.OrganId.StartsWith("DEL"))
                {
                    Text += " (已删除)";
                }
                else if (stockForm.IsAudit.Equals("1"))
                {
                    Text += " (已审核)";
                }
                else
                {
                    Text += " (未审核)";
                }
                grdProducts.Columns["colDelete"].Visible = false;
                grdProducts.ReadOnly = true;
                btnOK.Visible = false;
                btnCancel.Text = "返回";
                cmbWareHouse.Enabled = false;
                cmbType.Enabled = false;
                cmbOrigin.Enabled = false;
                txtFreight.ReadOnly = true;
                cmbLogisticsCompany.Enabled = false;
                txtTaxRate.ReadOnly = true;
                txtNode.ReadOnly = true;
                txtDate.Enabled = false;
                cmbCompany.SetReadOnly();
                txtMaster.Enabled = false;
            }
            else
            {
                // Editing mode: a new document gets a new-entry suffix, while an existing one
                // shows its code and locks the type. The grid disallows user-added rows, so these
                // 100 rows from AddRow are the rows available for typing. PushStockFormItem
                // appends more once the last one is used.
                if (stockForm == null || stockForm.SBID <= 0)
                {
                    this.Text += " [新增入库]";
                }
                else
                {
                    Text = Text + " [" + stockForm.Code + "]";
                    cmbType.Enabled = false;
                }

                for (int i = 0; i < 100; i++)
                {
                    AddRow();
                }
            }

            // SR always starts at rate 0; other types take the VATRate system setting. The tax
            // box, its labels and the tax column are shown when that rate exceeds 0.000001 or the
            // document already carries a positive rate. txtTaxRate.Visible then serves everywhere
            // as the switch for computing row tax.
            txtTaxRate.Text = formType.Equals(FormType.SR) ? "0" : AppCache.GetSystemSettingValue("VATRate", "0");
            if (Utility.ParseDouble(txtTaxRate.Text) > 0.000001
                || ( stockForm != null && stockForm.TaxRate > 0 ) )
            {
                txtTaxRate.Visible = true;
                labTotalTax.Visible = true;
                labTaxRate.Visible = true;
                grdProducts.Columns["colTax"].Visible = true;
            }
            else
            {
                txtTaxRate.Visible = false;
                labTotalTax.Visible = false;
                labTaxRate.Visible = false;
                grdProducts.Columns["colTax"].Visible = false;
            }


            // Export needs an existing document's code; import is offered only when there is no
            // document object at all.
            btnExport.Visible = stockForm != null; // 查看时可用
            btnImport.Visible = stockForm == null; // 新增时可用
        }

        /// <summary>
        /// 将stockForm绑定到表单
        /// </summary>
        private void BindData()
        {
            // Runs from Load. With no document nothing is bound, so a new form keeps the
            // constructor defaults.
            if (stockForm != null)
            {
                cmbWareHouse.SelectedValue = stockForm.TargetWAID;
                txtDate.Value = stockForm.CreateDate;
                cmbCompany.Text = stockForm.Company;
                txtMaster.Text = stockForm.Master;
                if (formType.Equals(FormType.SR))
                {
                    txtNode.Text = stockForm.Reason;
                }
                else
                {
                    txtNode.Text = stockForm.Note;
                }

                // Restores the origin selection. Entries containing a colon must equal Note1, a
                // colon and OrderSource; an OrderSource of "Taobao" matches the first Taobao-shop
                // entry; entries without a colon must equal Note1 alone. IndexOf(":") > 0 requires
                // the colon to come after the first character. With no match, the constructor's
                // selection stays.
                for (int i = 0; i < cmbOrigin.Items.Count; i++)
                {
                    if (cmbOrigin.Items[i].ToString().IndexOf(":") > 0)
                    {
                        if (cmbOrigin.Items[i].ToString().Equals(stockForm.Note1 + ":" + stockForm.OrderSource))
                        {
                            cmbOrigin.SelectedIndex = i;
                            break;
                        }
                        // 兼容以前的代码
                        if ("Taobao".Equals(stockForm.OrderSource) && cmbOrigin.Items[i].ToString().StartsWith("淘宝网店:"))
                        {
                            cmbOrigin.SelectedIndex = i;
                            break;
                        }
                    }
                    else if (cmbOrigin.Items[i].ToString().Equals(stockForm.Note1))
                    {
                        cmbOrigin.SelectedIndex = i;
                        break;
                    }
                }

                txtFreight.Text = stockForm.Freight.ToString();
                cmbLogisticsCompany.Text = stockForm.LogisticsCompany;
                // The rate is stored as a fraction and shown as a percentage, so 0.13 appears as
                // 13; SumMoney and btnOK_Click divide by 100 again.
                txtTaxRate.Text = (stockForm.TaxRate * 100).ToString();

                // Without cached details, the grid is filled later by requestDetailWorker's
                // completion, so in that case it is still empty when this method returns.
                if (stockForm.Items == null)
                {
                    LoadDetailData(stockForm.SBID);
                }
                else
                {
                    BindGridViewItems(stockForm.Items);
                }

                // Hides the floating search cell and clears the current cell, so nothing is
                // selected or in edit after binding.
                pnlProductCell.Visible = false;
                grdProducts.CurrentCell = null;
            }
        }

        /// <summary>
        /// 绑定详情到 DataGridView
        /// </summary>
        /// <param name="items"></param>
        private void BindGridViewItems(List<StockFormDetail> items)
        {
            // Detached so writing whole rows does not run the per-cell recalculation; SumMoney
            // runs once at the end and the handler is reattached.
            grdProducts.CellValueChanged -= grdProducts_CellValueChanged;
            // Finds the last row of the leading run of filled rows: the loop stops at the first
            // row whose Tag is null. If rows 0 and 1 hold products and row 2 is empty, gridRow
            // ends at 1 and the first new row goes to 2. On an empty grid it stays -1.
            int gridRow = -1;
            while(gridRow < grdProducts.Rows.Count-1)
            {
                if (grdProducts.Rows[gridRow+1].Tag == null)
                {
                    break;
                }
                gridRow++;
            }
            // Consecutive details sharing a Group of 0 or more are merged into one grid row.
            // rowProps and rowDiscount carry the spec quantities and discounted money across
            // calls. A different group, or a negative one, starts a fresh row with new
            // accumulators and a fresh product lookup.
            int item_group = -1;
            object[] rowValue = null;
            Product product = null;
            Dictionary<string, double> rowProps = null;
            double rowDiscount = 0;
            foreach (StockFormDetail item in items)
            {
                if (item.Group == item_group && item.Group >= 0)
                {
                    rowValue = BuildRowDataFromDetail(product, item, ref rowProps, ref rowDiscount);
                }
                else
                {
                    rowProps = new Dictionary<string, double>();
                    rowDiscount = 0;
                    product = AppCache.GetProduct(item.ItemId);
                    rowValue = BuildRowDataFromDetail(product, item,  ref rowProps,  ref rowDiscount);
                    gridRow++;
                }

                // Rows beyond the current count are appended; otherwise the existing blank row is
                // overwritten. Merged details rewrite the same row each time, so the last write
                // holds the group's totals.
                int row = gridRow;
                if (row >= grdProducts.Rows.Count)
                {
                    row = grdProducts.Rows.Add(rowValue);
                }
                else
                {
                    grdProducts.Rows[row].SetValues(rowValue);
                }
                grdProducts.Rows[row].Tag = product;
                // The spec dictionary is stored only when it has entries; a null Tag is what
                // GetItems and CellClick treat as a plain row.
                if (rowProps.Count > 0) grdProducts.Rows[row].Cells[1].Tag = rowProps;
                item_group = item.Group;
            }
            SumMoney();
            grdProducts.CellValueChanged += grdProducts_CellValueChanged;
            pnlProductCell.Visible = false;
            // Bound lines count as unchanged until the user edits them.
            changedItems = false;
        }

        /// <summary>
        /// Builds one grid row's values, in column order, from a detail. props and totalDisMoney
        /// accumulate across the details of one group, and each call rebuilds the spec text,
        /// quantity and amount from that accumulated state. The last call for a group therefore
        /// yields the full row: with SKU A at 2 and SKU B at 3, both priced 5, the second call
        /// returns quantity 5 and amount 25.
        /// </summary>
        private object[] BuildRowDataFromDetail(Product product, StockFormDetail sfd, ref Dictionary<string, double> props, ref double totalDisMoney)
        {
            double money = sfd.Money;
            double quantity = sfd.Num;
            // Discounted money adds up across the group rather than being recomputed from the
            // summed quantity.
            totalDisMoney += sfd.DiscountMoney;
            // A product missing from the cache is shown by its stored name behind a marker, with a
            // default unit.
            string name = product == null ? "[已删]" + sfd.ItemName : "[" + product.Code + "]" + product.Name;
            string unit = product == null ? "件" : product.Unit;
            string specText = null;

            // In SKU mode the key is the SkuCode; otherwise it is the key DlgSelectProps builds
            // from the SpecProps XML. A repeated key adds to its quantity. Details with no SKU
            // code or spec props leave props empty.
            if (Utility.EnableSkuMode)
            {
                if (!string.IsNullOrEmpty(sfd.SkuCode))
                {
                    if (props.ContainsKey(sfd.SkuCode))
                        props[sfd.SkuCode] += sfd.Num;
                    else
                        props.Add(sfd.SkuCode, sfd.Num);
                    specText = BuildSalePropsText(product == null ? null : product.SkuItems, props, unit);
                }
            }
            else if (sfd.SpecProps != null)
            {
                string rowKey = DlgSelectProps.ParseKeyFromProps(Prop.ParseXml(sfd.SpecProps));
                if (props.ContainsKey(rowKey))
                    props[rowKey] += sfd.Num;
                else
                    props.Add(rowKey, sfd.Num);
                specText = BuildSalePropsText(props, unit);
            }

            // With specs, the row quantity is the sum over all keys, and the amount is that sum
            // times this detail's price, rounded to 2 places.
            if (props.Count > 0)
            {
                quantity = 0;
                foreach (string key in props.Keys)
                {
                    quantity += props[key];
                }
                money = (Math.Round(quantity * sfd.Price, 2));
            }

            // Price, amount and discounted money show as 0 when CheckOperation for SeeCost returns
            // true on an existing PI document entered by another operator. totalDisMoney is a ref,
            // so the caller's running group total is zeroed as well.
            double price = sfd.Price;
            if (Utility.CheckOperation((int)Roles.SeeCost)
                && formType.Equals(FormType.PI)
                && stockForm != null
                && stockForm.OperatorId != Utility.Ticket.UserId)
            {
                // 用户不具权限时,隐藏金额
                price = 0;
                money = 0;
                totalDisMoney = 0;
            }

            // The tax cell is the percent rate divided by 100 times the discounted money, rounded
            // to 3 places: a rate of 13 on 200 gives 26. It is 0 when the tax box is hidden or
            // invalid.
            return new object[]{
                            name,
                            specText,
                            unit,
                            quantity,
                            price,
                            money,
                            sfd.DiscountRate,
                            Math.Round(totalDisMoney,2),
                            txtTaxRate.Visible && txtTaxRate.Validate() 
                                ? Math.Round(Utility.ParseDouble(txtTaxRate.Text) / 100 * totalDisMoney, 3)
                                : 0d,
                            "删除"};
        }

        /// <summary>
        /// Turns the root element's attributes into name="value" pairs joined by commas, so &lt;p
        /// a="1" b="2"/&gt; yields a="1",b="2". A null XmlResolver stops the parser from fetching
        /// external resources, and malformed XML makes LoadXml throw.
        /// </summary>
        public static string ParseSalePropsXml(string saleProps)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(saleProps);
            XmlNode root = doc.FirstChild;
            StringBuilder salePropValueStr = new StringBuilder();
            foreach (XmlAttribute atbt in root.Attributes)
            {
                if (salePropValueStr.Length > 0) salePropValueStr.Append(",");
                salePropValueStr.Append(atbt.Name + "=\"" + atbt.Value + "\"");
            }
            doc = null;
            return salePropValueStr.ToString();
        }

        /// <summary>
        /// Builds the multi-line spec text for non-SKU keys. The regex removes each name= part and
        /// every quote, and the remaining commas become underscores. So key color="red",size="L"
        /// with quantity 3 and unit pcs gives "red_L (3pcs) " and a newline. Keys with zero or
        /// negative quantity are left out.
        /// </summary>
        private static string BuildSalePropsText(Dictionary<string, double> props, string unit)
        {
            StringBuilder spec = new StringBuilder();
            foreach (string key in props.Keys)
            {
                if (props[key] <= 0) continue;
                Regex reg = new Regex(@"([^=,]+)=|""");
                spec.Append(string.Format("{0} ({1}{2}) \n",
                    reg.Replace(key, string.Empty).Replace(",", "_"),
                    props[key],
                    unit
                    ));
            }
            return spec.ToString();
        }

        /// <summary>
        /// SKU variant: each positive quantity is labelled with the SKU name found by
        /// AppCache.FindSkuItem, or with the raw key when no SKU is found.
        /// </summary>
        private static string BuildSalePropsText(List<SkuItem> skus, Dictionary<string, double> props, string unit)
        {
            StringBuilder spec = new StringBuilder();
            foreach (string key in props.Keys)
            {
                if (props[key] <= 0) continue;
                SkuItem sku = AppCache.FindSkuItem(skus, key);
                spec.Append(string.Format("{0} ({1}{2}) \n",
                    sku != null ? sku.SkuName : key,
                    props[key],
                    unit
                    ));
            }
            return spec.ToString();
        }

        /// <summary>
        /// Resetting setupTime here opens the one-second window in which grdProducts_CellEnter
        /// ignores events. BindData then fills the header and possibly starts the detail request,
        /// and focus goes to the company box.
        /// </summary>
        private void FrmPutInBasic_Load(object sender, EventArgs e)
        {
            Utility.WriteLine("FrmTakeOut_Load");
            setupTime = AppCache.SystemTime;
            BindData();
            grdProducts.ClearSelection();
            this.ActiveControl = cmbCompany;  //设置焦点
        }

        private void grdProducts_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Column indices follow the designer order: 0 name, 1 spec, 2 unit, 3 quantity, 4 price, 5
        /// amount, 6 rate, 7 discounted amount, 8 tax, 9 delete.
        /// </summary>
        private void grdProducts_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= grdProducts.Rows.Count)
            {
                return;
            }

            switch (e.ColumnIndex)
            {
                // Delete: EndEdit commits any pending edit before the row is removed. Removed rows
                // are not replaced, so the grid can fall below 100 rows; PushStockFormItem appends
                // rows when needed.
                case 9:     //删除行
                    if (!grdProducts.Rows[e.RowIndex].IsNewRow
                        && !ReadOnly)
                    {
                        grdProducts.EndEdit();
                        grdProducts.Rows.RemoveAt(e.RowIndex);
                        changedItems = true;

                        SumMoney();
                    }
                    break;
                // Clicking the spec or quantity cell of a spec row, one whose spec cell has a Tag,
                // reopens the matching dialog for the row's product. The dialogs work on
                // CurrentRow, which the click has made this row.
                case 1:
                case 3:
                    if (grdProducts.Rows[e.RowIndex].Cells[1].Tag != null)
                    {
                        Product product = grdProducts.Rows[e.RowIndex].Tag as Product;
                        if (Utility.EnableSkuMode)
                        {
                            ShowSkusDialog(product);
                        }
                        else
                        {
                            ShowPropsDialog(product);
                        }
                        pnlProductCell.Visible = false;
                        pnlSearchBox.Visible = false;
                    }
                    break;
                case 2:
                    break;
                default:
                    break;
            }
        }

        private void grdProducts_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            Utility.WriteLine("grdProducts_CellEnter RowIndex:" + e.RowIndex );
            // Nothing happens in a read-only grid or within one second after Load, so the initial
            // current cell does not open the search box.
            if (grdProducts.ReadOnly || (AppCache.SystemTime - setupTime).TotalMilliseconds <= 1000)
            {
                return;
            }
            Rectangle rect;
            // Entering the name column lays the keyword box over the cell. The cell rectangle is
            // relative to the grid, which sits below the top panel, so panel1's height is added: a
            // cell at Top 46 under a 198-high panel puts the box at 244. The result list goes
            // directly below the box.
            if (e.ColumnIndex == 0) //产品名称
            {
                rect = grdProducts.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                pnlProductCell.Left = rect.Left;
                pnlProductCell.Top = rect.Top + panel1.Height;
                pnlProductCell.Width = rect.Width;

                pnlProductCell.Visible = true;

                pnlSearchBox.Left = pnlProductCell.Left;
                pnlSearchBox.Top = pnlProductCell.Top + pnlProductCell.Height;
                
                if (listView1.Items.Count > 0)
                {
                    pnlSearchBox.Visible = true;
                }
                else
                {
                    pnlSearchBox.Visible = false;
                }

                // A filled row starts the keyword as its current name, which
                // txtKeyword_TextChanged recognises and does not search for; a blank row starts
                // empty.
                if (grdProducts.Rows[e.RowIndex].Tag != null)
                {
                    txtKeyword.Text = grdProducts.Rows[e.RowIndex].Cells[0].Value.ToString();
                }
                else
                {
                    txtKeyword.Text = "";
                }

                txtKeyword.Focus();
                txtKeyword.SelectAll();
            }
            else
                if (pnlProductCell.Visible == true)
                {
                    pnlProductCell.Visible = false;
                    pnlSearchBox.Visible = false;
                }
        }

        private void grdProducts_Leave(object sender, EventArgs e)
        {
            Utility.WriteLine("grdProducts_Leave");
        }

        //显示的货物的名称改变
        private void txtKeyword_TextChanged(object sender, EventArgs e)
        {
            // Skips the search when the text equals the current cell's value, which is the case
            // right after CellEnter copies a filled row's name in.
            Utility.WriteLine("txtKeyword_TextChanged");
            if (grdProducts.CurrentCell != null && grdProducts.CurrentCell.Value != null && grdProducts.CurrentCell.Value.ToString().Equals(txtKeyword.Text))
            {
                return;
            }
            refreshList();
        }

        private void listView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            Utility.WriteLine("listView1_PreviewKeyDown:" + e.KeyCode + "," + (int)e.KeyCode);
            // Enter on a selected result fills the current row with it, exactly as a click does.
            if (e.KeyCode.Equals(Keys.Return) && listView1.SelectedIndices.Count > 0)
            {
                PushProudctToRow(listView1.SelectedItems[0].Tag as Product);
            }
        }

        private void grdProducts_Scroll(object sender, ScrollEventArgs e)
        {
            Utility.WriteLine("grdProducts_Scroll");
            // The floating box is positioned from a cell rectangle at entry time, so scrolling
            // hides it rather than leaving it over the wrong row.
            if (pnlProductCell.Visible == true)
            {
                pnlProductCell.Visible = false;
                pnlSearchBox.Visible = false;
            }
        }

        protected virtual void btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal form; the button is also the form's
            // CancelButton.
            DialogResult = DialogResult.Cancel;
        }

        private void txtKeyword_Enter(object sender, EventArgs e)
        {
            Utility.WriteLine("txtKeyword_Enter");
            // Runs the search for whatever text is already there, then stamps the time that
            // txtKeyword_Leave compares against.
            txtKeyword_TextChanged(sender, e);
            txtKeywordEnterTime = AppCache.SystemTime;
        }

        private void listView1_Click(object sender, EventArgs e)
        {
            Utility.WriteLine("listView1_Click");
            if (listView1.SelectedIndices.Count > 0)
            {
                PushProudctToRow(listView1.SelectedItems[0].Tag as Product);
            }
        }

        private void txtKeyword_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.WriteLine("txtKeyword_KeyDown:" + e.KeyCode);
            // Down moves focus into the results with the first one selected.
            if (e.KeyCode.Equals(Keys.Down) && listView1.Items.Count > 0)
            {
                this.ActiveControl = listView1;
                listView1.Items[0].Selected = true;
                pnlSearchBox.Visible = true;
                listView1.Focus();
            }
            else if (e.KeyCode.Equals(Keys.Return)
                && listView1.Items.Count == 1
                && txtKeyword.Text.Trim().Length > 0)
            {
                // Enter with exactly one search result and a non-empty keyword is treated as a
                // barcode scan. The product's barcode is compared case-insensitively through
                // Utility.MatchBarcode; failing that, its SKU barcodes are searched.
                Product p = listView1.Items[0].Tag as Product;
                if (Utility.MatchBarcode(p.Barcode.ToLower(), txtKeyword.Text.Trim().ToLower()))
                {
                    txtKeyword.Text = string.Empty;
                    pnlSearchBox.Visible = false;

                    Utility.PlayNotifySound();
                    bool found = false;
                    // A product without SKUs in SKU mode, or without SpecProps otherwise, is
                    // counted by adding 1 to the first row already holding it. That cell write
                    // goes through CellValueChanged, which recomputes the row and the totals. A
                    // product not yet in the grid is pushed as a new row.
                    if ((Utility.EnableSkuMode && p.SkuItems == null)
                        || (!Utility.EnableSkuMode && string.IsNullOrEmpty(p.SpecProps)))
                    {
                        for (int i = 0; i < grdProducts.Rows.Count; i++)
                        {
                            Product rowProduct = grdProducts.Rows[i].Tag as Product;
                            if (rowProduct != null && rowProduct.ItemId == p.ItemId)
                            {
                                grdProducts.Rows[i].Cells[3].Value = Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString()) + 1;
                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found)
                    {
                        PushProudctToRow(p);
                    }
                }
                else if (p.SkuItems != null)
                {
                    // A SKU barcode adds 1 to that SKU in the first row of the product whose spec
                    // dictionary already has the SKU code. The dictionary is the object held in
                    // the cell Tag, so it is changed in place. The spec text, tooltip and quantity
                    // are then rewritten.
                    SkuItem sku = AppCache.FindSkuByBarcode(p.SkuItems, txtKeyword.Text.Trim());
                    if (sku != null)
                    {
                        txtKeyword.Text = string.Empty;
                        pnlSearchBox.Visible = false;

                        Utility.PlayNotifySound();
                        bool found = false;
                        for (int i = 0; i < grdProducts.Rows.Count; i++)
                        {
                            Product rowProduct = grdProducts.Rows[i].Tag as Product;
                            if (rowProduct != null && rowProduct.ItemId == p.ItemId)
                            {
                                Dictionary<string, double> props = grdProducts.Rows[i].Cells[1].Tag as Dictionary<string, double>;
                                if (props != null && props.ContainsKey(sku.SkuCode))
                                {
                                    props[sku.SkuCode] += 1;
                                    grdProducts.Rows[i].Cells[1].Value = BuildSalePropsText(p.SkuItems, props, p.Unit);
                                    grdProducts.Rows[i].Cells[1].ToolTipText = (string)grdProducts.Rows[i].Cells[1].Value;
                                    grdProducts.Rows[i].Cells[3].Value = Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString()) + 1;
                                    found = true;
                                    break;
                                }
                            }
                        }
                        if (!found)
                        {
                            // When no such row exists, a new one-unit row is added for this SKU.
                            // Its price is the SKU's Price1 for SR, its cost when CheckOperation
                            // for SeeCost returns false, and 0 otherwise; the same value is passed
                            // as the amount.
                            bool hiddenMoney = !Utility.CheckOperation((int)Roles.SeeCost);
                            Dictionary<string, double> props = new Dictionary<string, double>();
                            props[sku.SkuCode] = 1;
                            double price = 0;
                            if (formType == FormType.SR)
                            {
                                price = sku.Price1;
                            }
                            else if (hiddenMoney)
                            {
                                price = sku.Cost;
                            }
                            PushStockFormItem(p, 1, price, price, props, BuildSalePropsText(p.SkuItems, props, p.Unit));
                        }
                    }
                }
            }
        }

        private void txtKeyword_Leave(object sender, EventArgs e)
        {
            Utility.WriteLine("txtKeyword_Leave, listView1.Focused:" + listView1.Focused);
            // Losing focus within 100 ms of gaining it pulls focus back to the box. Otherwise the
            // list is hidden unless focus moved into it, so arrowing into the results keeps them
            // open.
            if ((AppCache.SystemTime - txtKeywordEnterTime).TotalMilliseconds <= 100)
            {
                txtKeyword.Focus();
            }
            else if (!listView1.Focused)
            {
                pnlSearchBox.Visible = false;
            }
        }

        private void listView1_Leave(object sender, EventArgs e)
        {
            Utility.WriteLine("listView1_Leave");
            // Leaving the result list always hides it.
            pnlSearchBox.Visible = false;
        }

        private void grdProducts_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header-row changes are ignored.
            if (e.RowIndex < 0)
            {
                return;
            }
            Utility.WriteLine("grdProducts_CellValueChanged：" + e.ColumnIndex);

            // Only quantity, price, rate and discounted amount drive recalculation. Writes to the
            // amount and tax columns return here without work.
            if (e.ColumnIndex == 3
                || e.ColumnIndex == 4
                || e.ColumnIndex == 6
                || e.ColumnIndex == 7)
            {
                // Detached while the row is rewritten so the writes below do not re-enter this
                // handler; it is reattached after SumMoney.
                grdProducts.CellValueChanged -= grdProducts_CellValueChanged;
                CheckCellNum(grdProducts.Rows[e.RowIndex].Cells[e.ColumnIndex]);

                double quantity = Utility.ParseDouble(grdProducts.Rows[e.RowIndex].Cells[3].Value.ToString());           // 数量
                double price = Utility.ParseDouble(grdProducts.Rows[e.RowIndex].Cells[4].Value.ToString());         // 单价
                // The amount is not rounded here; SumMoney rounds it to 2 places right after.
                double money = quantity * price;//单行金额

                grdProducts.Rows[e.RowIndex].Cells[5].Value = money; //金额
                
                double rate = Utility.ParseDouble(grdProducts.Rows[e.RowIndex].Cells[6].Value.ToString());    // 折扣率
                double discountMoney = Utility.ParseDouble(grdProducts.Rows[e.RowIndex].Cells[7].Value.ToString()); //折后金额
                // Editing the discounted amount derives the rate: 8 on an amount of 10 gives 0.8,
                // and a zero amount gives rate 1. Editing any other driver derives the discounted
                // amount: rate 0.9 on 10 gives 9.
                if (e.ColumnIndex == 7)
                {
                    if (Math.Abs(money) > 0)
                    {
                        rate = Math.Round(discountMoney / money, 3);
                    }
                    else
                    {
                        rate = 1;
                    }
                    grdProducts.Rows[e.RowIndex].Cells[6].Value = rate;
                }
                else
                {
                    discountMoney = Math.Round(rate * money, 2);
                    grdProducts.Rows[e.RowIndex].Cells[7].Value = discountMoney;
                }

                SumMoney();//计算购买数量和总金额
                changedItems = true;
                grdProducts.CellValueChanged += grdProducts_CellValueChanged;
            }
        }

        /// <summary>
        /// Normalises a numeric cell, and null becomes 0. Text must be an optional sign, then
        /// digits with at most one decimal point followed by at least one digit: "-3", "+.5" and
        /// "2.75" pass, while "3." and "1e3" fail. A failing cell gets error text and value 0, and
        /// false is returned. A passing cell is stored as a double with its error cleared, which
        /// lets SumMoney and GetItems count the row again.
        /// </summary>
        private bool CheckCellNum(DataGridViewCell cell)
        {
            if (cell.Value == null)
            {
                cell.Value = 0d;
            }
            else
            {
                Regex reg = new Regex(@"^([+-]?)[0-9]*\.?[0-9]+$");
                if (!reg.IsMatch(cell.Value.ToString()))
                {
                    cell.ErrorText = "格式错误";
                    cell.Value = 0d;
                    return false;
                }
                else
                {
                    cell.Value = double.Parse(cell.Value.ToString());
                    cell.ErrorText = string.Empty;
                }
            }
            return true;
        }

        //计算购买数量和总金额
        private void SumMoney()
        {
            // Recomputes every row that has a name and no error on quantity or price; blank rows
            // have a null name and are skipped. The amount is rounded to 2 places, and the tax
            // cell is the percent rate times the discounted amount, to 3 places. The totals add
            // quantity and the discounted amount as it stands. Only amount and tax cells are
            // written, so CellValueChanged does no work for them even while attached.
            total = 0;
            allmoney = 0;//总金额
            for (int i = 0; i < grdProducts.Rows.Count; i++)      //判断表格内是否有商品
            {
                if (grdProducts.Rows[i].Cells[0].Value != null
                    && grdProducts.Rows[i].Cells[3].ErrorText == string.Empty
                    && grdProducts.Rows[i].Cells[4].ErrorText == string.Empty)            //判断"数量"、"单价"不为空
                {
                    double quantity = Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString());           // 数量
                    double price = Utility.ParseDouble(grdProducts.Rows[i].Cells[4].Value.ToString());         // 单价
                    double money = Math.Round(quantity * price,2);//单行金额

                    grdProducts.Rows[i].Cells[5].Value = money; //金额

                    double rate = Utility.ParseDouble(grdProducts.Rows[i].Cells[6].Value.ToString());  // 折扣率
                    double discountMoney = Utility.ParseDouble(grdProducts.Rows[i].Cells[7].Value.ToString()); //折后金额
                    if (txtTaxRate.Visible && txtTaxRate.Validate())
                    {
                        grdProducts.Rows[i].Cells[8].Value = Math.Round(discountMoney * Utility.ParseDouble(txtTaxRate.Text) * 0.01, 3);
                    }
                    else
                    {
                        grdProducts.Rows[i].Cells[8].Value = 0d;
                    }
                    
                    total += quantity;
                    allmoney += discountMoney;
                }
            }

            // Freight counts only while its text validates. Two rows discounted to 100 and 50,
            // with freight 10, give a total of 160, and at rate 13 a total tax of 20.8.
            double freight = 0;
            if (txtFreight.Validate(false))
            {
                freight = Utility.ParseDouble(txtFreight.Text);
            }
            allmoney += freight;

            labTotal.Text = "合计数量=" + total.ToString();
            labMoney.Text = "合计金额=" + allmoney.ToString();

            // The total-tax label changes only while the tax box is shown and valid.
            if (txtTaxRate.Visible && txtTaxRate.Validate())
            {
                double totalTax = Math.Round(Utility.ParseDouble(txtTaxRate.Text) / 100 * allmoney, 2);
                labTotalTax.Text = "合计税款=" + totalTax.ToString();
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Nothing is sent unless CheckData passes. The wait indicator shown here is removed in
            // the worker's completion handler.
            if (CheckData())
            {
                Utility.ShowWait(this);
                // New document: the code starts as the type name plus the current year and month.
                // The type id, organisation, direction fields, operator and every header value are
                // filled from the form.
                if (stockForm == null || stockForm.SBID <= 0)
                {
                    stockForm = new StockForm();
                    stockForm.Code = formType.ToString() + AppCache.SystemTime.ToString("yyyyMM");
                    stockForm.SBCID = (int)formType;
                    stockForm.SBCName = EnumCollection.GetFormTypeName(formType);
                    stockForm.OrganId = Utility.Ticket.OrganId;
                    stockForm.TradeType = 1;
                    stockForm.IOType = 1;
                    // Month is the document date formatted as a six-digit year-month number.
                    stockForm.Month = int.Parse(txtDate.Value.ToString("yyyyMM"));
                    stockForm.CreateDate = txtDate.Value;
                    stockForm.TargetWAID = (int)cmbWareHouse.SelectedValue;
                    stockForm.Company = cmbCompany.Text;
                    stockForm.Master = txtMaster.Text;
                    if (formType.Equals(FormType.SR))
                    {
                        stockForm.Reason = txtNode.Text;
                    }
                    else
                    {
                        stockForm.Note = txtNode.Text;
                    }
                    // The origin is saved only while its box is visible, which
                    // cmbType_SelectedIndexChanged allows for SR alone. An entry with a colon
                    // after its first character is split into label and shop name; an entry
                    // without one is used for both fields.
                    if (cmbOrigin.Visible)
                    {
                        if (cmbOrigin.SelectedItem.ToString().IndexOf(":") > 0)
                        {
                            string[] parts = cmbOrigin.SelectedItem.ToString().Split(':');
                            stockForm.Note1 = parts[0];
                            stockForm.OrderSource = parts[1];
                        }
                        else
                        {
                            stockForm.Note1 = cmbOrigin.SelectedItem.ToString();
                            stockForm.OrderSource = stockForm.Note1;
                        }
                    }
                    else
                    {
                        stockForm.Note1 = string.Empty;
                        stockForm.OrderSource = string.Empty;
                    }
                    stockForm.Freight = Utility.ParseDouble(txtFreight.Text);
                    stockForm.LogisticsCompany = cmbLogisticsCompany.Text;
                    stockForm.Money = allmoney;
                    // The percentage box is saved as a fraction: 13 becomes 0.13.
                    stockForm.TaxRate = Utility.ParseDouble(txtTaxRate.Text) / 100;
                    stockForm.OperatorId = Utility.Ticket.UserId;
                    // Items come from the grid as it is now; total and allmoney come from the last
                    // SumMoney.
                    stockForm.Items = GetItems();

                    // The request runs on a worker with the document as its argument, and the
                    // completion handler runs back on the UI thread.
                    BackgroundWorker requestAddWorker = new BackgroundWorker();
                    requestAddWorker.DoWork += requestAddWorker_DoWork;
                    requestAddWorker.RunWorkerCompleted += requestAddWorker_RunWorkerCompleted;
                    requestAddWorker.RunWorkerAsync(stockForm);
                }
                else
                {
                    // Existing document: code, type, organisation and operator are kept, and the
                    // header values and items are overwritten in place.
                    stockForm.Month = int.Parse(txtDate.Value.ToString("yyyyMM"));
                    stockForm.CreateDate = txtDate.Value;
                    stockForm.TargetWAID = (int)cmbWareHouse.SelectedValue;
                    stockForm.Company = cmbCompany.Text;
                    stockForm.Master = txtMaster.Text;
                    if (formType.Equals(FormType.SR))
                    {
                        stockForm.Reason = txtNode.Text;
                    }
                    else
                    {
                        stockForm.Note = txtNode.Text;
                    }
                    if (cmbOrigin.Visible)
                    {
                        if (cmbOrigin.SelectedItem.ToString().IndexOf(":") > 0)
                        {
                            string[] parts = cmbOrigin.SelectedItem.ToString().Split(':');
                            stockForm.Note1 = parts[0];
                            stockForm.OrderSource = parts[1];
                        }
                        else
                        {
                            stockForm.Note1 = cmbOrigin.SelectedItem.ToString();
                            stockForm.OrderSource = stockForm.Note1;
                        }
                    }
                    else
                    {
                        stockForm.Note1 = string.Empty;
                        stockForm.OrderSource = string.Empty;
                    }
                    stockForm.Freight = Utility.ParseDouble(txtFreight.Text);
                    stockForm.LogisticsCompany = cmbLogisticsCompany.Text;
                    stockForm.Money = allmoney;
                    double taxRate = Utility.ParseDouble(txtTaxRate.Text) / 100;
                    // A tax-rate change counts as changed items, because GetItems recomputes every
                    // line's tax from the rate.
                    if (Math.Abs(taxRate - stockForm.TaxRate) > 0.000001)
                    {
                        changedItems = true;
                    }
                    stockForm.TaxRate = taxRate;
                    stockForm.Items = GetItems();
                    BackgroundWorker requestModifyWorker = new BackgroundWorker();
                    requestModifyWorker.DoWork += requestModifyWorker_DoWork;
                    requestModifyWorker.RunWorkerCompleted += requestModifyWorker_RunWorkerCompleted;
                    requestModifyWorker.RunWorkerAsync(stockForm);
                }
            }
        }

        /// <summary>
        /// 打印入库查询
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Prints the form's current contents without saving. A copy of the document is
            // assembled from the inputs; without a document, its code is the type name, the year
            // and month, and six zeros.
            StockForm frm = new StockForm();
            if (stockForm != null)
            {
                frm.Code = stockForm.Code;
            }
            else
            {
                frm.Code = formType.ToString() + AppCache.SystemTime.ToString("yyyyMM") + "000000";
            }
            frm.SBCID = (int)formType;
            frm.SBCName = EnumCollection.GetFormTypeName(formType);
            frm.OrganId = Utility.Ticket.OrganId;
            frm.TradeType = 1;
            frm.IOType = 1;
            frm.Month = int.Parse(txtDate.Value.ToString("yyyyMM"));
            frm.CreateDate = txtDate.Value;
            // Unlike the save path, a missing warehouse selection prints as 0 instead of being
            // cast.
            frm.TargetWAID = cmbWareHouse.SelectedValue == null ? 0 : (int)cmbWareHouse.SelectedValue;
            frm.Company = cmbCompany.Text;
            frm.Master = txtMaster.Text;
            if (formType.Equals(FormType.SR))
            {
                frm.Reason = txtNode.Text;
            }
            else
            {
                frm.Note = txtNode.Text;
            }

            if (cmbOrigin.Visible)
            {
                if (cmbOrigin.SelectedItem.ToString().IndexOf(":") > 0)
                {
                    string[] parts = cmbOrigin.SelectedItem.ToString().Split(':');
                    frm.Note1 = parts[0];
                    frm.OrderSource = parts[1];
                }
                else
                {
                    frm.Note1 = cmbOrigin.SelectedItem.ToString();
                    frm.OrderSource = frm.Note1;
                }
            }
            else
            {
                frm.Note1 = string.Empty;
                frm.OrderSource = string.Empty;
            }
            frm.Freight = Utility.ParseDouble(txtFreight.Text);
            frm.Money = allmoney;
            frm.TaxRate = Utility.ParseDouble(txtTaxRate.Text) / 100;
            frm.OperatorId = Utility.Ticket.UserId;
            frm.Items = GetItems();

            List<StockFormForPrint> frms = new List<StockFormForPrint>();
            var frmPrint = new StockFormForPrint();
            // 首先把基本信息填充完
            frmPrint.IOType = frm.IOType;
            frmPrint.Title = frm.SBCName;
            frmPrint.Code = frm.Code;
            frmPrint.TargetHouseWare = AppCache.GetWareHouseName(frm.TargetWAID);
            if (frm.OldWAID > 0)
            {
                frmPrint.OldHouseWare = AppCache.GetWareHouseName(frm.OldWAID);
            }
            frmPrint.Company = frm.Company;
            frmPrint.Master = frm.Master;
            frmPrint.Operator = AppCache.GetUserName(frm.OperatorId);
            frmPrint.OrderSource = frm.OrderSource;
            frmPrint.Freight = frm.Freight;
            frmPrint.Discount = frm.Discount;
            frmPrint.CreateDate = frm.CreateDate.ToString("yyyy-MM-dd");
            frmPrint.Note = frm.SBCID.Equals((int)FormType.SR) ? frm.Reason : frm.Note;
            frmPrint.TaxRate = frm.TaxRate;
            frmPrint.Items = new List<StockFormDetailPlus>();
            double totalNum = 0;
            double totalMoney = 0;
            // Each detail is printed with product data from the cache, or with only its stored
            // name when the product is gone. In SKU mode the spec column shows the SKU name, and a
            // SKU shelf replaces the product's. Otherwise the spec XML is rendered by
            // FrmStockForm.BuildSpecPropsText.
            foreach (StockFormDetail item in frm.Items)
            {
                StockFormDetailPlus sfdp = new StockFormDetailPlus();
                var product = AppCache.GetProduct(item.ItemId);
                if (product == null)
                {
                    sfdp.ItemName = item.ItemName;
                }
                else
                {
                    sfdp.ProductCode = product.Code;
                    sfdp.ItemName = product.Name;
                    sfdp.Model = product.Model;
                    sfdp.Unit = product.Unit;
                    sfdp.Shelf = product.Shelf;
                    sfdp.Note = product.Note;
                }
                sfdp.Num = item.Num;
                sfdp.Price = item.Price;
                sfdp.Money = item.Money;
                sfdp.DiscountMoney = item.DiscountMoney;
                sfdp.DiscountPM = item.DiscountPM;
                if (Utility.EnableSkuMode)
                {
                    SkuItem sku = null;
                    if (product != null && !string.IsNullOrEmpty(item.SkuCode))
                    {
                        sku = AppCache.FindSkuItem(product.SkuItems, item.SkuCode);
                    }
                    sfdp.SkuCode = item.SkuCode;
                    if (sku != null)
                    {
                        sfdp.SpecProps = sku.SkuName;
                        if (!string.IsNullOrEmpty(sku.Shelf))
                        {
                            sfdp.Shelf = sku.Shelf;
                        }
                    }
                    else
                    {
                        sfdp.SpecProps = item.SkuCode;
                    }
                }
                else
                {
                    sfdp.SpecProps = FrmStockForm.BuildSpecPropsText(item.SpecProps);
                }
                frmPrint.Items.Add(sfdp);
                totalNum += sfdp.Num;
                totalMoney += sfdp.DiscountMoney;
            }
            // Printed totals are the quantity sum, the discounted sum plus freight, and tax as the
            // rate fraction times the discounted sum alone, to 2 places. Freight is therefore not
            // taxed here.
            frmPrint.Num = totalNum;
            frmPrint.Money = totalMoney + frm.Freight;
            frmPrint.TaxMoney = Math.Round(frm.TaxRate * totalMoney, 2);
            // 打印
            frms.Add(frmPrint);
            FastReport.Report myReport = new FastReport.Report();
            // An organisation-specific template is preferred, then the shared one. The report is
            // disposed whether or not showing it throws.
            string reportFile = System.Windows.Forms.Application.StartupPath + "/Reports/rptStockForm_In_" + Utility.Ticket.OrganId + ".frx";
            if (!System.IO.File.Exists(reportFile))
            {
                reportFile = System.Windows.Forms.Application.StartupPath + "/Reports/rptStockForm_In.frx";
            }
            if (!System.IO.File.Exists(reportFile))
            {
                MessageBox.Show("无法加载报表文件");
                return;
            }
            myReport.Load(reportFile);
            myReport.RegisterData(frms, "StockForm");
            try
            {
                myReport.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show("显示报表时错误：" + ex.Message);
            }
            finally
            {
                myReport.Dispose();
            }
        }

        /// <summary>
        /// Paints the 1-based row number (row index 0 shows 1) 12 pixels from the row's left edge
        /// and 5 from its top, using the row font or the grid's default font.
        /// </summary>
        private void grdProducts_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(Color.Black))
            {
                string strRowNumber = (e.RowIndex).ToString();
                int iint = 0;
                iint = Convert.ToInt32(strRowNumber) + 1;
                strRowNumber = iint.ToString();
                int param = e.RowBounds.Location.X + 12;

                e.Graphics.DrawString(strRowNumber, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, b, param, e.RowBounds.Location.Y + 5);
            }

        }

        private void grdProducts_Enter(object sender, EventArgs e)
        {
            Utility.WriteLine("grdProducts_Enter");
        }

        /// <summary>
        /// SR shows the origin box and switches the company box to type 1 with a customer label.
        /// Every other type hides the origin and uses type 2 with a supplier label. btnOK_Click
        /// saves an origin only while the box is visible, and btnAddCompany_Click picks its title
        /// from the company type.
        /// </summary>
        private void cmbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbType.SelectedValue.Equals("SR"))
            {
                labNode.Text = "退货原由";
                labOrigin.Visible = true;
                cmbOrigin.Visible = true;
                labCompany.Text = "客户名称";
                cmbCompany.CompanyType = 1;
            }
            else
            {
                labNode.Text = "备    注";
                labOrigin.Visible = false;
                cmbOrigin.Visible = false;
                labCompany.Text = "供 应 商";
                cmbCompany.CompanyType = 2;
            }
        }

        /// <summary>
        /// 刷新listview数据
        /// </summary>
        private void refreshList()
        {
            // Refills the result list from AppCache.FindProducts for the keyword. The list is
            // hidden when the search returns null or the keyword box itself is hidden.
            listView1.Items.Clear();
            List<Product> products = AppCache.FindProducts(txtKeyword.Text, 2, 500);
            if (products == null || !pnlProductCell.Visible)
            {
                pnlSearchBox.Visible = false;
                return;
            }
            pnlSearchBox.Visible = true;
            foreach (Product p in products)
            {
                addItemToList(p);
            }
            // The height fits up to 8 rows at 17 pixels plus 25 for the header: 3 results give 76
            // and 20 results give 161. It grows by 20 more when the columns need a horizontal
            // scroll bar.
            int visibleCount = products.Count > 8 ? 8 : products.Count;
            pnlSearchBox.Height = 25 + visibleCount * 17;
            if (HasHorizontalScroll(listView1))
            {
                pnlSearchBox.Height += 20;
            }
        }

        /// <summary>
        /// Reports whether the column widths plus 20 exceed the list's width; refreshList uses this
        /// to make room for a horizontal scroll bar.
        /// </summary>
        public static bool HasHorizontalScroll(ListView lv)
        {
            int lvwTotalColWidth = 20; //initial value to columns width total
            for (int i = 0; i < lv.Columns.Count; i++)
            {
                lvwTotalColWidth += lv.Columns[i].Width;
            }

            if (lvwTotalColWidth > lv.Width) return true;
            return false;
        }

        /// <summary>
        /// The row shows code, name, model and current stock. The Tag keeps the Product that a
        /// later click or Enter pushes into the grid.
        /// </summary>
        private void addItemToList(Product item)
        {
            ListViewItem lvItem = new ListViewItem(new string[] {
                    item.Code,
                    item.Name,
                    item.Model,
                    item.CurrStock.ToString()
                });
            lvItem.Name = "item_" + item.ItemId;
            lvItem.Tag = item;
            listView1.Items.Add(lvItem);
        }

        private void PushProudctToRow(Product product)
        {
            // In non-SKU mode the sale props are parsed on first use, so that
            // SalePropsValidOptions can decide just below whether the product needs the spec
            // dialog.
            if ( !Utility.EnableSkuMode && product.SalePropsValidOptions == null)
            {
                Utility.ParseSaleProps(product);
            }
            // Captured before the current row can move.
            int stackRowIndex = grdProducts.CurrentRow.Index;
            // Products with SKUs, or with valid sale props outside SKU mode, go through a dialog,
            // which fills the row via PushStockFormItem when confirmed.
            if ((Utility.EnableSkuMode && product.SkuItems != null ) || ( !Utility.EnableSkuMode &&  product.SalePropsValidOptions != null) )
            {
                pnlSearchBox.Visible = false;
                if (Utility.EnableSkuMode)
                {
                    ShowSkusDialog(product);
                }
                else
                {
                    ShowPropsDialog(product);
                }
            }
            else
            {
                // Plain product: the current row is overwritten with one unit, rate 1 and no spec
                // dictionary. The change handler is detached meanwhile, so no intermediate
                // recalculation runs.
                grdProducts.CellValueChanged -= grdProducts_CellValueChanged;
                grdProducts.CurrentRow.Cells[0].Value = "[" + product.Code + "]" + product.Name;
                grdProducts.CurrentRow.Cells[1].Value = null;
                grdProducts.CurrentRow.Cells[1].Tag = null;
                grdProducts.CurrentRow.Cells[2].Value = product.Unit;
                grdProducts.CurrentRow.Cells[3].Value = 1d;
                // Undoes the quantity lock that a spec product may have left on a reused row.
                grdProducts.CurrentRow.Cells[3].ReadOnly = false;

                //获取当前设置的显示零售价，并进行判断
                double defaultPrice = 0;
                // The default price is Price1 for SR, the cost when CheckOperation for SeeCost
                // returns false, and 0 otherwise. The discounted amount equals the price because
                // quantity and rate are both 1.
                if (formType == FormType.SR)
                {
                    defaultPrice = product.Price1;
                }
                else
                {
                    bool hiddenMoney = !Utility.CheckOperation((int)Roles.SeeCost);
                    if (hiddenMoney)
                    {
                        defaultPrice = product.Cost;
                    }
                }
                grdProducts.CurrentRow.Cells[4].Value = defaultPrice;
                grdProducts.CurrentRow.Cells[6].Value = 1d;  // 折扣率
                grdProducts.CurrentRow.Cells[7].Value = defaultPrice; // 折后金额
                if (txtTaxRate.Visible && txtTaxRate.Validate())
                {
                    grdProducts.CurrentRow.Cells[8].Value = Math.Round(defaultPrice * Utility.ParseDouble(txtTaxRate.Text) * 0.01, 3);
                }
                else
                {
                    grdProducts.CurrentRow.Cells[8].Value = 0d;
                }
                grdProducts.EndEdit();
                grdProducts.CurrentRow.Tag = product;

                // Moves to the next row and starts editing it, except on the last row, where the
                // current cell stays put. PushStockFormItem appends a row in that case instead.
                if (stackRowIndex < grdProducts.Rows.Count - 1)
                {
                    grdProducts.CurrentCell = grdProducts.Rows[stackRowIndex + 1].Cells[0];
                    grdProducts.BeginEdit(true);
                }

                SumMoney();
                changedItems = true;
                grdProducts.CellValueChanged += grdProducts_CellValueChanged;
            }
            grdProducts.Focus();
        }

        /// <summary>
        /// Appends one blank row and returns its index. The constructor calls it 100 times, and
        /// PushStockFormItem calls it when moving past the last row.
        /// </summary>
        private int AddRow()
        {
            // Placeholder values in column order. The rate is 1, so a price entered later gives a
            // discounted amount equal to the amount. The row is filled before it is added, so no
            // CellValueChanged fires for the placeholders (Mono's Rows.Add(values) would raise it).
            DataGridViewRow row = (DataGridViewRow)grdProducts.RowTemplate.Clone();
            row.CreateCells(grdProducts, null, null, null, 0d, 0d, 0d, 1d, 0d, 0d, "删除");
            return grdProducts.Rows.Add(row);
        }

        //显示货物的规格小窗口
        private bool ShowPropsDialog(Product product)
        {
            // Returns false without a product, without valid sale props, or when the dialog is not
            // confirmed; it returns true only after the row has been written.
            if (product == null)
            {
                return false;
            }

            if (product.SalePropsValidOptions == null)
            {
                return false;
            }

            DlgSelectProps pb = new DlgSelectProps(product,ReadOnly);
            pb.Title = product.Name;
            // The dialog is seeded with the row's spec quantities, and with the row's quantity and
            // price when they match FormatTextBox's num and num+ patterns.
            pb.Result = grdProducts.CurrentRow.Cells[1].Tag as Dictionary<string, double>;
            if (grdProducts.CurrentRow.Cells[3].Value != null
                && Regex.IsMatch(grdProducts.CurrentRow.Cells[3].Value.ToString(), FormatTextBox.matchExpSet["num"]))
            {
                pb.Total = Utility.ParseDouble(grdProducts.CurrentRow.Cells[3].Value.ToString());
            }
            if (grdProducts.CurrentRow.Cells[4].Value != null
                && Regex.IsMatch(grdProducts.CurrentRow.Cells[4].Value.ToString(), FormatTextBox.matchExpSet["num+"]))
            {
                pb.Price = Utility.ParseDouble(grdProducts.CurrentRow.Cells[4].Value.ToString());
            }

            // With no usable price, the default is Price1 for SR, or the cost when CheckOperation
            // for SeeCost returns false. HiddenPrice is set to that CheckOperation result.
            if (pb.Price <= 0)
            {
                if (formType == FormType.SR)
                {
                    pb.Price = product.Price1;
                }
                else
                {
                    bool hiddenMoney = !Utility.CheckOperation((int)Roles.SeeCost);
                    if (hiddenMoney)
                    {
                        pb.Price = product.Cost;
                    }
                }
            }
            pb.HiddenPrice = Utility.CheckOperation((int)Roles.SeeCost);
            pb.WareHouseId = cmbWareHouse.SelectedValue == null ? 0 : (int)cmbWareHouse.SelectedValue;
            pb.IoType = StorageIO.In;
            DialogResult result = pb.ShowDialog(this);

            if (result.Equals(DialogResult.OK))
            {
                // The confirmed total, price, amount and spec quantities fill the current row as
                // one spec row.
                PushStockFormItem(product, pb.Total, pb.Price, pb.Money, pb.Result, BuildSalePropsText(pb.Result, product.Unit));
                return true;
            }
            return false;
        }

        //显示货物的规格小窗口
        private bool ShowSkusDialog(Product product)
        {
            // SKU counterpart of ShowPropsDialog. It returns false without a product or SKU list,
            // or when the dialog is not confirmed.
            if (product == null)
            {
                return false;
            }

            if (product.SkuItems == null)
            {
                return false;
            }

            DlgSelectSkus pb = new DlgSelectSkus(product,ReadOnly);
            pb.Title = product.Name;
            if (grdProducts.CurrentRow.Cells[3].Value != null
                && Regex.IsMatch(grdProducts.CurrentRow.Cells[3].Value.ToString(), FormatTextBox.matchExpSet["num"]))
            {
                pb.TotalNum = Utility.ParseDouble(grdProducts.CurrentRow.Cells[3].Value.ToString());
            }

            double price = 0;
            if (grdProducts.CurrentRow.Cells[4].Value != null
                && Regex.IsMatch(grdProducts.CurrentRow.Cells[4].Value.ToString(), FormatTextBox.matchExpSet["num+"]))
            {
                price = Utility.ParseDouble(grdProducts.CurrentRow.Cells[4].Value.ToString());
            }
          
            // With no usable price, SR uses Price1 and price type 1. Other types use price type 0.
            // When CheckOperation for SeeCost returns true, the price is 0 and prices are hidden;
            // otherwise it stays 0 unless the product's SKU list is empty, in which case the cost
            // is used.
            if (price <= 0)
            {
                if (formType == FormType.SR)
                {
                    price = product.Price1;
                    pb.PriceType = 1;
                }
                else
                {
                    if (Utility.CheckOperation((int)Roles.SeeCost))
                    {
                        price = 0;
                        pb.HiddenPrice = true;
                    }
                    else if (product.SkuItems == null || product.SkuItems.Count <= 0)
                    {
                        price = product.Cost;
                    }
                    pb.PriceType = 0;
                }
            }

            // The row's existing SKU quantities are passed as pairs of quantity and price per key,
            // all with the price just chosen.
            var oldProps = grdProducts.CurrentRow.Cells[1].Tag as Dictionary<string, double>;
            if (oldProps != null)
            {
                Dictionary<string, double[]> props = new Dictionary<string, double[]>();
                foreach (string key in oldProps.Keys)
                {
                    props[key] = new double[] { oldProps[key], price };
                }
                pb.Result = props;
            }
            pb.WareHouseId = cmbWareHouse.SelectedValue == null ? 0 : (int)cmbWareHouse.SelectedValue;
            pb.IoType = StorageIO.In;
            DialogResult result = pb.ShowDialog(this);

            if (result.Equals(DialogResult.OK))
            {
                // Each confirmed SKU with a non-zero quantity becomes its own grid row.
                // PushStockFormItem advances the current row after each one, so three SKUs fill
                // three consecutive rows starting at the current row. Each amount is quantity
                // times price to 2 places: 2 at 3.5 gives 7.
                foreach (string key in pb.Result.Keys)
                {
                    var rowProps = new Dictionary<string, double>();
                    rowProps[key] = pb.Result[key][0];
                    if (Math.Abs(rowProps[key]) > 0.000001)
                    {
                        PushStockFormItem(product, pb.Result[key][0], pb.Result[key][1], Math.Round(pb.Result[key][0] * pb.Result[key][1], 2), rowProps, BuildSalePropsText(product.SkuItems, rowProps, product.Unit));
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes a product with spec quantities into the current row. The quantity cell is locked
        /// because the quantity is the sum held in the cell Tag, and it changes only through the
        /// dialogs or scans.
        /// </summary>
        private void PushStockFormItem(Product product, double quantity, double price, double money, Dictionary<string, double> options, string spec)
        {
            grdProducts.CellValueChanged -= grdProducts_CellValueChanged;
            grdProducts.CurrentRow.Cells[0].Value = "[" + product.Code + "]" + product.Name;
            grdProducts.CurrentRow.Cells[1].Value = spec;
            grdProducts.CurrentRow.Cells[1].ToolTipText = spec;
            grdProducts.CurrentRow.Cells[1].Tag = options;
            grdProducts.CurrentRow.Cells[2].Value = product.Unit;
            grdProducts.CurrentRow.Cells[3].Value = quantity;
            grdProducts.CurrentRow.Cells[3].ToolTipText = spec;
            grdProducts.CurrentRow.Cells[3].ReadOnly = true; // 不能改变行数据

            grdProducts.CurrentRow.Cells[4].Value = price;
            grdProducts.CurrentRow.Cells[5].Value = Math.Round(money, 2); // 金额
            // The discounted amount is the rounded amount times the row's current rate, which is 1
            // on a fresh row: amount 10.456 at rate 0.9 stores 10.46 and 9.414. The tax written
            // here is taken on the undiscounted amount, but the SumMoney call at the end
            // recomputes it from the discounted amount.
            grdProducts.CurrentRow.Cells[7].Value = Math.Round(money, 2) * Utility.ParseDouble(grdProducts.CurrentRow.Cells[6].Value.ToString()); // 折后金额
            if (txtTaxRate.Visible && txtTaxRate.Validate())
            {
                grdProducts.CurrentRow.Cells[8].Value = Math.Round(money * Utility.ParseDouble(txtTaxRate.Text) * 0.01, 3);
            }
            else
            {
                grdProducts.CurrentRow.Cells[8].Value = 0d;
            }
            grdProducts.EndEdit();
            grdProducts.CurrentRow.Tag = product;

            this.ActiveControl = grdProducts;

            // The next row becomes current and enters edit mode; on the last row, a new blank row
            // is appended first.
            int i = grdProducts.CurrentRow.Index + 1;
            if (i >= grdProducts.Rows.Count)
            {
                i = AddRow();
            }
            grdProducts.CurrentCell = grdProducts.Rows[i].Cells[0];
            grdProducts.BeginEdit(true);

            Utility.WriteLine("grdProducts.CurrentCell=" + i);

            SumMoney();
            changedItems = true;
            grdProducts.CellValueChanged += grdProducts_CellValueChanged;
        }

        /// <summary>
        /// Turns countable rows, those with a product Tag and no error on quantity or price, into
        /// details. A row without a spec dictionary gives one detail. A spec row gives one detail
        /// per key with positive quantity through BuildDetailItem, all sharing a group number that
        /// BindGridViewItems uses to merge them back into one row.
        /// </summary>
        private List<StockFormDetail> GetItems()
        {
            List<StockFormDetail> items = new List<StockFormDetail>();
            int group = 0;
            for (int i = 0; i < grdProducts.Rows.Count; i++)
            {
                if (grdProducts.Rows[i].Tag != null
                    && grdProducts.Rows[i].Cells[3].ErrorText == string.Empty
                    && grdProducts.Rows[i].Cells[4].ErrorText == string.Empty)
                {
                    Product p = grdProducts.Rows[i].Tag as Product;
                    if (grdProducts.Rows[i].Cells[1].Tag == null)
                    {
                        StockFormDetail sfd = new StockFormDetail();
                        sfd.ItemId = p.ItemId;
                        sfd.ItemName = p.Name;
                        sfd.IsComponent = p.IsComponent;
                        sfd.Num = Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString());
                        sfd.Money = Utility.ParseDouble(grdProducts.Rows[i].Cells[5].Value.ToString());
                        sfd.Price = Utility.ParseDouble(grdProducts.Rows[i].Cells[4].Value.ToString());
                        sfd.DiscountRate = Utility.ParseDouble(grdProducts.Rows[i].Cells[6].Value.ToString());
                        sfd.DiscountMoney = Utility.ParseDouble(grdProducts.Rows[i].Cells[7].Value.ToString());
                        // The discount price is the discounted amount over the quantity, to 6
                        // places, or the list price when the quantity is not positive. A row with
                        // 4 units discounted to 30 gives 7.5.
                        if (sfd.Num > 0)
                        {
                            sfd.DiscountPrice = Math.Round(sfd.DiscountMoney / sfd.Num, 6);
                        }
                        else
                        {
                            sfd.DiscountPrice = sfd.Price;
                        }
                        // The discount value is the amount minus the discounted amount, and the
                        // cost is the quantity times the cached product cost. The line tax is the
                        // percent rate times the discounted amount, to 2 places.
                        sfd.DiscountValue = sfd.Money - sfd.DiscountMoney;
                        sfd.Cost = sfd.Num * p.Cost;
                        double curRate = Utility.ParseDouble(txtTaxRate.Text) * 0.01;
                        sfd.DiscountPM = Math.Round(curRate * sfd.DiscountMoney, 2);
                        sfd.Note = p.Code;
                        sfd.Note1 = p.Unit;
                        items.Add(sfd);
                    }
                    else
                    {
                        // The group number advances only after a spec row, so plain rows do not
                        // use one.
                        Dictionary<string, double> rowProps = grdProducts.Rows[i].Cells[1].Tag as Dictionary<string, double>;
                        foreach (string key in rowProps.Keys)
                        {
                            if (rowProps[key] <= 0)
                            {
                                continue;
                            }
                            items.Add(BuildDetailItem(p, group, i, key, rowProps[key]));
                        }
                        group++;
                    }
                }
            }
            return items;
        }
        /// <summary>
        /// 构造详情对象
        /// </summary>
        /// <param name="group"></param>
        /// <param name="row"></param>
        /// <param name="key"></param>
        /// <param name="quantity"></param>
        /// <returns></returns>
        private StockFormDetail BuildDetailItem(Product product, int group, int row, string key, double quantity)
        {
            StockFormDetail item = new StockFormDetail();
            item.ItemId = product.ItemId;
            item.ItemName = product.Name;
            item.Num = quantity;
            if (Utility.EnableSkuMode)
            {
                item.SkuCode = key;
            }
            else
            {
                item.SpecProps = Prop.ToXml(DlgSelectProps.ParsePropFromString(key.ToString()));
            }
            item.Price = Utility.ParseDouble(grdProducts.Rows[row].Cells[4].Value.ToString());
            item.Money = Math.Round(item.Num * item.Price, 6);

            item.DiscountRate = Utility.ParseDouble(grdProducts.Rows[row].Cells[6].Value.ToString());
            double rowDiscountMoney = Utility.ParseDouble(grdProducts.Rows[row].Cells[7].Value.ToString());
            double rowNum = Utility.ParseDouble(grdProducts.Rows[row].Cells[3].Value.ToString());
            if (Math.Abs(rowNum) > 0.000001)
            {
                item.DiscountMoney = Math.Round(rowDiscountMoney * (item.Num / rowNum),6);
            }
            else
            {
                item.DiscountMoney = 0;
            }
            if (item.Num > 0)
            {
                item.DiscountPrice = Math.Round(item.DiscountMoney / item.Num,6);
            }
            else
            {
                item.DiscountPrice = item.Price;
            }
            item.DiscountValue = item.Money - item.DiscountMoney;
            double curRate = Utility.ParseDouble(txtTaxRate.Text) / 100;
            item.DiscountPM = Math.Round(curRate * item.DiscountMoney, 2);
            item.Note = product.Code;
            item.Note1 = product.Unit;

            item.Group = group;
            return item;
        }

        //存入库数据的检查
        private bool CheckData()
        {
            // Checks in order: a warehouse is selected, a date is present, the quantity total from
            // the last SumMoney is non-zero, and the tax rate and freight are valid. The first
            // failure focuses or flags its input and stops the save.
            if (cmbWareHouse.SelectedValue == null)
            {
                Utility.ShowToolTip(cmbWareHouse, "请指定目标仓库", true);
                return false;
            }
            if (txtDate.Text.Length <= 0)
            {
                Utility.ShowToolTip(txtDate, "请输入库日期", true);
                return false;
            }
            if (Math.Abs(total) <= 0.000001)
            {
                MessageBox.Show("请选择入库产品");
                grdProducts.Focus();
                return false;
            }
            if (!txtTaxRate.Validate())
            {
                this.ActiveControl = txtTaxRate;
                return false;
            }
            if (!txtFreight.Validate())
            {
                this.ActiveControl = txtFreight;
                return false;
            }
            return true;
        }


        #region requestAddWorker
        /// <summary>
        /// Runs on the worker thread. The document is serialised to JSON, gzip-compressed and
        /// posted as a form field along with the service and action names. The response text and
        /// HTTP status are handed to the completion handler.
        /// </summary>
        private void requestAddWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            StockForm sf = (StockForm)e.Argument;
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc["service"] = "StockService";
            nvc["action"] = "CreateStockFormWithGzipV2";
            nvc["param1"] = GZipWrapper.Compress(sf.ToJSONString(), Encoding.UTF8);
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        private void requestAddWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the request ran; nothing is touched then.
            if (IsDisposed)
            {
                return;
            }
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            // A 200 response can still carry an error, which keeps the form open and shows a
            // message.
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // A stock error means the document was saved but its audit failed because the
                    // requested quantity would exceed the product's stock limit. The message shows
                    // current stock plus the request: 8 plus 5 over a limit of 10 shows 13. The
                    // form then closes with Cancel.
                    StockError stockError = StockError.ParseJSON(result.Text);
                    if (stockError != null)
                    {
                        var msg = string.Format(@"入库单已提交，但审核失败，原因是：{1}
---------------------------------------
入库产品：{2}
当前库存：{4}
请求入库：{5}
库存上限：{3}
{4}+{5}={6}，大于{3}导致库存溢出。
---------------------------------------
请进入“单据管理”修改后再手工审核
",
                            stockError.StockFormCode,
                            stockError.Message,
                            stockError.ProductName,
                            stockError.MaxStock,
                            stockError.CurrSock,
                            stockError.Request,
                            Math.Round(stockError.CurrSock + stockError.Request, 2)
                        );
                        MessageBox.Show(msg);
                        DialogResult = DialogResult.Cancel;
                        return;
                    }
                    // After a successful save, cached stock for the grid's products is refreshed
                    // when items changed and CheckOperation for AddStock returns true. The form
                    // then closes with OK.
                    if ( changedItems && Utility.CheckOperation((int)Roles.AddStock))
                    {
                        Main.RefreshStocks(GetItemIds(grdProducts));
                    }
                    DialogResult = DialogResult.OK;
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
        #endregion requestAddWorker

        #region requestModifyWorker
        private void requestModifyWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc["service"] = "StockService";
            nvc["action"] = "ModifyStockFormGzipV2";
            nvc["param1"] = GZipWrapper.Compress(((StockForm)e.Argument).ToJSONString(), Encoding.UTF8);
            // Tells the server whether the lines changed, read from changedItems at the moment
            // this worker runs.
            nvc["param2"] = changedItems ? "1" : "0";
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        private void requestModifyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // Same completion rules as the add request, without the stock-error case.
                    if (changedItems && Utility.CheckOperation((int)Roles.AddStock))
                    {
                        Main.RefreshStocks(GetItemIds(grdProducts));
                    }
                    DialogResult = DialogResult.OK;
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
        #endregion requestModifyWorker

        /// <summary>
        /// Collects the distinct ItemIds of countable rows in grid order and joins them with
        /// commas: products 5, 7 and 5 again give "5,7". Returns null when no row counts.
        /// </summary>
        public static string GetItemIds(DataGridView grdProducts)
        {
            List<int> productIds = new List<int>();
            for (int i = 0; i < grdProducts.Rows.Count; i++)
            {
                if (grdProducts.Rows[i].Tag != null
                    && grdProducts.Rows[i].Cells[3].ErrorText == string.Empty
                    && grdProducts.Rows[i].Cells[4].ErrorText == string.Empty)
                {
                    Product p = grdProducts.Rows[i].Tag as Product;
                    if (!productIds.Contains(p.ItemId))
                    {
                        productIds.Add(p.ItemId);
                    }
                }
            }
            if (productIds.Count <= 0)
            {
                return null;
            }

            StringBuilder sbIds = new StringBuilder();
            foreach (int itemId in productIds)
            {
                if (sbIds.Length > 0)
                {
                    sbIds.Append(",");
                }
                sbIds.Append(itemId.ToString());
            }
            return sbIds.ToString();
        }
        /// <summary>
        /// Shows the wait indicator and requests the document's details in the background; the grid
        /// is filled when the request completes.
        /// </summary>
        public void LoadDetailData(int sbid)
        {
            Utility.ShowWait(this);
            BackgroundWorker requestDetailWorker = new BackgroundWorker();
            requestDetailWorker.DoWork += requestDetailWorker_DoWork;
            requestDetailWorker.RunWorkerCompleted += requestDetailWorker_RunWorkerCompleted;
            requestDetailWorker.RunWorkerAsync(sbid);
        }

        #region requestDetailWorker
        private void requestDetailWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc["service"] = "StockService";
            nvc["action"] = "GetStockFormDetail";
            // The document id is sent as text.
            nvc["param1"] = e.Argument.ToString();
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        private void requestDetailWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Skips a closed form, clears the wait indicator, and binds the returned list only on
            // a 200 response without an error.
            if (IsDisposed)
            {
                return;
            }
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    BindDetailList(result.Text);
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

        private void BindDetailList(string result)
        {
            // The returned JSON list replaces the document's Items, so later code reading
            // stockForm.Items sees these lines; the list then fills the grid.
            stockForm.Items = JsonConvert.DeserializeObject(result, typeof(List<StockFormDetail>)) as List<StockFormDetail>;
            BindGridViewItems(stockForm.Items);
        }
        #endregion requestDetailWorker

        /// <summary>
        /// Appends the imported lines after the filled rows; the second argument is 1 for SR and 0
        /// otherwise. Nothing happens when the import yields null.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            List<StockFormDetail> importItems = null;
            FrmTakeOut.ImportFromExcel(ref importItems,
                formType == FormType.SR ? 1 : 0);
            if (importItems != null)
            {
                BindGridViewItems(importItems);
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Exports the grid as it stands, under the document code; the button is shown only
            // when a document object exists.
            FrmTakeOut.ExportToExcel(GetItems(), stockForm.Code);
        }

        #region 运费折扣税率

        private void txtTaxRate_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Updates only the total-tax label, from the last allmoney; the row tax cells change at
        /// the next SumMoney.
        /// </summary>
        private void txtTaxRate_TextChanged(object sender, EventArgs e)
        {
            if (txtTaxRate.Visible && txtTaxRate.Validate())
            {
                double totalTax = Math.Round(Utility.ParseDouble(txtTaxRate.Text) / 100 * allmoney, 2);
                labTotalTax.Text = "合计税款=" + totalTax.ToString();
            }
        }
        /// <summary>
        /// 运费修改
        /// </summary>
        private void txtFreight_TextChanged(object sender, EventArgs e)
        {
            // Freight changes the grand total, so totals are recomputed whenever the new text
            // validates.
            if (txtFreight.Validate(false))
            {
                SumMoney();
            }
        }
        #endregion

        private void btnAddCompany_Click(object sender, EventArgs e)
        {
            // Opens the add-company dialog preset with the current company type and the typed
            // name. A confirmed company's full name is added to the box and selected.
            FrmCompanyAdd frm = new FrmCompanyAdd(null);
            frm.Type = cmbCompany.CompanyType;
            if (frm.Type == 1)
            {
                frm.Title = "新增客户资料";
            }
            else
            {
                frm.Title = "新增供应商资料";
            }
            frm.FullName = cmbCompany.Text;
            var res = frm.ShowDialog(this);
            if (res.Equals(DialogResult.OK))
            {
                cmbCompany.Items.Add(frm.Company.FullName);
                cmbCompany.Text = frm.Company.FullName;
            }
        }

        #region requestCompanyWorker
        /// <summary>
        /// A single worker, created on first use and reused afterwards.
        /// </summary>
        private BackgroundWorker requestCompanyWorker;

        public void LoadCompanyData()
        {
            // A load already in progress is not started again.
            if (requestCompanyWorker != null && requestCompanyWorker.IsBusy)
            {
                Utility.WriteLine("正在加载，请等待...");
                return;
            }
            if (requestCompanyWorker == null)
            {
                requestCompanyWorker = new BackgroundWorker();
                requestCompanyWorker.DoWork += requestCompanyWorker_DoWork;
                requestCompanyWorker.RunWorkerCompleted += requestCompanyWorker_RunWorkerCompleted;
            }
            requestCompanyWorker.RunWorkerAsync();
        }

        private void requestCompanyWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Loads the logistics companies off the UI thread.
            e.Result = FrmImportTaobaoOrder.LoadLogisticsCompanys();
        }

        private void requestCompanyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            // A result is stored in AppCache, so later forms bind directly in their constructor. A
            // null result leaves the cache empty, and the next form loads again.
            if (e.Result != null)
            {
                AppCache.LogisticsCompanyList = e.Result as List<Top.Api.Domain.LogisticsCompany>;
                BindLogisticsCompany();
            }
        }

        private void BindLogisticsCompany()
        {
            // Fills the box from AppCache.EnableLogisticsCompanyList and clears its text; BindData
            // may later set the document's company.
            cmbLogisticsCompany.Items.Clear();
            foreach (Top.Api.Domain.LogisticsCompany item in AppCache.EnableLogisticsCompanyList)
            {
                cmbLogisticsCompany.Items.Add(item.Name);
            }
            cmbLogisticsCompany.Text = string.Empty;
        }
        #endregion requestCompanyWorker

        #region importItems
        /// <summary>
        /// Lines collected by dialogPDJ_OnImport and bound by dialogPDJ_OnImportCompleted.
        /// ImportFromPDJ clears the list, so it must exist before that call; the menu handler
        /// creates it.
        /// </summary>
        List<StockFormDetail> importItems;
        private void menuImportFromPDJ_Click(object sender, EventArgs e)
        {
            importItems = new List<StockFormDetail>();
            ImportFromPDJ();
        }
        /// <summary>
        /// 从盘点机导入
        /// </summary>
        public void ImportFromPDJ()
        {
            // Configures the import dialog with a two-column minimum, two required fields (barcode
            // and quantity) and two optional ones (price and rate). The three handlers then check,
            // convert and finally bind the rows.
            DlgImportExcel dialog = new DlgImportExcel();

            dialog.TemplateUrl = Utility.HelpPortal + "stock_pdj_template.xlsx";
            dialog.MinColumnCount = 2;
            dialog.DestFields = new List<ImportField>();
            dialog.DestFields.Add(new ImportField("Barcode", "条形码", true));
            dialog.DestFields.Add(new ImportField("Num", "数量", true));
            dialog.DestFields.Add(new ImportField("Price", "单价", false));
            dialog.DestFields.Add(new ImportField("DiscountRate", "折扣率", false));

            dialog.OnRowValidate += dialogPDJ_OnRowValidate;
            dialog.OnImport += dialogPDJ_OnImport;
            dialog.OnImportCompleted += dialogPDJ_OnImportCompleted;

            importItems.Clear();

            dialog.ShowDialog();
            Utility.WriteLine("dialog.SuccessRows:"+dialog.SuccessRows);
        }

        private void dialogPDJ_OnRowValidate(DataGridView sender, DataGridViewRowEventArgs e)
        {
            // Checks each mapped cell. A missing or unknown barcode, or a missing quantity, marks
            // the row as a severe error that will not be imported. A quantity, price or rate that
            // fails the num pattern marks it as an error. Both cases colour the row.
            for (int i = 0; i < e.Row.Cells.Count; i++)
            {
                if (sender.Columns[i].Tag == null)
                {
                    continue;
                }
                string val = e.Row.Cells[i].Value.ToString().Trim();
                switch (sender.Columns[i].Tag.ToString())
                {
                    case "Barcode":
                        if (val.Length <= 0)
                        {
                            e.Row.Cells[i].ErrorText = "数据不能为空";
                            e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                            e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                        }
                        else if (ScanProductBarcode(val) == null)
                        {
                            e.Row.Cells[i].ErrorText = string.Format("未找到条码{0}对应的产品", val);
                            e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                            e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                        }
                        break;
                    case "Num":
                        if (val.Length <= 0)
                        {
                            e.Row.Cells[i].ErrorText = "数据不能为空";
                            e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                            e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                        }
                        else
                        {
                            Regex reg = new Regex(FormatTextBox.matchExpSet["num"]);
                            if (!reg.IsMatch(val))
                            {
                                e.Row.Cells[i].ErrorText = "格式错误";
                                e.Row.ErrorText = "本行数据有错误";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            }
                        }
                        break;
                    case "Price":
                    case "DiscountRate":
                        if (val.Length > 0)
                        {
                            Regex reg = new Regex(FormatTextBox.matchExpSet["num"]);
                            if (!reg.IsMatch(val))
                            {
                                e.Row.Cells[i].ErrorText = "格式错误";
                                e.Row.ErrorText = "本行数据有错误";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Finds what a barcode belongs to, in ProductList order, skipping products whose Enable is
        /// "0". A product without SKUs or SpecProps matches on its own barcode and is returned as a
        /// Product. In SKU mode, a SKU product matches on each SKU barcode, and the SkuItem is
        /// returned with the product's ItemId written into it. A product with SpecProps and no SKU
        /// list never matches, and null means no match.
        /// </summary>
        private object ScanProductBarcode(string barcode)
        {
            foreach (Product p in AppCache.ProductList)
            {
                if (p.Enable.Equals("0"))
                {
                    continue;
                }
                if (p.SkuItems == null && string.IsNullOrEmpty(p.SpecProps))
                {
                    if (Utility.MatchBarcode(p.Barcode, barcode))
                    {
                        return p;
                    }
                }
                else if (p.SkuItems != null && Utility.EnableSkuMode)
                {
                    foreach (SkuItem sku in p.SkuItems)
                    {
                        if (Utility.MatchBarcode(sku.Barcode, barcode))
                        {
                            sku.ItemId = p.ItemId;
                            return sku;
                        }
                    }
                }
            }
            return null;
        }

        // 插入前
        void dialogPDJ_OnImport(BackgroundWorker sender, ImportEventArgs e)
        {
            // Rows whose Error field is "1" are rejected first.
            if ("1".Equals(DlgImportExcel.GetCellData(e.DataRow, "Error")))
            {
                e.IsError = true;
                e.ErrorMsg = "本行数据有严重错误，将不会被导入";
                return;
            }
            var item = new StockFormDetail();
            string barcode = DlgImportExcel.GetCellData(e.DataRow, "Barcode");
            object find = ScanProductBarcode(barcode);
            if (find != null)
            {
                Product product = null;
                SkuItem sku = null;
                // A SkuItem result supplies the SKU code and the ItemId used to find its product.
                if (find is Product)
                {
                    product = find as Product;
                }
                else
                {
                    sku = find as SkuItem;
                    item.ItemId = sku.ItemId;
                    item.SkuCode = sku.SkuCode;
                    product = AppCache.GetProduct(sku.ItemId);
                }
                if (product != null)
                {
                    item.ItemId = product.ItemId;
                    item.ItemName = product.Name;
                    string rowNum = DlgImportExcel.GetCellData(e.DataRow, "Num");
                    if (rowNum.Length > 0) item.Num = Utility.ParseDouble(rowNum);

                    string rowPrice = DlgImportExcel.GetCellData(e.DataRow, "Price");
                    // Without a price in the file, SR takes Price1. Other types take the cost,
                    // unless CheckOperation for SeeCost returns true, which leaves the price at
                    // its default. SKU values are used for a SKU match, product values otherwise.
                    int priceType = ( formType == FormType.SR ? 1 : 0 );
                    if (rowPrice.Length > 0)
                    {
                        item.Price = Utility.ParseDouble(rowPrice);
                    }
                    else
                    {
                        if (sku != null)
                        {
                            switch (priceType)
                            {
                                case 0:
                                    if (Utility.CheckOperation((int)Roles.SeeCost))
                                    {
                                        break;
                                    }
                                    item.Price = sku.Cost;
                                    break;
                                case 1:
                                    item.Price = sku.Price1;
                                    break;
                                case 2:
                                    item.Price = sku.Price2;
                                    break;
                            }
                        }
                        else
                        {
                            switch (priceType)
                            {
                                case 0:
                                    if (Utility.CheckOperation((int)Roles.SeeCost))
                                    {
                                        break;
                                    }
                                    item.Price = product.Cost;
                                    break;
                                case 1:
                                    item.Price = product.Price1;
                                    break;
                                case 2:
                                    item.Price = product.Price2;
                                    break;
                            }
                        }
                    }
                    // The amount is rounded to 6 places, the rate is 1 when the file gives none,
                    // and the discounted amount is amount times rate. So 3 units at 12 with rate
                    // 0.8 give 36 and 28.8, a discount price of 9.6 and a discount value of 7.2.
                    item.Money = Math.Round(item.Num * item.Price, 6);

                    string rowDiscountRate = DlgImportExcel.GetCellData(e.DataRow, "DiscountRate");
                    if (rowDiscountRate.Length > 0)
                    {
                        item.DiscountRate = Utility.ParseDouble(rowDiscountRate);
                    }
                    else
                    {
                        item.DiscountRate = 1;
                    }

                    item.DiscountMoney = item.Money * item.DiscountRate;

                    if (item.Num > 0)
                    {
                        item.DiscountPrice = Math.Round(item.DiscountMoney / item.Num, 6);
                    }
                    else
                    {
                        item.DiscountPrice = item.Price;
                    }
                    item.DiscountValue = item.Money - item.DiscountMoney;

                    item.Cost = item.Num * product.Cost;

                    item.Note = product.Code;
                    importItems.Add(item);
                    e.IsError = false;
                }
                else
                {
                    e.IsError = true;
                    e.ErrorMsg = string.Format("未找到条码{0}对应的产品", barcode);
                    return;
                }
            }
            else
            {
                e.IsError = true;
                e.ErrorMsg = string.Format("未找到条码{0}对应的产品", barcode);
                return;
            }
        }

        // 插入后
        void dialogPDJ_OnImportCompleted(object sender, ImportCompletedEventArgs e)
        {
            // Binds the collected lines once the whole import has finished.
            if (importItems != null && importItems.Count > 0)
            {
                BindGridViewItems(importItems);
            }
        }
        #endregion importItems

        #region 打印
        /// <summary>
        /// Makes sure the organisation has its own stock-in template, copying the shared one on
        /// first use, and opens the designer on that copy. Design changes therefore affect only
        /// this organisation's printouts.
        /// </summary>
        private void menuTemplate_Click(object sender, EventArgs e)
        {
            string reportFile = System.Windows.Forms.Application.StartupPath + "/Reports/rptStockForm_In_" + Utility.Ticket.OrganId + ".frx";
            if (!System.IO.File.Exists(reportFile))
            {
                if (!System.IO.File.Exists(System.Windows.Forms.Application.StartupPath + "/Reports/rptStockForm_In.frx"))
                {
                    MessageBox.Show("找不到报表模板文件");
                    return;
                }
                System.IO.File.Copy(System.Windows.Forms.Application.StartupPath + "/Reports/rptStockForm_In.frx", reportFile);
            }
            if (!System.IO.File.Exists(reportFile))
            {
                MessageBox.Show("无法加载报表文件：" + reportFile);
                return;
            }
            var dlg = new FrmCustomDesigner(reportFile);
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// Deleting the organisation's copy makes printing fall back to the shared template.
        /// </summary>
        private void menuReset_Click(object sender, EventArgs e)
        {
            // 恢复默认模板
            if (Utility.ShowConfirmDialog("确定要恢复默认模板吗？"))
            {
                string reportFile = System.Windows.Forms.Application.StartupPath + "/Reports/rptStockForm_In_" + Utility.Ticket.OrganId + ".frx";
                if (System.IO.File.Exists(reportFile))
                {
                    System.IO.File.Delete(reportFile);
                }
                MessageBox.Show("恢复成功！");
            }
        }

        /// <summary>
        /// Prints product labels for the grid's lines, building each line's labels from the cached
        /// product, with a category name when CategoryId is above 1. A line whose product is gone
        /// is skipped.
        /// </summary>
        private void menuPrintLabel_Click(object sender, EventArgs e)
        {
            List<StockFormDetail> items = GetItems();
            if (items.Count <= 0)
            {
                MessageBox.Show("先在列表里选择产品");
                return;
            }

            List<ProductLabel> productLabels = new List<ProductLabel>();
            bool enableSkuMode = Utility.EnableSkuMode;

            foreach (StockFormDetail sfd in items)
            {
                var product = AppCache.GetProduct(sfd.ItemId);
                if (product == null)
                {
                    continue;
                }
                var productLabel = new ProductLabel();
                productLabel.ItemId = product.ItemId;
                productLabel.Code = product.Code;
                productLabel.Name = product.Name;
                productLabel.Brand = product.Brand;
                if (product.CategoryId > 1)
                {
                    var cate = AppCache.GetProductCategory(product.CategoryId);
                    if (cate != null)
                    {
                        productLabel.Category = cate.CategoryName;
                    }
                }
                productLabel.Model = product.Model;
                productLabel.Unit = product.Unit;
                productLabel.Barcode = product.Barcode;
                productLabel.Price1 = product.Price1;
                productLabel.Price2 = product.Price2;
                productLabel.Note = product.Note;
                productLabel.Shelf = product.Shelf;
                productLabel.Weight = product.Weight;
                // In SKU mode, a matching SKU adds its code and name and overrides shelf, weight
                // and barcode when those are set. Otherwise the product label is used as is.
                if (enableSkuMode && product.SkuItems != null && product.SkuItems.Count > 0 && !string.IsNullOrEmpty(sfd.SkuCode))
                {
                    bool skuFound = false;
                    foreach (SkuItem sku in product.SkuItems)
                    {
                        if (sku.SkuCode.Equals(sfd.SkuCode))
                        {
                            ProductLabel skuLabel = productLabel.Clone();
                            skuLabel.SkuCode = sku.SkuCode;
                            skuLabel.SkuName = sku.SkuName;
                            if ( !string.IsNullOrEmpty(sku.Shelf) )
                            {
                                skuLabel.Shelf = sku.Shelf;
                            }
                            if (sku.Weight > 0)
                            {
                                skuLabel.Weight = sku.Weight;
                            }
                            if ( !string.IsNullOrEmpty(sku.Barcode))
                            {
                                skuLabel.Barcode = sku.Barcode;
                            }
                            // The label count is the quantity cast to int, so 2.7 gives 2 labels
                            // and zero or less gives none.
                            PushProductLabels(productLabels, skuLabel, (int)sfd.Num);
                            skuFound = true;
                            break;
                        }
                    }
                    if (!skuFound)
                    {
                        PushProductLabels(productLabels, productLabel, (int)sfd.Num);
                    }
                }
                else
                {
                    PushProductLabels(productLabels, productLabel, (int)sfd.Num);
                }
            }

            // Same template rule as the stock-in form: the organisation's copy is created from the
            // shared label template when missing.
            string reportFile = System.Windows.Forms.Application.StartupPath + "/Reports/rptProductLabel" + Utility.Ticket.OrganId + ".frx";
            if (!System.IO.File.Exists(reportFile))
            {
                if (!System.IO.File.Exists(System.Windows.Forms.Application.StartupPath + "/Reports/rptProductLabel.frx"))
                {
                    MessageBox.Show("找不到报表模板文件");
                    return;
                }
                System.IO.File.Copy(System.Windows.Forms.Application.StartupPath + "/Reports/rptProductLabel.frx", reportFile);
            }
            if (!System.IO.File.Exists(reportFile))
            {
                MessageBox.Show("无法加载报表文件：" + reportFile);
                return;
            }
            FastReport.Report myReport = new FastReport.Report();
            myReport.Load(reportFile);
            myReport.RegisterData(productLabels, "Product");
            try
            {
                myReport.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show("显示报表时错误：" + ex.Message);
            }
            finally
            {
                myReport.Dispose();
            }
        }

        /// <summary>
        /// Adds the same label object count times, so all copies for one line share a single
        /// instance.
        /// </summary>
        private void PushProductLabels(List<ProductLabel> products, ProductLabel label, int count)
        {
            for (int i = 0; i < count; i++)
            {
                products.Add(label);
            }
        }
        #endregion

        #region Windows 窗体设计器生成的代码

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer's component container, which holds the menus, tooltip and company
        /// box, before disposing the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Its column order fixes the indices used throughout, from 0 name to 9
        /// delete; quantity, price, rate and discounted amount are the editable, highlighted double
        /// columns. The grid has no user-added rows and enters edit on cell entry, and the type box
        /// starts disabled. Freight and tax rate are FormatTextBoxes with the num pattern and must
        /// be filled. The floating panels are added to the form first, so they are drawn above the
        /// grid.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            this.pnlProductCell = new System.Windows.Forms.Panel();
            this.txtKeyword = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pnlSearchBox = new System.Windows.Forms.Panel();
            this.listView1 = new System.Windows.Forms.ListView();
            this.colCode = new System.Windows.Forms.ColumnHeader();
            this.colPName = new System.Windows.Forms.ColumnHeader();
            this.colPModel = new System.Windows.Forms.ColumnHeader();
            this.colPStocks = new System.Windows.Forms.ColumnHeader();
            this.grdProducts = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colProps = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUnit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMoney = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDisRate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDisMoney = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTax = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDelete = new System.Windows.Forms.DataGridViewButtonColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.txtMaster = new System.Windows.Forms.ComboBox();
            this.btnAddCompany = new System.Windows.Forms.PictureBox();
            this.cmbOrigin = new System.Windows.Forms.ComboBox();
            this.labOrigin = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtNode = new System.Windows.Forms.TextBox();
            this.txtDate = new System.Windows.Forms.DateTimePicker();
            this.cmbWareHouse = new System.Windows.Forms.ComboBox();
            this.labNode = new System.Windows.Forms.Label();
            this.labCompany = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbCompany = new Evmenia.DranoNo.Windows.WinForms.MyControl.CompanyCombox(this.components);
            this.cmbType = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.labType = new System.Windows.Forms.Label();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnImport = new SplitButtonDemo.SplitButton();
            this.menuImport = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuImportFromExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.menuImportFromPDJ = new System.Windows.Forms.ToolStripMenuItem();
            this.btnPrint = new SplitButtonDemo.SplitButton();
            this.menuPrint = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuPrintForm = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintLabel = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuTemplate = new System.Windows.Forms.ToolStripMenuItem();
            this.menuReset = new System.Windows.Forms.ToolStripMenuItem();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.cmbLogisticsCompany = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtFreight = new FormatTextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtTaxRate = new FormatTextBox();
            this.labMoney = new System.Windows.Forms.Label();
            this.labTaxRate = new System.Windows.Forms.Label();
            this.labTotalTax = new System.Windows.Forms.Label();
            this.labTotal = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pnlProductCell.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlSearchBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdProducts)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddCompany)).BeginInit();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.menuImport.SuspendLayout();
            this.menuPrint.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlProductCell
            // 
            this.pnlProductCell.BackColor = System.Drawing.Color.White;
            this.pnlProductCell.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlProductCell.Controls.Add(this.txtKeyword);
            this.pnlProductCell.Controls.Add(this.pictureBox1);
            this.pnlProductCell.Location = new System.Drawing.Point(234, 298);
            this.pnlProductCell.Margin = new System.Windows.Forms.Padding(6);
            this.pnlProductCell.Name = "pnlProductCell";
            this.pnlProductCell.Padding = new System.Windows.Forms.Padding(4);
            this.pnlProductCell.Size = new System.Drawing.Size(258, 42);
            this.pnlProductCell.TabIndex = 3;
            this.pnlProductCell.Visible = false;
            // 
            // txtKeyword
            // 
            this.txtKeyword.BackColor = System.Drawing.SystemColors.Window;
            this.txtKeyword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtKeyword.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtKeyword.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtKeyword.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.txtKeyword.Location = new System.Drawing.Point(4, 4);
            this.txtKeyword.Margin = new System.Windows.Forms.Padding(6);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new System.Drawing.Size(216, 31);
            this.txtKeyword.TabIndex = 0;
            this.txtKeyword.TextChanged += new System.EventHandler(this.txtKeyword_TextChanged);
            this.txtKeyword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtKeyword_KeyDown);
            this.txtKeyword.Leave += new System.EventHandler(this.txtKeyword_Leave);
            this.txtKeyword.Enter += new System.EventHandler(this.txtKeyword_Enter);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Right;
            this.pictureBox1.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_search_161;
            this.pictureBox1.Location = new System.Drawing.Point(220, 4);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(6);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // pnlSearchBox
            // 
            this.pnlSearchBox.BackColor = System.Drawing.Color.White;
            this.pnlSearchBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlSearchBox.Controls.Add(this.listView1);
            this.pnlSearchBox.Location = new System.Drawing.Point(234, 340);
            this.pnlSearchBox.Margin = new System.Windows.Forms.Padding(6);
            this.pnlSearchBox.Name = "pnlSearchBox";
            this.pnlSearchBox.Size = new System.Drawing.Size(788, 290);
            this.pnlSearchBox.TabIndex = 4;
            this.pnlSearchBox.Visible = false;
            // 
            // listView1
            // 
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colCode,
            this.colPName,
            this.colPModel,
            this.colPStocks});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Margin = new System.Windows.Forms.Padding(6);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.ShowGroups = false;
            this.listView1.Size = new System.Drawing.Size(786, 288);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.Leave += new System.EventHandler(this.listView1_Leave);
            this.listView1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.listView1_PreviewKeyDown);
            this.listView1.Click += new System.EventHandler(this.listView1_Click);
            // 
            // colCode
            // 
            this.colCode.Text = "编号";
            this.colCode.Width = 70;
            // 
            // colPName
            // 
            this.colPName.Text = "产品名称";
            this.colPName.Width = 190;
            // 
            // colPModel
            // 
            this.colPModel.Text = "型号";
            this.colPModel.Width = 50;
            // 
            // colPStocks
            // 
            this.colPStocks.Text = "库存";
            this.colPStocks.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // grdProducts
            // 
            this.grdProducts.AllowUserToAddRows = false;
            this.grdProducts.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grdProducts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colProps,
            this.colUnit,
            this.colCount,
            this.colPrice,
            this.colMoney,
            this.colDisRate,
            this.colDisMoney,
            this.colTax,
            this.colDelete});
            this.grdProducts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdProducts.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grdProducts.Location = new System.Drawing.Point(0, 198);
            this.grdProducts.Margin = new System.Windows.Forms.Padding(6);
            this.grdProducts.Name = "grdProducts";
            this.grdProducts.RowTemplate.Height = 23;
            this.grdProducts.Size = new System.Drawing.Size(1582, 532);
            this.grdProducts.TabIndex = 1;
            this.grdProducts.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdProducts_CellValueChanged);
            this.grdProducts.Scroll += new System.Windows.Forms.ScrollEventHandler(this.grdProducts_Scroll);
            this.grdProducts.Enter += new System.EventHandler(this.grdProducts_Enter);
            this.grdProducts.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.grdProducts_RowPostPaint);
            this.grdProducts.Leave += new System.EventHandler(this.grdProducts_Leave);
            this.grdProducts.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdProducts_CellClick);
            this.grdProducts.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdProducts_CellEnter);
            // 
            // colName
            // 
            this.colName.HeaderText = "产品名称";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.Width = 208;
            // 
            // colProps
            // 
            this.colProps.HeaderText = "商品规格";
            this.colProps.Name = "colProps";
            this.colProps.ReadOnly = true;
            this.colProps.Width = 138;
            // 
            // colUnit
            // 
            this.colUnit.FillWeight = 50F;
            this.colUnit.HeaderText = "单位";
            this.colUnit.Name = "colUnit";
            this.colUnit.ReadOnly = true;
            this.colUnit.Width = 50;
            // 
            // colCount
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(241)))), ((int)(((byte)(158)))));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Red;
            this.colCount.DefaultCellStyle = dataGridViewCellStyle1;
            this.colCount.FillWeight = 64F;
            this.colCount.HeaderText = "数量";
            this.colCount.Name = "colCount";
            this.colCount.Width = 50;
            this.colCount.ValueType = typeof(double);
            // 
            // colPrice
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(241)))), ((int)(((byte)(158)))));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Red;
            this.colPrice.DefaultCellStyle = dataGridViewCellStyle2;
            this.colPrice.FillWeight = 94F;
            this.colPrice.HeaderText = "单价";
            this.colPrice.Name = "colPrice";
            this.colPrice.Width = 50;
            this.colPrice.ValueType = typeof(double);
            // 
            // colMoney
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colMoney.DefaultCellStyle = dataGridViewCellStyle3;
            this.colMoney.FillWeight = 125F;
            this.colMoney.HeaderText = "金额";
            this.colMoney.Name = "colMoney";
            this.colMoney.ReadOnly = true;
            this.colMoney.Width = 60;
            this.colMoney.ValueType = typeof(double);
            // 
            // colDisRate
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(241)))), ((int)(((byte)(158)))));
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.Red;
            this.colDisRate.DefaultCellStyle = dataGridViewCellStyle4;
            this.colDisRate.HeaderText = "折扣率";
            this.colDisRate.Name = "colDisRate";
            this.colDisRate.Width = 50;
            this.colDisRate.ValueType = typeof(double);
            // 
            // colDisMoney
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(241)))), ((int)(((byte)(158)))));
            dataGridViewCellStyle5.ForeColor = System.Drawing.Color.Red;
            this.colDisMoney.DefaultCellStyle = dataGridViewCellStyle5;
            this.colDisMoney.HeaderText = "折后金额";
            this.colDisMoney.Name = "colDisMoney";
            this.colDisMoney.Width = 70;
            this.colDisMoney.ValueType = typeof(double);
            // 
            // colTax
            // 
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colTax.DefaultCellStyle = dataGridViewCellStyle6;
            this.colTax.HeaderText = "税款";
            this.colTax.Name = "colTax";
            this.colTax.Visible = false;
            this.colTax.Width = 50;
            this.colTax.ValueType = typeof(double);
            // 
            // colDelete
            // 
            this.colDelete.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.colDelete.HeaderText = "";
            this.colDelete.Name = "colDelete";
            this.colDelete.ReadOnly = true;
            this.colDelete.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colDelete.Text = "删除";
            this.colDelete.Width = 55;
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = global::Evmenia.DranoNo.Windows.Properties.Resources.bg_putin_header;
            this.panel1.Controls.Add(this.txtMaster);
            this.panel1.Controls.Add(this.btnAddCompany);
            this.panel1.Controls.Add(this.cmbOrigin);
            this.panel1.Controls.Add(this.labOrigin);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.txtNode);
            this.panel1.Controls.Add(this.txtDate);
            this.panel1.Controls.Add(this.cmbWareHouse);
            this.panel1.Controls.Add(this.labNode);
            this.panel1.Controls.Add(this.labCompany);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.cmbCompany);
            this.panel1.Controls.Add(this.cmbType);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.labType);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1582, 198);
            this.panel1.TabIndex = 0;
            // 
            // txtMaster
            // 
            this.txtMaster.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.txtMaster.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.txtMaster.Location = new System.Drawing.Point(686, 84);
            this.txtMaster.Margin = new System.Windows.Forms.Padding(6);
            this.txtMaster.Name = "txtMaster";
            this.txtMaster.Size = new System.Drawing.Size(216, 32);
            this.txtMaster.Sorted = true;
            this.txtMaster.TabIndex = 4;
            // 
            // btnAddCompany
            // 
            this.btnAddCompany.BackColor = System.Drawing.Color.Transparent;
            this.btnAddCompany.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddCompany.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_add16;
            this.btnAddCompany.Location = new System.Drawing.Point(422, 84);
            this.btnAddCompany.Margin = new System.Windows.Forms.Padding(6);
            this.btnAddCompany.Name = "btnAddCompany";
            this.btnAddCompany.Padding = new System.Windows.Forms.Padding(4);
            this.btnAddCompany.Size = new System.Drawing.Size(24, 24);
            this.btnAddCompany.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.btnAddCompany.TabIndex = 9;
            this.btnAddCompany.TabStop = false;
            this.toolTip1.SetToolTip(this.btnAddCompany, "新建客户或供应商资料");
            this.btnAddCompany.Click += new System.EventHandler(this.btnAddCompany_Click);
            // 
            // cmbOrigin
            // 
            this.cmbOrigin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOrigin.FormattingEnabled = true;
            this.cmbOrigin.Items.AddRange(new object[] {
            "实体店",
            "淘宝网店",
            "其他网店"});
            this.cmbOrigin.Location = new System.Drawing.Point(1126, 84);
            this.cmbOrigin.Margin = new System.Windows.Forms.Padding(6);
            this.cmbOrigin.Name = "cmbOrigin";
            this.cmbOrigin.Size = new System.Drawing.Size(268, 32);
            this.cmbOrigin.TabIndex = 5;
            // 
            // labOrigin
            // 
            this.labOrigin.AutoSize = true;
            this.labOrigin.BackColor = System.Drawing.Color.Transparent;
            this.labOrigin.Location = new System.Drawing.Point(1042, 90);
            this.labOrigin.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labOrigin.Name = "labOrigin";
            this.labOrigin.Size = new System.Drawing.Size(70, 24);
            this.labOrigin.TabIndex = 8;
            this.labOrigin.Text = "来 源";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(566, 92);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(106, 24);
            this.label1.TabIndex = 6;
            this.label1.Text = "经 办 人";
            // 
            // txtNode
            // 
            this.txtNode.Location = new System.Drawing.Point(198, 138);
            this.txtNode.Margin = new System.Windows.Forms.Padding(6);
            this.txtNode.Name = "txtNode";
            this.txtNode.Size = new System.Drawing.Size(1196, 35);
            this.txtNode.TabIndex = 6;
            // 
            // txtDate
            // 
            this.txtDate.Location = new System.Drawing.Point(1126, 22);
            this.txtDate.Margin = new System.Windows.Forms.Padding(6);
            this.txtDate.Name = "txtDate";
            this.txtDate.Size = new System.Drawing.Size(268, 35);
            this.txtDate.TabIndex = 2;
            // 
            // cmbWareHouse
            // 
            this.cmbWareHouse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWareHouse.FormattingEnabled = true;
            this.cmbWareHouse.Location = new System.Drawing.Point(686, 22);
            this.cmbWareHouse.Margin = new System.Windows.Forms.Padding(6);
            this.cmbWareHouse.Name = "cmbWareHouse";
            this.cmbWareHouse.Size = new System.Drawing.Size(216, 32);
            this.cmbWareHouse.TabIndex = 1;
            // 
            // labNode
            // 
            this.labNode.AutoSize = true;
            this.labNode.BackColor = System.Drawing.Color.Transparent;
            this.labNode.Location = new System.Drawing.Point(78, 146);
            this.labNode.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labNode.Name = "labNode";
            this.labNode.Size = new System.Drawing.Size(106, 24);
            this.labNode.TabIndex = 2;
            this.labNode.Text = "备\u3000\u3000注";
            // 
            // labCompany
            // 
            this.labCompany.AutoSize = true;
            this.labCompany.BackColor = System.Drawing.Color.Transparent;
            this.labCompany.Location = new System.Drawing.Point(78, 92);
            this.labCompany.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labCompany.Name = "labCompany";
            this.labCompany.Size = new System.Drawing.Size(106, 24);
            this.labCompany.TabIndex = 2;
            this.labCompany.Text = "供 应 商";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(566, 30);
            this.label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(106, 24);
            this.label2.TabIndex = 2;
            this.label2.Text = "目标仓库";
            // 
            // cmbCompany
            // 
            this.cmbCompany.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbCompany.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbCompany.CompanyType = 2;
            this.cmbCompany.Location = new System.Drawing.Point(198, 84);
            this.cmbCompany.Margin = new System.Windows.Forms.Padding(6);
            this.cmbCompany.Name = "cmbCompany";
            this.cmbCompany.Size = new System.Drawing.Size(216, 32);
            this.cmbCompany.Sorted = true;
            this.cmbCompany.TabIndex = 3;
            // 
            // cmbType
            // 
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.Enabled = false;
            this.cmbType.FormattingEnabled = true;
            this.cmbType.Location = new System.Drawing.Point(198, 26);
            this.cmbType.Margin = new System.Windows.Forms.Padding(6);
            this.cmbType.Name = "cmbType";
            this.cmbType.Size = new System.Drawing.Size(216, 32);
            this.cmbType.TabIndex = 0;
            this.cmbType.SelectedIndexChanged += new System.EventHandler(this.cmbType_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(1006, 30);
            this.label3.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(106, 24);
            this.label3.TabIndex = 0;
            this.label3.Text = "入库日期";
            // 
            // labType
            // 
            this.labType.AutoSize = true;
            this.labType.BackColor = System.Drawing.Color.Transparent;
            this.labType.Location = new System.Drawing.Point(78, 34);
            this.labType.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labType.Name = "labType";
            this.labType.Size = new System.Drawing.Size(106, 24);
            this.labType.TabIndex = 0;
            this.labType.Text = "入库类型";
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 782);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.Size = new System.Drawing.Size(1582, 140);
            this.pnlButtonBar.TabIndex = 3;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnExport);
            this.flowLayoutPanel1.Controls.Add(this.btnImport);
            this.flowLayoutPanel1.Controls.Add(this.btnPrint);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(255, 22);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(1072, 96);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(10, 10);
            this.btnOK.Margin = new System.Windows.Forms.Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(180, 76);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "确定(&A)";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnExport
            // 
            this.btnExport.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnExport.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_export;
            this.btnExport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExport.Location = new System.Drawing.Point(210, 10);
            this.btnExport.Margin = new System.Windows.Forms.Padding(10);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(180, 76);
            this.btnExport.TabIndex = 1;
            this.btnExport.Text = "导出(&E)";
            this.btnExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnImport
            // 
            this.btnImport.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnImport.BackgroundImage = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_excel;
            this.btnImport.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnImport.ClickedImage = "SplitButtonClickedImage.gif";
            this.btnImport.ContextMenuStrip = this.menuImport;
            this.btnImport.DisabledImage = "SplitButtonDisabledImage.gif";
            this.btnImport.FocusedImage = "Focused";
            this.btnImport.HoverImage = "SplitButtonHoverImage.gif";
            this.btnImport.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnImport.ImageKey = "SplitButtonImage.gif";
            this.btnImport.Location = new System.Drawing.Point(410, 10);
            this.btnImport.Margin = new System.Windows.Forms.Padding(10);
            this.btnImport.Name = "btnImport";
            this.btnImport.NormalImage = "SplitButtonImage.gif";
            this.btnImport.Padding = new System.Windows.Forms.Padding(64, 0, 0, 0);
            this.btnImport.Size = new System.Drawing.Size(216, 76);
            this.btnImport.TabIndex = 2;
            this.btnImport.Text = "导入(&I)";
            this.btnImport.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnImport.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.ButtonClick += new System.EventHandler(this.btnImport_Click);
            // 
            // menuImport
            // 
            this.menuImport.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuImportFromExcel,
            this.menuImportFromPDJ});
            this.menuImport.Name = "menuImport";
            this.menuImport.Size = new System.Drawing.Size(264, 76);
            // 
            // menuImportFromExcel
            // 
            this.menuImportFromExcel.Name = "menuImportFromExcel";
            this.menuImportFromExcel.Size = new System.Drawing.Size(263, 36);
            this.menuImportFromExcel.Text = "从Excel导入(&E)";
            this.menuImportFromExcel.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // menuImportFromPDJ
            // 
            this.menuImportFromPDJ.Name = "menuImportFromPDJ";
            this.menuImportFromPDJ.Size = new System.Drawing.Size(263, 36);
            this.menuImportFromPDJ.Text = "从盘点机导入(&P)";
            this.menuImportFromPDJ.Click += new System.EventHandler(this.menuImportFromPDJ_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnPrint.BackgroundImage = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_print;
            this.btnPrint.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnPrint.ClickedImage = "SplitButtonClickedImage.gif";
            this.btnPrint.ContextMenuStrip = this.menuPrint;
            this.btnPrint.DisabledImage = "SplitButtonDisabledImage.gif";
            this.btnPrint.FocusedImage = "Focused";
            this.btnPrint.HoverImage = "SplitButtonHoverImage.gif";
            this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnPrint.ImageKey = "SplitButtonImage.gif";
            this.btnPrint.Location = new System.Drawing.Point(646, 10);
            this.btnPrint.Margin = new System.Windows.Forms.Padding(10);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.NormalImage = "SplitButtonImage.gif";
            this.btnPrint.Padding = new System.Windows.Forms.Padding(64, 0, 0, 0);
            this.btnPrint.Size = new System.Drawing.Size(216, 76);
            this.btnPrint.TabIndex = 3;
            this.btnPrint.Text = "打印(&P)";
            this.btnPrint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.ButtonClick += new System.EventHandler(this.btnPrint_Click);
            // 
            // menuPrint
            // 
            this.menuPrint.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuPrintForm,
            this.menuPrintLabel,
            this.toolStripSeparator1,
            this.menuTemplate,
            this.menuReset});
            this.menuPrint.Name = "menuImport";
            this.menuPrint.Size = new System.Drawing.Size(291, 154);
            // 
            // menuPrintForm
            // 
            this.menuPrintForm.Name = "menuPrintForm";
            this.menuPrintForm.Size = new System.Drawing.Size(290, 36);
            this.menuPrintForm.Text = "打印入库单(&C)";
            this.menuPrintForm.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // menuPrintLabel
            // 
            this.menuPrintLabel.Name = "menuPrintLabel";
            this.menuPrintLabel.Size = new System.Drawing.Size(290, 36);
            this.menuPrintLabel.Text = "打印产品标签(&L)";
            this.menuPrintLabel.Click += new System.EventHandler(this.menuPrintLabel_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(287, 6);
            // 
            // menuTemplate
            // 
            this.menuTemplate.Name = "menuTemplate";
            this.menuTemplate.Size = new System.Drawing.Size(290, 36);
            this.menuTemplate.Text = "设计入库单模板(&D)";
            this.menuTemplate.Click += new System.EventHandler(this.menuTemplate_Click);
            // 
            // menuReset
            // 
            this.menuReset.Name = "menuReset";
            this.menuReset.Size = new System.Drawing.Size(290, 36);
            this.menuReset.Text = "恢复默认模板(&R)";
            this.menuReset.Click += new System.EventHandler(this.menuReset_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(882, 10);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(180, 76);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel2.Controls.Add(this.cmbLogisticsCompany);
            this.panel2.Controls.Add(this.label7);
            this.panel2.Controls.Add(this.txtFreight);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.txtTaxRate);
            this.panel2.Controls.Add(this.labMoney);
            this.panel2.Controls.Add(this.labTaxRate);
            this.panel2.Controls.Add(this.labTotalTax);
            this.panel2.Controls.Add(this.labTotal);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 730);
            this.panel2.Margin = new System.Windows.Forms.Padding(6);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1582, 52);
            this.panel2.TabIndex = 2;
            // 
            // cmbLogisticsCompany
            // 
            this.cmbLogisticsCompany.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbLogisticsCompany.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbLogisticsCompany.FormattingEnabled = true;
            this.cmbLogisticsCompany.Location = new System.Drawing.Point(352, 4);
            this.cmbLogisticsCompany.Margin = new System.Windows.Forms.Padding(6);
            this.cmbLogisticsCompany.Name = "cmbLogisticsCompany";
            this.cmbLogisticsCompany.Size = new System.Drawing.Size(176, 32);
            this.cmbLogisticsCompany.TabIndex = 1;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(232, 12);
            this.label7.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(130, 24);
            this.label7.TabIndex = 4;
            this.label7.Text = "物流公司：";
            // 
            // txtFreight
            // 
            this.txtFreight.Location = new System.Drawing.Point(136, 4);
            this.txtFreight.Margin = new System.Windows.Forms.Padding(6);
            this.txtFreight.Match = "num";
            this.txtFreight.MatchMessage = "格式错误，请重输";
            this.txtFreight.MustInput = true;
            this.txtFreight.Name = "txtFreight";
            this.txtFreight.NoInputMessage = "请输入";
            this.txtFreight.Size = new System.Drawing.Size(80, 35);
            this.txtFreight.TabIndex = 0;
            this.txtFreight.Text = "0";
            this.txtFreight.TextChanged += new System.EventHandler(this.txtFreight_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(10, 12);
            this.label5.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(130, 24);
            this.label5.TabIndex = 2;
            this.label5.Text = "支付运费：";
            // 
            // txtTaxRate
            // 
            this.txtTaxRate.Location = new System.Drawing.Point(636, 4);
            this.txtTaxRate.Margin = new System.Windows.Forms.Padding(6);
            this.txtTaxRate.Match = "num";
            this.txtTaxRate.MatchMessage = "格式错误，请重输";
            this.txtTaxRate.MustInput = true;
            this.txtTaxRate.Name = "txtTaxRate";
            this.txtTaxRate.NoInputMessage = "请输入";
            this.txtTaxRate.Size = new System.Drawing.Size(56, 35);
            this.txtTaxRate.TabIndex = 2;
            this.txtTaxRate.Text = "0";
            this.txtTaxRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labMoney
            // 
            this.labMoney.AutoSize = true;
            this.labMoney.Location = new System.Drawing.Point(1280, 12);
            this.labMoney.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labMoney.Name = "labMoney";
            this.labMoney.Size = new System.Drawing.Size(154, 24);
            this.labMoney.TabIndex = 0;
            this.labMoney.Text = "合计金额=0.0";
            // 
            // labTaxRate
            // 
            this.labTaxRate.AutoSize = true;
            this.labTaxRate.Location = new System.Drawing.Point(558, 12);
            this.labTaxRate.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labTaxRate.Name = "labTaxRate";
            this.labTaxRate.Size = new System.Drawing.Size(166, 24);
            this.labTaxRate.TabIndex = 0;
            this.labTaxRate.Text = "税率：      %";
            // 
            // labTotalTax
            // 
            this.labTotalTax.AutoSize = true;
            this.labTotalTax.Location = new System.Drawing.Point(762, 12);
            this.labTotalTax.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labTotalTax.Name = "labTotalTax";
            this.labTotalTax.Size = new System.Drawing.Size(154, 24);
            this.labTotalTax.TabIndex = 0;
            this.labTotalTax.Text = "合计税款=0.0";
            // 
            // labTotal
            // 
            this.labTotal.AutoSize = true;
            this.labTotal.Location = new System.Drawing.Point(1014, 12);
            this.labTotal.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labTotal.Name = "labTotal";
            this.labTotal.Size = new System.Drawing.Size(130, 24);
            this.labTotal.TabIndex = 0;
            this.labTotal.Text = "合计数量=0";
            // 
            // FrmPutInBasic
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(1582, 922);
            this.Controls.Add(this.pnlSearchBox);
            this.Controls.Add(this.pnlProductCell);
            this.Controls.Add(this.grdProducts);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.panel1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmPutInBasic";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "入库单";
            this.Load += new System.EventHandler(this.FrmPutInBasic_Load);
            this.pnlProductCell.ResumeLayout(false);
            this.pnlProductCell.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlSearchBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdProducts)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddCompany)).EndInit();
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.menuImport.ResumeLayout(false);
            this.menuPrint.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Designer controls; most are protected so derived forms can reach them, and txtNode is
        /// public.
        /// </summary>
        protected System.Windows.Forms.Panel panel1;
        protected System.Windows.Forms.ComboBox cmbType;
        protected System.Windows.Forms.Label labType;
        protected System.Windows.Forms.ComboBox cmbWareHouse;
        protected System.Windows.Forms.Label label2;
        protected System.Windows.Forms.DateTimePicker txtDate;
        protected System.Windows.Forms.Label label3;
        protected System.Windows.Forms.Label labCompany;
        protected MyControl.CompanyCombox cmbCompany;
        protected System.Windows.Forms.DataGridView grdProducts;
        protected System.Windows.Forms.Panel pnlProductCell;
        protected System.Windows.Forms.PictureBox pictureBox1;
        protected System.Windows.Forms.TextBox txtKeyword;
        protected System.Windows.Forms.Panel pnlSearchBox;
        protected System.Windows.Forms.ListView listView1;
        protected System.Windows.Forms.ColumnHeader colCode;
        protected System.Windows.Forms.ColumnHeader colPName;
        protected System.Windows.Forms.ColumnHeader colPModel;
        protected System.Windows.Forms.ColumnHeader colPStocks;
        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        protected System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        protected System.Windows.Forms.Label labNode;
        public System.Windows.Forms.TextBox txtNode;
        protected System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Panel panel2;
        private FormatTextBox txtFreight;
        private System.Windows.Forms.Label label5;
        private FormatTextBox txtTaxRate;
        private System.Windows.Forms.Label labMoney;
        private System.Windows.Forms.Label labTaxRate;
        private System.Windows.Forms.Label labTotalTax;
        private System.Windows.Forms.Label labTotal;
        protected System.Windows.Forms.ComboBox cmbOrigin;
        protected System.Windows.Forms.Label labOrigin;
        private System.Windows.Forms.PictureBox btnAddCompany;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cmbLogisticsCompany;
        protected System.Windows.Forms.ComboBox txtMaster;
        private SplitButtonDemo.SplitButton btnImport;
        private System.Windows.Forms.ContextMenuStrip menuImport;
        private System.Windows.Forms.ToolStripMenuItem menuImportFromExcel;
        private System.Windows.Forms.ToolStripMenuItem menuImportFromPDJ;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colProps;
        private System.Windows.Forms.DataGridViewTextBoxColumn colUnit;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCount;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPrice;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMoney;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDisRate;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDisMoney;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTax;
        private System.Windows.Forms.DataGridViewButtonColumn colDelete;
        private SplitButtonDemo.SplitButton btnPrint;
        private System.Windows.Forms.ContextMenuStrip menuPrint;
        private System.Windows.Forms.ToolStripMenuItem menuPrintForm;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuTemplate;
        private System.Windows.Forms.ToolStripMenuItem menuReset;
        private System.Windows.Forms.ToolStripMenuItem menuPrintLabel;
    }
}
