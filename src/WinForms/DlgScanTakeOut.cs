/*
 * Runs a point-of-sale scan-out dialog: barcodes typed or scanned into txtBarcode are matched
 * against the cached product list, gathered into grid rows (one per product and spec), and
 * totalled into a quantity, an amount and an editable final amount. Capture happens on Enter, or
 * through the one-second timer once input has paused for two seconds; an Enter or Space on an
 * empty box submits instead. Submission builds a StockForm on the UI thread, posts it
 * gzip-compressed from a BackgroundWorker, and on success clears the grid through RestartInit. The
 * totals stored by Sum in the labels' Tag values are the shared state that CheckData and
 * BuildStockForm read, so each grid change here is followed by Sum. Printing builds the same
 * StockForm without submitting it and prints it through a FastReport template, preferring a
 * per-organization copy that the template buttons create or delete.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Collections.Specialized;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Entities;
using LORLARA.MMS.Components.Enumerations;
using Evmenia.DranoNo.Windows.Enumerations;
using System.Text.RegularExpressions;
using FastReport;
using System.Drawing.Printing;
using System.IO;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgScanTakeOut : Form
    {
        /// <summary>
        /// Starts at DateTime.MaxValue so that DateTime.Now minus it is negative, and the timer's
        /// two-second idle test cannot fire before the first key press.
        /// </summary>
        private DateTime lastKeyPressTime = DateTime.MaxValue;
        public DlgScanTakeOut()
        {
            InitializeComponent();
            cmbWareHouse.DataSource = AppCache.WareHouseListAlowOut;
            cmbWareHouse.DisplayMember = "Name";
            cmbWareHouse.ValueMember = "WareHouseId";

            // Warehouse preference order: DefaultWarehouse first, then DefaultOutWarehouse (which
            // btnSubmit_Click saves after each submission), and the first list entry only when
            // neither is positive.
            int id = UserSetting.DefaultWarehouse; //名店进来的单也填充仓库id

            if (id <= 0)
            {
                id = UserSetting.DefaultOutWarehouse;
            }

            // When the id is positive but no listed warehouse has it, the loop matches nothing and
            // the selection is left as the data binding set it.
            if (id > 0)
            {
                for(int i=0;i<cmbWareHouse.Items.Count;i++)
                { 
                    // Items are WareHouse objects because the combo is bound to
                    // AppCache.WareHouseListAlowOut, and WareHouseId is the ValueMember that later
                    // (int) casts of SelectedValue rely on.
                    WareHouse wh = cmbWareHouse.Items[i] as WareHouse;
                    if (wh.WareHouseId == id)
                    {
                        cmbWareHouse.SelectedIndex = i;
                        break;
                    }
                }
            }//if
            else
            {
                cmbWareHouse.SelectedIndex = 0;
            }

            // Runs after the warehouse setup so the printer combo is filled before the dialog is
            // shown.
            this.BindPrinterList();
        }

        private void DlgScanTakeOut_Load(object sender, EventArgs e)
        {
            // Setting ActiveControl as well as calling Focus makes the barcode box hold focus once
            // the form is shown, so the first scan lands there.
            this.ActiveControl = txtBarcode;
            txtBarcode.Focus();


        }

        private void BindPrinterList()
        {
            // An empty saved setting falls back to the system default printer, read from a fresh
            // PrintDocument's PrinterSettings.
            string defaultPrint = UserSetting.DefaultReceiptPrinter; //商场的默认打印设置

            if (defaultPrint.Length <= 0)
            {
                System.Drawing.Printing.PrintDocument docToPrint = new System.Drawing.Printing.PrintDocument();
                defaultPrint = docToPrint.PrinterSettings.PrinterName;
            }

            // The list is cleared first so that the loop counter c equals each printer's item
            // index, which is what SelectedIndex = c depends on.
            lstPrinter.Items.Clear();
            try
            { 
                for (int c = 0; c < System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count; c++)
                {
                    string pn = System.Drawing.Printing.PrinterSettings.InstalledPrinters[c];
                    lstPrinter.Items.Add(pn);
                    if (pn.Equals(defaultPrint))
                    {
                        lstPrinter.SelectedIndex = c;
                    }
                }
            }catch(System.ComponentModel.Win32Exception ex)
            {
                // A Win32Exception while enumerating printers is only logged, so the dialog still
                // opens with whatever printers were added before the failure.
                Utility.WriteLine(ex.ToString());
            }
        }

        private void txtBarcode_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Every key press restarts the idle clock that timer1_Tick uses to capture barcodes
            // that arrive without a trailing Enter.
            lastKeyPressTime = DateTime.Now;

            // Enter with text captures a barcode. Space or Enter on an empty box submits the order
            // instead, so an empty Enter between scans acts as a submit. Space with text present
            // is not handled here.
            if (e.KeyChar == '\r' && txtBarcode.Text.Trim().Length > 0)
            {
                CatchBarcode();
            }//if
            else if (e.KeyChar == ' ' || e.KeyChar == '\r')//空格或回车时，无数据则直接提交
            {
                if (txtBarcode.Text.Trim().Length <= 0)
                {
                    // The KeyPressEventArgs is passed on as the EventArgs; btnSubmit_Click does
                    // not read either argument.
                    btnSubmit_Click(txtBarcode, e);
                }
            }//else if
        }

        private void CatchBarcode()
        {
            string barcode = txtBarcode.Text.Trim();

            // The bar shows the captured code first; ScanProducts then overwrites it with either a
            // success or a not-found message.
            labMessage.Text = "条码："+barcode;
            labMessage.BackColor = System.Drawing.Color.WhiteSmoke;

            ScanProducts(barcode);

            // The box is cleared and refocused after each capture so the next scan starts empty,
            // and the last code is kept in Tag.
            txtBarcode.Clear();
            txtBarcode.Focus();

            txtBarcode.Tag = barcode;
        }

        //自动检测
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Runs once per second (Interval 1000 in the designer). If two seconds have passed
            // since the last key press and the trimmed text is longer than 3 characters, it is
            // taken as a complete barcode; for example "6901" typed and left alone is captured on
            // the first tick two or more seconds later.
            if ((DateTime.Now - lastKeyPressTime).TotalMilliseconds >= 2000 && txtBarcode.Text.Trim().Length > 3)
            {
                this.CatchBarcode();
                return;
            }


            // Keeps focus on the barcode box unless the user is in the final amount, the warehouse
            // combo or the printer combo; any other focused control loses focus, and any partial
            // barcode text is discarded.
            if (this.ActiveControl != txtBarcode && this.ActiveControl != txtFinalMoney
                && this.ActiveControl != cmbWareHouse && this.ActiveControl != lstPrinter
                && txtBarcode.Enabled)
            {
                Utility.WriteLine("this.ActiveControl:" + this.ActiveControl);

                this.ActiveControl = txtBarcode;
                txtBarcode.Clear();
                txtBarcode.Focus();
            }
        }

        //扫描请求
        private void ScanProducts(string barcode)
        {
            // Linear scan of the cached products; products whose Enable is "0" are skipped, and
            // the first match found ends the search.
            foreach (Product p in AppCache.ProductList)
            {
                if (!"0".Equals(p.Enable))
                {
                    // A product with no SKU items and no spec properties is matched on its own
                    // Barcode. A product with SkuItems is matched only through its SKU barcodes. A
                    // product with SpecProps but null SkuItems matches neither branch.
                    if (p.SkuItems == null && string.IsNullOrEmpty(p.SpecProps))
                    {
                        if (!Utility.MatchBarcode(p.Barcode, barcode))
                        {
                            continue;
                        }
                        // A scan always adds quantity 1, priced at Price2 when the wholesale box
                        // is checked and at Price1 otherwise.
                        PushStockFormItem(p, 1, chkPrice2.Checked ? p.Price2 : p.Price1, null, null);
                        return;
                    }
                    else if (p.SkuItems != null)
                    {
                        foreach (SkuItem sku in p.SkuItems)
                        {
                            if (Utility.MatchBarcode(sku.Barcode, barcode))
                            {
                                // The spec text is the SKU code and SKU name joined by a space;
                                // FindRow uses this text to decide whether the scan joins an
                                // existing row.
                                PushStockFormItem(p, 1, chkPrice2.Checked ? sku.Price2 : sku.Price1, sku, sku.SkuCode + " " + sku.SkuName);
                                return;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                }
            }

            // Reached only when no product or SKU matched; the bar turns salmon and a warning
            // sound plays.
            labMessage.Text = "未发现 " + barcode + " 对应的产品";
            labMessage.BackColor = System.Drawing.Color.Salmon;
            Utility.PlayWarningSound();
        }

        private void PushStockFormItem(Product product, double quantity, double price, Object sku, string spec)
        {
            labMessage.Text = "扫描成功，请继续扫描下一个商品";
            labMessage.BackColor = System.Drawing.Color.PaleGreen;
            Utility.PlayNotifySound();

            // The CellValueChanged handler is detached while the cells are written, so these
            // writes do not raise it, and it is attached again at the end.
            this.grdProducts.CellValueChanged -= new DataGridViewCellEventHandler(grdProducts_CellValueChanged);

            // FindRow returns either the existing row for this product and spec or a new row with
            // count "0" and price "0.0", so the increment and price fill below work in both cases.
            DataGridViewRow row = FindRow(product, spec);
            row.Cells[0].Value = product.Name;
            row.Cells[1].Value = spec;
            row.Cells[1].ToolTipText = spec;
            row.Cells[1].Tag = sku;
            row.Cells[2].Value = product.Unit;
            // Count is parsed, increased and stored back as text; a second scan of the same item
            // turns "1" into "2".
            row.Cells[3].Value = ((Utility.ParseDouble(row.Cells[3].Value.ToString())) + quantity).ToString();
            row.Cells[3].ToolTipText = spec;

            // The price is written only while it is effectively zero, that is on a new row, so
            // repeat scans keep the price set by the first scan.
            if (Math.Abs(Utility.ParseDouble(row.Cells[4].Value.ToString())) <= 0.000001)
            {
                row.Cells[4].Value = price;
            }

            // Amount is count times price, rounded to 2 places; for example 3 at 12.5 gives
            // "37.5".
            double m = (Utility.ParseDouble(row.Cells[3].Value.ToString())) * (Utility.ParseDouble(row.Cells[4].Value.ToString()));
            row.Cells[5].Value = (Math.Round(m, 2)).ToString();
            grdProducts.EndEdit();
            // The Product in row.Tag is what FindRow, GetItems and chkPrice2_CheckedChanged use to
            // identify the row's product.
            row.Tag = product;

            Sum();

            this.grdProducts.CellValueChanged += new DataGridViewCellEventHandler(grdProducts_CellValueChanged);
        }

        private DataGridViewRow FindRow(Product product, string spec)
        {
            // Rows are checked in order, and a row with no Tag is returned as is; such a row has
            // been added but not yet filled by PushStockFormItem.
            for (int i = 0; i < grdProducts.Rows.Count; i++)
            {
                if (grdProducts.Rows[i].Tag == null)
                {
                    return grdProducts.Rows[i];
                }
                // The same product joins an existing row only when both spec texts are empty or
                // both are equal, so different SKUs of one product get separate rows.
                if (product.ItemId == (grdProducts.Rows[i].Tag as Product).ItemId)
                {
                    if (string.IsNullOrEmpty(spec) && string.IsNullOrEmpty(grdProducts.Rows[i].Cells[1].Value as string))
                    {
                        return grdProducts.Rows[i];
                    }
                    if (spec != null && spec.Equals(grdProducts.Rows[i].Cells[1].Value))
                    {
                        return grdProducts.Rows[i];
                    }
                }
            }
            // New row values: name, spec and unit are null, count "0", price "0.0", amount "0.0".
            int row = this.grdProducts.Rows.Add(null, null, null, "0", "0.0", "0.0");

            // Scrolls so the newest rows stay visible; for example the new row at index 8 makes
            // row 3 the first one shown.
            if (row > 5)
            {
                this.grdProducts.FirstDisplayedScrollingRowIndex = row - 5;
            }

            return grdProducts.Rows[row];
        }

        private void Sum()
        {
            double a = 0;
            double b = 0;

            for (int i = 0; i < grdProducts.Rows.Count; i++)
            {
                // Only rows with a name and no error text on count or price are counted; the same
                // filter is used by GetItems, so the totals match the submitted items.
                if (grdProducts.Rows[i].Cells[0].Value != null
                        && grdProducts.Rows[i].Cells[3].ErrorText == string.Empty
                        && grdProducts.Rows[i].Cells[4].ErrorText == string.Empty)
                {
                    double r = Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString());
                    double m = Utility.ParseDouble(grdProducts.Rows[i].Cells[5].Value.ToString());
                    a = a + r;
                    b = b + m;
                }
            }

            this.labTotal.Text = "合计数量=" + a;
            // The Tag values hold the totals as boxed doubles; CheckData and BuildStockForm unbox
            // them with (double).
            labTotal.Tag = a;

            this.labMoney.Text = "合计金额=" + b;
            labMoney.Tag = b;
            // The final amount is reset to the full total on every recalculation, so a discount
            // typed into txtFinalMoney is lost whenever the grid changes.
            txtFinalMoney.Text = b.ToString();
        }

        private void grdProducts_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void grdProducts_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only a click on the count column (index 3) with a value opens the editor; header
            // clicks have RowIndex -1 and are ignored.
            if (e.RowIndex >= 0)
            {
                switch (e.ColumnIndex)
                {
                    case 3:
                        if (grdProducts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null)
                        {
                            DlgSetProductValue d = new DlgSetProductValue();
                            d.Text = "修改";
                            d.FieldName = "数量";
                            d.Value = grdProducts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
                            // The dialog's RegexMatch is set to "int+", and its Value is written
                            // back into the count cell on OK.
                            d.RegexMatch = "int+";
                            if (d.ShowDialog(this).Equals(DialogResult.OK))
                            {
                                grdProducts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = d.Value;
                                double price = Utility.ParseDouble(grdProducts.Rows[e.RowIndex].Cells[e.ColumnIndex + 1].Value.ToString());
                                // The amount is recomputed from the price cell next to the count,
                                // without the rounding used in PushStockFormItem; for example 3 at
                                // 2.5 gives "7.5".
                                double money = price * Utility.ParseDouble(d.Value);
                                grdProducts.Rows[e.RowIndex].Cells[e.ColumnIndex + 2].Value = money.ToString();
                                Sum();
                            }
                            // Focus goes back to the barcode box whether the edit was accepted or
                            // cancelled.
                            this.ActiveControl = txtBarcode;
                            txtBarcode.Clear();
                            txtBarcode.Focus();
                        }
                        break;
                }
            }
        }

        private bool CheckCellNum(DataGridViewCell cell)
        {
            if (cell.Value == null)
            {
                cell.Value = 0;
            }
            else
            {
                // Accepts an optional sign, digits, an optional point and at least one trailing
                // digit: "12", "-0.5" and ".5" match, "5." and "" do not.
                Regex r = new Regex(@"^([+-]?)[0-9]*\.?[0-9]+$");
                if (!r.IsMatch(cell.Value.ToString()))
                {
                    // A rejected cell gets error text, and Sum and GetItems skip such rows,
                    // besides the value being reset to 0.
                    cell.ErrorText = "格式错误";
                    cell.Value = 0;
                    return false;
                }
                cell.ErrorText = string.Empty;
            }
            return true;
        }

        private void txtBarcode_Leave(object sender, EventArgs e)
        {
        }

        private void btnSubmit_Click(object sender, EventArgs e)
        {
            // A failed check or a declined confirmation both put focus back on the barcode box so
            // scanning can continue.
            if (CheckData())
            {
                if (Utility.ShowConfirmDialog("确定提交出库单吗？"))
                {
                    // The StockForm is built here on the UI thread because it reads controls; the
                    // worker receives it as its argument and touches no controls.
                    Utility.ShowWait(this, null);
                    //提交
                    StockForm m = BuildStockForm();

                    BackgroundWorker requestAddWorker = new BackgroundWorker();
                    requestAddWorker.DoWork += new DoWorkEventHandler(requestAddWorker_DoWork);
                    requestAddWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestAddWorker_RunWorkerCompleted);
                    requestAddWorker.RunWorkerAsync(m);

                    // The chosen warehouse is stored as the default out warehouse as soon as the
                    // request starts, before its result is known; the constructor reads it on the
                    // next open.
                    UserSetting.DefaultOutWarehouse = (int)cmbWareHouse.SelectedValue;
                    UserSetting.SaveSettingValue("DefaultOutWarehouse",UserSetting.DefaultOutWarehouse);
                }
                else
                {
                    if (txtBarcode.Enabled)
                    {
                        this.ActiveControl = txtBarcode;
                        txtBarcode.Clear();
                        txtBarcode.Focus();
                    }
                }//else
            }//if
            else if (txtBarcode.Enabled)
            {
                this.ActiveControl = txtBarcode;
                txtBarcode.Clear();
                txtBarcode.Focus();
            }
        }

        private StockForm BuildStockForm()
        {
            StockForm m = new StockForm();
            // The code is only the form type name followed by the year and month from
            // AppCache.SystemTime.
            m.Code = FormType.SO.ToString() + AppCache.SystemTime.ToString("yyyyMM");
            m.SBCID = (int)FormType.SO;
            m.SBCName = EnumCollection.GetFormTypeName(FormType.SO);
            m.OrganId = Utility.Ticket.OrganId;
            m.TradeType = 1;
            m.IOType = 2;
            m.Month = int.Parse(AppCache.SystemTime.ToString("yyyyMM"));
            m.CreateDate = AppCache.SystemTime;
            // SelectedValue is the WareHouseId, because of the ValueMember set in the constructor.
            m.TargetWAID = (int)cmbWareHouse.SelectedValue; //出库转仓库
            m.Company = string.Empty;
            m.Master = Utility.Ticket.NickName;

            // Master uses the login's nickname, or its user name when the nickname is empty.
            if (string.IsNullOrEmpty(m.Master))
            {
                m.Master = Utility.Ticket.UserName;
            }

            m.Note = "扫描出库";
            m.Note1 = "实体店";
            m.OrderSource = m.Note1;
            m.Money = Utility.ParseDouble(txtFinalMoney.Text);
            m.TaxRate = 0;
            m.Freight = 0;
            // Discount is the grid total minus the final amount; a total of 100 with a final
            // amount of 95 gives a discount of 5. A null Tag counts as 0.
            double totalMoney = labMoney.Tag==null?0:(double)labMoney.Tag;
            m.Discount = totalMoney - m.Money;//折扣金额=合计金额-折后总价
            m.OperatorId = Utility.Ticket.UserId;
            m.Items = GetItems();
            return m;
        }

        private List<StockFormDetail> GetItems()
        {
            List<StockFormDetail> l = new List<StockFormDetail>();
            for (int i = 0; i < grdProducts.Rows.Count; i++)
            {
                // Same filter as Sum: a tagged row with no error on count or price.
                if (grdProducts.Rows[i].Tag != null
                        && grdProducts.Rows[i].Cells[3].ErrorText== string.Empty
                        && grdProducts.Rows[i].Cells[4].ErrorText==string.Empty)
                {
                    Product p = grdProducts.Rows[i].Tag as Product;
                    StockFormDetail item = new StockFormDetail();
                    item.ItemId = p.ItemId;
                    item.ItemName = p.Name;
                    item.IsComponent = p.IsComponent;
                    item.Num = Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString());
                    item.Price = Utility.ParseDouble(grdProducts.Rows[i].Cells[4].Value.ToString());
                    item.Money = Utility.ParseDouble(grdProducts.Rows[i].Cells[5].Value.ToString());
                    // The per-line discount fields are set to their neutral values (rate 1,
                    // discounted amount equal to amount); the order-level discount is carried only
                    // in StockForm.Discount.
                    item.DiscountRate = 1;
                    item.DiscountMoney = item.Money;
                    item.DiscountPrice = item.Price;
                    item.DiscountValue = 0;
                    // Cost is quantity times the product's unit cost; for example 3 of a product
                    // costing 4.2 gives 12.6.
                    item.Cost = item.Num * p.Cost;
                    item.DiscountPM = 0;
                    item.Note = p.Code;
                    item.Note1 = p.Unit;

                    // The spec cell's Tag holds the SkuItem set by PushStockFormItem; it is null
                    // for products without SKUs, and then SkuCode is left unset.
                    if (grdProducts.Rows[i].Cells[1].Tag != null
                        && grdProducts.Rows[i].Cells[1].Tag is SkuItem)
                    { 
                        SkuItem sku = grdProducts.Rows[i].Cells[1].Tag as SkuItem;
                        item.SkuCode = sku.SkuCode;
                    }

                    l.Add(item);
                }
            }
            return l;
        }

        //验证数据
        private bool CheckData()
        {
            // An empty order is detected from the total quantity stored in labTotal.Tag: null
            // after opening, or 0 after clearing.
            if (labTotal.Tag == null
                || (double)labTotal.Tag <= 0)
            {
                labMessage.Text = "商品列表为空，请先扫描商品";
                labMessage.BackColor = System.Drawing.Color.Salmon;
                Utility.PlayWarningSound();
                return false;
            }
            
            // The final amount box is configured in the designer as required and numeric;
            // Validate(true) returns false when its value fails those rules.
            if (!txtFinalMoney.Validate(true))
            {
                return false;
            }
            return true;
        }

        private void RestartInit()
        { 
            grdProducts.Rows.Clear();
            txtFinalMoney.Text = "0.0";
            labTotal.Text = "合计数量=0";
            // The tags are reset as 0.0, a boxed double, because CheckData and BuildStockForm
            // unbox them with (double), which would throw on a boxed int.
            labTotal.Tag = 0.0;
            labMoney.Text = "合计金额="+"0.0";
            labMoney.Tag = 0.0;
            this.ActiveControl = txtBarcode;
            txtBarcode.Clear();
            txtBarcode.Focus();
        }

        private void txtFinalMoney_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter in the final amount box submits only when the amount validates;
            // btnSubmit_Click runs CheckData, which validates it again.
            if (e.KeyChar == '\r' && txtFinalMoney.Validate(true))
            {
                btnSubmit_Click(txtFinalMoney, e);
            }
        }

        private void requestAddWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread, so it only uses the StockForm passed in and stores the
            // status and body as the result for the completed handler.
            StockForm m = e.Argument as StockForm;
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("service", "StockService");
            parameters.Add("action", "CreateStockFormWithGzipV2");
            // The form's JSON is gzip-compressed and sent as param1 alongside the service and
            // action names in a form POST to the configured server address.
            parameters.Add("param1", GZipWrapper.Compress(m.ToJSONString(), Encoding.UTF8));
            ResponseResult r = new ResponseResult();
            r.Text = client.Post(Utility.GetHttpServerAddress(), parameters);
            r.Status = client.StatusCode;
            client = null;
            e.Result = r;
        }

        private void requestAddWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The request may finish after the dialog has been closed, so a disposed form is left
            // untouched.
            if (this.IsDisposed) return;

            ResponseResult r = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError err = null;
            // Three outcomes: a non-OK status shows an error derived from the status code; an OK
            // status with a parsed error shows that error; otherwise the body is checked for a
            // stock audit error before success is assumed.
            if (r.Status.Equals(HttpStatusCode.OK))
            {
                err = Utility.ParseError(r.Text);
                if (err == null)
                {
                    //此处尝试解析审核阻止异常
                    StockError xerr = StockError.ParseJSON(r.Text);
                    if (xerr != null)
                    {
                        // The form was accepted, but the audit refused it for lack of stock. The
                        // last lines show current stock minus requested against the stock floor;
                        // for example current 5 and request 8 give -3, which is below a floor of
                        // 0. The grid is not cleared in this case.
                        string tips = string.Format("出库单已提交，但审核失败，原因是：{1}\n---------------------------------------\n出库产品：{2}\n当前库存：{4}\n请求出库：{5}\n库存底限：{3}\n{4}-{5}={6}，少于{3}导致库存不足。\n---------------------------------------\n请进入“单据管理”修改后再手工审核\n"
                                , xerr.StockFormCode, xerr.Message, xerr.ProductName, xerr.MinStock, xerr.CurrSock, xerr.Request, Math.Round(xerr.CurrSock - xerr.Request, 2));

                        labMessage.Text = tips;
                        labMessage.BackColor = Color.Salmon;
                        Utility.PlayWarningSound();
                    }
                    else
                    {
                        if (Utility.CheckOperation(1202))
                        {
                            // The stock refresh runs when CheckOperation(1202) passes, and it
                            // reads the item ids from the grid before RestartInit clears it.
                            Main.RefreshStocks(FrmPutInBasic.GetItemIds(grdProducts));
                        }
                        labMessage.Text = "出库成功，请继续扫描出库，或者关闭返回";
                        labMessage.BackColor = System.Drawing.Color.PaleGreen;
                        Utility.PlayNotifySound();
                        // Clears the grid and totals, so a successful submission starts a fresh
                        // order in the same dialog.
                        RestartInit();
                    }//else
                }//if
                else
                {
                    labMessage.Text = err.Message;
                    labMessage.BackColor = System.Drawing.Color.Salmon;
                    Utility.PlayWarningSound();
                }
            }//if
            else
            {
                labMessage.Text = Utility.ParseError(r.Status).Message;
                labMessage.BackColor= System.Drawing.Color.Salmon;
                Utility.PlayWarningSound();
            }
        }

        private void cmbWareHouse_DropDownClosed(object sender, EventArgs e)
        {
            // Both warehouse handlers send focus back to the barcode box so the scanner keeps
            // typing into it after a warehouse change.
            if (txtBarcode.Enabled)
            {
                this.ActiveControl = txtBarcode;
                txtBarcode.Clear();
                txtBarcode.Focus();
            }
        }

        private void cmbWareHouse_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (txtBarcode.Enabled)
            {
                this.ActiveControl = txtBarcode;
                txtBarcode.Clear();
                txtBarcode.Focus();
            }
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            if (grdProducts.SelectedRows.Count > 0)
            {
                // All selected rows are removed, and the totals are then recomputed once.
                foreach (DataGridViewRow r in grdProducts.SelectedRows)
                {
                    grdProducts.Rows.Remove(r);
                }
                Sum();
            }
        }

        private void btnEmpty_Click(object sender, EventArgs e)
        {
            // Sum over an empty grid sets both totals to 0 and the final amount to "0".
            grdProducts.Rows.Clear();
            Sum();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // The button stays disabled while the receipt prints and is enabled again on every
            // path, including the missing-template return. With no printer selected, nothing is
            // printed.
            btnPrint.Enabled = false;
           
            if (lstPrinter.SelectedItem != null)
            {
                string printName = lstPrinter.SelectedItem.ToString();
                // The receipt uses the same StockForm that submission would build; nothing is sent
                // to the server here.
                StockForm form = this.BuildStockForm();
                List<StockFormForPrint> list = new List<StockFormForPrint>();
                StockFormForPrint rm = new StockFormForPrint();
                rm.IOType = form.IOType;
                rm.Title = form.SBCName;
                rm.Code = form.Code;
                rm.TargetHouseWare = AppCache.GetWareHouseName(form.TargetWAID);
                rm.Company = form.Company;
                rm.Master = form.Master;
                rm.Operator = AppCache.GetUserName(form.OperatorId);
                rm.Freight = form.Freight;
                rm.Discount = form.Discount;
                rm.CreateDate = form.CreateDate.ToString("yyyy-MM-dd");
                rm.Note = form.Note;
                rm.TaxRate = form.TaxRate;
                rm.Items = new List<StockFormDetailPlus>();
                double qty = 0;
                double discountMoney = 0;
                foreach (StockFormDetail m in form.Items)
                {
                    StockFormDetailPlus rdetail = new StockFormDetailPlus();
                    // Display fields come from the cached product when it is found; otherwise only
                    // the item name stored on the detail is shown.
                    Product product = AppCache.GetProduct(m.ItemId);

                    if (product == null)
                    {
                        rdetail.ItemName = m.ItemName;
                    }
                    else
                    {
                        rdetail.ProductCode = product.Code;
                        rdetail.ItemName = product.Name;
                        rdetail.Model = product.Model;
                        rdetail.Unit = product.Unit;
                        rdetail.Shelf = product.Shelf;
                        rdetail.Note = product.Note;
                    }
                    rdetail.Num = m.Num;
                    rdetail.Price = m.Price;

                    rdetail.Money = m.Money;
                    rdetail.DiscountMoney = m.DiscountMoney;
                    rdetail.DiscountPM = m.DiscountPM;

                    // In SKU mode the spec text is the SKU name, with the SKU's shelf replacing
                    // the product's when it has one; when the SKU is not found, the raw SKU code
                    // is shown instead.
                    if (Utility.EnableSkuMode)
                    {
                        SkuItem sku = null;
                        if (product != null && !string.IsNullOrEmpty(m.SkuCode))
                        {
                            sku = AppCache.FindSkuItem(product.SkuItems, m.SkuCode);
                        }
                        rdetail.SkuCode = m.SkuCode;
                        if (sku != null)
                        {
                            rdetail.SpecProps = sku.SkuName;
                            if (!string.IsNullOrEmpty(sku.Shelf))
                            {
                                rdetail.Shelf = sku.Shelf;
                            }
                        }
                        else
                        {
                            rdetail.SpecProps = m.SkuCode;
                        }
                    }
                    else
                    {
                        rdetail.SpecProps = FrmStockForm.BuildSpecPropsText(m.SpecProps);
                    }

                    rm.Items.Add(rdetail);

                    qty+=rdetail.Num;
                    discountMoney += rdetail.DiscountMoney;
                }

                rm.Num = qty;
                rm.Money = form.Money;
                // Tax is the tax rate times the sum of discounted line amounts, rounded to 2
                // places; BuildStockForm sets the rate to 0, so the result is 0.
                rm.TaxMoney = Math.Round(form.TaxRate * discountMoney, 2);
                list.Add(rm);

                using (Report report = new Report())
                {
                    // Template lookup: first the per-organization file under Reports, then the
                    // default file; the dialog stops with a message if neither exists.
                    string templateFile = Application.StartupPath+"/Reports/rptStockForm_Out_Small_" + Utility.Ticket.OrganId + ".frx";

                    if (!File.Exists(templateFile))
                    {
                        templateFile = Application.StartupPath + "/Reports/rptStockForm_Out_Small.frx";
                    }

                    if (!File.Exists(templateFile))
                    {
                        MessageBox.Show("无法加载报表文件");
                        btnPrint.Enabled = true;
                        return;
                    }

                    report.Load(templateFile);
                    report.RegisterData(list, "StockForm");

                    // Preparing and printing are wrapped so that a report or printer error shows a
                    // message instead of closing the dialog.
                    try
                    {
                        report.Prepare();
                        PrinterSettings ps = new PrinterSettings();
                        ps.PrinterName = printName;
                        report.PrintPrepared(ps);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("显示报表时错误：" + ex.Message);
                    }
                }
            }//if

            btnPrint.Enabled = true;
        }

        private void btnTemplate_Click(object sender, EventArgs e)
        {
            // The designer always edits the per-organization file, which is copied from the
            // default template when missing, so the default template itself is never edited here.
            string templateFile = Application.StartupPath + "/Reports/rptStockForm_Out_Small_" + Utility.Ticket.OrganId + ".frx";

            if (!File.Exists(templateFile))
            {
                if (!File.Exists(Application.StartupPath + "/Reports/rptStockForm_Out_Small.frx"))
                {
                    MessageBox.Show("找不到报表模板文件");
                    return;
                }
                else
                {
                    File.Copy(Application.StartupPath + "/Reports/rptStockForm_Out_Small.frx", templateFile, true);
                }
            }

            // Checked again in case the copy did not produce the file.
            if (!File.Exists(templateFile))
            {
                MessageBox.Show("无法加载报表文件：" + templateFile);
                return;
            }

            FrmCustomDesigner df = new FrmCustomDesigner(templateFile);
            df.ShowDialog(this);
        }

        private void btnRecover_Click(object sender, EventArgs e)
        {
            if (Utility.ShowConfirmDialog("恢复默认的销售小票模板后，以前对该报表所做的修改将丢失.\n确定要恢复吗？"))
            {
                // Deleting the per-organization copy makes printing fall back to the default
                // template; the success message is shown even when no copy existed.
                string templateFile = Application.StartupPath + "/Reports/rptStockForm_Out_Small_" + Utility.Ticket.OrganId + ".frx";

                if (File.Exists(templateFile))
                {
                    File.Delete(templateFile);
                }

                MessageBox.Show("恢复成功！");
            }
        }

        private void chkPrice2_CheckedChanged(object sender, EventArgs e)
        {
            //切换销售价格

            for (int i = 0; i < grdProducts.Rows.Count; i++)
            {
                // Only tagged rows are repriced; each amount becomes count times the new price,
                // unrounded, and the totals are then recomputed.
                if (grdProducts.Rows[i].Tag != null)
                {
                    Product p = grdProducts.Rows[i].Tag as Product;
                    double price = 0;
                    if (chkPrice2.Checked)
                    {
                        price = p.Price2;
                    }
                    else
                    {
                        price = p.Price1;
                    }
                    grdProducts.Rows[i].Cells[4].Value = price;

                    double playNum = (Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString()));
                    grdProducts.Rows[i].Cells[5].Value = playNum * price;
                }
            }
            Sum();
        }
    }//class
}//namespace
