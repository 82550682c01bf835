/*
 * Fetches purchase statistics for a date range from the HTTP server, shows each returned document
 * as a tree node with its detail lines as children, and can export the tree to an Excel file. The
 * public properties must be set before the form loads, because Load calls LoadData. LoadData
 * starts a BackgroundWorker whose DoWork posts the properties as form fields; RunWorkerCompleted
 * then parses the JSON reply on the UI thread and passes it to bindList. bindList derives
 * per-document and grand totals from the parsed data, and the Excel export later reads the cell
 * text back from the tree.
 */
using System;
using System.Net;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;

using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.DataProviders.Entities;

using XPTable.Models;
using XPTable.Editors;
using XPTable.Events;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPurchaseStatsDetail : Form
    {
        /// <summary>
        /// Sent as param3. A value of zero or less also makes bindList add the document freight to
        /// the document money and tax.
        /// </summary>
        private int itemId = 0;
        /// <summary>
        /// 品名Id
        /// </summary>
        public int ItemId { get { return this.itemId; } set { this.itemId = value; }}

        /// <summary>
        /// Sent to the server as param4.
        /// </summary>
        private int warehouseId = 0;
        /// <summary>
        /// 指定的部门
        /// </summary>
        public int WarehouseId { get { return this.warehouseId; } set { this.warehouseId = value; }}

        /// <summary>
        /// Defaults to DateTime.MinValue, so an unset start is sent as "0001-01-01 00:00:00".
        /// </summary>
        private DateTime dateBegin = DateTime.MinValue;
        public DateTime DateBegin { get { return this.dateBegin; } set { this.dateBegin = value; }}

        /// <summary>
        /// The field initializer runs when the form is constructed, so the default end is
        /// AppCache.SystemTime at that moment, not when the request is sent.
        /// </summary>
        private DateTime dateEnd = AppCache.SystemTime;
        public DateTime DateEnd { get { return this.dateEnd; } set { this.dateEnd = value; }}

        /// <summary>
        /// A null value is sent as the literal text "[null]" rather than an empty field.
        /// </summary>
        private String master = string.Empty;
        public String Master { get { return this.master; } set { this.master = value; } }

        private String company = string.Empty;
        public String Company { get { return this.company; } set { this.company = value; } }

        /// <summary>
        /// Sent as "1" or "0" in param7.
        /// </summary>
        private bool splitComp = false;
        public bool SplitComp { get { return this.splitComp; } set { this.splitComp = value; } }

        private string title = string.Empty;
        public string Title { get { return this.title; } set { this.title = value; } }

        public DlgPurchaseStatsDetail()
        {
            InitializeComponent();

            // Image index 0 is used by document nodes and index 1 by detail nodes in bindList. The
            // totals row is created without an index.
            ImageList imgList = new ImageList();
            imgList.Images.Add(Properties.Resources.icon_form);
            imgList.Images.Add(Properties.Resources.icon_attr16);
            this.treeListView1.SmallImageList = imgList;
        }

        private void DlgSaleStatsDetail_Load(object sender, EventArgs e)
        {
            // The designer caption holds a {0} placeholder that is filled with Title here. After
            // this the placeholder is gone, so formatting again would not change the text.
            this.Text = String.Format(this.Text, Title);
            LoadData();
        }

        public void LoadData() 
        {
            // Shows the wait indicator, which is cancelled in
            // requestListWorker_RunWorkerCompleted. Each call starts a new worker, and bindList
            // clears the tree, so calling this again replaces the rows.
            Utility.ShowWait(this, null);
            BackgroundWorker requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            requestListWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Builds one top-level node per StockForm. Its quantity, money, freight and tax cells
        /// start as "0" and are overwritten with totals after the detail loop. A final "合计" row is
        /// then added.
        /// </summary>
        private void bindList(List<StockForm> list)
        {
            // Running grand totals for quantity, money, freight and tax, in that order.
            double[] SumData = new double[] { 0.00, 0.00, 0.00, 0.00 };
            bool enableSku = Utility.EnableSkuMode;
            treeListView1.Items.Clear();
            foreach (StockForm item in list)
            {
                //单据
                TreeListViewItem t0 = new TreeListViewItem("[" + item.Code + "]" +
                    item.Master + ":" + item.Company, 0);
                // Sub-items are added in column order, so SubItems[1] through SubItems[8] line up
                // with colType through colNote. The indices written later depend on this order.
                t0.SubItems.Add(item.SBCName); // "类型"
                t0.SubItems.Add("0"); // "数量"
                t0.SubItems.Add(""); // "单价"
                t0.SubItems.Add("0"); // "金额"
                t0.SubItems.Add("0"); // "支付运费"
                t0.SubItems.Add("0");// "税金"
                t0.SubItems.Add(item.CreateDate.ToString("yyyy-MM-dd"));
                t0.SubItems.Add(item.Note);
                t0.Tag = item;

                //列合计
                double amtNum = 0.00;
                double amtMoney = 0.00;
                double amtFreight = 0.00;
                double amtTax = 0.00;

                //DETAIL
                if (item.Items != null)
                {
                    int seq = 0;
                    // The running number of each detail line is formatted with a pattern chosen
                    // from the number of detail lines.
                    String seqFormat = DlgSaleStatsDetail.NoFormatString(item.Items.Count);
                    foreach (StockFormDetail d in item.Items)
                    {
                        Product product = AppCache.GetProduct(d.ItemId);
                        string specText = String.Empty;
                        //附加显示SKU(规格属性)
                        if (enableSku)
                        {
                            //检查SkuCode - SKU编号(系统编码)
                            if (!String.IsNullOrEmpty(d.SkuCode))
                            {
                                // A SKU name is shown when the product and its SKU are both found.
                                // Otherwise the raw SkuCode is shown in parentheses, which also
                                // covers a null product.
                                SkuItem skuItem = null;
                                if (product != null)
                                {
                                    skuItem = AppCache.FindSkuItem(product.SkuItems, d.SkuCode);
                                    if (skuItem != null)
                                    {
                                        specText = "(" + skuItem.SkuName + ")";
                                    }
                                }
                                if (skuItem == null)
                                {
                                    specText = "(" + d.SkuCode + ")";
                                }
                            }
                        }
                        else
                        {
                            //附加显示规格属性
                            if (!String.IsNullOrEmpty(d.SpecProps))
                            {
                                specText = "(" + FrmStockQuery.BuildSpecPropsSimplifyText(d.SpecProps) + ")";
                            }
                        }

                        // For example, a detail line whose product has code A01, with item name
                        // Bolt and spec text (Red), becomes the formatted number followed by
                        // "[A01]Bolt(Red)". The bracketed code is omitted when the product is not
                        // in the cache.
                        String nodeText = (++seq).ToString(seqFormat) +
                            (product != null ? ("[" + product.Code + "]") : String.Empty) +
                            d.ItemName + specText;

                        //条项
                        TreeListViewItem t = new TreeListViewItem(nodeText, 1);
                        t.SubItems.Add(item.SBCName); // 类型
                        t.SubItems.Add(d.Num.ToString()); // "数量"
                        t.SubItems.Add(d.Price.ToString()); // 单价
                        t.SubItems.Add(d.DiscountMoney.ToString()); // "金额"
                        // Freight is only shown on the document row, so detail rows leave it
                        // blank. The tax cell shows the line's DiscountPM, which is not added into
                        // the document tax.
                        t.SubItems.Add(string.Empty); // "支付运费"
                        t.SubItems.Add(d.DiscountPM.ToString());// "税金"                        
                        t.SubItems.Add(string.Empty);
                        t.SubItems.Add(string.Empty);
                        //
                        t0.Items.Add(t);
                        // Only quantity and DiscountMoney are summed from the details. The
                        // document totals below are derived from these sums.
                        amtNum += d.Num;
                        amtMoney += d.DiscountMoney;
                    }
                }
                // Freight is counted only when no single item is being queried. With an item
                // filter, freight stays 0 and is excluded from money and tax.
                if (itemId <= 0)
                {
                    //支付运费(仅对单据有效)
                    amtFreight = item.Freight;
					
					//新算法：(总金额(已折费) + 运费) - 扣费 = 实际支付总额
					//      - 应收总额 = 实际支付总额 * (1+ 税率%) 
					amtMoney += amtFreight;
					
                }
				
				// Worked example with itemId <= 0, detail money summing to 100, Freight 10,
				// Discount 5 and TaxRate 0.13: money = 100 + 10 - 5 = 105, tax = (105 - 10) * 0.13
				// = 12.35, and adding freight tax 10 * 0.13 = 1.3 gives 13.65. With an item filter
				// the same inputs give money 95 and tax 12.35.
				amtMoney -= item.Discount; //实际支付总额
				
                //应收总额; 含税金额
                amtTax = (amtMoney - amtFreight) * item.TaxRate;
				
                //更新单据的合计
                t0.SubItems[2].Text = amtNum.ToString();
                // Totals are rounded to 2 decimals for display only. The unrounded values are what
                // go into SumData.
                t0.SubItems[4].Text = Math.Round(amtMoney, 2).ToString();
                t0.SubItems[5].Text = Math.Round(amtFreight, 2).ToString();
                if (itemId <= 0)
                {
					//加上 运费 应税
					amtTax += item.Freight * item.TaxRate;
                }
                t0.SubItems[6].Text = Math.Round(amtTax, 2).ToString();
                
                SumData[0] += amtNum;
                SumData[1] += amtMoney;
                SumData[2] += amtFreight;
                SumData[3] += amtTax;
				
                treeListView1.Items.Add(t0);
				// Logs the server's Money next to the locally computed amount so the two can be
				// compared.
				Utility.WriteLine("SBID={0},Money1={1},Money2={2}", item.SBID.ToString(), item.Money.ToString(), amtMoney.ToString());
            }
            //更新合计数据
            TreeListViewItem t1 = new TreeListViewItem("合计:" + list.Count + "个单据");
            // The totals row has the same nine cells as document rows, so the export can index
            // every column.
            t1.SubItems.Add("");
            t1.SubItems.Add(SumData[0].ToString());
            t1.SubItems.Add("");
            t1.SubItems.Add(Math.Round(SumData[1], 2).ToString());
            t1.SubItems.Add(Math.Round(SumData[2], 2).ToString());
            t1.SubItems.Add(Math.Round(SumData[3], 2).ToString());
            t1.SubItems.Add(string.Empty);
            t1.SubItems.Add(string.Empty);
            treeListView1.Items.Add(t1);
        }

        #region 异步加载网络数据

        /// <summary>
        /// 获取商品财务统计任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            //
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "StockService");
            nvc.Add("action", "PurchaseStatsDetailV2");
            // Both dates are sent with full time, so the time part of DateBegin and DateEnd
            // affects the range.
            nvc.Add("param1", DateBegin.ToString("yyyy-MM-dd HH:mm:ss"));
            nvc.Add("param2", DateEnd.ToString("yyyy-MM-dd HH:mm:ss"));
            nvc.Add("param3", ItemId.ToString());
            nvc.Add("param4", WarehouseId.ToString());
            nvc.Add("param5", Master == null ? "[null]" : Master);
            // The ASCII asterisk is replaced with a full-width one before sending.
            nvc.Add("param6", Company.Replace("*", "＊"));
            nvc.Add("param7", SplitComp ? "1" : "0");
            //
            ResponseResult retval = new ResponseResult();
            // Runs on the worker thread and only packs the response text and status into e.Result.
            // No controls are touched until the completed handler.
            retval.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            retval.Status = wc.StatusCode;
            wc = null;
            e.Result = retval;
        }

        /// <summary>
        /// 请求值加载完成或者发生错误
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may have been closed while the request was running. In that case nothing
            // is bound.
            if (this.IsDisposed) return;
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError err = null;

            // A 200 reply can still carry an error body, so the text is checked with ParseError
            // before it is parsed as a list.
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                err = Utility.ParseError(result.Text);
                if (err == null)
                {
                    List<StockForm> list = StockForm.ParseJSONArray(result.Text);
                    bindList(list);
                }
                else
                {
                    Utility.ShowError(err);
                }
            }
            else
            {
                // A non-OK status is reported from the status code alone. The tree keeps its
                // previous contents.
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        #endregion

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes a form shown with ShowDialog.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void excelToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Filter = "Excel文件|*.xls;*.xlsx";
            dlg.AddExtension = true;
            dlg.DefaultExt = ".xls";
            dlg.FileName = "采购统计明细表";
            dlg.CheckPathExists = true;

            if (dlg.ShowDialog(this).Equals(System.Windows.Forms.DialogResult.OK))
            {
                string fileName = dlg.FileName;
                // The export only proceeds if the template resource was first written to the
                // chosen path. If that fails, nothing is exported and no message is shown.
                if (Utility.SaveResourceToFile(Properties.Resources.oledb_empty, fileName)) //写入模版文件
                {
                    dlg.Dispose();
                    DataSet dataSet1 = new DataSet();
                    dataSet1.Tables.Add("采购统计明细表");

                    for (int n = 0; n < treeListView1.Columns.Count; n++)
                    {
                        // Text columns are picked by finding the header inside this comma-joined
                        // list. Every other column is typed Double and its cell text is converted
                        // with ParseDouble.
                        if ("名称,类型,日期,备注".IndexOf(treeListView1.Columns[n].Text) >= 0)
                        {
                            dataSet1.Tables[0].Columns.Add(treeListView1.Columns[n].Text);
                        }
                        else
                        {
                            dataSet1.Tables[0].Columns.Add(treeListView1.Columns[n].Text, typeof(Double));
                        }

                    }
                    // Top-level rows include the document rows and the final totals row. Each one
                    // is followed by its child detail rows, so the sheet keeps the tree order.
                    for (int i = 0; i < treeListView1.Items.Count; i++)
                    {
                        Object[] rowItems = new Object[treeListView1.Columns.Count];
                        for (int j = 0; j < treeListView1.Columns.Count; j++)
                        {
                            if ("名称,类型,日期,备注".IndexOf(treeListView1.Columns[j].Text) >= 0)
                            {
                                rowItems[j] = treeListView1.Items[i].SubItems[j].Text;
                            }
                            else
                            {
                                rowItems[j] = Utility.ParseDouble(treeListView1.Items[i].SubItems[j].Text);
                            }
                           
                        }
                        dataSet1.Tables[0].Rows.Add(rowItems);
                        //
                        if (treeListView1.Items[i].Items != null)
                        {
                            for (int n = 0; n < treeListView1.Items[i].Items.Count; n++)
                            {
                                rowItems = new Object[treeListView1.Columns.Count];
                                for (int j = 0; j < treeListView1.Columns.Count; j++)
                                {
                                    if (j == 0)
                                    {
                                        // Child rows are marked by prefixing the name with a
                                        // full-width space and an arrow, because the flat table
                                        // has no nesting.
                                        rowItems[j] = "　-->" + treeListView1.Items[i].Items[n].SubItems[j].Text;
                                    }
                                    else
                                    {
                                        if ("名称,类型,日期,备注".IndexOf(treeListView1.Columns[j].Text) >= 0)
                                        {
                                            rowItems[j] = treeListView1.Items[i].Items[n].SubItems[j].Text;
                                        }
                                        else
                                        {
                                            rowItems[j] = Utility.ParseDouble(treeListView1.Items[i].Items[n].SubItems[j].Text);
                                        }
                                    }

                                }
                                dataSet1.Tables[0].Rows.Add(rowItems);
                            }
                        }
                    }
                    {
                        // Any failure in the Excel write is shown to the user instead of being
                        // thrown, and the DataSet is disposed either way.
                        try
                        {
                            //导出到Excel
                            ExcelManager.ExportExcelWithMyXls(dataSet1, fileName);
                            MessageBox.Show("导出成功！");
                        }
                        catch (Exception w)
                        {
                            MessageBox.Show("导出失败：" + w.Message);
                        }
                        finally
                        {
                            dataSet1.Dispose();
                        }
                    }
                }

            }
        }
    }
}
