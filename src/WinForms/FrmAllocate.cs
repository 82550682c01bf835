/*
 * Edits a stock transfer document that moves products from a source warehouse to a target
 * warehouse. It shows a grid of product rows, a floating keyword box with a result list for
 * picking products, option dialogs for products with SKUs or spec properties, and background HTTP
 * calls that load or save the document. BindGridViewItems folds details that share a Group into
 * one row whose option quantities live in the Tag of cell 1, and GetItems turns rows back into
 * details, one per positive option. Each product row keeps its Product in the row Tag; untagged
 * rows count as blank and are skipped by SumMoney and GetItems. SumMoney keeps total, allmoney and
 * the status labels current, CheckData reads total before btnOK_Click starts an add or modify
 * worker, and every worker completion returns early if the form is already disposed.
 */
#region
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using LORLARA.MMS.Components.Enumerations;
using Evmenia.DranoNo.Components.Enumerations;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Enumerations;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;

#endregion

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmAllocate : BasicForm
    {
        /// <summary>
        /// Time of form load; grdProducts_CellEnter ignores cell entries within one second of it.
        /// It starts one day back so the guard is not active before FrmAllocate_Load sets it.
        /// </summary>
        private DateTime setupTime = AppCache.SystemTime.AddDays(-1);
        /// <summary>
        /// Time the keyword box last got focus; txtKeyword_Leave pulls focus back if focus is lost
        /// within 100 ms of this.
        /// </summary>
        private DateTime txtKeywordEnterTime = AppCache.SystemTime;
        private readonly List<StockFormDetail> importItems = new List<StockFormDetail>();
        /// <summary>
        /// Set to true once rows are edited, removed or filled from a dialog or scan;
        /// BindGridViewItems resets it to false, and the modify request sends it as param2.
        /// </summary>
        private bool changedItems;

        /// <summary>
        ///     调拨单
        /// </summary>
        private StockForm stockForm;

        /// <summary>
        /// Sum of quantity cells over valid product rows, kept by SumMoney; CheckData refuses to
        /// save while it is zero.
        /// </summary>
        private double total;
        /// <summary>
        /// Sum of the rounded row amounts, kept by SumMoney and saved as the document's Money.
        /// </summary>
        private double allmoney;
        /// <summary>
        /// Backing field of ReadOnly; the main constructor sets it before the controls are built.
        /// </summary>
        public bool readOnly;
        protected Panel panel1;
        protected ComboBox cmbFromWH;
        protected Label labType;
        protected ComboBox cmbWareHouse;
        protected Label label2;
        protected DateTimePicker txtDate;
        protected Label label3;
        /// <summary>
        /// Product rows. Columns by index are 0 name, 1 spec text with the options dictionary in
        /// its Tag, 2 unit, 3 quantity, 4 price, 5 money and 6 delete button, and the handlers
        /// address cells by these indices.
        /// </summary>
        protected DataGridView grdProducts;
        /// <summary>
        /// Floating editor panel holding txtKeyword; grdProducts_CellEnter moves it over the name
        /// cell being entered.
        /// </summary>
        protected Panel pnlProductCell;
        protected PictureBox pictureBox1;
        protected TextBox txtKeyword;
        /// <summary>
        /// Drop-down of matching products; refreshList shows it under pnlProductCell.
        /// </summary>
        protected Panel pnlSearchBox;
        protected ListView listView1;
        protected ColumnHeader colCode;
        protected ColumnHeader colPName;
        protected ColumnHeader colPModel;
        protected ColumnHeader colPStocks;
        protected TableLayoutPanel pnlButtonBar;
        protected FlowLayoutPanel flowLayoutPanel1;
        protected Button btnOK;
        protected Button btnCancel;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel labMoney;
        private ToolStripStatusLabel labTotal;
        protected Label labNode;
        public TextBox txtNode;
        protected Label label1;
        private Button btnExport;
        private Button btnImport;
        private ComboBox txtMaster;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colProps;
        private DataGridViewTextBoxColumn colUnit;
        private DataGridViewTextBoxColumn colCount;
        private DataGridViewTextBoxColumn colPrice;
        private DataGridViewTextBoxColumn colMoney;
        private DataGridViewButtonColumn colDelete;

        /// <summary>
        /// Builds the controls only; none of the warehouse, key-handling or blank-row setup of the
        /// other constructor runs here.
        /// </summary>
        public FrmAllocate()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     显示调拨单，直接开单或修改
        /// </summary>
        /// <param name="stockForm">调拨单数据集</param>
        /// <param name="readOnly">只读标志</param>
        public FrmAllocate(StockForm stockForm, bool readOnly)
        {
            // The document and the read-only flag are stored before the controls exist. A null
            // stockForm, or one with SBID of 0 or less, is treated as a new document here and in
            // btnOK_Click.
            this.stockForm = stockForm;
            ReadOnly = readOnly;
            InitializeComponent();
            InitializeLastSize();
            // With the Enter-for-Tab setting, key preview lets the shared Utility.Form_KeyPress
            // handler see key presses before the focused control does.
            if (UserSetting.UseEnterForTab)
            {
                KeyPreview = true;
                KeyPress += Utility.Form_KeyPress;
            }
            // When this operation check returns true, the price and money columns (4 and 5) and
            // the money label are hidden. The same check makes plain products and scanned SKUs
            // enter with a price of 0.
            if (Utility.CheckOperation(1901))
            {
                grdProducts.Columns[4].Visible = false;
                grdProducts.Columns[5].Visible = false;
                labMoney.Visible = false;
            }
            Text = "库存调拨";
            txtDate.Value = AppCache.SystemTime;
            cmbWareHouse.DataSource = AppCache.WareHouseList;
            cmbWareHouse.DisplayMember = "Name";
            cmbWareHouse.ValueMember = "WareHouseId";

            // The default target is the user's default warehouse, or the default outbound one when
            // the first is 0 or less. If neither is positive, the combo box keeps its initial
            // selection.
            int iDefaultWarehouse = UserSetting.DefaultWarehouse;
            if (iDefaultWarehouse <= 0)
            {
                iDefaultWarehouse = UserSetting.DefaultOutWarehouse;
            }
            if (iDefaultWarehouse > 0)
            {
                // Looks for the list position with the matching id; when no warehouse matches, the
                // selection is left unchanged.
                for (int i = 0; i < cmbWareHouse.Items.Count; i++)
                {
                    WareHouse warehouse = cmbWareHouse.Items[i] as WareHouse;
                    if (warehouse.WareHouseId == iDefaultWarehouse)
                    {
                        cmbWareHouse.SelectedIndex = i;
                        break;
                    }
                }
            }

            // The source combo box is bound to cloned warehouses in a separate list. Two controls
            // bound to the same list object share one current position, so choosing a target would
            // otherwise also move the source.
            List<WareHouse> warehouseList = new List<WareHouse>();
            foreach (WareHouse warehouse in AppCache.WareHouseList)
            {
                WareHouse newWarehouse = warehouse.Clone();
                warehouseList.Add(newWarehouse);
            }
            cmbFromWH.DataSource = warehouseList;
            cmbFromWH.DisplayMember = "Name";
            cmbFromWH.ValueMember = "WareHouseId";

            // The handler field is editable only when this operation check returns false. Either
            // way it starts with the user's nickname, or the user name when the nickname is empty.
            txtMaster.Enabled = !Utility.CheckOperation(1904);
            if (txtMaster.Enabled)
            {
                txtMaster.DataSource = AppCache.MasterList;
            }
            txtMaster.Text = Utility.Ticket.NickName;
            if (string.IsNullOrEmpty(txtMaster.Text))
            {
                txtMaster.Text = Utility.Ticket.UserName;
            }
            // Read-only view: the delete column, grid editing and the OK button are all turned
            // off, and both warehouses are locked.
            if (ReadOnly)
            {
                Text += " [" + stockForm.Code + "]";
                grdProducts.Columns["colDelete"].Visible = false;
                grdProducts.ReadOnly = true;
                btnOK.Visible = false;
                btnCancel.Text = "返回";
                cmbFromWH.Enabled = false;
                cmbWareHouse.Enabled = false;
            }
            else
            {
                // A saved document (SBID above 0) keeps its source warehouse locked while it is
                // edited.
                if ((stockForm == null) || (stockForm.SBID <= 0))
                {
                    Text += " [新增调拨]";
                }
                else
                {
                    Text += " [" + stockForm.Code + "]";
                    cmbFromWH.Enabled = false;
                }
                // Pre-creates 100 blank rows. Blank rows have no Tag, so totals and GetItems
                // ignore them, and PushStockFormItem appends more when the last one is filled.
                for (int i = 0; i < 100; i++)
                {
                    AddRow();
                }
            }
            // Export is offered only for an existing document, whose Code is passed to the
            // exporter; import is offered only when no document was given.
            btnExport.Visible = (stockForm != null);
            btnImport.Visible = (stockForm == null);
        }

        /// <summary>
        ///     设置自定义属性，表示编辑框是否只读，非只读时可以编辑选项框的文本
        /// </summary>
        [Category("自定义")]
        [Browsable(true)]
        [DefaultValue("false")]
        [Description("是否只读，非只读时可以编辑选项框的文本")]
        public bool ReadOnly
        {
            // Also passed to both option dialogs and checked before a row is deleted.
            get { return readOnly; }
            set { readOnly = value; }
        }

        /// <summary>
        ///     刷新调拨单信息
        /// </summary>
        private void BindData()
        {
            // Called from FrmAllocate_Load and does nothing for a new document. Details already on
            // the document are bound at once; otherwise LoadDetailData fetches them in the
            // background, so the grid may still be empty when this returns.
            if (stockForm != null)
            {
                txtNode.Text = stockForm.Note;
                // Both warehouses are selected by id value, so they pick whichever list entries
                // carry the stored ids.
                cmbFromWH.SelectedValue = stockForm.OldWAID;
                cmbWareHouse.SelectedValue = stockForm.TargetWAID;
                txtDate.Value = stockForm.CreateDate;
                txtMaster.Text = stockForm.Master;
                if (stockForm.Items == null)
                {
                    LoadDetailData(stockForm.SBID);
                }
                else
                {
                    BindGridViewItems(stockForm.Items);
                }
                // Hides the overlay and clears the current cell, so no cell is left under edit
                // after binding.
                pnlProductCell.Visible = false;
                grdProducts.CurrentCell = null;
            }
        }

        /// <summary>
        ///     填充表格行并统计数量和金额
        /// </summary>
        /// <param name="items"></param>
        private void BindGridViewItems(List<StockFormDetail> items)
        {
            // Finds the last row before the first untagged row, so that new items fill the blank
            // rows after existing products. Example: rows 0 and 1 hold products and row 2 is
            // blank, so the loop stops with currentRow at 1 and the first detail lands in row 2.
            // When every row is tagged it ends at Count - 1, and the next row is appended.
            int currentRow = -1;
            for (; currentRow < grdProducts.Rows.Count - 1; currentRow++)
            {
                if (grdProducts.Rows[currentRow + 1].Tag == null)
                {
                    break;
                }
            }
            // Consecutive details with the same non-negative Group merge into one row; a negative
            // Group always starts a new row.
            int preGroup = -1;
            object[] rowData = null;
            Product product = null;
            Dictionary<string, double> salePropus = null;

            foreach (StockFormDetail stockFormDetail in items)
            {
                // Same group: the previous product and options dictionary are reused, the
                // dictionary gains this detail's option, and the same row is rewritten with the
                // larger totals, so currentRow does not advance.
                if ((stockFormDetail.Group == preGroup) && (stockFormDetail.Group >= 0))
                {
                    rowData = BuildRowDataFromDetail(product, stockFormDetail, ref salePropus);
                }
                else
                {
                    // New group: a fresh options dictionary and a product lookup. A product
                    // missing from the cache comes back null, and BuildRowDataFromDetail shows it
                    // with a deleted marker.
                    salePropus = new Dictionary<string, double>();
                    product = AppCache.GetProduct(stockFormDetail.ItemId);
                    rowData = BuildRowDataFromDetail(product, stockFormDetail, ref salePropus);
                    currentRow++;
                }
                int rowIndex = currentRow;
                // Rows past the end of the grid are appended; otherwise an existing blank row is
                // overwritten.
                if (rowIndex >= grdProducts.Rows.Count)
                {
                    rowIndex = grdProducts.Rows.Add(rowData);
                }
                else
                {
                    grdProducts.Rows[rowIndex].SetValues(rowData);
                }
                grdProducts.Rows[rowIndex].Tag = product;
                // Only rows with options get a dictionary in cell 1's Tag. GetItems, CellClick and
                // the dialogs treat a null Tag as a plain row.
                if (salePropus.Count > 0)
                {
                    grdProducts.Rows[rowIndex].Cells[1].Tag = salePropus;
                }
                preGroup = stockFormDetail.Group;
            }
            // Totals are recomputed once at the end, and changedItems is cleared because the grid
            // now matches what was bound.
            SumMoney();
            pnlProductCell.Visible = false;
            changedItems = false;
        }


        /// <summary>
        ///     在填充表格行时，根据明细获得行数据
        /// </summary>
        /// <param name="product">明细对应的商品</param>
        /// <param name="sfd">调拨明细</param>
        /// <param name="props">销售属性集合</param>
        /// <returns>行数据</returns>
        private static object[] BuildRowDataFromDetail(Product product, StockFormDetail sfd,
                                                       ref Dictionary<string, double> props)
        {
            // Returns the seven cell values for one row. A plain detail keeps its own Num and
            // Money. A detail with an SKU code (SKU mode) or spec properties (otherwise) adds its
            // quantity under its key in props, which the caller shares across a group. The row
            // then shows the sum over all keys, with money recomputed from this detail's price:
            // keys x=2 and y=3 at price 1.5 give quantity 5 and money 7.5.
            double money = sfd.Money;
            double totalNum = sfd.Num;
            // A cached product shows as "[code]name". A missing product falls back to the detail's
            // own name behind a marker, with the unit 件.
            string name = product == null ? "[已删]" + sfd.ItemName : "[" + product.Code + "]" + product.Name;
            string unit = product == null ? "件" : product.Unit;
            string spec = null;
            if (Utility.EnableSkuMode)
            {
                if (!string.IsNullOrEmpty(sfd.SkuCode))
                {
                    if (props.ContainsKey(sfd.SkuCode))
                    {
                        props[sfd.SkuCode] += sfd.Num;
                    }
                    else
                    {
                        props.Add(sfd.SkuCode, sfd.Num);
                    }
                    spec = BuildSalePropsText(product == null ? null : product.SkuItems, props, unit);
                }
            }
            else
            {
                if (sfd.SpecProps != null)
                {
                    // The key comes from the property XML through
                    // DlgSelectProps.ParseKeyFromProps, so details with equal properties add into
                    // one entry.
                    string propValue = DlgSelectProps.ParseKeyFromProps(Prop.ParseXml(sfd.SpecProps));
                    if (props.ContainsKey(propValue))
                    {
                        props[propValue] += sfd.Num;
                    }
                    else
                    {
                        props.Add(propValue, sfd.Num);
                    }
                    spec = BuildSalePropsText(props, unit);
                }
            }
            // When options exist, the row's quantity counts every key collected so far in the
            // group, not just this detail.
            if (props.Count > 0)
            {
                totalNum = 0;
                foreach (string key in props.Keys)
                {
                    totalNum += props[key];
                }
                money = Math.Round(totalNum * sfd.Price, 2);
            }

            object[] data = new object[]
                                {
                                    name,
                                    spec,
                                    unit,
                                    totalNum,
                                    sfd.Price,
                                    money,
                                    "删除"
                                };
            return data;
        }

        /// <summary>
        ///     从销售属性XML构造属性字符串
        /// </summary>
        /// <param name="saleProps">XML定义的属性树</param>
        /// <returns></returns>
        public static string ParseSalePropsXml(string saleProps)
        {
            // Loads the XML and joins the attributes of the document's first child node as
            // name="value" pairs, separated by commas, in attribute order. Example: <p color="red"
            // size="L"/> gives color="red",size="L". A node without attributes gives an empty
            // string, and text that is not XML makes LoadXml throw.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(saleProps);
            XmlNode node = xmlDoc.FirstChild;

            StringBuilder text = new StringBuilder();
            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (text.Length > 0)
                {
                    text.Append(",");
                }
                text.Append(attribute.Name + "=\"" + attribute.Value + "\"");
            }
            xmlDoc = null;
            return text.ToString();
        }

        /// <summary>
        ///     从销售属性XML构造属性字符串
        /// </summary>
        /// <param name="props">属性集合</param>
        /// <param name="unit">产品计价单位</param>
        /// <returns></returns>
        private static string BuildSalePropsText(Dictionary<string, double> props, string unit)
        {
            // Writes one line per key with a positive quantity: the label, then the quantity and
            // unit in brackets. The regex deletes every name= prefix and every quote, and commas
            // then become underscores. Example: key color="red",size="L" with quantity 3 and unit
            // 件 becomes red_L (3件) followed by a newline. Zero or negative entries are left out.
            StringBuilder text = new StringBuilder();
            foreach (string key in props.Keys)
            {
                if (props[key] > 0)
                {
                    Regex r = new Regex("([^=,]+)=|\"");
                    text.Append(string.Format("{0} ({1}{2}) \n", r.Replace(key, string.Empty).Replace(",", "_"), props[key], unit));
                }
            }
            return text.ToString();
        }

        /// <summary>
        ///     从销售属性XML构造属性字符串
        /// </summary>
        /// <param name="props">属性集合</param>
        /// <param name="unit">产品计价单位</param>
        /// <returns></returns>
        private static string BuildSalePropsText(List<SkuItem> skus, Dictionary<string, double> props, string unit)
        {
            // Same layout as the other overload, except the label is the SKU name that
            // AppCache.FindSkuItem finds in skus. A key with no matching SKU is shown as the raw
            // code.
            StringBuilder text = new StringBuilder();
            foreach (string key in props.Keys)
            {
                if (props[key] > 0)
                {
                    SkuItem sku = AppCache.FindSkuItem(skus, key);
                    text.Append(string.Format("{0} ({1}{2}) \n", sku == null ? key : sku.SkuName, props[key], unit));
                }
            }
            return text.ToString();
        }

        /// <summary>
        ///     窗口加载时的事件处理
        /// </summary>
        private void FrmAllocate_Load(object sender, EventArgs e)
        {
            // Stamps setupTime before binding, so cell entries raised while BindData fills the
            // grid do not open the product overlay during the next second. Focus then starts on
            // the handler field.
            Utility.WriteLine("FrmTakeOut_Load");

            setupTime = AppCache.SystemTime;
            BindData();
            grdProducts.ClearSelection();
            ActiveControl = txtMaster;
        }

        private void grdProducts_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            Utility.WriteLine("grdProducts_CellLeave");
        }

        /// <summary>
        ///     表格点击事件，对预定义的列触发动作
        /// </summary>
        private void grdProducts_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            Utility.WriteLine("grdProducts_CellClick");
            // Header clicks (row index -1) are ignored.
            if ((e.RowIndex < 0) || (e.RowIndex >= grdProducts.Rows.Count))
            {
                return;
            }
            switch (e.ColumnIndex)
            {
                // Delete column: the row is removed unless the form is read-only. The pending edit
                // is committed first so it does not stay attached to the removed row, and no blank
                // row replaces it.
                case 6:
                    if (!(grdProducts.Rows[e.RowIndex].IsNewRow||ReadOnly))
                    {
                        grdProducts.EndEdit();
                        grdProducts.Rows.RemoveAt(e.RowIndex);
                        changedItems = true;
                        SumMoney();
                    }
                    break;
                // Clicking the spec or quantity cell of a row that holds options reopens the
                // matching dialog, since that row's quantity cell is read-only. The dialogs read
                // the grid's current row, so this relies on the clicked row having become current.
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
            }
        }

        /// <summary>
        /// 单元格被选中时触发
        /// </summary>
        private void grdProducts_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            Utility.WriteLine("grdProducts_CellEnter ColumnIndex:" + e.ColumnIndex);
            // Skipped when the grid is read-only and during the first second after load.
            if ((grdProducts.ReadOnly)||(AppCache.SystemTime - setupTime).TotalMilliseconds <= 1000)
            {
                return;
            }
            // The name column is edited through the overlay, not the cell. The cell rectangle is
            // relative to the grid while the overlay sits on the form, so panel1's height (the
            // header docked above the grid) is added to Top. The result list goes right under the
            // overlay and shows only if it already has entries.
            if (e.ColumnIndex == 0)
            {
                Rectangle rect = grdProducts.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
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
                // A filled row preloads its display text; txtKeyword_TextChanged then skips the
                // search because the text equals the cell value.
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
            {
                // Entering any other column hides both floating panels.
                if (pnlProductCell.Visible)
                {
                    pnlProductCell.Visible = false;
                    pnlSearchBox.Visible = false;
                }
            }
        }

        private void grdProducts_Leave(object sender, EventArgs e)
        {
            Utility.WriteLine("grdProducts_Leave");
        }

        /// <summary>
        ///     产品关键字变更刷新列表
        /// </summary>
        private void txtKeyword_TextChanged(object sender, EventArgs e)
        {
            Utility.WriteLine("txtKeyword_TextChanged");
            // No search runs when the keyword equals the current cell's value, as it does after
            // CellEnter preloads a filled row; otherwise refreshList rebuilds the result list.
            if ((grdProducts.CurrentCell != null) && (grdProducts.CurrentCell.Value != null)
                && grdProducts.CurrentCell.Value.ToString().Equals(txtKeyword.Text))
            {
                return;
            }

            refreshList();
        }

        private void listView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            Utility.WriteLine("listView1_PreviewKeyDown:" + e.KeyCode + "," + (int)e.KeyCode);
            // Enter on a selected result pushes that product into the current row, the same as a
            // click.
            if ((e.KeyCode == Keys.Return) && (listView1.SelectedIndices.Count > 0))
            {
                PushProudctToRow(listView1.SelectedItems[0].Tag as Product);
            }
        }

        private void grdProducts_Scroll(object sender, ScrollEventArgs e)
        {
            Utility.WriteLine("grdProducts_Scroll");
            // The overlay is positioned in pixels over a single cell, so scrolling hides it rather
            // than moving it.
            if (pnlProductCell.Visible)
            {
                pnlProductCell.Visible = false;
                pnlSearchBox.Visible = false;
            }
        }

        protected virtual void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void txtKeyword_Enter(object sender, EventArgs e)
        {
            Utility.WriteLine("txtKeyword_Enter");
            // Runs the search for the current text when the box gains focus, then stamps the time
            // that txtKeyword_Leave checks.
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
            // Down arrow moves focus into a non-empty result list and selects its first item.
            if (e.KeyCode.Equals(Keys.Down) && (listView1.Items.Count > 0))
            {
                ActiveControl = listView1;
                listView1.Items[0].Selected = true;
                pnlSearchBox.Visible = true;
                listView1.Focus();
            }
            else
            {
                // Enter with exactly one result and a non-blank keyword is handled as a barcode
                // scan.
                if (e.KeyCode.Equals(Keys.Return) && (listView1.Items.Count == 1) && (txtKeyword.Text.Trim().Length > 0))
                {
                    Product product = listView1.Items[0].Tag as Product;
                    // The keyword matches the product's own barcode; both are lower-cased before
                    // Utility.MatchBarcode compares them.
                    if (Utility.MatchBarcode(product.Barcode.ToLower(), txtKeyword.Text.Trim().ToLower()))
                    {
                        txtKeyword.Text = string.Empty;
                        pnlSearchBox.Visible = false;
                        bool exists = false;
                        // Only a product without SKUs (SKU mode) or without spec properties
                        // (otherwise) is merged: the first row with the same ItemId gets its
                        // quantity raised by 1. That cell change runs
                        // grdProducts_CellValueChanged, which re-sums. Products with options, or
                        // not yet in the grid, go to PushProudctToRow.
                        if ((Utility.EnableSkuMode && product.SkuItems == null) ||
                            (!Utility.EnableSkuMode && string.IsNullOrEmpty(product.SpecProps)))
                        {
                            for (int i = 0; i < grdProducts.Rows.Count; i++)
                            {
                                Product row = grdProducts.Rows[i].Tag as Product;
                                if ((row != null) && (row.ItemId == product.ItemId))
                                {
                                    grdProducts.Rows[i].Cells[3].Value = Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString()) + 1;
                                    exists = true;
                                    break;
                                }
                            }
                        }
                        if (!exists)
                        {
                            PushProudctToRow(product);
                        }
                    }
                    else
                    {
                        // No product barcode match, so the keyword is tried against the barcodes
                        // of the product's SKUs.
                        if (product.SkuItems != null)
                        {
                            SkuItem skuItem = AppCache.FindSkuByBarcode(product.SkuItems, txtKeyword.Text.Trim());
                            if (skuItem != null)
                            {
                                txtKeyword.Text = string.Empty;
                                pnlSearchBox.Visible = false;
                                bool exists = false;
                                // The first row of this product that already holds this SKU code
                                // gets both the SKU count and the row quantity raised by 1, and
                                // its spec text rebuilt. Rows of the product without that code are
                                // not merged.
                                for (int i = 0; i < grdProducts.Rows.Count; i++)
                                {
                                    Product row = grdProducts.Rows[i].Tag as Product;
                                    if ((row != null) && (row.ItemId == product.ItemId))
                                    {
                                        Dictionary<string, double> options = grdProducts.Rows[i].Cells[1].Tag as Dictionary<string, double>;
                                        if (options != null && options.ContainsKey(skuItem.SkuCode))
                                        {
                                            options[skuItem.SkuCode] += 1;
                                            grdProducts.Rows[i].Cells[1].Value = BuildSalePropsText(product.SkuItems, options, product.Unit);
                                            grdProducts.Rows[i].Cells[1].ToolTipText = (string)grdProducts.Rows[i].Cells[1].Value;
                                            grdProducts.Rows[i].Cells[3].Value = Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString()) + 1;
                                            exists = true;
                                            break;
                                        }
                                    }
                                }

                                if (!exists)
                                {
                                    // Otherwise the SKU goes into the current row with quantity 1,
                                    // using the SKU's cost as price and money. The price is 0 when
                                    // the operation check that hides the price columns returns
                                    // true.
                                    bool operationPrice = !Utility.CheckOperation(1901);
                                    Dictionary<string, double> options = new Dictionary<string, double>();
                                    options[skuItem.SkuCode] = 1;
                                    PushStockFormItem(product, 1, operationPrice ? skuItem.Cost : 0,
                                                      operationPrice ? skuItem.Cost : 0, options,
                                                      BuildSalePropsText(product.SkuItems, options, product.Unit));
                                }
                            }
                        }
                    }
                }
            }
        }

        private void txtKeyword_Leave(object sender, EventArgs e)
        {
            Utility.WriteLine("txtKeyword_Leave, listView1.Focused:" + listView1.Focused);
            // If focus is lost within 100 ms of being gained, it is pulled back to the keyword
            // box. Otherwise the result list is hidden, unless focus moved into the list itself.
            if ((AppCache.SystemTime - txtKeywordEnterTime).TotalMilliseconds <= 100)
            {
                txtKeyword.Focus();
            }
            else
            {
                if (!listView1.Focused)
                {
                    pnlSearchBox.Visible = false;
                }
            }
        }

        private void listView1_Leave(object sender, EventArgs e)
        {
            Utility.WriteLine("listView1_Leave");
            pnlSearchBox.Visible = false;
        }

        /// <summary>
        ///     表格中值变更时，对输入数值的判断
        /// </summary>
        private void grdProducts_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only quantity (3) and price (4) are checked. Money cells written by SumMoney fall
            // through the switch, so writing them does not lead back into a new summing pass.
            if (e.RowIndex < 0)
            {
                return;
            }
            Utility.WriteLine("grdProducts_CellValueChanged");
            switch (e.ColumnIndex)
            {
                case 3:
                case 4:
                    DataGridViewCell cell = grdProducts.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    // A cleared cell becomes 0.
                    if (cell.Value == null)
                    {
                        cell.Value = 0;
                    }
                    else
                    {
                        // The pattern takes an optional sign, optional digits, an optional point
                        // and at least one trailing digit. So 12, -3.5 and .5 pass, while 3. and
                        // 1e3 fail. A failing value gets an error text and is reset to the string
                        // 0.
                        Regex r = new Regex(@"^([+-]?)[0-9]*\.?[0-9]+$");
                        if (!r.IsMatch(cell.Value.ToString()))
                        {
                            cell.ErrorText = "格式错误";
                            cell.Value = "0";
                        }
                        else
                        {
                            cell.ErrorText = string.Empty;
                        }
                    }
                    SumMoney();
                    changedItems = true;
                    break;
            }
        }

        private void SumMoney()
        {
            // Recomputes everything from scratch on each call. Only rows with a product Tag and no
            // error text on quantity or price are counted. Each row's money is quantity times
            // price, rounded to 2 places and written back to column 5: 3 at 2.5 gives 7.5, adding
            // 3 to total and 7.5 to allmoney. Both labels are then refreshed.
            total = 0;
            allmoney = 0;
            for (int i = 0; i < grdProducts.Rows.Count; i++)
            {
                if ((grdProducts.Rows[i].Tag != null) && (grdProducts.Rows[i].Cells[3].ErrorText == string.Empty) &&
                    (grdProducts.Rows[i].Cells[4].ErrorText == string.Empty))
                {
                    double rowTotal = Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString());
                    double price = Utility.ParseDouble(grdProducts.Rows[i].Cells[4].Value.ToString());
                    double money = Math.Round(rowTotal * price, 2);
                    grdProducts.Rows[i].Cells[5].Value = money;
                    total += rowTotal;
                    allmoney += money;
                }
            }
            Utility.WriteLine("SumMoney total=" + total);
            labTotal.Text = "合计数量=" + total;
            labMoney.Text = "合计金额=" + allmoney;
        }

        /// <summary>
        ///     确认填单数据，执行新增调拨单或更新调拨单
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Utility.WriteLine("btnOK_Click");
            // Nothing is sent unless CheckData passes. The wait indicator shown here is closed by
            // the worker's completion handler.
            if (CheckData())
            {
                Utility.ShowWait(this);

                // New document: a fresh StockForm replaces the field. Its code is the form type
                // followed by the current year and month; the type values are fixed, and the
                // header fields are read from the controls.
                if ((stockForm == null) || (stockForm.SBID <= 0))
                {
                    stockForm = new StockForm();
                    stockForm.Code = FormType.AllocateForm + AppCache.SystemTime.ToString("yyyyMM");
                    stockForm.SBCID = (int)FormType.AllocateForm;
                    stockForm.SBCName = EnumCollection.GetFormTypeName(FormType.AllocateForm);
                    stockForm.OrganId = Utility.Ticket.OrganId;
                    stockForm.TradeType = 1;
                    stockForm.IOType = 3;
                    // Month is the six-digit year-and-month of the chosen date, stored as an
                    // integer.
                    stockForm.Month = int.Parse(txtDate.Value.ToString("yyyyMM"));
                    stockForm.CreateDate = txtDate.Value;
                    stockForm.OldWAID = (int)cmbFromWH.SelectedValue;
                    stockForm.TargetWAID = (int)cmbWareHouse.SelectedValue;
                    stockForm.Note = txtNode.Text;
                    stockForm.Money = allmoney;
                    stockForm.Master = txtMaster.Text;
                    stockForm.OperatorId = Utility.Ticket.UserId;
                    // Details come from GetItems. The whole object is handed to the worker as its
                    // argument, so the background thread does not read controls.
                    stockForm.Items = GetItems();
                    BackgroundWorker requestAddWorker = new BackgroundWorker();
                    requestAddWorker.DoWork += requestAddWorker_DoWork;
                    requestAddWorker.RunWorkerCompleted += requestAddWorker_RunWorkerCompleted;
                    requestAddWorker.RunWorkerAsync(stockForm);
                }
                else
                {
                    // Existing document: only the editable header fields and the details are
                    // overwritten; Code, type values and ids stay as loaded.
                    stockForm.Month = int.Parse(txtDate.Value.ToString("yyyyMM"));
                    stockForm.CreateDate = txtDate.Value;
                    stockForm.OldWAID = (int)cmbFromWH.SelectedValue;
                    stockForm.TargetWAID = (int)cmbWareHouse.SelectedValue;
                    stockForm.Note = txtNode.Text;
                    stockForm.Money = allmoney;
                    stockForm.Master = txtMaster.Text;
                    stockForm.Items = GetItems();
                    BackgroundWorker requestModifyWorker = new BackgroundWorker();
                    requestModifyWorker.DoWork += requestModifyWorker_DoWork;
                    requestModifyWorker.RunWorkerCompleted += requestModifyWorker_RunWorkerCompleted;
                    requestModifyWorker.RunWorkerAsync(stockForm);
                }
            }
        }

        private void grdProducts_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            // Draws the 1-based row number 12 pixels right of and 5 pixels below each row's
            // top-left corner, in the row's font or the grid default.
            using (SolidBrush solidbrush = new SolidBrush(Color.Black))
            {
                string strRowNumber = e.RowIndex.ToString();
                int row_no = 0;
                row_no = Convert.ToInt32(strRowNumber) + 1;
                strRowNumber = row_no.ToString();
                e.Graphics.DrawString(strRowNumber, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, solidbrush, e.RowBounds.Location.X + 12,
                                      e.RowBounds.Location.Y + 5);
                new SolidBrush(Color.Red);
            }
        }

        private void grdProducts_Enter(object sender, EventArgs e)
        {
            Utility.WriteLine("grdProducts_Enter");
        }

        /// <summary>
        ///     显示下拉选择框
        /// </summary>
        private void refreshList()
        {
            // Searches the product cache by keyword through AppCache.FindProducts, and shows
            // results only while the overlay is visible. The list is 25 pixels plus 17 per row,
            // for up to 8 rows, plus 20 when a horizontal scrollbar appears: 3 results give 76
            // pixels and 20 results give 161.
            listView1.Items.Clear();
            List<Product> items = AppCache.FindProducts(txtKeyword.Text, 2, 500);
            if ((items == null) || (!pnlProductCell.Visible))
            {
                pnlSearchBox.Visible = false;
            }
            else
            {
                pnlSearchBox.Visible = true;
                foreach (Product item in items)
                {
                    addItemToList(item);
                }
                int rows = (items.Count > 8) ? 8 : items.Count;
                pnlSearchBox.Height = 25 + (rows * 17);
                if (FrmPutInBasic.HasHorizontalScroll(listView1))
                {
                    pnlSearchBox.Height += 20;
                }
            }
        }

        /// <summary>
        ///     向下拉列表中增加选项行
        /// </summary>
        private void addItemToList(Product item)
        {
            // Sub-items follow the list headers: code, name, model and current stock. The product
            // goes in Tag, where the click and Enter handlers read it back.
            ListViewItem lvi = new ListViewItem(
                new[] { item.Code, item.Name, item.Model, item.CurrStock.ToString() });
            lvi.Name = "item_" + item.ItemId;
            lvi.Tag = item;
            listView1.Items.Add(lvi);
        }

        /// <summary>
        ///     选取产品，填充表格行
        /// </summary>
        /// <param name="product">选中的产品</param>
        private void PushProudctToRow(Product product)
        {
            // In property mode a product's options are parsed on first use, so
            // SalePropsValidOptions can be tested below.
            if (!Utility.EnableSkuMode && product.SalePropsValidOptions == null)
            {
                Utility.ParseSaleProps(product);
            }
            // The index is saved before the cells change, so the next row can be found afterwards.
            int rowIndex = grdProducts.CurrentRow.Index;
            // Products with options go through the matching dialog, which fills the row through
            // PushStockFormItem on OK.
            if ((Utility.EnableSkuMode && product.SkuItems != null) ||
                (!Utility.EnableSkuMode && product.SalePropsValidOptions != null))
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
                // Plain product: quantity 1 in an editable cell, price and money both equal to
                // cost (or 0 under the operation check), and no options Tag. These cell
                // assignments raise grdProducts_CellValueChanged.
                grdProducts.CurrentRow.Cells[0].Value = "[" + product.Code + "]" + product.Name;
                grdProducts.CurrentRow.Cells[1].Value = null;
                grdProducts.CurrentRow.Cells[1].Tag = null;
                grdProducts.CurrentRow.Cells[2].Value = product.Unit;
                grdProducts.CurrentRow.Cells[3].Value = 1d;
                grdProducts.CurrentRow.Cells[3].ReadOnly = false;
                double price = Utility.CheckOperation(1901) ? 0 : product.Cost;
                grdProducts.CurrentRow.Cells[4].Value = price;
                grdProducts.CurrentRow.Cells[5].Value = price;
                grdProducts.EndEdit();
                grdProducts.CurrentRow.Tag = product;
                // Moves to the next existing row's name cell. On the last row the cursor stays
                // put, whereas PushStockFormItem appends a row.
                if (rowIndex < grdProducts.Rows.Count - 1)
                {
                    grdProducts.CurrentCell = grdProducts.Rows[rowIndex + 1].Cells[0];
                    grdProducts.BeginEdit(true);
                }
                SumMoney();
                changedItems = true;
            }
            // Focus returns to the grid in both branches.
            grdProducts.Focus();
        }

        /// <summary>
        ///     增加填单表行
        /// </summary>
        /// <returns></returns>
        private int AddRow()
        {
            // Appends a blank row with no product Tag, zeros in quantity, price and money, and the
            // delete label, and returns the new row's index.
            return grdProducts.Rows.Add(new object[] { null, null, null, 0d, 0d, 0d, "删除" });
        }

        /// <summary>
        ///     保存商品选项输入类型的销售属性
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        private bool ShowPropsDialog(Product product)
        {
            // Returns false without a dialog for a null product or one without parsed options.
            if (product == null)
            {
                return false;
            }
            if (product.SalePropsValidOptions == null)
            {
                return false;
            }
            DlgSelectProps dialog = new DlgSelectProps(product, ReadOnly);
            dialog.Title = product.Name;
            // The dialog starts from the row's current option quantities (null for a plain row),
            // its quantity when the cell matches the num pattern, and its price when the cell
            // matches num+. A null price cell uses the product's cost instead; a non-null price
            // that fails the pattern leaves the dialog's own value.
            dialog.Result = grdProducts.CurrentRow.Cells[1].Tag as Dictionary<string, double>;
            if ((grdProducts.CurrentRow.Cells[3].Value != null) &&
                (Regex.IsMatch(grdProducts.CurrentRow.Cells[3].Value.ToString(), FormatTextBox.matchExpSet["num"])))
            {
                dialog.Total = Utility.ParseDouble(grdProducts.CurrentRow.Cells[3].Value.ToString());
            }
            if (grdProducts.CurrentRow.Cells[4].Value != null)
            {
                if (Regex.IsMatch(grdProducts.CurrentRow.Cells[4].Value.ToString(), FormatTextBox.matchExpSet["num+"]))
                {
                    dialog.Price = Utility.ParseDouble(grdProducts.CurrentRow.Cells[4].Value.ToString());
                }
            }
            else
            {
                dialog.Price = product.Cost;
            }
            dialog.HiddenPrice = Utility.CheckOperation(1901);
            // The dialog is given the selected source warehouse and the outbound direction.
            dialog.WareHouseId = (int)cmbFromWH.SelectedValue;
            dialog.IoType = StorageIO.Out;
            DialogResult result = dialog.ShowDialog(this);
            if (result.Equals(DialogResult.OK))
            {
                // On OK the whole selection becomes one row, with the dialog's total, price, money
                // and options, and spec text from BuildSalePropsText.
                PushStockFormItem(product, dialog.Total, dialog.Price, dialog.Money, dialog.Result, BuildSalePropsText(dialog.Result, product.Unit));
                return true;
            }
            return false;
        }

        /// <summary>
        ///     保存条码输入类型的销售属性
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        private bool ShowSkusDialog(Product product)
        {
            // Returns false without a dialog for a null product or one without SKUs.
            if (product == null)
            {
                return false;
            }
            if (product.SkuItems == null)
            {
                return false;
            }
            DlgSelectSkus dialog = new DlgSelectSkus(product, ReadOnly);
            dialog.Title = product.Name;
            if ((grdProducts.CurrentRow.Cells[3].Value != null) &&
                (Regex.IsMatch(grdProducts.CurrentRow.Cells[3].Value.ToString(), FormatTextBox.matchExpSet["num"])))
            {
                dialog.TotalNum = Utility.ParseDouble(grdProducts.CurrentRow.Cells[3].Value.ToString());
            }
            double price = 0;
            if ((grdProducts.CurrentRow.Cells[4].Value != null) &&
                (Regex.IsMatch(grdProducts.CurrentRow.Cells[4].Value.ToString(), FormatTextBox.matchExpSet["num+"])))
            {
                price = Utility.ParseDouble(grdProducts.CurrentRow.Cells[4].Value.ToString());
            }
            // Existing SKU counts are handed over as code → [quantity, price], all with the row's
            // single price. That price is 0 when the price cell is empty or fails num+.
            Dictionary<string, double> props = grdProducts.CurrentRow.Cells[1].Tag as Dictionary<string, double>;
            if (props != null)
            {
                Dictionary<string, double[]> values = new Dictionary<string, double[]>();
                foreach (string key in props.Keys)
                {
                    values[key] = new[] { props[key], price };
                }
                dialog.Result = values;
            }
            dialog.PriceType = 0;
            dialog.HiddenPrice = Utility.CheckOperation(1901);
            dialog.WareHouseId = (int)cmbFromWH.SelectedValue;
            dialog.IoType = StorageIO.Out;
            DialogResult result = dialog.ShowDialog(this);
            if (result.Equals(DialogResult.OK))
            {

                // On OK, each SKU with a positive quantity becomes its own row, one after another,
                // because PushStockFormItem advances the current row after every push. Each row's
                // money is quantity times that SKU's price, rounded to 2 places. Returns true even
                // when every quantity was 0 and no row was written.
                foreach (string key in dialog.Result.Keys)
                {
                    props = new Dictionary<string, double>();
                    props[key] = dialog.Result[key][0];
                    if (props[key] > 0)
                    {
                        PushStockFormItem(product, dialog.Result[key][0], dialog.Result[key][1],
                                          Math.Round(dialog.Result[key][0]*dialog.Result[key][1], 2), props, BuildSalePropsText(product.SkuItems, props, product.Unit));
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        ///     填充选中的商品行
        /// </summary>
        /// <param name="product">选中商品</param>
        /// <param name="quantity">数量</param>
        /// <param name="price">单价</param>
        /// <param name="money">金额</param>
        /// <param name="options">选项</param>
        /// <param name="spec">规格</param>
        private void PushStockFormItem(Product product, double quantity, double price, double money,
                                       Dictionary<string, double> options, string spec)
        {
            // The change handler is detached while the cells are written, so the quantity and
            // price assignments are not each rechecked and re-summed. SumMoney runs once at the
            // end, before the handler is attached again.
            grdProducts.CellValueChanged -= grdProducts_CellValueChanged;
            grdProducts.CurrentRow.Cells[0].Value = "[" + product.Code + "]" + product.Name;
            grdProducts.CurrentRow.Cells[1].Value = spec;
            grdProducts.CurrentRow.Cells[1].ToolTipText = spec;
            grdProducts.CurrentRow.Cells[1].Tag = options;
            grdProducts.CurrentRow.Cells[2].Value = product.Unit;
            grdProducts.CurrentRow.Cells[3].Value = quantity;
            grdProducts.CurrentRow.Cells[3].ToolTipText = spec;
            // The quantity cell is read-only because it is the sum of the option counts; it is
            // changed by reopening the dialog through CellClick.
            grdProducts.CurrentRow.Cells[3].ReadOnly = true;
            grdProducts.CurrentRow.Cells[4].Value = price;
            grdProducts.CurrentRow.Cells[5].Value = Math.Round(money, 2);
            grdProducts.EndEdit();
            grdProducts.CurrentRow.Tag = product;
            ActiveControl = grdProducts;
            // Moves to the next row's name cell, appending a blank row when the filled one was
            // last. Editing starts there so the overlay opens for the next product.
            int idx = grdProducts.CurrentRow.Cells[0].RowIndex + 1;
            if (idx >= grdProducts.Rows.Count)
            {
                idx = AddRow();
            }
            grdProducts.CurrentCell = grdProducts.Rows[idx].Cells[0];
            grdProducts.BeginEdit(true);

            SumMoney();
            changedItems = true;
            grdProducts.CellValueChanged += grdProducts_CellValueChanged;
        }

        /// <summary>
        ///     获取调拨单明细
        /// </summary>
        /// <returns></returns>
        private List<StockFormDetail> GetItems()
        {
            // Walks every row with a product Tag and no error text on quantity or price, skipping
            // blank and invalid rows. group counts option rows only, starting at 0.
            List<StockFormDetail> items = new List<StockFormDetail>();
            int group = 0;
            for (int i = 0; i < grdProducts.Rows.Count; i++)
            {
                if ((grdProducts.Rows[i].Tag != null) && (grdProducts.Rows[i].Cells[3].ErrorText == string.Empty) &&
                    (grdProducts.Rows[i].Cells[4].ErrorText == string.Empty))
                {
                    Product product = grdProducts.Rows[i].Tag as Product;
                    // Plain row: one detail built from the row's cells, with no discount (rate 1,
                    // value 0) and with the product code and unit kept in the notes.
                    if (grdProducts.Rows[i].Cells[1].Tag == null)
                    {
                        StockFormDetail item = new StockFormDetail();
                        item.ItemId = product.ItemId;
                        item.ItemName = product.Name;
                        item.IsComponent = product.IsComponent;
                        item.Num = Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString());
                        item.Money = Utility.ParseDouble(grdProducts.Rows[i].Cells[5].Value.ToString());
                        // A plain row takes its price from the price cell and its money from
                        // the money cell.
                        item.Price = Utility.ParseDouble(grdProducts.Rows[i].Cells[4].Value.ToString());
                        item.DiscountValue = 0;
                        item.DiscountRate = 1;
                        item.DiscountPrice = item.Price;
                        item.DiscountMoney = item.Money;
                        item.Note = product.Code;
                        item.Note1 = product.Unit;
                        items.Add(item);
                    }
                    else
                    {
                        // Option row: one detail per key with a positive quantity, all sharing
                        // this row's group number so BindGridViewItems can fold them back into one
                        // row. Example: plain row A, then row B with x=2, y=0 and z=1, gives A,
                        // then B/x and B/z in group 0; the next option row would use group 1.
                        Dictionary<string, double> props = grdProducts.Rows[i].Cells[1].Tag as Dictionary<string, double>;
                        foreach (string key in props.Keys)
                        {
                            if (props[key] > 0) // 数量不为0
                            {
                                items.Add(BuildDetailItem(product, group, i, key, props[key]));
                            }
                        }
                        group++;
                    }
                }
            }
            return items;
        }


        /// <summary>
        ///     构造调拨明细实体
        /// </summary>
        /// <param name="key">属性组合字符串</param>
        /// <param name="quantity">调拨数量</param>
        /// <returns></returns>
        private StockFormDetail BuildDetailItem(Product product, int group, int row, string key, double quantity)
        {
            // In SKU mode the key is stored as the SKU code; otherwise it is turned back into
            // property XML. Price comes from the row's price cell, and money is quantity times
            // price rounded to 6 places, not the 2 shown in the grid: 3 at 1.2345 stores 3.7035.
            // No discount is applied.
            StockFormDetail detailItem = new StockFormDetail();
            detailItem.ItemId = product.ItemId;
            detailItem.ItemName = product.Name;
            detailItem.Num = quantity;
            if (Utility.EnableSkuMode)
            {
                detailItem.SkuCode = key;
            }
            else
            {
                detailItem.SpecProps = Prop.ToXml(DlgSelectProps.ParsePropFromString(key));
            }
            detailItem.Price = Utility.ParseDouble(grdProducts.Rows[row].Cells[4].Value.ToString());
            detailItem.Money = Math.Round(detailItem.Num * detailItem.Price, 6);
            detailItem.DiscountValue = 0;
            detailItem.DiscountRate = 1;
            detailItem.DiscountPrice = detailItem.Price;
            detailItem.DiscountMoney = detailItem.Money;
            detailItem.Group = group;
            detailItem.Note = product.Code;
            detailItem.Note1 = product.Unit;
            return detailItem;
        }

        /// <summary>
        ///     检查填单数据，源仓库与目标仓库不同，发生日期、调拨数量必填
        /// </summary>
        /// <returns></returns>
        private bool CheckData()
        {
            // Checks run in order and stop at the first failure. The two warehouse combo boxes
            // must hold different values, the date text must not be empty, and the quantity total
            // from the last SumMoney must differ from 0 by more than 0.000001.
            if (cmbFromWH.SelectedValue.Equals(cmbWareHouse.SelectedValue))
            {
                Utility.ShowToolTip(cmbWareHouse, "不能在同一仓库中进行调拨", true);
                return false;
            }
            if (txtDate.Text.Length <= 0)
            {
                Utility.ShowToolTip(txtDate, "请输发生日期", true);
                return false;
            }
            if (Math.Abs(total) <= 0.000001)
            {
                MessageBox.Show("请选择调拨产品");
                grdProducts.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        ///     提交新增调拨单
        /// </summary>
        private void requestAddWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread and reads only its argument. It posts the service and action
            // names, with the document's JSON gzip-compressed in UTF-8 as param1, and returns the
            // reply text and HTTP status for the completion handler.
            StockForm data = (StockForm)e.Argument;

            MyWebClient webRequest = new MyWebClient();
            webRequest.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection par = new System.Collections.Specialized.NameValueCollection();
            par.Add("service", "StockService");
            par.Add("action", "CreateStockFormWithGzipV2");
            par.Add("param1", GZipWrapper.Compress(data.ToJSONString(), Encoding.UTF8));
            var result = new Windows.Entities.ResponseResult();
            result.Text = webRequest.Post(Utility.GetHttpServerAddress(), par);
            result.Status = webRequest.StatusCode;
            webRequest = null;
            e.Result = result;
        }

        /// <summary>
        ///     ID号为返回值
        /// </summary>
        private void requestAddWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Returns at once if the form was closed while the request ran.
            if (IsDisposed)
            {
                return;
            }
            Windows.Entities.ResponseResult result = e.Result as Windows.Entities.ResponseResult;
            // Closes the wait indicator opened by btnOK_Click.
            Utility.CancelWait(this);
            Windows.Entities.ResponseError error;
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                // An OK status can still carry an error in the reply text; the document is taken
                // as saved only when Utility.ParseError returns null.
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // A successful reply is the new document id as plain text. It is stored on
                    // stockForm before the dialog closes with OK, so the caller can read it.
                    stockForm.SBID = int.Parse(result.Text);
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                // For a non-OK status, the shown error is built from the status code.
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        /// <summary>
        ///     提交更改调拨单
        /// </summary>
        private void requestModifyWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient webRequest = new MyWebClient();
            webRequest.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection par = new System.Collections.Specialized.NameValueCollection();
            par.Add("service", "StockService");
            par.Add("action", "ModifyStockFormGzipV2");
            par.Add("param1", GZipWrapper.Compress(((StockForm)e.Argument).ToJSONString(), Encoding.UTF8));
            // param2 tells the server whether the grid changed since it was bound ("1") or not
            // ("0").
            par.Add("param2", changedItems ? "1" : "0");
            var result = new Windows.Entities.ResponseResult();
            result.Text = webRequest.Post(Utility.GetHttpServerAddress(), par);
            result.Status = webRequest.StatusCode;
            webRequest = null;
            e.Result = result;
        }

        private void requestModifyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            Windows.Entities.ResponseResult result = e.Result as Windows.Entities.ResponseResult;
            Utility.CancelWait(this);
            Windows.Entities.ResponseError error;
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // Success only closes the dialog; no id comes back for an existing document.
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

        #region 获得调拨明细

        public void LoadDetailData(int sbid)
        {
            // Starts a background fetch of the details for sbid. The wait indicator stays up until
            // requestDetailWorker_RunWorkerCompleted, which binds the reply.
            Utility.ShowWait(this);
            BackgroundWorker agent = new BackgroundWorker();
            agent.DoWork += requestDetailWorker_DoWork;
            agent.RunWorkerCompleted += requestDetailWorker_RunWorkerCompleted;
            agent.RunWorkerAsync(sbid);
        }

        private void requestDetailWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient webRequest = new MyWebClient();
            webRequest.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection par = new System.Collections.Specialized.NameValueCollection();
            par.Add("service", "StockService");
            par.Add("action", "GetStockFormDetail");
            // The document id is sent as text in param1.
            par.Add("param1", e.Argument.ToString());
            var result = new Windows.Entities.ResponseResult();
            result.Text = webRequest.Post(Utility.GetHttpServerAddress(), par);
            result.Status = webRequest.StatusCode;
            webRequest = null;
            e.Result = result;
        }

        private void requestDetailWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }

            Windows.Entities.ResponseResult result = e.Result as Windows.Entities.ResponseResult;
            Utility.CancelWait(this);
            Windows.Entities.ResponseError error;
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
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
            // The reply is a JSON array of StockFormDetail. It is stored on the document and then
            // bound into the first blank rows, grouped as in BindGridViewItems.
            stockForm.Items =
                Newtonsoft.Json.JsonConvert.DeserializeObject(result, typeof(List<StockFormDetail>)) as
                List<StockFormDetail>;
            BindGridViewItems(stockForm.Items);
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Exports the details that GetItems builds from the grid at the time of the click,
            // under the document code.
            FrmTakeOut.ExportToExcel(GetItems(), stockForm.Code);
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            List<StockFormDetail> items = null;
            // items stays null when the import yields nothing; otherwise the imported details are
            // bound into the blank rows, which also recomputes the totals.
            FrmTakeOut.ImportFromExcel(ref items, true);
            if (items != null)
            {
                BindGridViewItems(items);
            }
        }

        #endregion 获得调拨明细
    }
}
