/*
 * Shows a table of products whose stock is outside their limits, fetched from the HTTP server on a
 * background worker. LoadProductData starts the worker. DoWork posts a StockService request and
 * passes back the raw response. The completion handler parses it on the UI thread, adds component
 * products from the local cache that breach their own limits, and hands the list to
 * bindProductList, which builds rows with buildListItem. With a parent Main form the window pops
 * up only when there are warnings; without one, empty results and errors appear in message boxes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;
using XPTable.Models;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 库存警报窗口
    /// </summary>
    public class DlgStockNotifyForm : BasicForm
    {
        /// <summary>
        /// Set only by the Main constructor. Null means the window was opened directly, so empty
        /// results and errors show message boxes instead of the form closing silently.
        /// </summary>
        private Main parent;
        /// <summary>
        /// Created on the first LoadProductData call and reused afterwards, so its two handlers are
        /// attached only once.
        /// </summary>
        private BackgroundWorker requestListWorker;

        private IContainer components;
        private Table tbProducts;
        private ColumnModel tbProductsCols;
        private TextColumn colCode;
        private TextColumn colName;
        private TextColumn colProps;
        private TextColumn colType;
        private NumberColumn colStock;
        private TableModel tbProductsRows;
        private TextColumn colOutRange;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem excelToolStripMenuItem1;
        private ToolStripMenuItem closeToolStripMenuItem;
        private ToolTip toolTip1;
        private ToolStripMenuItem autoToolStripMenuItem;

        /// <summary>
        /// Opened without a parent: restores the last size and starts loading at once.
        /// </summary>
        public DlgStockNotifyForm() {
            InitializeComponent();
            InitializeLastSize();
            LoadProductData();
        }

        public DlgStockNotifyForm(Main parent) {
            InitializeComponent();
            this.parent = parent;
            // Puts the window near the parent's lower-right corner: its right edge 10 pixels in
            // from the parent's width and its bottom 20 pixels above the parent's bottom. For
            // example, a 1200x800 parent at Y=0 and a form 1100 wide and 534 high give X=90,
            // Y=246.
            Location = new Point(parent.Width - this.Width - 10, parent.Height + parent.Location.Y - this.Height - 20);
            LoadProductData();
        }

        /// <summary>
        /// Overrides the designer's default check mark with the saved setting.
        /// </summary>
        private void StockNotifyForm_Load(object sender, EventArgs e) {
            autoToolStripMenuItem.Checked = UserSetting.ShowStockNotifyForm;
        }

        /// <summary>
        /// Returns without doing anything while a request is still running, so repeated calls
        /// cannot overlap. The result arrives later in requestListWorker_RunWorkerCompleted.
        /// </summary>
        public void LoadProductData() {
            if (requestListWorker != null && requestListWorker.IsBusy) {
                return;
            }
            if (requestListWorker == null) {
                requestListWorker = new BackgroundWorker();
                requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
                requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            }
            requestListWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread, so it touches no controls. It only performs the POST and stores
        /// the body text and HTTP status in e.Result for the completion handler.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e) {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            NameValueCollection paras = new NameValueCollection();
            paras.Add("service", "StockService");
            // With SKU mode on, the SKU-aware list is requested. bindProductList later filters by
            // the same flag.
            if (Utility.EnableSkuMode) {
                paras.Add("action", "GetStockWarningListWithSkuMode");
            } else {
                paras.Add("action", "GetStockWarningList");
            }
            ResponseResult result = new ResponseResult();
            result.Text = wc.Post(Utility.GetHttpServerAddress(), paras);
            result.Status = wc.StatusCode;
            wc = null;
            e.Result = result;
        }

        /// <summary>
        /// Runs on the UI thread after DoWork. The IsDisposed check covers a window that was closed
        /// while the request was still in flight.
        /// </summary>
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (this.IsDisposed) {
                return;
            }
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(tbProducts);
            ResponseError error = null;
            if (result.Status == HttpStatusCode.OK) {
                error = Utility.ParseError(result.Text);
                if (error == null) {
                    List<StockWarning> stockWarnings = StockWarning.ParseJSONArray(result.Text);
                    Utility.WriteLine("stockWarnings size=" + stockWarnings.Count);
                    // Component products are checked locally rather than taken from the server
                    // list. Each one at or below its minimum, or at or above its maximum, becomes
                    // an extra warning. A limit with no value is never breached, so a product with
                    // neither limit set is always skipped.
                    foreach (Product product in AppCache.ProductList) {
                        if (product.IsComponent != 1) {
                            continue;
                        }
                        bool belowMin = product.MinStock.HasValue && product.CurrStock <= product.MinStock.Value;
                        bool aboveMax = product.MaxStock.HasValue && product.CurrStock >= product.MaxStock.Value;
                        if (!belowMin && !aboveMax) {
                            continue;
                        }
                        StockWarning warning = new StockWarning();
                        warning.ItemId = product.ItemId;
                        warning.Code = product.Code;
                        // The prefix marks combination products in the table.
                        warning.Name = "[组合]" + product.Name;
                        warning.MinStock = product.MinStock;
                        warning.MaxStock = product.MaxStock;
                        warning.CurrStock = product.CurrStock;
                        stockWarnings.Add(warning);
                    }
                    // With a parent, the form is shown topmost only when there is something to
                    // show. Without a parent, an empty list or an error is reported in a message
                    // box. In every empty or failure case the form closes.
                    if (stockWarnings.Count > 0) {
                        bindProductList(stockWarnings);
                        // bindProductList closes the form itself when its SKU filtering leaves no
                        // rows, hence the IsDisposed check before showing.
                        if (!this.IsDisposed && parent != null) {
                            TopMost = true;
                            base.Show();
                        }
                    } else {
                        if (parent == null) {
                            MessageBox.Show("没有任何库存警报.");
                        }
                        Close();
                    }
                } else {
                    if (parent == null) {
                        Utility.ShowError(error);
                    }
                    Close();
                }
            } else {
                if (parent == null) {
                    Utility.ShowError(Utility.ParseError(result.Status));
                }
                Close();
            }
        }

        /// <summary>
        /// Rebuilds every row from scratch. In SKU mode a warning is dropped when its product is
        /// not cached, when it has no SKU code but the product has SKU items, or when its SKU code
        /// matches none of the product's items. If no row survives, the form closes, with a message
        /// only when no parent is set.
        /// </summary>
        private void bindProductList(List<StockWarning> stockWarnings) {
            bool skuMode = Utility.EnableSkuMode;
            tbProductsRows.Rows.Clear();
            foreach (StockWarning warning in stockWarnings) {
                if (skuMode) {
                    Product product = AppCache.GetProduct(warning.ItemId);
                    if (product == null) {
                        continue;
                    }
                    if (warning.SkuCode == null) {
                        if (product.SkuItems != null) {
                            continue;
                        }
                    } else {
                        SkuItem skuItem = AppCache.FindSkuItem(product.SkuItems, warning.SkuCode);
                        if (skuItem == null) {
                            continue;
                        }
                    }
                }
                tbProductsRows.Rows.Add(buildListItem(warning));
            }
            if (tbProductsRows.Rows.Count > 0) {
                this.Visible = true;
                return;
            }
            if (parent == null) {
                MessageBox.Show("没有任何库存警报.");
            }
            Close();
        }

        /// <summary>
        /// Selects the first cell of the given row and scrolls to it. Returns false when the index
        /// is past the last row.
        /// </summary>
        private bool SelectedRow(int rowIndex) {
            if (tbProductsRows.Rows.Count > rowIndex) {
                tbProductsRows.Selections.Clear();
                tbProductsRows.Selections.AddCell(rowIndex, 0);
                return tbProducts.EnsureVisible(rowIndex, 0);
            }
            return false;
        }

        /// <summary>
        /// The six cells follow the column order set in InitializeComponent. A warning counts as
        /// overstock when a maximum exists and current stock reaches it; otherwise it counts as
        /// short, and a short warning with stock at or below zero is labelled out of stock. For
        /// example, max 100 and stock 120 give overstock showing the upper limit, while min 10 and
        /// stock 0 give out of stock showing the lower limit.
        /// </summary>
        private Row buildListItem(StockWarning item) {
            // 1:存货过剩 2:存货不足
            int warningType = (item.MaxStock.HasValue && item.CurrStock >= item.MaxStock.Value) ? 1 : 2;
            Row row = new Row(new Cell[] {
                new Cell(item.Code),
                new Cell(item.Name),
                new Cell(Utility.EnableSkuMode ? item.SpecProps : BuildSpecPropsText(item.SpecProps)),
                new Cell((object)item.CurrStock),
                new Cell(warningType == 1 ? "存货过剩" : item.CurrStock <= 0d ? "缺货" : "存货不足"),
                new Cell(warningType == 1 ? "上限:" + item.MaxStock : "下限:" + item.MinStock)
            });
            // FindRowById and the Excel export cast Tag back to StockWarning, so every row must
            // carry its warning.
            row.Tag = item;
            row.BackColor = warningType == 1 ? Color.FromArgb(255, 223, 191) : Color.FromArgb(254, 216, 217);
            // Stock at or below zero colours the status cell red on top of the row colour.
            if (item.CurrStock <= 0d) {
                row.Cells[4].ForeColor = Color.Red;
                row.Cells[4].BackColor = Color.FromArgb(254, 216, 217);
            }
            return row;
        }

        /// <summary>
        /// Joins the values parsed from the spec props XML with single spaces; two props valued Red
        /// and XL become "Red XL". Null gives an empty string. In SKU mode buildListItem shows the
        /// raw text instead.
        /// </summary>
        public static string BuildSpecPropsText(string specProps) {
            if (specProps == null) {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            List<Prop> props = Prop.ParseXml(specProps);
            foreach (Prop prop in props) {
                if (sb.Length > 0) {
                    sb.Append(" ");
                }
                sb.Append(prop.Value);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Linear search that returns the first row with a matching item id, or null.
        /// </summary>
        private Row FindRowById(int itemId) {
            foreach (Row row in tbProductsRows.Rows) {
                if (((StockWarning)row.Tag).ItemId == itemId) {
                    return row;
                }
            }
            return null;
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Exports the rows currently in the table, not a fresh server query. An empty workbook
        /// from the embedded resources is first written to the chosen path, and the export stops if
        /// that copy fails.
        /// </summary>
        private void excelToolStripMenuItem1_Click(object sender, EventArgs e) {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Excel文件|*.xls;*.xlsx";
            dialog.AddExtension = true;
            dialog.DefaultExt = ".xls";
            dialog.CheckPathExists = true;
            dialog.FileName = "库存警报_" + AppCache.SystemTime.ToString("yyyy-MM-dd");
            if (dialog.ShowDialog(this) != DialogResult.OK) {
                return;
            }
            string fileName = dialog.FileName;
            if (!Utility.SaveResourceToFile(Evmenia.DranoNo.Windows.Properties.Resources.oledb_empty, fileName)) {
                return;
            }
            dialog.Dispose();

            DataSet ds = new DataSet();
            ds.Tables.Add("库存警报");
            ds.Tables[0].Columns.Add("产品编码");
            // SKU mode inserts an SKU code column after the product code, so both row layouts
            // below must keep this column order.
            if (Utility.EnableSkuMode) {
                ds.Tables[0].Columns.Add("SKU编码");
            }
            ds.Tables[0].Columns.Add("产品名称");
            ds.Tables[0].Columns.Add("规格属性");
            ds.Tables[0].Columns.Add("当前库存", typeof(double));
            ds.Tables[0].Columns.Add("警报类型");
            ds.Tables[0].Columns.Add("限定阀值");
            ds.Tables[0].Columns.Add("库存下限");
            ds.Tables[0].Columns.Add("库存上限");
            ds.Tables[0].Columns.Add("货架编号");
            ds.Tables[0].Columns.Add("品牌");

            for (int i = 0; i < tbProductsRows.Rows.Count; i++) {
                string minStock = null;
                string maxStock = null;
                string shelf = null;
                string productCode = null;
                string brand = null;
                Row row = tbProductsRows.Rows[i];
                StockWarning warning = row.Tag as StockWarning;
                // Limits, shelf and brand come from the cached product. A matching SKU item
                // overrides the limits, and also the shelf when its shelf is non-empty. A missing
                // limit is written as the unlimited text, and a product missing from the cache
                // leaves these columns null.
                Product product = AppCache.GetProduct(warning.ItemId);
                if (product != null) {
                    productCode = product.Code;
                    brand = product.Brand;
                    minStock = product.MinStock.HasValue ? product.MinStock.ToString() : "不限";
                    maxStock = product.MaxStock.HasValue ? product.MaxStock.ToString() : "不限";
                    shelf = product.Shelf;
                    if (!string.IsNullOrEmpty(warning.SkuCode) && product.SkuItems != null) {
                        SkuItem skuItem = AppCache.FindSkuItem(product.SkuItems, warning.SkuCode);
                        if (skuItem != null) {
                            minStock = skuItem.MinStock.HasValue ? skuItem.MinStock.ToString() : "不限";
                            maxStock = skuItem.MaxStock.HasValue ? skuItem.MaxStock.ToString() : "不限";
                            if (!string.IsNullOrEmpty(skuItem.Shelf)) {
                                shelf = skuItem.Shelf;
                            }
                        }
                    }
                }
                if (Utility.EnableSkuMode) {
                    // In SKU mode the product code comes from the cache rather than from the first
                    // cell.
                    ds.Tables[0].Rows.Add(new object[] {
                        productCode, warning.SkuCode, row.Cells[1].Text, row.Cells[2].Text, (double)row.Cells[3].Data,
                        row.Cells[4].Text, row.Cells[5].Text, minStock, maxStock, shelf, brand });
                } else {
                    ds.Tables[0].Rows.Add(new object[] {
                        row.Cells[0].Text, row.Cells[1].Text, row.Cells[2].Text, (double)row.Cells[3].Data,
                        row.Cells[4].Text, row.Cells[5].Text, minStock, maxStock, shelf, brand });
                }
            }

            // Any export exception is shown in a message box, and the data set is disposed either
            // way.
            try {
                ExcelManager.ExportExcelWithMyXls(ds, fileName);
                MessageBox.Show("导出成功！");
            } catch (Exception ex) {
                MessageBox.Show("导出失败：" + ex.Message);
            } finally {
                ds.Dispose();
            }
        }

        /// <summary>
        /// Flips the check mark, then stores and saves it in UserSetting. Turning it off tells the
        /// user where to find the alerts in the main menu.
        /// </summary>
        private void autoToolStripMenuItem_Click(object sender, EventArgs e) {
            autoToolStripMenuItem.Checked = !autoToolStripMenuItem.Checked;
            UserSetting.ShowStockNotifyForm = autoToolStripMenuItem.Checked;
            UserSetting.SaveSettingValue("ShowStockNotifyForm", UserSetting.ShowStockNotifyForm);
            if (!UserSetting.ShowStockNotifyForm) {
                MessageBox.Show("已取消“登录后弹出警报窗”，如需查看库存警报请移至：\n\n主菜单：[库存管理]-->[库存警报]");
            }
        }

        private void DlgStockNotifyForm_FormClosed(object sender, FormClosedEventArgs e) {
            Utility.WriteLine("DlgStockNotifyForm_FormClosed");
        }

        /// <summary>
        /// The components container owns the context menu and tooltip, so disposing it releases
        /// both.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The column order added here defines the cell indexes that buildListItem and the export
        /// rely on. StartPosition Manual lets the constructor's Location take effect.
        /// </summary>
        private void InitializeComponent() {
            this.components = new Container();
            this.tbProducts = new Table();
            this.tbProductsCols = new ColumnModel();
            this.colCode = new TextColumn();
            this.colName = new TextColumn();
            this.colProps = new TextColumn();
            this.colStock = new NumberColumn();
            this.colType = new TextColumn();
            this.colOutRange = new TextColumn();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.excelToolStripMenuItem1 = new ToolStripMenuItem();
            this.closeToolStripMenuItem = new ToolStripMenuItem();
            this.autoToolStripMenuItem = new ToolStripMenuItem();
            this.tbProductsRows = new TableModel();
            this.toolTip1 = new ToolTip(this.components);
            ((ISupportInitialize)(this.tbProducts)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            //
            // tbProducts
            //
            this.tbProducts.ColumnModel = this.tbProductsCols;
            this.tbProducts.ContextMenuStrip = this.contextMenuStrip1;
            this.tbProducts.Dock = DockStyle.Fill;
            this.tbProducts.GridLines = GridLines.Both;
            this.tbProducts.Location = new Point(0, 0);
            this.tbProducts.Margin = new Padding(6, 6, 6, 6);
            this.tbProducts.Name = "tbProducts";
            this.tbProducts.NoItemsText = "正在检查库存警报...";
            this.tbProducts.Size = new Size(1100, 534);
            this.tbProducts.TabIndex = 0;
            this.tbProducts.TableModel = this.tbProductsRows;
            this.tbProducts.Text = "table1";
            this.toolTip1.SetToolTip(this.tbProducts, "右击导出Excel");
            //
            // tbProductsCols
            //
            this.tbProductsCols.Columns.AddRange(new Column[] {
                this.colCode,
                this.colName,
                this.colProps,
                this.colStock,
                this.colType,
                this.colOutRange});
            this.tbProductsCols.HeaderHeight = 25;
            //
            // colCode
            //
            this.colCode.Editable = false;
            this.colCode.Text = "产品编码";
            //
            // colName
            //
            this.colName.Editable = false;
            this.colName.Text = "产品名称";
            this.colName.Width = 150;
            //
            // colProps
            //
            this.colProps.Editable = false;
            this.colProps.Text = "规格属性";
            this.colProps.Width = 100;
            //
            // colStock
            //
            this.colStock.Alignment = ColumnAlignment.Center;
            this.colStock.Text = "当前库存";
            this.colStock.Width = 60;
            //
            // colType
            //
            this.colType.Alignment = ColumnAlignment.Center;
            this.colType.Editable = false;
            this.colType.Text = "警报类型";
            this.colType.Width = 60;
            //
            // colOutRange
            //
            this.colOutRange.Editable = false;
            this.colOutRange.Text = "上下限";
            this.colOutRange.Width = 80;
            //
            // contextMenuStrip1
            //
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                this.excelToolStripMenuItem1,
                this.closeToolStripMenuItem,
                this.autoToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(281, 112);
            //
            // excelToolStripMenuItem1
            //
            this.excelToolStripMenuItem1.Name = "excelToolStripMenuItem1";
            this.excelToolStripMenuItem1.Size = new Size(280, 36);
            this.excelToolStripMenuItem1.Text = "导出Excel";
            this.excelToolStripMenuItem1.Click += new EventHandler(this.excelToolStripMenuItem1_Click);
            //
            // closeToolStripMenuItem
            //
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new Size(280, 36);
            this.closeToolStripMenuItem.Text = "关闭警报";
            this.closeToolStripMenuItem.Click += new EventHandler(this.closeToolStripMenuItem_Click);
            //
            // autoToolStripMenuItem
            //
            this.autoToolStripMenuItem.Checked = true;
            this.autoToolStripMenuItem.CheckState = CheckState.Checked;
            this.autoToolStripMenuItem.Name = "autoToolStripMenuItem";
            this.autoToolStripMenuItem.Size = new Size(280, 36);
            this.autoToolStripMenuItem.Text = "登录后弹出警报窗";
            this.autoToolStripMenuItem.Click += new EventHandler(this.autoToolStripMenuItem_Click);
            //
            // tbProductsRows
            //
            this.tbProductsRows.RowHeight = 23;
            //
            // toolTip1
            //
            this.toolTip1.ToolTipIcon = ToolTipIcon.Info;
            this.toolTip1.ToolTipTitle = "操作提示";
            //
            // DlgStockNotifyForm
            //
            this.AutoScaleDimensions = new SizeF(12F, 24F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1100, 534);
            this.Controls.Add(this.tbProducts);
            this.Margin = new Padding(6, 6, 6, 6);
            this.MinimizeBox = false;
            this.Name = "DlgStockNotifyForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "库存警报  (右击表格可进行导出Excel)";
            this.Load += new EventHandler(this.StockNotifyForm_Load);
            this.FormClosed += new FormClosedEventHandler(this.DlgStockNotifyForm_FormClosed);
            ((ISupportInitialize)(this.tbProducts)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
