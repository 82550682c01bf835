/*
 * Backs the grid's right-click menu and the quick-print tab of the print dialog. The menu handlers
 * act on the distinct rows that GetSelectedRows returns in grid order: they duplicate, delete or
 * tick rows, or copy row text to the clipboard. On the quick-print tab, pasted text goes through a
 * chain of parsers on a BackgroundWorker, and the result fills the receiver text boxes. A quick
 * print validates those boxes, builds an ExpressMessage, adds it as a grid row and asks for a
 * waybill. OnWaybillCreated_Event then prints it and keeps it in pnlForm.Tag, which the
 * repeat-print check and the copy-waybill link read later.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Reports.PDD;
using WSHelper;
using WSHelper.Entities;
using WSHelper.Parser;
using ZedGraph;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintPDDV2 : BasicForm
    {
        /// <summary>
        /// 复制多份
        /// </summary>
        private void CopyRows(DataGridViewRow row, int n)
        {
            // The source row always becomes "包裹1", so the copies can be numbered from 2 upward.
            row.Cells["colPackageId"].Value = "包裹1";
            ExpressMessage sourceForm = row.Tag as ExpressMessage;
            // Each copy goes directly below the previous one. For n = 3 and a source row at index
            // 5, clones labelled "包裹2" and "包裹3" are inserted at indexes 6 and 7.
            for (int i = 1; i < n; i++)
            {
                string packageId = "包裹" + (i + 1);
                // A missing package label is inserted before the last entry of the column's item
                // list, so that last entry stays at the end. Without the label in the list, the
                // combo cell would reject the value.
                if (!colPackageId.Items.Contains(packageId))
                {
                    colPackageId.Items.Insert(colPackageId.Items.Count - 1, packageId);
                }
                // Each copy gets its own cloned ExpressMessage as its Tag, and BuildListItem turns
                // it into cell values. Slot 2 is cleared, slot 4 takes the new package label and
                // slot 18 takes the source row's service value.
                ExpressMessage form = sourceForm.Clone();
                object[] item = BuildListItem(form);
                item[2] = string.Empty;
                item[4] = packageId;
                item[18] = row.Cells["colService"].Value;
                int rowIndex = row.Index + i;
                grdTrades.Rows.Insert(rowIndex, item);
                grdTrades.Rows[rowIndex].Tag = form;
                // The service cell's Tag is copied as well as its value, so the copy carries the
                // same service data as the source row.
                grdTrades.Rows[rowIndex].Cells["colService"].Tag = row.Cells["colService"].Tag;
            }
        }

        /// <summary>
        /// Asks for a copy count, with 30 as the default. Only counts above 1 go on to
        /// menuCopy2_Click, which receives this menu item as its sender with the count stored as
        /// text in its Tag.
        /// </summary>
        private void menuCopyMore_Click(object sender, EventArgs e)
        {
            DlgSetProductValue dlg = new DlgSetProductValue();
            dlg.Title = "打印多份";
            dlg.FieldName = "份数";
            dlg.Value = "30";
            dlg.RegexMatch = "int+";
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                int max = Utility.ParseInt(dlg.Value);
                if (max > 1)
                {
                    menuCopyMore.Tag = max.ToString();
                    menuCopy2_Click(menuCopyMore, e);
                }
            }
        }

        private void menuDelRow_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetSelectedRows();
            foreach (DataGridViewRow row in rows)
            {
                // The Contains check skips a row that is no longer in the grid. The new-row
                // placeholder is skipped because DataGridView does not allow it to be removed.
                if (grdTrades.Rows.Contains(row) && !row.IsNewRow)
                {
                    grdTrades.Rows.Remove(row);
                }
            }
        }

        private void menuCheckAll_Click(object sender, EventArgs e)
        {
            grdTrades.SelectAll();
        }

        private void menuInversion_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetSelectedRows();
            // Every selected row's first cell is set to the text "True", not to a bool.
            // menuUnCheck_Click writes "False" the same way.
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].Cells[0].Value = true.ToString();
            }
        }

        /// <summary>
        /// Collects the distinct rows behind the selected cells. Selecting three cells of one row
        /// yields that row once. The list is then sorted by row index, so every menu action works
        /// top to bottom whatever order the cells were selected in.
        /// </summary>
        private List<DataGridViewRow> GetSelectedRows()
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            // Contains is a linear search, so the cost grows with the square of the number of
            // selected cells.
            for (int i = 0; i < grdTrades.SelectedCells.Count; i++)
            {
                if (!rows.Contains(grdTrades.Rows[grdTrades.SelectedCells[i].RowIndex]))
                {
                    rows.Add(grdTrades.Rows[grdTrades.SelectedCells[i].RowIndex]);
                }
            }
            rows.Sort(SelectedRowCompare);
            return rows;
        }

        /// <summary>
        /// Sort comparer that orders rows by ascending grid index.
        /// </summary>
        private static int SelectedRowCompare(DataGridViewRow a, DataGridViewRow b)
        {
            return a.Index.CompareTo(b.Index);
        }

        private void menuUnCheck_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetSelectedRows();
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].Cells[0].Value = false.ToString();
            }
        }

        private void menuCopyCode_Click(object sender, EventArgs e)
        {
            // Copies one line per selected row: the carrier name, a space, then the waybill
            // number. Lines are joined with line breaks and there is no trailing break.
            List<DataGridViewRow> rows = GetSelectedRows();
            if (rows.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (DataGridViewRow row in rows)
                {
                    if (sb.Length > 0)
                    {
                        sb.AppendLine();
                    }
                    sb.Append(PddServer.Name + " " + row.Cells["colMainNo"].Value.ToString());
                }
                // Clipboard.SetText throws ExternalException when the clipboard cannot be opened,
                // for example while another process holds it. In that case the user gets a message
                // instead of an unhandled error.
                try
                {
                    Clipboard.SetText(sb.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }

        private void menuCopyOrderId_Click(object sender, EventArgs e)
        {
            // Copies only the order ids, one per line, in grid order.
            List<DataGridViewRow> rows = GetSelectedRows();
            if (rows.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (DataGridViewRow row in rows)
                {
                    if (sb.Length > 0)
                    {
                        sb.AppendLine();
                    }
                    sb.Append(row.Cells["colOrderId"].Value.ToString());
                }
                try
                {
                    Clipboard.SetText(sb.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }

        private void menuCopyCodeAndName_Click(object sender, EventArgs e)
        {
            // Like menuCopyCode_Click, but each line also has a tab and the receiver name, so it
            // pastes into two spreadsheet columns.
            List<DataGridViewRow> rows = GetSelectedRows();
            if (rows.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (DataGridViewRow row in rows)
                {
                    if (sb.Length > 0)
                    {
                        sb.AppendLine();
                    }
                    sb.Append(PddServer.Name + " " + row.Cells["colMainNo"].Value.ToString() + "\t"
                        + row.Cells["colName"].Value.ToString());
                }
                try
                {
                    Clipboard.SetText(sb.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }

        private void menuCopyCodeNameArea_Click(object sender, EventArgs e)
        {
            // Adds a third tab-separated field made of province and city joined with no separator
            // between them.
            List<DataGridViewRow> rows = GetSelectedRows();
            if (rows.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (DataGridViewRow row in rows)
                {
                    if (sb.Length > 0)
                    {
                        sb.AppendLine();
                    }
                    sb.Append(PddServer.Name + " " + row.Cells["colMainNo"].Value.ToString() + "\t" +
                              row.Cells["colName"].Value.ToString() + "\t" + 
                              row.Cells["colState"].Value.ToString() + row.Cells["colCity"].Value.ToString());
                }
                try
                {
                    Clipboard.SetText(sb.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }

        private void menuCopyCodeNameWare_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetSelectedRows();
            if (rows.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (DataGridViewRow row in rows)
                {
                    if (sb.Length > 0)
                    {
                        sb.AppendLine();
                    }
                    // Line feeds in the ware text become ";" and carriage returns are dropped, so
                    // one row stays on one clipboard line. For example, "A\r\nB" becomes "A;B".
                    sb.Append(PddServer.Name + " " + row.Cells["colMainNo"].Value.ToString() + "\t" +
                              row.Cells["colName"].Value.ToString() + "\t" +
                              row.Cells["colExplain1"].Value.ToString().Replace("\n", ";").Replace("\r", string.Empty));
                }
                try
                {
                    Clipboard.SetText(sb.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }

        /// <summary>
        /// Handling DataError stops DataGridView from showing its default error dialog. The
        /// offending value is only logged, and only for data rows (RowIndex &gt;= 0).
        /// </summary>
        private void grdTrades_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            DataGridView grd = sender as DataGridView;
            if (e.RowIndex >= 0)
            {
                Utility.WriteLine("grdTrades_DataError:" + grd.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            }
        }

        private void DlgPrintPDDV2_FormClosed(object sender,
                            FormClosedEventArgs e)
        {

        }

        private void DlgPrintPDDV2_Disposed(object sender, EventArgs e)
        {

        }

        #region 获取解析字典

        /// <summary>
        /// Also serves as a first-use flag: it stays null until the quick-print tab is first
        /// entered.
        /// </summary>
        internal ParserMap ParserMap
        {
            get { return parserMap; }
            set { parserMap = value; }
        }

        #endregion

        /// <summary>
        /// Initialises the tab only on its first entry. LoadParserMap always leaves ParserMap
        /// non-null, so later entries skip this block.
        /// </summary>
        private void tabPage2_Enter(object sender, EventArgs e)
        {
            if (ParserMap == null)
            {
                LoadParserMap();
                InitDefaultSender();
                if (onAutoFillChangedEvent != null)
                {
                    // The checkbox is set before the handler is attached, so loading the saved
                    // value does not trigger a save or a notification. The checkbox stays visible
                    // only when someone subscribes to auto-fill changes.
                    chkAutoFill.Checked = WSHelper.UserSetting.AutoFill;
                    chkAutoFill.CheckedChanged += chkAutoFill_CheckedChanged;
                }
                else
                {
                    chkAutoFill.Visible = false;
                }
            }
        }

        /// <summary>
        /// Reads Data\WsParserMap.dat under the application folder. It falls back to the built-in
        /// default map when the file is missing or ParserMap.Parse gives null.
        /// </summary>
        private void LoadParserMap()
        {
            string mapFile = System.Windows.Forms.Application.StartupPath + "\\Data\\WsParserMap.dat";
            if (File.Exists(mapFile))
            {
                string content = Utility.ReadTextFile(mapFile);
                ParserMap = WSHelper.Entities.ParserMap.Parse(content);
            }
            if (ParserMap == null)
            {
                ParserMap = WSHelper.Entities.ParserMap.DefaultParserMap;
            }
        }

        private void InitDefaultSender()
        {
            // Stored sender settings always win. Only an empty sender is filled from the main
            // shop's mail record, and the boxes below show whichever result applies.
            if (WSHelper.UserSetting.Sender.IsEmpty())
            {
                ShopMail mail = AppCache.GetShopMail(Utility.TaobaoMainNick);
                if (mail != null)
                {
                    WSHelper.UserSetting.Sender.Name = mail.ContactMan;
                    WSHelper.UserSetting.Sender.Company = mail.Name;
                    // The shop address is '|'-separated. "A|B|C|D" gives province A, city B, town
                    // C and address D. "A|B" sets only province and city and leaves the other
                    // fields as they were.
                    string[] siteNames = mail.Address.Split('|');
                    if (siteNames.Length >= 1) WSHelper.UserSetting.Sender.Province = siteNames[0];
                    if (siteNames.Length >= 2) WSHelper.UserSetting.Sender.City = siteNames[1];
                    if (siteNames.Length >= 3) WSHelper.UserSetting.Sender.Town = siteNames[2];
                    if (siteNames.Length >= 4) WSHelper.UserSetting.Sender.Address = siteNames[3];
                    WSHelper.UserSetting.Sender.PostCode = mail.Postcode;
                    WSHelper.UserSetting.Sender.Tel = mail.Tel;
                    WSHelper.UserSetting.Sender.Mobile = mail.ContactTel;
                }
            }
            txtSenderName.Text = WSHelper.UserSetting.Sender.Name;
            txtSenderMobile.Text = WSHelper.UserSetting.Sender.Mobile;
            txtSenderProvince.Text = WSHelper.UserSetting.Sender.Province;
            txtSenderCity.Text = WSHelper.UserSetting.Sender.City;
            txtSenderTown.Text = WSHelper.UserSetting.Sender.Town;
            txtSenderAddress.Text = WSHelper.UserSetting.Sender.Address;
        }

        private void btnAnalyze_Click_1(object sender, EventArgs e)
        {
            // Line breaks become spaces, so the whole text box is analysed as one item.
            string content = txtContent.Text.Trim().Replace("\n", " ").Replace("\r", " ");
            List<string> items = new List<string>();
            items.Add(content);
            AnalyzeMulti(items);
        }

        /// <summary>
        /// A new BackgroundWorker is created for each analysis. Its progress and completion
        /// handlers run back on the UI thread that started it, so they may touch controls.
        /// </summary>
        private void AnalyzeMulti(List<string> items)
        {
            Utility.ShowWait(this, "正在分析...");
            BackgroundWorker analyzeWorker = new BackgroundWorker();
            analyzeWorker.DoWork += analyzeWorker_DoWork;
            analyzeWorker.WorkerReportsProgress = true;
            analyzeWorker.ProgressChanged += analyzeWorker_ProgressChanged;
            analyzeWorker.RunWorkerCompleted += analyzeWorker_RunWorkerCompleted;
            analyzeWorker.RunWorkerAsync(items);
        }

        /// <summary>
        /// Runs on the worker thread. Blank items are skipped without a progress report. The result
        /// is true when any item failed, including the case where no parser map is loaded.
        /// </summary>
        private void analyzeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var items = e.Argument as List<string>;
            bool hasError = false;
            for (int i = 0; i < items.Count; i++)
            {
                // Stops early if the form is closed mid-run. e.Result is then left unset, which is
                // why the completion handler checks IsDisposed before reading it.
                if (IsDisposed)
                {
                    return;
                }
                string itemContent = items[i];
                if (itemContent.Trim().Length > 0)
                {
                    bool isItemError = false;
                    ExpressMessage form = AnalyzeItem(itemContent.Trim(), out isItemError);
                    ((BackgroundWorker)sender).ReportProgress(i, new object[] { form, isItemError });
                    if (isItemError)
                    {
                        hasError = true;
                    }
                }
            }
            e.Result = hasError;
        }

        private void analyzeWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            object[] result = e.UserState as object[];
            ExpressMessage form = result[0] as ExpressMessage;
            var isItemError = (bool) result[1];
            // Only successful items reach the text boxes. When several items are analysed, the
            // last successful one is what the boxes end up showing.
            if (!isItemError)
            {
                PushDataToUI(form);
            }
        }

        private void PushDataToUI(ExpressMessage form)
        {
            txtReceiverName.Text = form.ReceiverName;
            txtReceiverTel.Text = form.ReceiverTel;
            txtReceiverMobile.Text = form.ReceiverMobile;
            txtReceiverProvince.Text = form.ReceiverProvince;
            txtReceiverCity.Text = form.ReceiverCity;
            txtReceiverTown.Text = form.ReceiverTown;
            txtReceiverAddress.Text = form.ReceiverAddress;
            txtWareExplain.Text = form.OrderWareExplain;
            txtOrderNote.Text = form.OrderNote;
        }

        private void analyzeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have closed while the worker ran. Returning here avoids touching
            // disposed controls and casting a Result that was never set.
            if (IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            var hasError = (bool) e.Result;
            if (hasError)
            {
                labResultMsg.Text = "数据格式错误，识别失败";
                labResultMsg.ForeColor = Color.Red;
                Utility.PlayWarningSound();
            }
            else
            {
                labResultMsg.Text = "识别成功，可以直接打印";
                labResultMsg.ForeColor = Color.Blue;
                Utility.PlayNotifySound();
            }
        }

        /// <summary>
        /// Called on the worker thread. With no parser map it returns null with hasError set, and
        /// the progress handler ignores such items.
        /// </summary>
        private ExpressMessage AnalyzeItem(string itemContent, out bool hasError)
        {
            if (ParserMap == null)
            {
                hasError = true;
                return null;
            }
            hasError = false;
            // The full-width space is turned into an ordinary space and line breaks are flattened.
            // "街道 " is then joined to the text after it, so the street word and its name stay
            // together for the parsers.
            itemContent = itemContent.Replace("　", " ").Replace("\n", " ").Replace("\r", " ");
            itemContent = itemContent.Replace("街道 ", "街道");
            ExpressMessage form = new ExpressMessage();
            BaseParser dealer = null;
            // The parsers form a chain in the key order of ParserMap.Maps. The first is built from
            // the empty form and the text, and each later one is built from the parser before it.
            // Each one takes its match rules from the map entry of its own key.
            foreach (string typeName in ParserMap.Maps.Keys)
            {
                BaseParser current = dealer == null ? BaseParser.CreateInstance(typeName, form, itemContent) : BaseParser.CreateInstance(typeName, dealer);
                current.ParserMatchs = ParserMap.Maps[typeName];
                current.Do();
                dealer = current;
            }

            // An item counts as recognised only when both a receiver address and a mobile number
            // were found. The sender is filled from the sender boxes only on success.
            if (string.IsNullOrEmpty(form.ReceiverAddress) || string.IsNullOrEmpty(form.ReceiverMobile))
            {
                hasError = true;
            }
            else
            {
                PushDefaultSender(form);
            }
            // Composite addresses are joined with single spaces. Province P, city C, town T and
            // address A give "P C T" and "P C T A". An empty town leaves a double space.
            form.ReceiverForepartAdd = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown;
            form.ReceiverFullAddress = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown + " " + form.ReceiverAddress;
            form.SenderForepartAdd = form.SenderProvince + " " + form.SenderCity + " " + form.SenderTown;
            form.SenderFullAddress = form.SenderProvince + " " + form.SenderCity + " " + form.SenderTown + " " + form.SenderAddress;
            return form;
        }

        private void PushDefaultSender(ExpressMessage form)
        {
            // AnalyzeItem calls this from the worker thread. Invoke runs it on the UI thread to
            // read the sender boxes and waits for it, so the form is filled before AnalyzeItem
            // continues.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate { PushDefaultSender(form); }));
                return;
            }
            form.SenderName = txtSenderName.Text;
            form.SenderMobile = txtSenderMobile.Text;
            form.SenderProvince = txtSenderProvince.Text;
            form.SenderCity = txtSenderCity.Text;
            form.SenderTown = txtSenderTown.Text;
            form.SenderAddress = txtSenderAddress.Text;
        }

        /// <summary>
        /// 一键打印
        /// </summary>
        private void btnQuickPrint_Click(object sender, EventArgs e)
        {
            // The button is disabled only after validation and the repeat check pass.
            // OnWaybillCreated_Event re-enables it on both success and error.
            if (CheckFormData())
            {
                if (HadRepeatePrintedForm() && !Utility.ShowConfirmDialog("刚打印过一样的订单，确认要再次打印吗？"))
                {
                    return;
                }
                btnQuickPrint.Enabled = false;
                ExpressMessage form = BuildExpressForm();
                object[] item = BuildListItem(form);
                int index = grdTrades.Rows.Add(item);
                grdTrades.Rows[index].Tag = form;
                List<DataGridViewRow> rows = new List<DataGridViewRow>();
                rows.Add(grdTrades.Rows[index]);
                // Keeps a callback that is already registered and installs the quick-print
                // callback only when none is set. OrderCreate then requests a waybill for the
                // single new row.
                if (onWaybillCreatedEvent == null)
                {
                    onWaybillCreatedEvent = OnWaybillCreated_Event;
                }
                OrderCreate(rows);
            }
        }

        /// <summary>
        /// A null error means success. The form is rebuilt by the carrier server, and its print
        /// data is looked up in waybillResponses under the key built from order id and package id.
        /// </summary>
        private void OnWaybillCreated_Event(ExpressMessage form,
                            string waybill, string error)
        {
            if (error == null)
            {
                txtWaybillCode.Text = waybill;
                labResultMsg.Text = "已获得运单号:" + waybill + "，正在打印...";
                labResultMsg.ForeColor = Color.Blue;
                form = PddServer.ReBuildForm(form);
                form.PageNo = "1";
                string key = BuildWaybillKey(form.OrderId, form.PackageId);
                if (waybillResponses.ContainsKey(key))
                {
                    form.Extend10 =
                        PinDuoDuoUtil.GetStringValue(waybillResponses[key]["print_data"]);
                    List<ExpressMessage> list = new List<ExpressMessage>();
                    list.Add(form);

                    UpdatePrintStatus(list);
                    // Print status is updated before printing, on the printer chosen in
                    // lstPrinter. The printed form is then kept in pnlForm.Tag for
                    // HadRepeatePrintedForm and the copy-waybill link.
                    PrintWithPddPrinter(list,
                        lstPrinter.SelectedItem.ToString(), false);
                    pnlForm.Tag = form;
                }
                else
                {
                    MessageBox.Show("打印数据丢失，请重试");
                }
            }
            else
            {
                labResultMsg.Text = "获取运单号出错:" + error;
                labResultMsg.ForeColor = Color.Red;
            }
            btnQuickPrint.Enabled = true;
        }

        /// <summary>
        /// 检测表单数据是否完整
        /// </summary>
        private bool CheckFormData()
        {
            // Checks run in a fixed order and stop at the first failure, which shows a message and
            // moves focus or the tab. Receiver fields are checked first, then printer, template
            // and branch on the first tab.
            if (txtReceiverName.Text.Trim().Length <= 0)
            {
                MessageBox.Show("收件姓名不能为空");
                txtReceiverName.Focus();
                return false;
            }
            if (txtReceiverMobile.Text.Trim().Length <= 0 && txtReceiverTel.Text.Trim().Length <= 0)
            {
                MessageBox.Show("手机号和固话至少提供一项");
                txtReceiverMobile.Focus();
                return false;
            }
            if (txtReceiverProvince.Text.Trim().Length <= 0)
            {
                MessageBox.Show("直辖市/省不能为空");
                txtReceiverProvince.Focus();
                return false;
            }
            if (txtReceiverCity.Text.Trim().Length <= 0)
            {
                MessageBox.Show("城市不能为空");
                txtReceiverCity.Focus();
                return false;
            }
            if (txtReceiverAddress.Text.Trim().Length <= 0)
            {
                MessageBox.Show("街道地址不能为空");
                txtReceiverAddress.Focus();
                return false;
            }
            // A trimmed street address of three characters or fewer is rejected as incomplete. For
            // example, "1号" fails here.
            if (txtReceiverAddress.Text.Trim().Length <= 3)
            {
                MessageBox.Show("街道地址不完整");
                txtReceiverAddress.Focus();
                return false;
            }
            if (lstPrinter.SelectedIndex < 0)
            {
                MessageBox.Show("请选择打印机");
                tabControl1.SelectedIndex = 0;
                return false;
            }
            // The last template entry does not count as a choice, so selecting it is treated like
            // selecting nothing.
            if (cmbTemplate.SelectedIndex < 0 || cmbTemplate.SelectedIndex == cmbTemplate.Items.Count - 1)
            {
                MessageBox.Show("请选择打印模板");
                tabControl1.SelectedIndex = 0;
                return false;
            }
            if (cmbSite.Items.Count <= 0)
            {
                MessageBox.Show(sellerNick + " 尚未开通" + PddServer.Name + "电子面单服务。\n\n开通方法：卖家中心-->物流管理-->电子面单平台");
                tabControl1.SelectedIndex = 0;
                return false;
            }
            PinDuoDuoUtil.PddBranchAccount account = cmbSite.SelectedItem as PinDuoDuoUtil.PddBranchAccount;
            if (account == null || string.IsNullOrEmpty(account.BranchCode))
            {
                MessageBox.Show("请先选择物流网点");
                tabControl1.SelectedIndex = 0;
                return false;
            }
            // Stock is checked only when cpType is 1 or the branch address starts with "[超享]". In
            // those cases a branch with zero or negative quantity blocks printing.
            if (this.cpType == 1 || account.BranchAddress.StartsWith("[超享]"))
            {
                if (account.Quantity <= 0)
                {
                    MessageBox.Show("面单余额不足，请与该物流网点联系");
                    tabControl1.SelectedIndex = 0;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 根据UI界面构建快递详细
        /// </summary>
        private ExpressMessage BuildExpressForm()
        {
            // Receiver fields come from the trimmed text boxes. The ware description is copied
            // into all eleven OrderWareExplain slots, so a template can use any of them.
            ExpressMessage form = new ExpressMessage();
            form.ReceiverName = txtReceiverName.Text.Trim();
            form.ReceiverTel = txtReceiverTel.Text.Trim();
            form.ReceiverMobile = txtReceiverMobile.Text.Trim();
            form.ReceiverProvince = txtReceiverProvince.Text.Trim();
            form.ReceiverCity = txtReceiverCity.Text.Trim();
            form.ReceiverTown = txtReceiverTown.Text.Trim();
            form.ReceiverAddress = txtReceiverAddress.Text.Trim();
            form.OrderWareExplain = txtWareExplain.Text.Trim();
            form.OrderWareExplain = txtWareExplain.Text.Trim();
            form.OrderNote = txtOrderNote.Text.Trim();
            form.ReceiverForepartAdd = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown;
            form.ReceiverFullAddress = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown + " " + form.ReceiverAddress;
            form.SenderForepartAdd = form.SenderProvince + " " + form.SenderCity + " " + form.SenderTown;
            form.SenderFullAddress = form.SenderProvince + " " + form.SenderCity + " " + form.SenderTown + " " + form.SenderAddress;
            // The counter is incremented before use. The order id is the 15-digit yyMMddHHmmssfff
            // system time followed by the counter padded to four digits, so orderNo 7 adds "0007".
            // Two orders in the same millisecond still get different ids.
            orderNo++;
            form.OrderId = AppCache.SystemTime.ToString("yyMMddHHmmssfff") + orderNo.ToString("0000");
            // Sender fields exist only after this call. That is why the sender composites are
            // rebuilt further down, and the final sender addresses are joined without spaces while
            // receiver addresses keep them.
            PushDefaultSender(form);
            form.AllOrderIds = form.OrderId;
            form.Trade = new Top.Api.Domain.Trade();
            form.Trade.Created = AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss");
            form.Trade.Status = "WAIT_SELLER_SEND_GOODS";
            form.SellerNick = "EX:微商打单助手(" + form.SenderName + ")";
            form.OrderWareExplain1 = form.OrderWareExplain;
            form.OrderWareExplain2 = form.OrderWareExplain;
            form.OrderWareExplain3 = form.OrderWareExplain;
            form.OrderWareExplain4 = form.OrderWareExplain;
            form.OrderWareExplain5 = form.OrderWareExplain;
            form.OrderWareExplain6 = form.OrderWareExplain;
            form.OrderWareExplain7 = form.OrderWareExplain;
            form.OrderWareExplain8 = form.OrderWareExplain;
            form.OrderWareExplain9 = form.OrderWareExplain;
            form.OrderWareExplain10 = form.OrderWareExplain;
            form.OrderWareExplain11 = form.OrderWareExplain;

            form.SenderSite = FrmImportTaobaoOrder.GetSiteName(form.SenderCity, form.SenderTown);
            form.SenderForepartAdd = form.SenderProvince + form.SenderCity + form.SenderTown;
            form.SenderFullAddress = form.SenderProvince + form.SenderCity + form.SenderTown + form.SenderAddress;
            form.ReceiverSite = FrmImportTaobaoOrder.GetSiteName(form.ReceiverCity, form.ReceiverTown);
            form.ReceiverForepartAdd = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown;
            form.ReceiverFullAddress = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown + " " + form.ReceiverAddress;
            // A new form starts with an empty TradeType, so quick-print orders end up as "微商".
            if (string.IsNullOrEmpty(form.TradeType))
            {
                form.TradeType = "微商";
            }
            return form;
        }

        private void btnCopyWaybill_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Copies the carrier name, waybill code and receiver name of the last quick-printed
            // form. It does nothing before the first print.
            ExpressMessage form = pnlForm.Tag as ExpressMessage;
            if (form == null)
            {
                return;
            }
            string content = PddServer.Name + " " + form.ExpressCode + "\t" + form.ReceiverName;
            try
            {
                Clipboard.SetText(content);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                MessageBox.Show("复制失败，粘贴板操作被拦截");
            }
        }

        /// <summary>
        /// True only when the boxes match the last quick-printed form on name, mobile, province,
        /// city, town, address and ware text, and the local waybill record shows a print time later
        /// than the 1970 epoch. The landline number is not compared.
        /// </summary>
        private bool HadRepeatePrintedForm()
        {
            ExpressMessage printedForm = pnlForm.Tag as ExpressMessage;
            if (printedForm == null)
            {
                return false;
            }
            if (EqualsValue(printedForm.ReceiverName, txtReceiverName.Text.Trim()) &&
                EqualsValue(printedForm.ReceiverMobile, txtReceiverMobile.Text.Trim()) &&
                EqualsValue(printedForm.ReceiverProvince, txtReceiverProvince.Text.Trim()) &&
                EqualsValue(printedForm.ReceiverCity, txtReceiverCity.Text.Trim()) &&
                EqualsValue(printedForm.ReceiverTown, txtReceiverTown.Text.Trim()) &&
                EqualsValue(printedForm.ReceiverAddress, txtReceiverAddress.Text.Trim()) &&
                EqualsValue(printedForm.OrderWareExplain, txtWareExplain.Text.Trim()))
            {
                WlbWaybillCodeV2 localCode = WlbWaybillCodeV2Manager.FindCode(printedForm.OrderId, string.Empty);
                if (localCode != null && localCode.Printed > Utility.ParseDateTime("1970-01-01 00:00:00"))
                {
                    return true; 
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Null and empty count as equal: (null, "") returns true and ("a", null) returns false.
        /// Otherwise the comparison is ordinal and case-sensitive.
        /// </summary>
        private bool EqualsValue(string a, string b)
        {
            if (string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b))
            {
                return true;
            }
            if (!string.IsNullOrEmpty(a))
            {
                return a.Equals(b);
            }
            else
            {
                return b.Equals(a);
            }
        }

        private void btnWSHelperSetting_Click(object sender, EventArgs e)
        {
            DlgWSSetting dlg = new DlgWSSetting();
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                // After the settings dialog is confirmed, the ware keywords are reloaded from the
                // saved comma-separated list.
                WareParser.Keywords = WSHelper.UserSetting.WareKeywords.Split(',');
            }
        }

        private void chkAutoFill_CheckedChanged(object sender, EventArgs e)
        {
            // The setting is saved at once and then passed on to the subscriber. tabPage2_Enter
            // attaches this handler only when such a subscriber exists.
            WSHelper.UserSetting.AutoFill = chkAutoFill.Checked;
            WSHelper.UserSetting.SaveSettingValue("AutoFill", WSHelper.UserSetting.AutoFill);
            if (onAutoFillChangedEvent != null)
            {
                onAutoFillChangedEvent(chkAutoFill, chkAutoFill.Checked);
            }
        }

        internal void OnDrawClipboard_Event(object sender, string content)
        {
            // Reacts to clipboard text only when the map is loaded, the quick-print tab is showing
            // and the text is longer than 30 characters. A quick address-only probe then decides
            // whether to run the full analysis.
            if (ParserMap != null && tabControl1.SelectedIndex == 1 && content.Length > 30)
            {
                ExpressMessage form = new ExpressMessage();
                AddressParser parser = new AddressParser(form, content);
                parser.OnlyAddress = true;
                parser.ParserMatchs = ParserMap.Maps["AddressParser"];
                parser.Do();
                if (!string.IsNullOrEmpty(form.ReceiverAddress))
                {
                    txtContent.Text = content;
                    // The null EventArgs is accepted because btnAnalyze_Click_1 reads only the
                    // text box.
                    btnAnalyze_Click_1(btnAnalyze, null);
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components before the base form releases its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
