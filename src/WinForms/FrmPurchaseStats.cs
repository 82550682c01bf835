/*
 * Queries StockService for purchase totals grouped by day, by month, or (through subclasses) by
 * another key, and shows them in a list view followed by a total row. The public constructor picks
 * day or month grouping. The protected constructor takes the action name and the column and title
 * text, and fills the product and warehouse filters. LoadData snapshots the filters into fields
 * and posts on a BackgroundWorker. The detail dialog reuses that snapshot, narrowed by the
 * overridable SetDetail. Export copies an embedded empty workbook to the chosen path and writes
 * every visible row into it, the total row included.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 采购统计（按日、按月；子类按人员、按供应商）：StockService 的统计动作返回 SaleStats 数组，
    /// DateRate 为分组名称（日期 yyyy-MM-dd、月份 yyyyMM、经手人或供应商），双击一行看采购明细
    /// </summary>
    public partial class FrmPurchaseStats : Form
    {
        /// <summary>
        /// Main window that receives status text and brings back the previous form on close.
        /// </summary>
        private Main parent;
        /// <summary>
        /// StockService action name, sent as the "action" field.
        /// </summary>
        private string action;
        /// <summary>
        /// 1 按日，30 按月，0 按人员或供应商
        /// </summary>
        private int dateRate;
        /// <summary>
        /// Rows from the last successful query; here they supply the record count.
        /// </summary>
        private List<SaleStats> list;
        // 最近一次查询的条件，明细按它查询
        private DateTime dateBegin;
        private DateTime dateEnd;
        /// <summary>
        /// Zero means all products or all warehouses, matching the placeholder entries in the combo
        /// boxes.
        /// </summary>
        private int itemId;
        private int warehouseId;

        /// <summary>
        /// A dateRate of 30 selects month labels; any other value gets day labels. Both use
        /// PurchaseStatsReport. The chained constructor runs first, so the date pickers already
        /// exist. Month mode then moves the start date back to January 1 of the current year.
        /// </summary>
        public FrmPurchaseStats(Main parentForm, int dateRate)
            : this(parentForm, "PurchaseStatsReport", dateRate == 30 ? "月份" : "日期", dateRate == 30 ? "按月" : "按日")
        {
            this.dateRate = dateRate;
            if (dateRate == 30)
            {
                txtDateBeign.Value = Utility.ParseDateTime(AppCache.SystemTime.ToString("yyyy-01-01"));
            }
        }

        /// <summary>
        /// Subclasses use this constructor directly and leave dateRate at 0. The default range runs
        /// from the first of the current month to 23:59:59 today. The product list has its ItemId 0
        /// placeholder first, then only products whose Enable is "1". The warehouse list has its
        /// placeholder first, then every cached warehouse.
        /// </summary>
        protected FrmPurchaseStats(Main parentForm, string action, string keyTitle, string titleSuffix)
        {
            this.parent = parentForm;
            this.action = action;
            InitializeComponent();
            this.Text += " - " + titleSuffix;
            // Relabels the first column so it names the grouping key.
            listview1.Columns[0].Text = keyTitle;
            txtDateBeign.Value = Utility.ParseDateTime(AppCache.SystemTime.ToString("yyyy-MM-01"));
            txtDateEnd.Value = Utility.ParseDateTime(AppCache.SystemTime.ToString("yyyy-MM-dd 23:59:59"));

            List<Product> products = new List<Product>();
            Product all = new Product();
            all.ItemId = 0;
            all.Name = "--全部产品--";
            products.Add(all);
            foreach (Product p in AppCache.ProductList)
            {
                if ("1".Equals(p.Enable))
                {
                    products.Add(p);
                }
            }
            cmbProduct.DataSource = products;
            cmbProduct.DisplayMember = "Name";
            cmbProduct.ValueMember = "ItemId";

            List<WareHouse> wareHouses = new List<WareHouse>();
            WareHouse allWareHouse = new WareHouse();
            allWareHouse.WareHouseId = 0;
            allWareHouse.Name = "--全部仓库--";
            wareHouses.Add(allWareHouse);
            wareHouses.AddRange(AppCache.WareHouseList);
            cmbWareHouse.DataSource = wareHouses;
            cmbWareHouse.DisplayMember = "Name";
            cmbWareHouse.ValueMember = "WareHouseId";
        }

        private void FrmPurchaseStats_Load(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// The filters are copied into fields before the request, so the detail dialog matches the
        /// results on screen even if the controls change later. Only the date part of each picker
        /// is sent. A null SelectedValue falls back to 0, meaning all.
        /// </summary>
        public void LoadData()
        {
            dateBegin = txtDateBeign.Value;
            dateEnd = txtDateEnd.Value;
            itemId = cmbProduct.SelectedValue == null ? 0 : (int)cmbProduct.SelectedValue;
            warehouseId = cmbWareHouse.SelectedValue == null ? 0 : (int)cmbWareHouse.SelectedValue;

            NameValueCollection postData = new NameValueCollection();
            postData.Add("service", "StockService");
            postData.Add("action", action);
            postData.Add("param1", dateBegin.ToString("yyyy-MM-dd"));
            postData.Add("param2", dateEnd.ToString("yyyy-MM-dd"));
            postData.Add("param3", itemId.ToString());
            postData.Add("param4", warehouseId.ToString());
            // Only day and month grouping send param5. Subclass reports omit it.
            if (dateRate > 0)
            {
                postData.Add("param5", dateRate.ToString());
            }
            Utility.ShowWait(this, null);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            worker.RunWorkerAsync(postData);
        }

        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            client.Timeout = 300000;
            ResponseResult result = new ResponseResult();
            // e.Argument is the collection built on the UI thread in LoadData.
            result.Text = client.Post(Utility.GetHttpServerAddress(), (NameValueCollection)e.Argument);
            result.Status = client.StatusCode;
            e.Result = result;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the request ran. Returning early avoids touching
            // disposed controls.
            if (this.IsDisposed)
            {
                return;
            }
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            if (!result.Status.Equals(HttpStatusCode.OK))
            {
                Utility.ShowError(Utility.ParseError(result.Status));
                return;
            }
            ResponseError error = Utility.ParseError(result.Text);
            if (error != null)
            {
                Utility.ShowError(error);
                return;
            }
            // The list is replaced and cleared only after both error checks pass, so a failed
            // query keeps the earlier rows.
            list = SaleStats.ParseJSONArray(result.Text);
            listview1.Items.Clear();
            // Totals are summed in decimal. Quantities show up to three decimals and amounts up to
            // two, with trailing zeros dropped, so 12.500 displays as "12.5". An empty result
            // still gets a total row of zeros.
            decimal totalNum = 0, money = 0, taxes = 0;
            foreach (SaleStats data in list)
            {
                listview1.Items.Add(new ListViewItem(new string[] { data.DateRate, data.TotalNum.ToString("0.###"), data.TotalMoney.ToString("0.##"), data.Taxes.ToString("0.##") }));
                totalNum += data.TotalNum;
                money += data.TotalMoney;
                taxes += data.Taxes;
            }
            listview1.Items.Add(new ListViewItem(new string[] { "合计", totalNum.ToString("0.###"), money.ToString("0.##"), taxes.ToString("0.##") }));
            // The count excludes the appended total row.
            parent.SetFormStatus(string.Format("共 {0} 条记录", list.Count));
        }

        /// <summary>
        /// 设置明细对话框的条件；按日、按月时为所选日期或月份（月份不超出查询范围）
        /// </summary>
        protected virtual void SetDetail(DlgPurchaseStatsDetail dlg, string key)
        {
            if (dateRate == 30)
            {
                // A month key of six digits splits into four digits of year and the remaining
                // month digits, starting at day 01. If the query began mid-month, the first
                // month's detail starts at the query start instead.
                dlg.DateBegin = Utility.ParseDateTime(key.Substring(0, 4) + "-" + key.Substring(4) + "-01 00:00:00");
                if (dlg.DateBegin < dateBegin)
                {
                    dlg.DateBegin = dateBegin;
                }
                // The first of the month plus one month minus one second gives the month's last
                // second. It is then clamped to the query end.
                dlg.DateEnd = Utility.ParseDateTime(dlg.DateBegin.ToString("yyyy-MM-01")).AddMonths(1).AddSeconds(-1);
                if (dlg.DateEnd > dateEnd)
                {
                    dlg.DateEnd = dateEnd;
                }
                dlg.Title = "按月-" + key;
            }
            else
            {
                // A day key covers that whole day, from midnight through 23:59:59.
                dlg.DateBegin = Utility.ParseDateTime(key);
                dlg.DateEnd = Utility.ParseDateTime(key + " 23:59:59");
                dlg.Title = "按天-" + key;
            }
        }

        /// <summary>
        /// The total row is ignored without a message. The dialog is first given the snapshot
        /// filters and the full date range. SetDetail then narrows it, so the shown overrides that
        /// set no dates keep the full range.
        /// </summary>
        private void ShowDetail()
        {
            if (listview1.SelectedItems.Count <= 0)
            {
                MessageBox.Show("要查看明细请先选定某一行记录");
                return;
            }
            string key = listview1.SelectedItems[0].SubItems[0].Text;
            if (key.Equals("合计"))
            {
                return;
            }
            DlgPurchaseStatsDetail dlg = new DlgPurchaseStatsDetail();
            dlg.ItemId = itemId;
            dlg.WarehouseId = warehouseId;
            dlg.DateBegin = dateBegin;
            dlg.DateEnd = dateEnd;
            SetDetail(dlg, key);
            dlg.ShowDialog(this);
        }

        private void btnDetail_Click(object sender, EventArgs e)
        {
            ShowDetail();
        }

        private void listview1_DoubleClick(object sender, EventArgs e)
        {
            ShowDetail();
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FrmPurchaseStats_FormClosed(object sender, FormClosedEventArgs e)
        {
            parent.ShowLastForm();
        }

        /// <summary>
        /// The empty template is copied to the chosen file first. If the user cancels or the copy
        /// fails, nothing is exported. The first column is text. The other columns are doubles
        /// parsed back from the displayed strings, so the total row is exported too.
        /// </summary>
        private void btnExportToExcel_Click(object sender, EventArgs e)
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "Excel文件|*.xls;*.xlsx";
            fileDialog.DefaultExt = ".xls";
            fileDialog.FileName = "采购统计_" + AppCache.SystemTime.ToString("yyyy-MM-dd");
            if (!fileDialog.ShowDialog(this).Equals(DialogResult.OK) || !Utility.SaveResourceToFile(Resources.oledb_empty, fileDialog.FileName))
            {
                return;
            }
            DataSet ds = new DataSet();
            ds.Tables.Add("采购统计");
            ds.Tables[0].Columns.Add(listview1.Columns[0].Text);
            for (int i = 1; i < listview1.Columns.Count; i++)
            {
                ds.Tables[0].Columns.Add(listview1.Columns[i].Text, typeof(double));
            }
            foreach (ListViewItem item in listview1.Items)
            {
                object[] values = new object[listview1.Columns.Count];
                values[0] = item.SubItems[0].Text;
                for (int i = 1; i < values.Length; i++)
                {
                    values[i] = Utility.ParseDouble(item.SubItems[i].Text);
                }
                ds.Tables[0].Rows.Add(values);
            }
            try
            {
                ExcelManager.ExportExcelWithMyXls(ds, fileDialog.FileName);
                MessageBox.Show("导出成功！");
            }
            catch (Exception ex)
            {
                MessageBox.Show("导出失败：" + ex.Message);
            }
            finally
            {
                // Disposes the DataSet whether the export succeeded or failed.
                ds.Dispose();
            }
        }
    }
}
