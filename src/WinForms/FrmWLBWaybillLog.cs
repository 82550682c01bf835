/*
 * Lists waybill code records from WlbWaybillCodeV2Manager and can export them to an .xls file. The
 * records are filtered by shop, courier, text fields and date range, and are loaded 200 at a time
 * into a grid. Load fills the shop and courier lists and sets the range to the last seven days.
 * Query clears the grid and resets the paging cursor lastRecordId to int.MaxValue before calling
 * LoadPage. More calls LoadPage again, passing the RecordId of the last row loaded. Closing the
 * form hands control back through parent.ShowLastForm.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 电子面单对账表：查询本机取过的电子面单号（按店铺、快递、单号、订单、收件人、时间），可导出 Excel
    /// </summary>
    public partial class FrmWLBWaybillLog : Form
    {
        /// <summary>
        /// Rows asked for per call; a page that comes back full is what keeps More enabled.
        /// </summary>
        private const int PAGE_SIZE = 200;
        private readonly Main parent;
        /// <summary>
        /// Paging cursor sent with every query: int.MaxValue means first page, afterwards it holds
        /// the RecordId of the last record added to the grid.
        /// </summary>
        private int lastRecordId = int.MaxValue;

        public FrmWLBWaybillLog(Main parentForm)
        {
            parent = parentForm;
            InitializeComponent();
        }

        private void FrmWLBWaybillLog_Load(object sender, EventArgs e)
        {
            List<Option> shops = new List<Option>();
            // The all-shops value is not a single nick but the quoted list built by AllShops, e.g.
            // nicks a and b'c give ('a','b''c','EX:微商打单助手').
            shops.Add(new Option(AllShops(), "全部店铺"));
            foreach (TaobaoStatus status in AppCache.TaobaoStatusList)
            {
                shops.Add(new Option(status.Nick, status.Nick));
            }
            // Orders printed from FrmWSHelper get a SellerNick that begins with this text.
            shops.Add(new Option("EX:微商打单助手", "微商打单助手"));
            cmbShop.DisplayMember = "Text";
            cmbShop.ValueMember = "Value";
            cmbShop.DataSource = shops;

            List<Option> companys = new List<Option>();
            // An empty code stands for every courier.
            companys.Add(new Option(string.Empty, "全部快递"));
            foreach (Top.Api.Domain.LogisticsCompany lc in AppCache.EnableLogisticsCompanyList)
            {
                companys.Add(new Option(lc.Code, lc.Name));
            }
            cmbCompany.DisplayMember = "Text";
            cmbCompany.ValueMember = "Value";
            cmbCompany.DataSource = companys;

            // Default range starts seven days before today's date and ends today.
            dtpBegin.Value = AppCache.SystemTime.Date.AddDays(-7);
            dtpEnd.Value = AppCache.SystemTime.Date;
        }

        // 全部店铺（含微商打单助手）写成 ('a','b',...,'EX:微商打单助手')
        private static string AllShops()
        {
            // Single quotes in nicks are doubled so each entry stays one quoted literal; the
            // helper entry is always appended last, so the list is never "()" even with no shops.
            StringBuilder shops = new StringBuilder("(");
            foreach (TaobaoStatus status in AppCache.TaobaoStatusList)
            {
                shops.AppendFormat("'{0}',", status.Nick.Replace("'", "''"));
            }
            shops.Append("'EX:微商打单助手')");
            return shops.ToString();
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            // Clearing rows and resetting the cursor belong together; without the reset a new
            // query would continue after the previous query's last record.
            grdCodes.Rows.Clear();
            lastRecordId = int.MaxValue;
            LoadPage();
        }

        private void btnMore_Click(object sender, EventArgs e)
        {
            LoadPage();
        }

        private void LoadPage()
        {
            // The end bound covers the whole end day: midnight plus one day minus one second gives
            // 23:59:59; both bounds go through SqliteHelper.ParseTimeStamp.
            List<WlbWaybillCodeV2> list = WlbWaybillCodeV2Manager.GetWlbWaybillCodeList(
                (string)cmbShop.SelectedValue, (string)cmbCompany.SelectedValue,
                txtWaybillCode.Text.Trim(), txtOrderId.Text.Trim(), txtName.Text.Trim(), txtMobile.Text.Trim(),
                SqliteHelper.ParseTimeStamp(dtpBegin.Value.Date), SqliteHelper.ParseTimeStamp(dtpEnd.Value.Date.AddDays(1).AddSeconds(-1)),
                chkOnlyCanceled.Checked, lastRecordId, PAGE_SIZE);
            foreach (WlbWaybillCodeV2 code in list)
            {
                // Values are added in grid column order, which export relies on since it copies
                // cells by index; print time is left blank while PrintCount is 0.
                grdCodes.Rows.Add(code.SellerNick, code.CP, code.WaybillCode, code.OrderId, code.PackageId, code.Name, code.Mobile,
                    code.Province + " " + code.City + " " + code.Town + " " + code.Address, StatusText(code.Status),
                    code.Created.ToString("yyyy-MM-dd HH:mm"), code.PrintCount > 0 ? code.Printed.ToString("yyyy-MM-dd HH:mm") : string.Empty,
                    code.PrintCount, code.Weight, code.Branch);
                // After the loop the cursor is the last row's RecordId; an empty page leaves it
                // unchanged.
                lastRecordId = code.RecordId;
            }
            // Fewer than 200 rows disables More; exactly 200 keeps it enabled, so a later click
            // can add no rows.
            btnMore.Enabled = list.Count >= PAGE_SIZE;
            // The count is every row in the grid, summed over all loaded pages.
            labCount.Text = "共 " + grdCodes.Rows.Count + " 条";
        }

        /// <summary>
        /// Status 1 is printed, 2 is cancelled, and any other value, 0 included, reads as not
        /// printed.
        /// </summary>
        private static string StatusText(int status)
        {
            switch (status)
            {
                case 1:
                    return "已打印";
                case 2:
                    return "已取消";
                default:
                    return "未打印";
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            if (grdCodes.Rows.Count <= 0)
            {
                MessageBox.Show("没有可导出的记录");
                return;
            }
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Excel文件|*.xls";
            dlg.FileName = "电子面单对账表" + AppCache.SystemTime.ToString("yyyyMMdd") + ".xls";
            if (!dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                return;
            }
            // One table whose column names are the grid header texts and whose rows copy each cell
            // by column index; duplicate header texts would make Columns.Add throw.
            DataSet ds = new DataSet();
            ds.Tables.Add(new DataTable("电子面单"));
            foreach (DataGridViewColumn col in grdCodes.Columns)
            {
                ds.Tables[0].Columns.Add(col.HeaderText);
            }
            foreach (DataGridViewRow row in grdCodes.Rows)
            {
                object[] values = new object[grdCodes.Columns.Count];
                for (int c = 0; c < values.Length; c++)
                {
                    values[c] = row.Cells[c].Value;
                }
                ds.Tables[0].Rows.Add(values);
            }
            // Export errors are shown to the user and not rethrown.
            try
            {
                ExcelManager.ExportExcelWithMyXls(ds, dlg.FileName);
                MessageBox.Show("导出成功！");
            }
            catch (Exception ex)
            {
                MessageBox.Show("导出失败：" + ex.Message);
            }
        }

        private void FrmWLBWaybillLog_FormClosed(object sender, FormClosedEventArgs e)
        {
            parent.ShowLastForm();
        }
    }
}
