/*
 * Shows or edits an outbound stock form: a header of warehouse, business type, date, company,
 * handler, origin shop, freight, discount and tax rate, plus a product grid. The constructor
 * configures the controls from the form type and the read-only flag, fills the drop-downs, and in
 * editable mode calls AddRow one hundred times. BindData copies a loaded StockForm into the header
 * and sets the action links by permission. It then either calls LoadDetailData with the form's
 * SBID or passes the details to BindGridViewItems. BindGridViewItems merges consecutive details of
 * one group into a single grid row through BuildRowDataFromDetail, which keeps spec quantities and
 * discounted money running by ref.
 */
using System;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Enumerations;
using Evmenia.DranoNo.Windows.WinForms.MyControl;
using LORLARA.MMS.Components;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using ThoughtWorks.QRCode.Codec;
using System.Drawing.Printing;
using System.Text.RegularExpressions;
using FormType = LORLARA.MMS.Components.Enumerations.FormType;


namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmTakeOut : BasicForm
    {
        /// <summary>
        /// Form being shown or edited; the constructor treats null or an SBID of zero or less as a
        /// new outbound form, and read-only mode dereferences it without a null check.
        /// </summary>
        private StockForm stockForm;
        /// <summary>
        /// Drives the title, the note label, which warehouses are offered, the preselected business
        /// type and, for PR, reading the reason instead of the note and hiding prices.
        /// </summary>
        private FormType formType;
        private double total = 0;
		private double allmoney = 0;
        /// <summary>
        /// Cleared by BindGridViewItems once it has filled the grid, so rows loaded from a saved
        /// form do not count as user edits.
        /// </summary>
        private bool changedItems = false;
        private bool readOnly;
        private System.ComponentModel.BackgroundWorker requestCompanyWorker;
        private string tempOrderId;
        private int printed;
		private DateTime setupTime = AppCache.SystemTime.AddDays(-1);
        private DateTime txtKeywordEnterTime = AppCache.SystemTime;
        private bool firstCheckAreaMap = true;
		/// <summary>
		/// The constructor sets this before InitializeComponent and reads it later to pick between
		/// the read-only and the editable layout.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("是否只读，非只读时可以编辑选项框的文本")]
        [System.ComponentModel.Category("自定义")]
        [System.ComponentModel.DefaultValue("false")]
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
            }
        }
      
        public FrmTakeOut()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Pass readOnly true only with a non-null stockForm: that path appends stockForm.Code and
        /// its status to the title and never adds blank rows.
        /// </summary>
        public FrmTakeOut(FormType type, StockForm stockForm, bool readOnly)
        {
            this.stockForm = stockForm;
            this.formType = type;
            this.ReadOnly = readOnly;
            InitializeComponent();
            this.Width = 810;            
            InitializeLastSize();
            // KeyPreview lets the form receive key presses before the focused control, so
            // Utility.Form_KeyPress can act on them for the whole form.
            if (UserSetting.UseEnterForTab)
            {
                this.KeyPreview = true;
                this.KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }

            this.cmbCompany.KeyDown += new KeyEventHandler(Utility.Combobox_KeyDown);
            // The base title comes from the form type; the read-only, new or existing branch below
            // appends a suffix to it.
            this.Text = EnumCollection.GetFormTypeName(type);

			// For PR the note box is relabelled as the return reason, and BindData fills it from
			// stockForm.Reason instead of Note.
			if (type == FormType.PR)
            {
                labNode.Text = "退货原由";
            }
			if (type == FormType.SO)
            {
                chkWholesale.Visible = true;
            }
			

            txtDate.Value = AppCache.SystemTime;
            //绑定仓库
            List<WareHouse> whList = new List<WareHouse>();
			// SO forms list only warehouses that allow outbound stock.
			if (type == FormType.SO)
            {
                whList.AddRange(AppCache.WareHouseListAlowOut);
            }
            else
            {
                whList.AddRange(AppCache.WareHouseList);
            }
            cmbWareHouse.DataSource = whList;
            cmbWareHouse.DisplayMember = "Name";
            cmbWareHouse.ValueMember = "WareHouseId";
            // A DefaultWarehouse of zero or less falls back to DefaultOutWarehouse. If neither is
            // positive, or the id is missing from the bound list (SO lists only outbound-allowed
            // warehouses), the selection made by data binding stays.
            int defaultWarehouseId=UserSetting.DefaultWarehouse;
            if(defaultWarehouseId <=0){
                defaultWarehouseId=	UserSetting.DefaultOutWarehouse;
            }
            if (defaultWarehouseId > 0)
            {
                for (int i = 0; i < cmbWareHouse.Items.Count; i++)
                {
                    WareHouse warehouse = cmbWareHouse.Items[i] as WareHouse;
                    if (warehouse.WareHouseId == defaultWarehouseId)
                    {
                        cmbWareHouse.SelectedIndex = i;
                        break;
                    }
                }
            }

            //绑定业务类型                        
            List<Option> typeoptions = new List<Option>();
			// Option values match FormType names, so the loop below can select the entry equal to
			// formType.ToString(); the five values differ, so at most one matches, and another
			// type leaves the default selection.
			typeoptions.Add(new Option("SO", "销售出库"));
            typeoptions.Add(new Option("PR", "退货返厂"));
            typeoptions.Add(new Option("RE", "换货出库"));
            typeoptions.Add(new Option("IU", "库存报废"));
            typeoptions.Add(new Option("IO", "其他出库"));

			cmbType.DataSource = typeoptions;
            cmbType.DisplayMember = "Text";
            cmbType.ValueMember = "Value";
            foreach (Option opt in cmbType.Items)
            {
                if (opt.Value.Equals(formType.ToString()))
                {
                    cmbType.SelectedValue = opt.Value;
                }
            }
            //绑定经办人
            txtMaster.Enabled = !Utility.CheckOperation(Operation.销售出库编辑经办人);
            if (txtMaster.Enabled)
                txtMaster.DataSource = AppCache.MasterList;
            txtMaster.Text = Utility.Ticket.NickName;
            if (string.IsNullOrEmpty(txtMaster.Text))
                txtMaster.Text = Utility.Ticket.UserName;

            //绑定店铺            
            cmbOrigin.Items.Clear();
            // The origin list always starts with the physical-store entry at index 0 and ends with
            // the catch-all entry. Each cached status adds one entry in between: a known
            // two-letter prefix with a colon is swapped for a platform label and its first three
            // characters are dropped, otherwise the default label is joined to the full nick.
            // BindData matches these "label:nick" strings.
            cmbOrigin.Items.Add("实体店");
            if (AppCache.TaobaoStatusList != null)
            {
                foreach (TaobaoStatus ts in AppCache.TaobaoStatusList)
                {
                    if (ts.Nick.StartsWith("JD:"))
                        cmbOrigin.Items.Add("京东网店:" + ts.Nick.Remove(0, 3));
                    else if (ts.Nick.StartsWith("AL:"))
                        cmbOrigin.Items.Add("阿里巴巴:" + ts.Nick.Remove(0, 3));
                    else if (ts.Nick.StartsWith("AS:"))
                        cmbOrigin.Items.Add("阿里淘工厂:" + ts.Nick.Remove(0, 3));
                    else if (ts.Nick.StartsWith("WD:"))
                        cmbOrigin.Items.Add("微店网店:" + ts.Nick.Remove(0, 3));
                    else if (ts.Nick.StartsWith("YZ:"))
                        cmbOrigin.Items.Add("有赞网店:" + ts.Nick.Remove(0, 3));
                    else if (ts.Nick.StartsWith("ZH:"))
                        cmbOrigin.Items.Add("折800商城:" + ts.Nick.Remove(0, 3));
                    else if (ts.Nick.StartsWith("PD:"))
                        cmbOrigin.Items.Add("拼多多:" + ts.Nick.Remove(0, 3));
                    else if (ts.Nick.StartsWith("DY:"))
                        cmbOrigin.Items.Add("抖音:" + ts.Nick.Remove(0, 3));
                    else if (ts.Nick.StartsWith("KS:"))
                        cmbOrigin.Items.Add("快手:" + ts.Nick.Remove(0, 3));
                    else if (ts.Nick.StartsWith("HS:"))
                        cmbOrigin.Items.Add("小红书:" + ts.Nick.Remove(0, 3));
                    else if (ts.Nick.StartsWith("WX:"))
                        cmbOrigin.Items.Add("微信小店:" + ts.Nick.Remove(0, 3));
                    else
                        cmbOrigin.Items.Add("淘宝网店:" + ts.Nick);
                }
            }
            cmbOrigin.Items.Add("其他网店");
            cmbOrigin.SelectedIndex = 0;
           
            // Uses the cached logistics companies when the cache is filled, otherwise calls
            // LoadCompanyData.
            if (AppCache.LogisticsCompanyList != null)
            {
                BindLogisticsCompany();
            }else{
                LoadCompanyData();
            }

            if (ReadOnly)
            {
                this.Text += " [" + stockForm.Code + "]";
                // Status suffix: an OrganId starting with "DEL" marks a deleted form, which takes
                // precedence over IsAudit "1" (audited); every other value shows as unaudited.
                if (stockForm.OrganId.StartsWith("DEL"))
                {
                    this.Text += " (已删除)";
                }
                else if (stockForm.IsAudit.Equals("1"))
                {
                    this.Text += " (已审核)";
                }
                else
                {
                    this.Text += " (未审核)";
                }    
                // Read-only mode hides the delete column and OK button and locks every header
                // input, leaving only the cancel button, relabelled as back.
                this.grdProducts.Columns["colDelete"].Visible = false;
                this.grdProducts.ReadOnly = true;
                this.btnOK.Visible = false;
                btnCancel.Text = "返回";
                cmbWareHouse.Enabled = false;
                cmbType.Enabled = false;
                cmbOrigin.Enabled = false;
                chkWholesale.Enabled = false;
                txtFreight.ReadOnly = true;
                txtFreightCost.ReadOnly = true;
                cmbLogisticsCompany.Enabled = false;
                txtDiscount.ReadOnly = true;
                txtTaxRate.ReadOnly = true;
                txtNode.ReadOnly = true;
                txtDate.Enabled = false;
                cmbCompany.SetReadOnly();
                this.txtMaster.Enabled = false;
            }
            else
            {
                // An existing form being edited keeps its code in the title and locks the business
                // type so the form cannot change type.
                if (stockForm == null || stockForm.SBID <= 0)
                {
                    this.Text += " [新增出库]";
                }
                else
                {
                    this.Text += " [" + stockForm.Code + "]";
                    cmbType.Enabled = false;
                }                 
                // Pre-creates blank rows; BindGridViewItems later writes into the first row whose
                // Tag is null and appends rows only past the end.
                for (int i = 0; i < 100; i++)
                {
                    AddRow();
                }
            }

            //绑定增票
            if (type == FormType.SO)
            {
                // SO forms take their default rate from the VATRate
                // setting, or "0" when it is unset.
                this.txtTaxRate.Text = AppCache.GetSystemSettingValue("VATRate", "0");
            }

            // The tax box, labels and tax column are shown when the entered rate parses above zero
            // or the stored form has a positive TaxRate. For SO the text was just set from
            // VATRate, so that setting alone can make them visible.
            if (Utility.ParseDouble(txtTaxRate.Text) > 0 || (stockForm != null && stockForm.TaxRate > 0))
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
			// Export is offered only for an existing form and import only for a new one.
			btnExport.Visible = stockForm != null;
            btnImport.Visible = stockForm == null;
            BindElogisticsItem();
        }
        
        /// <summary>
        /// 绑定窗口
        /// </summary>
        private void BindData()
        {
            // Does nothing for a new form; every step below assumes a loaded stockForm.
            if (stockForm != null)
            {
                cmbWareHouse.SelectedValue = stockForm.TargetWAID;
                txtDate.Value = stockForm.CreateDate;
                cmbCompany.Text = stockForm.Company;
                this.txtMaster.Text = stockForm.Master;
                if (formType.Equals(FormType.PR))
                    txtNode.Text = stockForm.Reason;
                else
                    txtNode.Text = stockForm.Note;
                txtFreight.Text = stockForm.Freight.ToString();
                txtFreightCost.Text = stockForm.FreightCost.ToString();
                cmbLogisticsCompany.Text = stockForm.LogisticsCompany; 
                txtDiscount.Text = stockForm.Discount.ToString();
                // TaxRate is stored as a fraction and shown as a percentage, e.g. 0.5 becomes
                // "50"; BuildRowDataFromDetail divides it by 100 again.
                txtTaxRate.Text = (stockForm.TaxRate * 100).ToString();                               
                // 匹配指定店铺
                for (int i = 0; i < cmbOrigin.Items.Count; i++)
                {
                    // Entries with a colon after the first character match "Note1:OrderSource",
                    // or, when OrderSource is the literal "Taobao", the first entry with that
                    // default label prefix. Entries without a colon must equal Note1. The first
                    // hit wins; with none, index 0 stays. Example: Note1 "X" and OrderSource "s1"
                    // select "X:s1".
                    if (cmbOrigin.Items[i].ToString().IndexOf(":") > 0)
                    {
                        if (cmbOrigin.Items[i].ToString().Equals(stockForm.Note1 + ":" + stockForm.OrderSource))
                        {
                            cmbOrigin.SelectedIndex = i;
                            break;
                        }
                        else if ("Taobao".Equals(stockForm.OrderSource) && cmbOrigin.Items[i].ToString().StartsWith("淘宝网店:"))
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
                if (ReadOnly)
                {
                    // Deleted forms get no action links. For the others the grid is emptied first,
                    // then audit shows only for an unaudited form with audit permission, and edit
                    // and delete only when the own-records restriction does not apply or the
                    // current user is the operator.
                    if (!stockForm.OrganId.StartsWith("DEL"))
                    {
                        grdProducts.Rows.Clear();
                        pnlMoreAction.Visible = true;//显示更多操作面板
                        btnAudit.Visible = false;
                        btnEdit.Visible = false;
                        btnDel.Visible = false;                        
                        if (Utility.CheckOperation(Operation.审核出库单) && stockForm.IsAudit == "0")     
                        {
                            btnAudit.Visible = true;
                        }

                        if (!Utility.CheckOperation(Operation.出库入库编辑删除自己经手的) || stockForm.OperatorId.Equals(Utility.Ticket.UserId))
                        {
                            // Edit also requires SBCID to differ from 6.
                            if (Utility.CheckOperation(Operation.编辑出库单) && stockForm.SBCID != 6)
                            {
                                btnEdit.Visible = true;
                            }
                            if (Utility.CheckOperation(Operation.删除出库单))
                            {
                                btnDel.Visible = true;
                            }
                        }
                        // The panel is hidden when none of the three links qualifies.
                        pnlMoreAction.Visible = btnAudit.Visible || btnDel.Visible || btnEdit.Visible;
                    }
                }
                // Details not yet attached to the form are fetched by SBID; otherwise the attached
                // list is bound directly.
                if (stockForm.Items == null)
                {
                    LoadDetailData(stockForm.SBID);
                }
                else
                {
                    BindGridViewItems(stockForm.Items);
                }
                pnlProductCell.Visible = false;
                grdProducts.CurrentCell = null;                
            }
        }

        /// <summary>
        /// 绑定表格商品项
        /// </summary>
        /// <param name="items"></param>
        private void BindGridViewItems(List<StockFormDetail> items)
        {            
            // The change handler is detached so writing cell values does not trigger per-cell
            // recalculation, and it is reattached after SumMoney has computed the totals once.
            grdProducts.CellValueChanged -= new DataGridViewCellEventHandler(grdProducts_CellValueChanged);
            // Leaves stockRow one before the first row whose Tag is null, or at Count - 1 when
            // every row is tagged. Example: rows 0 and 1 tagged, row 2 blank gives 1, so the first
            // new group lands in row 2. An empty grid keeps -1, so the first group is appended as
            // row 0.
            int stockRow = -1;
            for (; stockRow < grdProducts.Rows.Count - 1; stockRow++)
            {
                //从第一个空行开始进行赋值
                if (grdProducts.Rows[stockRow + 1].Tag == null)
                {
                    break;
                }
            }
            int lastGroup = -1;                      
            object[] rowData = null;
            Product curProduct = null;
            Dictionary<string, double> props = null;
            double totalDisMoney = 0;
            foreach (StockFormDetail sfd in items)
            {
                // Only consecutive details with the same non-negative Group merge into the current
                // row, which is overwritten with cumulative values; a negative Group, or a repeat
                // after another group, starts a new row.
                if (sfd.Group == lastGroup && sfd.Group >= 0)
                {
                    rowData = BuildRowDataFromDetail(curProduct, sfd, ref props, ref totalDisMoney);
                }
                else
                {
                    //规格初始化
                    props = new Dictionary<string, double>();
                    //金额初始化
                    totalDisMoney = 0;
                    //商品
                    curProduct = AppCache.GetProduct(sfd.ItemId);
                    //行数据
                    rowData = BuildRowDataFromDetail(curProduct, sfd, ref props, ref totalDisMoney);
                    stockRow++;
                }
                int index = stockRow;
                // Rows past the grid's end are appended, and Rows.Add returns the new row's index.
                if (index >= grdProducts.Rows.Count)
                {
                    index = grdProducts.Rows.Add(rowData);
                }
                else
                {
                    grdProducts.Rows[index].SetValues(rowData);
                }
                // The row Tag holds the Product, possibly null, and the spec cell's Tag holds the
                // group's quantity dictionary only when it has entries; the same dictionary object
                // is reused for the whole group.
                grdProducts.Rows[index].Tag = curProduct;
                if (props.Count > 0)
                {
                    grdProducts.Rows[index].Cells[1].Tag = props;
                }
                lastGroup = sfd.Group;
            }            
            // Totals are computed once from the finished rows, and changedItems is reset so
            // loading is not seen as an edit.
            SumMoney();
            grdProducts.CellValueChanged += new DataGridViewCellEventHandler(grdProducts_CellValueChanged);
            pnlProductCell.Visible = false;
            changedItems = false;
        }

        private StockForm editAuditedForm;
        private bool auditFlag = true;

        /// <summary>
        /// Returns the cells in grid column order: name, spec text, unit, quantity, price, money,
        /// discount rate, discounted money, tax, delete label. props and totalDisMoney carry across
        /// a group, so a merged row shows group totals. The tax cell is the rate percent / 100
        /// times the running discounted money, rounded to 3 places, e.g. 13 and 100 give 13. It is
        /// 0 unless the tax box is visible and its Validate returns true.
        /// </summary>
        private Object[] BuildRowDataFromDetail(Product product, StockFormDetail sfd, ref Dictionary<string, double> props, ref double totalDisMoney)
        {
            double money = sfd.Money;
            double quantity = sfd.Num;
            totalDisMoney += sfd.DiscountMoney;
            string code = product == null ? "[已删]" + sfd.ItemName : "[" + product.Code + "]" + product.Name;             
            string unit = product == null ? "件" : product.Unit;
            string salePropsText = null;
            // In SKU mode specs are keyed by SkuCode; otherwise by the key
            // DlgSelectProps.ParseKeyFromProps builds from the SpecProps XML. A detail without a
            // spec leaves props unchanged, so in a group that already has specs the row still
            // shows the group sum.
            if (Utility.EnableSkuMode)
            {
                if (!String.IsNullOrEmpty(sfd.SkuCode))
                {
                    if (props.ContainsKey(sfd.SkuCode))
                    {
                        props[sfd.SkuCode] += sfd.Num;
                    }
                    else
                    {
                        props.Add(sfd.SkuCode, sfd.Num);
                    }
                    // The text is rebuilt from the whole dictionary on each call, so the merged
                    // row lists every spec of the group so far.
                    salePropsText = BuildSalePropsText(product == null ? null : product.SkuItems, props, unit);
                }                
            }
            else
            {
                if (sfd.SpecProps != null)
                {
                    string key = DlgSelectProps.ParseKeyFromProps(Prop.ParseXml(sfd.SpecProps));
                    if (props.ContainsKey(key))
                    {
                        props[key] += sfd.Num;
                    }
                    else
                    {
                        props.Add(key, sfd.Num);
                    }
                    salePropsText = BuildSalePropsText(props, unit);
                }                
            }
            // With specs, the count is the sum of all spec quantities in the group, and money is
            // recomputed from the current detail's price rather than summed. Example: props {A: 2,
            // B: 3} at price 9.99 gives quantity 5 and money 49.95.
            if (props.Count > 0)
            {                
                quantity = 0;
                foreach (string k in props.Keys)
                {
                    quantity += props[k];
                }
                money = Math.Round(quantity * sfd.Price, 2);
            }
            // The row price is the current detail's unit price, unlike quantity and money, which
            // may be group totals.
            double price = sfd.Price;
            // For PR forms owned by another operator, price, money and the
            // running discount total are shown as 0 when this operation check passes. Because
            // totalDisMoney is by ref, the group total stays 0 for the rest of the group as well.
            if (Utility.CheckOperation(Operation.查看出库入库记录))
            {
                if (formType.Equals(FormType.PR))
                {
                    if (stockForm != null && stockForm.OperatorId != Utility.Ticket.UserId)
                    {
                        price = 0;
                        money = 0;
                        totalDisMoney = 0;
                    }
                }
            }
            //明细行数据
            return new Object[]{
                                code,
                                salePropsText,
                                unit,
                                quantity,
                                price,
                                money,
                                sfd.DiscountRate,     
                                Math.Round(totalDisMoney,2),
                                this.txtTaxRate.Visible && this.txtTaxRate.Validate() ? Math.Round(Utility.ParseDouble(this.txtTaxRate.Text) / 100 * totalDisMoney,3) : 0,
                                "删除"
                            };        
        }

        /// <summary>
        /// 解析规格XML
        /// </summary>
        /// <param name="saleProps"></param>
        /// <returns></returns>
        public static string ParseSalePropsXml(string saleProps)
        {
            // Returns the attributes of the document's first node as name="value" pairs joined by
            // commas, e.g. <p color="red" size="L"/> gives color="red",size="L"; a node without
            // attributes gives an empty string.
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(saleProps);
            System.Xml.XmlNode root = doc.FirstChild;
            System.Text.StringBuilder sbCells = new System.Text.StringBuilder();
            foreach (System.Xml.XmlAttribute attr in root.Attributes)
            {
                if (sbCells.Length > 0)
                    sbCells.Append(",");
                sbCells.Append(attr.Name + "=\"" + attr.Value + "\"");
            }
            doc = null;
            return sbCells.ToString();
        }

        /// <summary>
        /// Each key with a positive quantity becomes one line. The regex removes every "name=" part
        /// and all quotes, then commas turn into underscores: key color="red",size="L" with 3 and
        /// unit "pcs" gives "red_L (3pcs) \n". Zero or negative quantities are skipped.
        /// </summary>
        private static string BuildSalePropsText(Dictionary<string, double> props, string unit)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string key in props.Keys)
            {
                if (props[key] > 0)
                {
                    System.Text.RegularExpressions.Regex regx = new System.Text.RegularExpressions.Regex("([^=,]+)=|\"");
                    sb.Append(string.Format("{0} ({1}{2}) \n", regx.Replace(key, string.Empty).Replace(",", "_"), props[key], unit));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// SKU variant of the spec text: each positive entry is labelled with the SkuName found by
        /// AppCache.FindSkuItem, or with the raw SKU code when that returns null.
        /// </summary>
        private static string BuildSalePropsText(List<SkuItem> skus, Dictionary<string, double> props, string unit)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string key in props.Keys)
            {
                if (props[key] > 0)
                {
                    SkuItem si = AppCache.FindSkuItem(skus,key);
                    sb.Append(string.Format("{0} ({1}{2}) \n", si == null ? key : si.SkuName, props[key], unit));
                }
            }
            return sb.ToString();
        }

        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Panel panel1;
        protected System.Windows.Forms.ComboBox cmbType;
        protected System.Windows.Forms.Label labType;
        protected System.Windows.Forms.ComboBox cmbWareHouse;
        protected System.Windows.Forms.Label label2;
        protected System.Windows.Forms.DateTimePicker txtDate;
        protected System.Windows.Forms.Label label3;
        protected System.Windows.Forms.Label labCompany;
        protected CompanyCombox cmbCompany;
        /// <summary>
        /// Each row's Tag holds its Product, and cell 1's Tag the spec-quantity dictionary; a null
        /// row Tag marks a row as free for BindGridViewItems.
        /// </summary>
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
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label labTotal;
        /// <summary>
        /// Holds the rate as a percentage; its visibility decides whether the tax column and tax
        /// total are shown and whether row tax is computed.
        /// </summary>
        private FormatTextBox txtTaxRate;
        private System.Windows.Forms.Label labMoney;
        private System.Windows.Forms.Label labTaxRate;
        private System.Windows.Forms.Label labTotalTax;
        /// <summary>
        /// Visible only for an existing form, while btnImport is visible only for a new one.
        /// </summary>
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnImport;
        private FormatTextBox txtFreight;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// Items follow the "label:nick" format built in the constructor, which BindData compares
        /// with Note1 and OrderSource.
        /// </summary>
        protected System.Windows.Forms.ComboBox cmbOrigin;
        protected System.Windows.Forms.Label labOrigin;
        private FormatTextBox txtDiscount;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.PictureBox btnAddCompany;
        private System.Windows.Forms.ToolTip toolTip1;
        private FormatTextBox txtFreightCost;
        private System.Windows.Forms.Label label6;
        /// <summary>
        /// Shown only for SO forms and disabled in read-only mode.
        /// </summary>
        private System.Windows.Forms.CheckBox chkWholesale;
        private System.Windows.Forms.ComboBox cmbLogisticsCompany;
        private System.Windows.Forms.Label label7;
        /// <summary>
        /// A combo box whose master list is bound only when it is enabled; BindData overwrites its
        /// text with the stored handler.
        /// </summary>
        protected System.Windows.Forms.ComboBox txtMaster;
        /// <summary>
        /// The column order must match the array BuildRowDataFromDetail returns, since rows are
        /// filled positionally with Rows.Add and SetValues.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colProps;
        private System.Windows.Forms.DataGridViewTextBoxColumn colUnit;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCount;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPrice;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMoney;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDisRate;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDisMoney;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTax;
        /// <summary>
        /// The delete button column is hidden in read-only mode; BuildRowDataFromDetail fills its
        /// cell with the delete label.
        /// </summary>
        private System.Windows.Forms.DataGridViewButtonColumn colDelete;
        private SplitButtonDemo.SplitButton btnPrint;
        private System.Windows.Forms.ContextMenuStrip menuPrint;
        private System.Windows.Forms.ToolStripMenuItem menuPrintForm;
        private System.Windows.Forms.ToolStripMenuItem menuPrintExpress;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuTemplate;
        private System.Windows.Forms.ToolStripMenuItem menuReset;
        /// <summary>
        /// Holds the edit, delete and audit links; BindData shows it only for a read-only,
        /// non-deleted form with at least one permitted link.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel pnlMoreAction;
        private System.Windows.Forms.LinkLabel btnEdit;
        private System.Windows.Forms.LinkLabel btnDel;
        private System.Windows.Forms.LinkLabel btnAudit;
        private System.Windows.Forms.ToolStripMenuItem menuPrintYUNDA;
        private System.Windows.Forms.ToolStripMenuItem menuPrintSF;
        private System.Windows.Forms.ToolStripMenuItem menuPrintYTO;
        private System.Windows.Forms.ToolStripMenuItem menuPrintEMS;
        private System.Windows.Forms.ToolStripMenuItem menuPrintEYB;
        private System.Windows.Forms.ToolStripMenuItem menuPrintZTO;
        private System.Windows.Forms.ToolStripMenuItem menuPrintSTO;
        private System.Windows.Forms.ToolStripMenuItem menuPrintQFKD;
        private System.Windows.Forms.ToolStripMenuItem menuPrintTTKDEX;
        private System.Windows.Forms.ToolStripMenuItem menuPrintHTKY;
        private System.Windows.Forms.ToolStripMenuItem menuPrintFAST;
        private System.Windows.Forms.ToolStripMenuItem menuPrintUC;
        private System.Windows.Forms.ToolStripMenuItem menuPrintPOSTB;
        private System.Windows.Forms.ToolStripMenuItem menuPrintZJS;
        private System.Windows.Forms.ToolStripMenuItem menuPrintGTO;
        private System.Windows.Forms.ToolStripMenuItem menuPrintDBKD;
        private System.Windows.Forms.ToolStripMenuItem menuPrintJDKD;
        private System.Windows.Forms.ToolStripMenuItem menuPrintLE38288910;
        private System.Windows.Forms.Label labWeight;
        private System.Windows.Forms.ToolStripMenuItem menuPrintPOST_5000000007756;
        private System.Windows.Forms.ToolStripMenuItem menuPrintBESTQJT;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        private System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn1;
        private System.Windows.Forms.ToolStripMenuItem menuPrintAne56;
        private System.Windows.Forms.ToolStripMenuItem menuPrintKYSY;
        private System.Windows.Forms.ToolStripMenuItem menuPrintSNWL;
        private System.Windows.Forms.ToolStripMenuItem menuPrintSURE;
        private System.Windows.Forms.ToolStripMenuItem menuPrintCP468398;
        private System.Windows.Forms.ToolStripMenuItem menuPrintCP443514;
        private System.Windows.Forms.ToolStripMenuItem menuPrintCN7000001009020;
        private System.Windows.Forms.ToolStripMenuItem menuPrint3108002701_1011;
        private System.Windows.Forms.ToolStripMenuItem menuPrintCN7000001000869;
        private System.Windows.Forms.ToolStripMenuItem menuPrintCN7000001021040;
        private System.Windows.Forms.ToolStripMenuItem menuPrintCN7000001017817;
        private System.Windows.Forms.ToolStripMenuItem menuPrint2744832184_543;
        private System.Windows.Forms.ToolStripMenuItem menuPrintHOAU;
        private System.Windows.Forms.ToolStripMenuItem menuPrintCP570969;
        private System.Windows.Forms.ToolStripMenuItem menuPrint2383545689_32;
        private System.Windows.Forms.ToolStripMenuItem menuPrintLB;
        private System.Windows.Forms.ToolStripMenuItem menuPrintZYKD;
        private System.Windows.Forms.ToolStripMenuItem menuPrintXFWL;
        private System.Windows.Forms.ToolStripMenuItem menuPrintFWSY;
        private System.Windows.Forms.ToolStripMenuItem menuPrintCN7000001003876;
        private System.Windows.Forms.ToolStripMenuItem menuPrintCP449455;
        private System.Windows.Forms.ToolStripMenuItem menuPrintCP446881;
        private System.Windows.Forms.ToolStripMenuItem menuPrintCP471906;
        private System.Windows.Forms.ToolStripMenuItem menuPrintCN7000001028572;
        private System.Windows.Forms.ToolStripMenuItem menuPrintLE10576340;
        private System.Windows.Forms.ToolStripMenuItem menuPrintLE43020550;
    }
}
