/*
 * Shows the orders in a grid, creates electronic waybills for the checked rows, prints or previews
 * them, and cancels them. Derived forms override CpCode, CreateWaybills, CancelWaybill and Print.
 * Each grid row's Tag holds its ExpressMessage, and whether ExpressCode is empty decides which
 * rows each action takes: create uses only rows with no code, while cancel and print use only rows
 * that have one. Create and cancel run on a BackgroundWorker and update the grid and
 * WlbWaybillCodeV2 when the worker completes. A successful real print marks trades as printed,
 * remembers the printer under "E-"+CpCode, and adds to SuccessCount.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 电子面单打印窗口的公共部分（顺丰、跨越、微信小店、京东无界）：勾选订单，生成面单（保存到
    /// WlbWaybillCodeV2），打印或预览，取消面单；打印成功的订单标记为已打印并计入 SuccessCount
    /// </summary>
    public partial class DlgPrintExpressBase : Form
    {
        /// <summary>
        /// Set only by the list constructor and enumerated in Load, so the form must be built
        /// through that constructor. It holds the caller's list by reference, so codes written into
        /// its messages are visible to the caller.
        /// </summary>
        protected readonly List<ExpressMessage> ExpressList;

        /// <summary>
        /// Counts rows sent to a successful real print, added across every print run in this
        /// window; previews never count. The close button returns OK only when it is above zero.
        /// </summary>
        public int SuccessCount { get; set; }

        protected DlgPrintExpressBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to this() so that all controls exist before any handler can read ExpressList.
        /// </summary>
        protected DlgPrintExpressBase(List<ExpressMessage> ds)
            : this()
        {
            ExpressList = ds;
        }

        /// <summary>
        /// 是否提供打印预览
        /// </summary>
        protected bool ShowPreview
        {
            set { btnPreview.Visible = value; }
        }

        /// <summary>
        /// 面单记录和打印机记忆用的快递公司编码
        /// </summary>
        protected virtual string CpCode
        {
            // Default is empty. It is used in the printer key "E-"+CpCode and as the carrier in
            // every WlbWaybillCodeV2Manager call, so each derived form supplies its own.
            get { return string.Empty; }
        }

        /// <summary>
        /// 在后台线程为这些面单取号：成功时写好 ExpressCode（及打印要用的字段）并返回 null，失败返回原因
        /// </summary>
        protected virtual Dictionary<ExpressMessage, string> CreateWaybills(List<ExpressMessage> list)
        {
            // Runs inside the worker's DoWork. Messages missing from the returned dictionary leave
            // their rows unchanged. An exception reaches the completion handler as e.Error and is
            // shown for the whole batch.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 在后台线程取消一张面单：成功返回 null，失败返回原因
        /// </summary>
        protected virtual string CancelWaybill(ExpressMessage msg)
        {
            // Called once per checked message, one after another, inside a single worker. An
            // exception stops the rest of the batch, and then no row is updated.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 打印（或预览）已取号的面单，打印成功返回 true
        /// </summary>
        protected virtual bool Print(List<ExpressMessage> list, string printer, bool preview)
        {
            // Called directly from DoPrint on the UI thread. Returning false skips all printed
            // bookkeeping.
            throw new NotSupportedException();
        }

        private void DlgPrintExpressBase_Load(object sender, EventArgs e)
        {
            string defaultPrinter;
            // Looks up the printer remembered for this carrier, for example "E-KYSY". If none is
            // stored, it falls back to the system default printer.
            if (!UserSetting.ExpressTemplatePrinter.TryGetValue("E-" + CpCode, out defaultPrinter))
            {
                defaultPrinter = new PrintDocument().PrinterSettings.PrinterName;
            }
            try
            {
                // If enumeration fails, the error is only logged, so the list may be partial or
                // empty. DoPrint then refuses to run until a printer is selected.
                foreach (string pn in PrinterSettings.InstalledPrinters)
                {
                    lstPrinter.Items.Add(pn);
                    // Selects the entry matching the remembered printer. If that printer is not
                    // installed, nothing is selected.
                    if (pn.Equals(defaultPrinter))
                    {
                        lstPrinter.SelectedIndex = lstPrinter.Items.Count - 1;
                    }
                }
            }
            catch (Win32Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }
            foreach (ExpressMessage msg in ExpressList)
            {
                // 以前取过的号（未取消）连同取号时的原寄地、目的地代码直接带出，重打的面单与首次相同
                if (string.IsNullOrEmpty(msg.ExpressCode))
                {
                    // Only the first returned record is used, for its number and its stored site
                    // codes. Site codes that are empty in the record leave the message's own
                    // values in place.
                    List<WlbWaybillCodeV2> codes = WlbWaybillCodeV2Manager.FindCodes(CpCode, msg.OrderId, string.Empty);
                    if (codes != null && codes.Count > 0)
                    {
                        msg.ExpressCode = codes[0].WaybillCode;
                        if (!string.IsNullOrEmpty(codes[0].ShippingCode)) msg.SenderSite = codes[0].ShippingCode;
                        if (!string.IsNullOrEmpty(codes[0].ConsigneeCode)) msg.ReceiverSite = codes[0].ConsigneeCode;
                    }
                }
                // Cells are filled by position, starting with the string "True" for the check box.
                // The phone cell prefers the mobile and falls back to the landline. The address
                // cell is province+city+town+address joined with no separators.
                int index = grdTrades.Rows.Add("True", string.Empty, msg.ExpressCode, msg.OrderId, msg.ReceiverName,
                    string.IsNullOrEmpty(msg.ReceiverMobile) ? msg.ReceiverTel : msg.ReceiverMobile,
                    msg.ReceiverProvince + msg.ReceiverCity + msg.ReceiverTown + msg.ReceiverAddress, msg.OrderWareExplain, msg.Weight);
                // Every handler reads the message back from this Tag, so rows and messages stay
                // paired one to one.
                grdTrades.Rows[index].Tag = msg;
            }
            grdTrades.CancelEdit(); // Mono edits the current check box cell and reads its "True" as unchecked
        }

        /// <summary>
        /// EndEdit commits a pending check box click before it is read. A row qualifies when it is
        /// checked as the string "True" and withCode != IsNullOrEmpty(code). For example,
        /// withCode=true with code "X1" gives true != false, so the row is included. withCode=false
        /// with an empty code gives false != true, so it is included too.
        /// </summary>
        private List<DataGridViewRow> CheckedRows(bool withCode)
        {
            grdTrades.EndEdit();
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in grdTrades.Rows)
            {
                ExpressMessage msg = row.Tag as ExpressMessage;
                if ("True".Equals(Convert.ToString(row.Cells["colId"].Value)) && withCode != string.IsNullOrEmpty(msg.ExpressCode))
                {
                    rows.Add(row);
                }
            }
            return rows;
        }

        private void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in grdTrades.Rows)
            {
                // Writes "True" or "False" as strings because CheckedRows compares the cell text.
                row.Cells["colId"].Value = chkAll.Checked.ToString();
            }
        }

        private void grdTrades_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // 商品清单列点击编辑
            if (e.RowIndex >= 0 && grdTrades.Columns[e.ColumnIndex].Name == "colExplain")
            {
                ExpressMessage msg = grdTrades.Rows[e.RowIndex].Tag as ExpressMessage;
                DlgWareExplainText dlg = new DlgWareExplainText();
                dlg.Title = "商品清单";
                dlg.Content = msg.OrderWareExplain;
                if (dlg.ShowDialog(this).Equals(DialogResult.OK))
                {
                    msg.OrderWareExplain = dlg.Content;
                    grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dlg.Content;
                }
            }
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            // Only checked rows that still have no number are sent, so an existing number is not
            // requested again.
            List<DataGridViewRow> rows = CheckedRows(false);
            if (rows.Count == 0)
            {
                MessageBox.Show("请先勾选还没有运单号的订单");
                return;
            }
            List<ExpressMessage> list = new List<ExpressMessage>();
            foreach (DataGridViewRow row in rows)
            {
                row.Cells["colResult"].Value = "正在取号...";
                list.Add(row.Tag as ExpressMessage);
            }
            // Disables all action buttons until the worker completes, so two batches cannot work
            // on the same messages at once.
            SetBusy(true);
            BackgroundWorker worker = new BackgroundWorker();
            // CreateWaybills runs on the worker thread and writes ExpressCode into the messages.
            // The grid is touched only in the completion handler.
            worker.DoWork += (s, a) => a.Result = CreateWaybills(list);
            worker.RunWorkerCompleted += createWorker_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }

        private void createWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If the form has been closed, the handler stops here and neither the grid nor
            // WlbWaybillCodeV2 is touched.
            if (IsDisposed) return;
            SetBusy(false);
            if (e.Error != null)
            {
                MessageBox.Show("取号失败：" + e.Error.Message);
                return;
            }
            // Scans every grid row and skips rows whose message was not in this batch. A null
            // value means success and a string means the error.
            Dictionary<ExpressMessage, string> errors = e.Result as Dictionary<ExpressMessage, string>;
            List<WlbWaybillCodeV2> codes = new List<WlbWaybillCodeV2>();
            foreach (DataGridViewRow row in grdTrades.Rows)
            {
                ExpressMessage msg = row.Tag as ExpressMessage;
                if (!errors.ContainsKey(msg))
                {
                    continue;
                }
                if (errors[msg] == null)
                {
                    row.Cells["colResult"].Value = "取号成功";
                    row.Cells["colMainNo"].Value = msg.ExpressCode;
                    // Builds one record per success. All of them are saved in a single call after
                    // the loop.
                    WlbWaybillCodeV2 code = new WlbWaybillCodeV2();
                    code.CP = CpCode;
                    code.WaybillCode = msg.ExpressCode;
                    code.SellerNick = msg.SellerNick;
                    code.OrderId = msg.OrderId;
                    code.Name = msg.ReceiverName;
                    code.Mobile = string.IsNullOrEmpty(msg.ReceiverMobile) ? msg.ReceiverTel : msg.ReceiverMobile;
                    code.Province = msg.ReceiverProvince;
                    code.City = msg.ReceiverCity;
                    code.Town = msg.ReceiverTown;
                    code.Address = msg.ReceiverAddress;
                    code.ShippingCode = msg.SenderSite;
                    code.ConsigneeCode = msg.ReceiverSite;
                    // 主单的包裹号记为 -1：FindCodes 不返回包裹号为空的记录，重开窗口时带不出已取的号
                    code.PackageId = string.IsNullOrEmpty(msg.PackageId) ? "-1" : msg.PackageId;
                    code.PrintConfig = msg.OrderWareExplain;
                    // Strips "KG" before parsing. For example, "1.5KG" becomes "1.5", and a null
                    // weight becomes an empty string.
                    code.Weight = Utility.ParseDecimal((msg.Weight ?? string.Empty).Replace("KG", string.Empty).Trim());
                    codes.Add(code);
                }
                else
                {
                    row.Cells["colResult"].Value = errors[msg];
                    // Failures are painted red. The result text stays in the row until the next
                    // action overwrites it.
                    row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Red;
                }
            }
            if (codes.Count > 0)
            {
                WlbWaybillCodeV2Manager.SaveWlbWaybillCode(codes);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Takes only rows that have a number, and asks for confirmation showing their count.
            List<DataGridViewRow> rows = CheckedRows(true);
            if (rows.Count == 0)
            {
                MessageBox.Show("请先勾选已有运单号的订单");
                return;
            }
            if (!Utility.ShowConfirmDialog("确定取消选中的 " + rows.Count + " 张电子面单吗？"))
            {
                return;
            }
            List<ExpressMessage> list = new List<ExpressMessage>();
            foreach (DataGridViewRow row in rows)
            {
                list.Add(row.Tag as ExpressMessage);
            }
            SetBusy(true);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, a) =>
            {
                // Every message in the batch gets an entry, with null meaning it was cancelled.
                Dictionary<ExpressMessage, string> result = new Dictionary<ExpressMessage, string>();
                foreach (ExpressMessage msg in list)
                {
                    result[msg] = CancelWaybill(msg);
                }
                a.Result = result;
            };
            worker.RunWorkerCompleted += cancelWorker_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }

        private void cancelWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed) return;
            SetBusy(false);
            if (e.Error != null)
            {
                MessageBox.Show("取消失败：" + e.Error.Message);
                return;
            }
            Dictionary<ExpressMessage, string> errors = e.Result as Dictionary<ExpressMessage, string>;
            List<string> canceled = new List<string>();
            foreach (DataGridViewRow row in grdTrades.Rows)
            {
                ExpressMessage msg = row.Tag as ExpressMessage;
                if (!errors.ContainsKey(msg))
                {
                    continue;
                }
                if (errors[msg] == null)
                {
                    // The old number is collected before it is cleared because UpdateCanceled
                    // needs it. Clearing the number makes the row eligible for create again.
                    canceled.Add(msg.ExpressCode);
                    msg.ExpressCode = null;
                    row.Cells["colMainNo"].Value = string.Empty;
                    row.Cells["colResult"].Value = "已取消";
                }
                else
                {
                    // A failed cancel keeps the number, so the row can still be printed or
                    // cancelled again.
                    row.Cells["colResult"].Value = errors[msg];
                }
            }
            if (canceled.Count > 0)
            {
                WlbWaybillCodeV2Manager.UpdateCanceled(CpCode, canceled);
            }
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            DoPrint(false);
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            DoPrint(true);
        }

        private void DoPrint(bool preview)
        {
            // Checks for a printer first, then for checked rows that have numbers.
            if (lstPrinter.SelectedItem == null)
            {
                MessageBox.Show("请选择打印机");
                return;
            }
            List<DataGridViewRow> rows = CheckedRows(true);
            if (rows.Count == 0)
            {
                MessageBox.Show("请先生成面单");
                return;
            }
            List<ExpressMessage> list = new List<ExpressMessage>();
            for (int i = 0; i < rows.Count; i++)
            {
                ExpressMessage msg = rows[i].Tag as ExpressMessage;
                // Numbers the pages in check order. With 3 rows they become "1/3", "2/3" and
                // "3/3", and they are set before Print so templates can show them.
                msg.PageNo = (i + 1) + "/" + rows.Count;
                list.Add(msg);
            }
            string printer = lstPrinter.SelectedItem.ToString();
            // On a failed print or any preview, the method stops here: the printer is not
            // remembered, nothing is marked printed, and the rows stay checked.
            if (!Print(list, printer, preview) || preview)
            {
                return;
            }
            // Stores the printer under the same key Load reads, then saves the whole serialized
            // map.
            UserSetting.ExpressTemplatePrinter["E-" + CpCode] = printer;
            UserSetting.SaveSettingValue("ExpressTemplatePrinter", UserSetting.ExpressTemplatePrinterToString());
            List<string> codes = new List<string>();
            foreach (DataGridViewRow row in rows)
            {
                ExpressMessage msg = row.Tag as ExpressMessage;
                codes.Add(msg.ExpressCode);
                // Only messages with a trade whose Tid > 0 are marked. A status record is created
                // first when FindTrade returns <= 0.
                if (msg.Trade != null && msg.Trade.Tid > 0)
                {
                    if (TradeStatusManager.FindTrade(msg.Trade.Tid) <= 0)
                    {
                        TradeStatusManager.CreateTrade(msg.Trade.SellerNick, msg.Trade.Tid, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
                    }
                    TradeStatusManager.SetPrintedExpress(msg.Trade.Tid, true);
                }
                row.Cells["colResult"].Value = "已打印";
                // Unchecks printed rows so a second click on print does not print them again.
                row.Cells["colId"].Value = "False";
            }
            WlbWaybillCodeV2Manager.UpdatePrinted(CpCode, codes);
            // Adds the number of rows sent, not the number of pages printed.
            SuccessCount += rows.Count;
        }

        private void SetBusy(bool busy)
        {
            // Turns every action button off or on together with the wait cursor.
            btnCreate.Enabled = btnCancel.Enabled = btnPrint.Enabled = btnPreview.Enabled = !busy;
            Cursor = busy ? Cursors.WaitCursor : Cursors.Default;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal form. OK tells the caller that at least one
            // waybill was printed.
            DialogResult = SuccessCount > 0 ? DialogResult.OK : DialogResult.Cancel;
        }
    }
}
