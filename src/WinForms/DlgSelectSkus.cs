/*
 * Shows a product's SKUs in an editable grid where the user enters a quantity and unit price for
 * each SKU, next to that SKU's current stock. The caller sets the public properties before showing
 * the form, chiefly Result, PriceType, WareHouseId and IoType. Load then builds one row per
 * SkuItem, seeding quantity and price from Result, and fetches stock detail on a background worker
 * unless the product already carries it. Quantity and price edits are validated by CheckNumCell,
 * and SumMoney recomputes the status bar totals. On OK, checkData validates every row and
 * GetResult replaces Result with a map from SkuCode to {quantity, price} before the dialog closes
 * with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Collections.Specialized;
using System.Xml.Serialization;
using System.Web;
using Newtonsoft.Json;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Components.Enumerations;
using Evmenia.DranoNo.Windows.WinForms;
using System.Text.RegularExpressions;
using System.Drawing.Drawing2D;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgSelectSkus : BasicForm
    {
        public string Title { get { return title; } set { title = value; } }
        /// <summary>
        /// Keyed by SkuCode; each array holds the quantity at index 0 and the unit price at index
        /// 1. On the way in, a price not greater than int.MinValue makes BuildTable fall back to
        /// the PriceType default. On the way out, GetResult builds a fresh dictionary with an entry
        /// for each grid row's SkuCode, zero quantities included.
        /// </summary>
        public Dictionary<string, double[]> Result { get { return result; } set { result = value; } }
        /// <summary>
        /// TotalNum and Money are overwritten by every SumMoney call, so values the caller sets
        /// here do not survive Load.
        /// </summary>
        public double TotalNum { get { return total; } set { total = value; } }
        public bool HiddenPrice { get { return hiddenPrice; } set { hiddenPrice = value; } }
        /// <summary>
        /// Chooses the default unit price of a SKU: 0 uses Cost, but leaves the price at 0 while
        /// HiddenPrice is set; 1 uses Price1; 2 uses Price2. Any other value leaves the price at 0.
        /// </summary>
        public int PriceType { get { return priceType; } set { priceType = value; } }
        public bool HiddenNum { get { return hiddenNum; } set { hiddenNum = value; } }
        /// <summary>
        /// When greater than zero, BindStocks shows only this warehouse's stock for each SKU; zero
        /// or a negative value sums stock across all warehouses.
        /// </summary>
        public int WareHouseId { get { return wareHouseId; } set { wareHouseId = value; } }
        public double Money { get { return money; } set { money = value; } }
        /// <summary>
        /// StorageIO.盘点, the default, makes the price column read-only and lets checkData accept a
        /// quantity column that is all zero.
        /// </summary>
        public StorageIO IoType { get { return ioType; } set { ioType = value; } }

        string title = string.Empty;
        StorageIO ioType = StorageIO.盘点;
        private Dictionary<string, double[]> result;
        private double total;
        private bool hiddenPrice;
        private int priceType;
        private bool hiddenNum;
        private int wareHouseId;
        private double money;
        private Product product;
        /// <summary>
        /// Created by the first LoadStock call that needs a server request and reused afterwards,
        /// so its event handlers are attached only once.
        /// </summary>
        private System.ComponentModel.BackgroundWorker requestListWorker;
        /// <summary>
        /// Rows whose quantity is above zero are drawn with the bold font and all other rows with
        /// the regular one, so lines with entries stand out.
        /// </summary>
        private Font noNumFont = new Font("宋体", 9);
        private Font hasNumFont = new Font("宋体", 9, FontStyle.Bold);


        public DlgSelectSkus()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When readOnly is true, the OK button is hidden and the cancel button also becomes the
        /// accept button. Enter then closes the dialog through btnCancel_Click, and Result is left
        /// unchanged.
        /// </summary>
        public DlgSelectSkus(Product product, bool readOnly)
        {
            InitializeComponent();
            InitializeLastSize();
            // KeyPreview makes the form receive key presses before the focused control does, so
            // the shared handler also runs for keys typed into the grid.
            if (UserSetting.UseEnterForTab)
            {
                this.KeyPreview = true;
                this.KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }
            this.product = product;
            if (readOnly)
            {
                btnOK.Visible = false;
                btnCancel.Text = "返回";
                this.AcceptButton = btnCancel;
                dataGridView1.ReadOnly = true;
            }

        }

        /// <summary>
        /// The order of steps matters. Rows must exist before the current cell, the stock binding
        /// and the totals can use them. The CellValueChanged handler is attached last, so adding
        /// rows does not fire it.
        /// </summary>
        private void DlgSelectSkus_Load(object sender, EventArgs e)
        {
            this.Text = Title;
            BuildTable();
            if (dataGridView1.Rows.Count > 0)
            {
                dataGridView1.CurrentCell = dataGridView1.Rows[0].Cells["colNum"];
            }
            // Either binds cached stock right away, or starts a request whose completion handler
            // binds the stock later, after the rest of Load has run.
            LoadStock();
            if (IoType == StorageIO.盘点)
            {
                // While the price column is read-only it drops its designer highlight colour and
                // takes the background of the read-only code column instead.
                dataGridView1.Columns["colPrice"].ReadOnly = true;
                dataGridView1.Columns["colPrice"].DefaultCellStyle.BackColor = dataGridView1.Columns["colCode"].DefaultCellStyle.BackColor;
            }
            if (HiddenPrice)
            {
                dataGridView1.Columns["colPrice"].Visible = false;
            }
            if (HiddenNum)
            {
                dataGridView1.Columns["colNum"].Visible = false;
            }
            SumMoney();
            this.dataGridView1.CellValueChanged += new DataGridViewCellEventHandler(dataGridView1_CellValueChanged);
            this.dataGridView1.RowPostPaint += new DataGridViewRowPostPaintEventHandler(dataGridView1_RowPostPaint);
        }

        #region 方法
        /// <summary>
        /// Rows are added in the designer's column order: code, name, stock, price, quantity. Stock
        /// starts at 0 until BindStocks fills it. Each row's Tag holds its SkuItem, which
        /// GetResult, BindStocks and CheckStockWarning read back.
        /// </summary>
        private void BuildTable()
        {
            // With no SKUs, the product edit form is offered. After an OK there, BuildTable calls
            // itself again and repeats this check, so the message and the editor come back if
            // SkuItems is still empty. Otherwise, setting DialogResult closes the modal dialog.
            if (product.SkuItems == null || product.SkuItems.Count <= 0)
            {
                MessageBox.Show("该产品SKU属性缺失，请先增加SKU属性");
                FrmProductEdit a = new FrmProductEdit(null, product);
                if (a.ShowDialog(this).Equals(DialogResult.OK) && product.SpecProps != null)
                {
                    BuildTable();
                    return;
                }
                //如果不成功的话要关闭当前页面
                this.DialogResult = DialogResult.Cancel;
                return;
            }
            foreach (SkuItem item in product.SkuItems)
            {
                double quantity = 0;
                double price = 0;
                // Example: Result holding {5, int.MinValue} for a SKU with PriceType 1 gives
                // quantity 5 and price Price1, while {5, 12.5} keeps 12.5 whatever PriceType is.
                if (this.Result != null && this.Result.ContainsKey(item.SkuCode))
                {
                    quantity = this.Result[item.SkuCode][0];
                    if (this.Result[item.SkuCode][1] > int.MinValue)
                        price = this.Result[item.SkuCode][1];
                    else
                    {
                        switch (PriceType)
                        {
                            case 0:
                                if (!HiddenPrice)
                                    price = item.Cost;
                                break;
                            case 1:
                                price = item.Price1;
                                break;
                            case 2:
                                price = item.Price2;
                                break;
                        }
                    }
                }
                else
                {
                    switch (PriceType)
                    {
                        case 0:
                            if (!HiddenPrice)
                                price = item.Cost;
                            break;
                        case 1:
                            price = item.Price1;
                            break;
                        case 2:
                            price = item.Price2;
                            break;
                    }
                }
                int row = dataGridView1.Rows.Add(item.SkuCode, item.SkuName, 0, price, quantity);
                dataGridView1.Rows[row].Tag = item;
                if (quantity > 0)
                    dataGridView1.Rows[row].DefaultCellStyle.Font = hasNumFont;
                else
                    dataGridView1.Rows[row].DefaultCellStyle.Font = noNumFont;
            }
        }

        #endregion


        private int compare(string a, string b)
        {
            return a.CompareTo(b);
        }

        private void txtNum_DoubleClick(object sender, EventArgs e)
        {

        }

        private void txtNum_TextChanged(object sender, EventArgs e)
        {
            Utility.WriteLine("txtNum_TextChanged");
            SumMoney();
        }
        /// <summary>
        /// Null cells count as zero, and every other value goes through Utility.ParseDouble on its
        /// text. Example: rows with (quantity 2, price 3.5) and (1, 10) give TotalNum 3 and Money
        /// 17. Money is still computed when HiddenPrice is set; only the label hides it, and the
        /// amount shown is rounded to two decimals.
        /// </summary>
        private void SumMoney()
        {
            TotalNum = 0;
            Money = 0;
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                object quantity = dataGridView1.Rows[i].Cells["colNum"].Value;
                if (quantity == null)
                {
                    quantity = 0;
                }
                object price = dataGridView1.Rows[i].Cells["colPrice"].Value;
                if (price == null)
                {
                    price = 0;
                }
                TotalNum += Utility.ParseDouble(quantity.ToString());
                Money += Utility.ParseDouble(quantity.ToString()) * Utility.ParseDouble(price.ToString());
            }
            Utility.WriteLine("SumMoney Total=" + TotalNum);
            var money = HiddenPrice ? "已屏蔽" : Math.Round(Money, 2).ToString();

            labTotal.Text = "合计数量=" + TotalNum + "，合计金额=" + money;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {

            // Only a passing check replaces Result and closes the dialog. On failure the dialog
            // stays open with the offending cell selected.
            if (checkData())
            {
                Result = GetResult();
                DialogResult = DialogResult.OK;
            }
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Outside StorageIO.盘点, at least one row must hold a quantity whose absolute value exceeds
        /// 1e-6, so negative quantities count but 0 does not. Each row's quantity and then its
        /// price goes through CheckNumCell, stopping at the first failure. CheckNumCell resets null
        /// or malformed cells to 0, so a failed check leaves the bad cell already zeroed.
        /// </summary>
        private bool checkData()
        {
            if (!IoType.Equals(StorageIO.盘点))
            {
                //检查quantity是否都为空
                bool hasValue = false;
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                {
                    object quantity = dataGridView1.Rows[i].Cells["colNum"].Value;
                    if (quantity != null && Math.Abs(Utility.ParseDouble(quantity.ToString())) > 1e-6)
                    {
                        hasValue = true;
                    }
                }
                if (!hasValue)
                {
                    MessageBox.Show("请输入数量");
                    return false;
                }
            }

            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                DataGridViewCell cell = dataGridView1.Rows[i].Cells["colNum"];
                if (!CheckNumCell(cell))
                {
                    cell.Selected = true;
                    return false;
                }
                cell = dataGridView1.Rows[i].Cells["colPrice"];
                if (!CheckNumCell(cell))
                {
                    cell.Selected = true;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A price is read only when the quantity cell is non-null; otherwise both values stay 0.
        /// Keys come from the row Tag, so if two rows shared a SkuCode, only the later row's values
        /// would remain.
        /// </summary>
        private Dictionary<string, double[]> GetResult()
        {
            Dictionary<string, double[]> rtn = new Dictionary<string, double[]>();
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                object quantityValue = dataGridView1.Rows[i].Cells["colNum"].Value;
                double quantity = 0, price = 0;
                if (quantityValue != null)
                {
                    quantity = Utility.ParseDouble(quantityValue.ToString());
                    if (dataGridView1.Rows[i].Cells["colPrice"].Value != null)
                    {
                        price = Utility.ParseDouble(dataGridView1.Rows[i].Cells["colPrice"].Value.ToString());
                    }
                }
                SkuItem item = dataGridView1.Rows[i].Tag as SkuItem;
                rtn[item.SkuCode] = new double[] { quantity, price };
            }
            return rtn;
        }


        #region Stocks
        /// <summary>
        /// Stock detail cached on the Product object is reused, so opening the dialog again for the
        /// same object makes no request. A call made while the worker is still busy returns without
        /// starting another request or another wait indicator.
        /// </summary>
        void LoadStock()
        {
            if (product.StockDetail == null)
            {
                if (requestListWorker != null && requestListWorker.IsBusy) return;
                Utility.ShowWait(this);
                if (requestListWorker == null)
                {
                    requestListWorker = new System.ComponentModel.BackgroundWorker();
                    this.requestListWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.requestListWorker_DoWork);
                    this.requestListWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.requestListWorker_RunWorkerCompleted);
                }
                requestListWorker.RunWorkerAsync();
            }
            else
            {
                BindStocks();
            }
        }

        /// <summary>
        /// Runs on a background thread and touches no controls. It posts the stock query for this
        /// product's ItemId, then packs the raw response text and the HTTP status into e.Result for
        /// the completion handler.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient http = new MyWebClient();
            http.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "StockService");
            nvc.Add("action", "GetStockDetail");
            //0全部库房
            nvc.Add("param1", "0");
            nvc.Add("param2", product.ItemId.ToString());
            ResponseResult responseResult = new ResponseResult();
            responseResult.Text = http.Post(Utility.GetHttpServerAddress(), nvc);
            responseResult.Status = http.StatusCode;
            http = null;
            e.Result = responseResult;
        }

        /// <summary>
        /// The form can be closed while the request is in flight; the disposed check stops the
        /// handler from binding into a grid that no longer exists. A response is treated as stock
        /// data only when the status is OK and Utility.ParseError finds no error in the body. It is
        /// then deserialized into a List&lt;Stock&gt;, cached on the product and bound.
        /// </summary>
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;
            ResponseResult responseResult = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError result = null;
            if (responseResult.Status.Equals(HttpStatusCode.OK))
            {
                result = Utility.ParseError(responseResult.Text);
                if (result == null)
                {
                    this.product.StockDetail = JsonConvert.DeserializeObject(responseResult.Text, typeof(List<Stock>)) as List<Stock>;
                    BindStocks();
                    return;
                }
                else
                {
                    Utility.ShowError(result);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(responseResult.Status));
            }
        }
        /// <summary>
        /// When WareHouseId is not positive, each row's stock is the sum of EndNum over all entries
        /// for its SkuCode; otherwise it is the first entry matching WareHouseId. Example: entries
        /// (warehouse 1, 5) and (warehouse 2, 3) give 8 with WareHouseId 0 and 3 with WareHouseId
        /// 2. A SKU with no matching entry shows 0.
        /// </summary>
        void BindStocks()
        {
            Dictionary<string, object> stocks = new Dictionary<string, object>();
            for (int r = 0; r < dataGridView1.Rows.Count; r++)
            {
                SkuItem sku = (SkuItem)dataGridView1.Rows[r].Tag;
                double stockNum = 0;
                foreach (var item in product.StockDetail)
                {
                    if (sku.SkuCode.Equals(item.SkuCode))
                    {
                        if (WareHouseId > 0)
                        {
                            if (WareHouseId != item.WareHouseId)
                            {
                                continue;
                            }
                            else
                            {
                                stockNum = item.EndNum;
                                break;
                            }
                        }
                        else
                        {
                            stockNum += item.EndNum;
                        }
                    }
                }
                dataGridView1.Rows[r].Cells["colStock"].Value = stockNum;
            }
            {
                // CurrStock totals every entry across all SKUs and warehouses, regardless of
                // WareHouseId, so it can differ from the sum of the stock column.
                double stock = 0;
                foreach (var item in product.StockDetail)
                {
                    stock += item.EndNum;
                }
                product.CurrStock = stock;
                if (product != null && product.ItemId > 0)
                {
                    CheckStockWarning();
                }
            }

        }

        /// <summary>
        /// Reads the stock column that BindStocks has just filled. The minimum check runs after the
        /// maximum check, so when both thresholds are hit, the minimum colour and tooltip win. For
        /// example, MaxStock 5, MinStock 5 and stock 5 end in OrangeRed. Stock at or below zero
        /// under a set minimum is shown in red instead.
        /// </summary>
        void CheckStockWarning()
        {
            if (product != null)
            {
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                {
                    double stockNum = Utility.ParseDouble(dataGridView1.Rows[i].Cells["colStock"].Value.ToString());
                    var item = dataGridView1.Rows[i].Tag as SkuItem;
                    if (item.MaxStock != null && stockNum >= item.MaxStock.GetValueOrDefault() && item.MaxStock != null)
                    {
                        SetColor(dataGridView1.Rows[i], System.Drawing.Color.BlueViolet);
                        dataGridView1.Rows[i].Cells["colStock"].ToolTipText = "高至警戒线:" + item.MaxStock.Value;
                    }
                    if (item.MinStock != null && stockNum <= item.MinStock.GetValueOrDefault() && item.MinStock != null)
                    {
                        if (stockNum <= 0)
                        {
                            SetColor(dataGridView1.Rows[i], System.Drawing.Color.Red);
                            dataGridView1.Rows[i].Cells["colStock"].ToolTipText = "缺货警报";
                        }
                        else
                        {
                            SetColor(dataGridView1.Rows[i], System.Drawing.Color.OrangeRed);
                            dataGridView1.Rows[i].Cells["colStock"].ToolTipText = "低至警戒线:" + item.MinStock.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the text colour cell by cell, overriding the row's default style in every column.
        /// </summary>
        void SetColor(DataGridViewRow row, Color color)
        {
            for (int i = 0; i < row.Cells.Count; i++)
            {
                row.Cells[i].Style.ForeColor = color;
            }
        }


        private double GetStockNum(string skuCode)
        {
            return 0;
        }

        /// <summary>
        /// Draws the 1-based row number into the row header, 12 pixels right of and 5 pixels below
        /// the row's top-left corner. It falls back to the grid's default font when the inherited
        /// row style has none.
        /// </summary>
        private void dataGridView1_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(Color.Black))
            {
                string index = e.RowIndex.ToString();
                int row = Convert.ToInt32(index) + 1;
                string showIndex = String.Format("{0}", row);
                //显示的值
                e.Graphics.DrawString(showIndex, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, b, e.RowBounds.Location.X + 12, e.RowBounds.Location.Y + 5);
            }
        }

        /// <summary>
        /// Negative row indexes belong to the header and are ignored. Only quantity and price edits
        /// restyle the row and revalidate it, and the totals refresh only when the edited cell is
        /// valid. When CheckNumCell writes 0 into a null or malformed cell, that write raises this
        /// event again, and the second pass sees a valid 0 and refreshes the totals.
        /// </summary>
        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                if (e.ColumnIndex == dataGridView1.Columns["colPrice"].Index || e.ColumnIndex == dataGridView1.Columns["colNum"].Index)
                {
                    if (dataGridView1.Rows[e.RowIndex].Cells["colNum"].Value != null && Utility.ParseDouble(dataGridView1.Rows[e.RowIndex].Cells["colNum"].Value.ToString()) > 0)
                        dataGridView1.Rows[e.RowIndex].DefaultCellStyle.Font = hasNumFont;
                    else
                        dataGridView1.Rows[e.RowIndex].DefaultCellStyle.Font = noNumFont;
                    if (CheckNumCell(dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex]))
                        SumMoney();
                }
            }
        }

        /// <summary>
        /// Accepts an optional sign, optional digits, an optional dot and at least one final digit.
        /// "12", "-3.5" and ".5" pass, while "5.", "1e3" and " 5" fail. A null value becomes 0 and
        /// counts as valid; a malformed value becomes 0, gets an error marker and returns false.
        /// </summary>
        private bool CheckNumCell(DataGridViewCell cell)
        {
            if (cell.Value == null)
                cell.Value = 0;
            else
            {
                Regex regex = new Regex("^([+-]?)[0-9]*\\.?[0-9]+$");
                if (!regex.IsMatch(cell.Value.ToString()))
                {
                    cell.ErrorText = "格式错误";
                    cell.Value = 0;
                    return false;
                }
                else
                {
                    cell.ErrorText = "";
                }
            }
            return true;
        }

        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Runs once the form is visible, when focus can be set. It puts the editing cursor in the
        /// quantity column of the first row whose quantity is above zero, or of row 0 when no row
        /// has one, overriding the cell chosen in Load. BeginEdit(true) selects the cell's existing
        /// text.
        /// </summary>
        private void DlgSelectSkus_Shown(object sender, EventArgs e)
        {
            if (dataGridView1.Columns["colNum"].Visible && dataGridView1.Rows.Count > 0)
            {
                //获取第一个有数的行
                int ff = 0;
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                {
                    if (Utility.ParseDouble(dataGridView1.Rows[i].Cells["colNum"].Value.ToString()) > 0)
                    {
                        ff = i;
                        break;
                    }
                }
                dataGridView1.Focus();
                dataGridView1.CurrentCell = dataGridView1.Rows[ff].Cells["colNum"];
                dataGridView1.BeginEdit(true);
            }
        }
        #endregion

        #region Designer
        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        protected System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.ToolStripStatusLabel labTotal;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStock;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPrice;
        private System.Windows.Forms.DataGridViewTextBoxColumn colNum;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Because AllowUserToAddRows is off, every grid row is a SKU row with a SkuItem Tag, which
        /// the loops over Rows.Count rely on. The column order (code, name, stock, price, quantity)
        /// must match the values BuildTable passes to Rows.Add. The cancel button carries
        /// DialogResult.Cancel and is also the form's CancelButton, so Escape closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.colCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStock = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labTotal = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 318);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.Size = new System.Drawing.Size(455, 70);
            this.pnlButtonBar.TabIndex = 7;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(118, 6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(218, 58);
            this.flowLayoutPanel1.TabIndex = 10;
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
            this.btnOK.Size = new System.Drawing.Size(89, 38);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "确定(&A)";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(119, 10);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 38);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCode,
            this.colName,
            this.colStock,
            this.colPrice,
            this.colNum});
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersWidth = 35;
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.Size = new System.Drawing.Size(455, 296);
            this.dataGridView1.TabIndex = 13;
            this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
            // 
            // colCode
            // 
            this.colCode.HeaderText = "SKU编码";
            this.colCode.Name = "colCode";
            this.colCode.ReadOnly = true;
            // 
            // colName
            // 
            this.colName.HeaderText = "SKU名称";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // colStock
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colStock.DefaultCellStyle = dataGridViewCellStyle1;
            this.colStock.HeaderText = "现有库存";
            this.colStock.Name = "colStock";
            this.colStock.ReadOnly = true;
            this.colStock.Width = 76;
            // 
            // colPrice
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(251, 241, 158);
            this.colPrice.DefaultCellStyle = dataGridViewCellStyle2;
            this.colPrice.HeaderText = "单价";
            this.colPrice.Name = "colPrice";
            this.colPrice.Width = 60;
            // 
            // colNum
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(251, 241, 158);
            this.colNum.DefaultCellStyle = dataGridViewCellStyle3;
            this.colNum.HeaderText = "数量";
            this.colNum.Name = "colNum";
            this.colNum.Width = 60;
            // 
            // labTotal
            // 
            this.labTotal.Name = "labTotal";
            this.labTotal.Size = new System.Drawing.Size(148, 17);
            this.labTotal.Text = "合计数量=0，合计金额=0";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.labTotal});
            this.statusStrip1.Location = new System.Drawing.Point(0, 296);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.statusStrip1.Size = new System.Drawing.Size(455, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.Stretch = false;
            this.statusStrip1.TabIndex = 8;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // DlgSelectSkus
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(455, 388);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.pnlButtonBar);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSelectSkus";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "选择商品SKU及数量";
            this.Load += new System.EventHandler(this.DlgSelectSkus_Load);
            this.Shown += new System.EventHandler(this.DlgSelectSkus_Shown);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
