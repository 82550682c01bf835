/*
 * Provides the trade grid's context-menu actions and the quick-print tab of this dialog. The menu
 * handlers act on rows that have a selected cell: they remove rows, set the first cell to a "True"
 * or "False" string, or copy row fields to the clipboard. On the quick-print tab, pasted text runs
 * on a background worker through a chain of parsers taken from ParserMap, and the parsed receiver
 * fields fill the text boxes. btnQuickPrint_Click checks those fields, builds an ExpressMessage
 * and adds it as a grid row, then calls OrderCreate; OnWaybillCreated_Event prints the result when
 * the waybill arrives. Shared state: ParserMap stays null until the tab is first entered,
 * pnlForm.Tag holds the last printed form, and orderNo counts generated order ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Jayrock.Json;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports.WLB;
using static Evmenia.DranoNo.Windows.AlibabaUtil;
using Top.Api.Domain;
using WSHelper;
using WSHelper.Entities;
using WSHelper.Parser;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintAL : BasicForm
    {
        /// <summary>
        /// Deletes every row that has at least one selected cell. The rows are gathered into a list
        /// first, so removing them does not change the collection being looped over. The Contains
        /// check skips rows already gone, and IsNewRow skips the grid's placeholder row, which
        /// cannot be removed.
        /// </summary>
        private void menuDelRow_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> selectRows = GetSelectedRows();
            foreach (DataGridViewRow row in selectRows)
            {
                if (grdTrades.Rows.Contains(row) && !row.IsNewRow)
                {
                    grdTrades.Rows.Remove(row);
                }
            }
        }

        /// <summary>
        /// Only selects cells; the first (check) column of the rows is left unchanged.
        /// </summary>
        private void menuCheckAll_Click(object sender, EventArgs e)
        {
            grdTrades.SelectAll();
        }

        /// <summary>
        /// Writes bool.ToString() of true ("True") into the first cell of each selected row, so
        /// that column holds the string form rather than a bool.
        /// </summary>
        private void menuInversion_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> selectRows = GetSelectedRows();
            for (int i = 0; i < selectRows.Count; i++)
            {
                selectRows[i].Cells[0].Value = true.ToString();
            }
        }

        /// <summary>
        /// Turns the selected cells into distinct rows in ascending Index order, which the copy
        /// actions rely on for output order. Example: cells selected in rows 5, 2 and 5 give rows
        /// [2, 5].
        /// </summary>
        private List<DataGridViewRow> GetSelectedRows()
        {
            List<DataGridViewRow> selectRows = new List<DataGridViewRow>();
            for (int i = 0; i < grdTrades.SelectedCells.Count; i++)
            {
                if (!selectRows.Contains(grdTrades.Rows[grdTrades.SelectedCells[i].RowIndex]))
                {
                    selectRows.Add(grdTrades.Rows[grdTrades.SelectedCells[i].RowIndex]);
                }
            }
            selectRows.Sort(SelectedRowCompare);
            return selectRows;
        }

        /// <summary>
        /// Comparison for List.Sort: it orders rows by their position in the grid.
        /// </summary>
        private static int SelectedRowCompare(DataGridViewRow a, DataGridViewRow b)
        {
            return a.Index.CompareTo(b.Index);
        }


        /// <summary>
        /// Stores "False" in the first cell of each selected row, the counterpart of
        /// menuInversion_Click.
        /// </summary>
        private void menuUnCheck_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> selectRows = GetSelectedRows();
            for (int i = 0; i < selectRows.Count; i++)
            {
                selectRows[i].Cells[0].Value = false.ToString();
            }
        }

        /// <summary>
        /// Puts one line per selected row on the clipboard: WlbServer.Name, a space, then the
        /// colMainNo value. A newline is added only before the second and later rows, so the text
        /// has no trailing line break.
        /// </summary>
        private void menuCopyCode_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> selectRows = GetSelectedRows();
            if (selectRows.Count > 0)
            {
                StringBuilder content = new StringBuilder();
                foreach (DataGridViewRow row in selectRows)
                {
                    if (content.Length > 0)
                    {
                        content.AppendLine();
                    }
                    content.Append(WlbServer.Name + " " + row.Cells["colMainNo"].Value.ToString());
                }
                try
                {
                    // Clipboard.SetText throws ExternalException when the clipboard cannot be
                    // opened, for example while another process holds it; the user then gets a
                    // message and nothing is copied.
                    Clipboard.SetText(content.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }

        /// <summary>
        /// Same pattern as menuCopyCode_Click, but each line holds only the colOrderId value.
        /// </summary>
        private void menuCopyOrderId_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> selectRows = GetSelectedRows();
            if (selectRows.Count > 0)
            {
                StringBuilder content = new StringBuilder();
                foreach (DataGridViewRow row in selectRows)
                {
                    if (content.Length > 0)
                    {
                        content.AppendLine();
                    }
                    content.Append(row.Cells["colOrderId"].Value.ToString());
                }
                try
                {
                    Clipboard.SetText(content.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }

        /// <summary>
        /// Each line is the carrier name and colMainNo, then a tab and colName, so the text pastes
        /// into a spreadsheet as two columns.
        /// </summary>
        private void menuCopyCodeAndName_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> selectRows = GetSelectedRows();
            if (selectRows.Count > 0)
            {
                StringBuilder content = new StringBuilder();
                foreach (DataGridViewRow row in selectRows)
                {
                    if (content.Length > 0)
                    {
                        content.AppendLine();
                    }
                    content.Append(WlbServer.Name + " " + row.Cells["colMainNo"].Value.ToString() + "\t"
                        + row.Cells["colName"].Value.ToString());
                }
                try
                {
                    Clipboard.SetText(content.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }

        /// <summary>
        /// After a second tab, colState and colCity are joined with no separator between them.
        /// </summary>
        private void menuCopyCodeNameArea_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> selectRows = GetSelectedRows();
            if (selectRows.Count > 0)
            {
                StringBuilder content = new StringBuilder();
                foreach (DataGridViewRow row in selectRows)
                {
                    if (content.Length > 0)
                    {
                        content.AppendLine();
                    }
                    content.Append(WlbServer.Name + " " + row.Cells["colMainNo"].Value.ToString() + "\t"
                        + row.Cells["colName"].Value.ToString() + "\t"
                        + row.Cells["colState"].Value.ToString()
                        + row.Cells["colCity"].Value.ToString());
                }
                try
                {
                    Clipboard.SetText(content.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }

        /// <summary>
        /// In colExplain1, "\n" becomes ";" and "\r" is dropped, so each row stays on one clipboard
        /// line. Example: "a\r\nb" becomes "a;b".
        /// </summary>
        private void menuCopyCodeNameWare_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> selectRows = GetSelectedRows();
            if (selectRows.Count > 0)
            {
                StringBuilder content = new StringBuilder();
                foreach (DataGridViewRow row in selectRows)
                {
                    if (content.Length > 0)
                    {
                        content.AppendLine();
                    }
                    content.Append(WlbServer.Name + " " + row.Cells["colMainNo"].Value.ToString() + "\t"
                        + row.Cells["colName"].Value.ToString() + "\t"
                        + row.Cells["colExplain1"].Value.ToString().Replace("\n",";").Replace("\r",string.Empty));
                }
                try
                {
                    Clipboard.SetText(content.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }

        /// <summary>
        /// Handling DataError keeps the grid's default error dialog from appearing. Errors in data
        /// rows are logged with the cell's value; a RowIndex below zero (a header) is ignored.
        /// </summary>
        private void grdTrades_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            DataGridView gridView = sender as DataGridView;
            if(e.RowIndex>=0)
                Utility.WriteLine("grdTrades_DataError:" + gridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
        }

        private void DlgPrintAL_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void DlgPrintAL_Disposed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A null value means "not loaded yet". tabPage2_Enter, AnalyzeItem and
        /// OnDrawClipboard_Event all check for null before using it.
        /// </summary>
        internal ParserMap ParserMap
        {
            get { return parserMap; }
            set { parserMap = value; }
        }

        /// <summary>
        /// Set-up for the quick-print tab. It runs only while ParserMap is null, and LoadParserMap
        /// falls back to the default map, so in practice it runs on first entry. The handler is
        /// attached after Checked is assigned, so the first assignment does not fire
        /// chkAutoFill_CheckedChanged and save the setting again. When nobody listens for auto-fill
        /// changes, the checkbox is hidden.
        /// </summary>
        private void tabPage2_Enter(object sender, EventArgs e)
        {
            if (ParserMap == null)
            {
                LoadParserMap();
                InitDefaultSender();
                if (onAutoFillChangedEvent != null)
                {
                    chkAutoFill.Checked = WSHelper.UserSetting.AutoFill;
                    chkAutoFill.CheckedChanged += new EventHandler(chkAutoFill_CheckedChanged);
                }
                else
                    chkAutoFill.Visible = false;
            }
        }

        /// <summary>
        /// A custom map in Data\WsParserMap.dat under the startup folder takes priority. If the
        /// file is missing or Parse returns null, the built-in DefaultParserMap is used.
        /// </summary>
        private void LoadParserMap()
        {
            string customMapPath = System.Windows.Forms.Application.StartupPath + "\\Data\\WsParserMap.dat";
            if (File.Exists(customMapPath))
            {
                string ini = Utility.ReadTextFile(customMapPath);
                ParserMap = ParserMap.Parse(ini);
            }
            if (ParserMap == null)
            {
                ParserMap = ParserMap.DefaultParserMap;
            }
        }

        /// <summary>
        /// Fills the sender settings from the shop mail record only when the saved sender is empty.
        /// The text boxes are then refreshed from the settings each time, whether or not the sender
        /// was filled here.
        /// </summary>
        private void InitDefaultSender()
        {
            if (WSHelper.UserSetting.Sender.IsEmpty())
            {
                ShopMail mail = AppCache.GetShopMail(Utility.TaobaoMainNick);
                if (mail != null)
                {
                    WSHelper.UserSetting.Sender.Name = mail.ContactMan;
                    WSHelper.UserSetting.Sender.Company = mail.Name;
                    // The address is stored as '|'-separated parts: province|city|town|street.
                    // Missing trailing parts leave those fields unchanged. Example: "A|B" sets
                    // Province to "A" and City to "B" only.
                    string[] items = mail.Address.Split('|');
                    if (items.Length >= 1)
                    {
                        WSHelper.UserSetting.Sender.Province = items[0];
                    }
                    if (items.Length >= 2)
                    {
                        WSHelper.UserSetting.Sender.City = items[1];
                    }
                    if (items.Length >= 3)
                    {
                        WSHelper.UserSetting.Sender.Town = items[2];
                    }
                    if (items.Length >= 4)
                    {
                        WSHelper.UserSetting.Sender.Address = items[3];
                    }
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
            // Line breaks become spaces, and the whole text goes in as a single item, so one paste
            // gives one result.
            string content = txtContent.Text.Trim().Replace("\n", " ").Replace("\r", " ");
            List<string> items = new List<string>();
            items.Add(content);
            AnalyzeMulti(items);
        }

        /// <summary>
        /// Shows the wait indicator and starts the work off the UI thread. A BackgroundWorker
        /// started from the UI thread raises ProgressChanged and RunWorkerCompleted back on that
        /// thread, so those handlers can touch controls. The wait indicator is cancelled in
        /// analyzeWorker_RunWorkerCompleted.
        /// </summary>
        private void AnalyzeMulti(List<string> items)
        {
            Utility.ShowWait(this, "正在分析...");
            BackgroundWorker analyzeItemWorker = new BackgroundWorker();
            analyzeItemWorker.DoWork += new DoWorkEventHandler(analyzeWorker_DoWork);
            analyzeItemWorker.WorkerReportsProgress = true;
            analyzeItemWorker.ProgressChanged += new ProgressChangedEventHandler(analyzeWorker_ProgressChanged);
            analyzeItemWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(analyzeWorker_RunWorkerCompleted);
            analyzeItemWorker.RunWorkerAsync(items);
        }

        /// <summary>
        /// Runs on the worker thread. It stops early if the form has been disposed. Blank items are
        /// skipped without a progress report. Every other item is parsed and reported with its
        /// index, together with the parsed form and its error flag. e.Result becomes true if any
        /// item failed.
        /// </summary>
        private void analyzeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<string> items = e.Argument as List<string>;
            bool hasError = false;
            for (int i = 0; i < items.Count; i++)
            {
                if (this.IsDisposed)
                {
                    return;
                }
                string itemContent = items[i];
                if (itemContent.Trim().Length > 0)
                {
                    bool error = false;
                    ExpressMessage form = AnalyzeItem(itemContent.Trim(), out error);
                    ((BackgroundWorker)sender).ReportProgress(i, new object[] { form, error });
                    if (error)
                    {
                        hasError = true;
                    }
                }
            }
            e.Result = hasError;
        }

        /// <summary>
        /// Only successful results reach the UI. With several items, each success overwrites the
        /// text boxes, so the last one stays.
        /// </summary>
        private void analyzeWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            object[] retValues = e.UserState as object[];
            ExpressMessage form = retValues[0] as ExpressMessage;
            bool error = (bool)retValues[1];
            if (!error)
            {
                PushDataToUI(form);
            }
        }

        /// <summary>
        /// Copies only receiver and order fields; the sender boxes keep what InitDefaultSender put
        /// there.
        /// </summary>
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

        /// <summary>
        /// The IsDisposed guard keeps the handler from touching controls of a form that closed
        /// while parsing ran. The success or failure message and its sound reflect all items
        /// together.
        /// </summary>
        private void analyzeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            bool hasError = (bool)e.Result;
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
        /// Parses free text into a new ExpressMessage. ParserMap is required; when it is null the
        /// method reports an error and returns null.
        /// </summary>
        private ExpressMessage AnalyzeItem(string itemContent, out bool hasError)
        {
            if (ParserMap == null)
            {
                hasError = true;
                return null;
            }
            hasError = false;
            // Full-width spaces (U+3000) and line breaks become plain spaces. A space after "街道"
            // is then removed, so that word stays attached to the text that follows it.
            itemContent = itemContent.Replace("\u3000", " ").Replace("\n", " ").Replace("\r", " ");
            itemContent = itemContent.Replace("街道 ", "街道");
            ExpressMessage data = new ExpressMessage();

            BaseParser doc = null;
            BaseParser current = null;
            // The parsers run in the order of ParserMap.Maps keys. The first parser is built from
            // the shared data object and the raw text; each later one is built from the one before
            // it, forming a chain. Every parser gets its own match rules from the map before Do
            // runs. With an empty map, data stays empty and the error flag ends up set.
            foreach (string praserName in ParserMap.Maps.Keys)
            {
                if (doc == null)
                {
                    current = BaseParser.CreateInstance(praserName, data, itemContent);
                }
                else
                {
                    current = BaseParser.CreateInstance(praserName, doc);
                }
                current.ParserMatchs = ParserMap.Maps[praserName];
                current.Do();
                doc = current;
            }
            // A result counts as failed when either the receiver address or the mobile is empty.
            // Only successful results get the sender fields copied from the UI.
            if (string.IsNullOrEmpty(data.ReceiverAddress) || string.IsNullOrEmpty(data.ReceiverMobile))
            {
                hasError = true;
            }
            else
            {
                PushDefaultSender(data);
            }
            // The combined address strings are built even on failure. Example: province "A", city
            // "B", town "C", street "D" gives "A B C" and "A B C D".
            data.ReceiverForepartAdd = data.ReceiverProvince + " " + data.ReceiverCity + " " + data.ReceiverTown;
            data.ReceiverFullAddress = data.ReceiverProvince + " " + data.ReceiverCity + " " + data.ReceiverTown + " " + data.ReceiverAddress;
            data.SenderForepartAdd = data.SenderProvince + " " + data.SenderCity + " " + data.SenderTown;
            data.SenderFullAddress = data.SenderProvince + " " + data.SenderCity + " " + data.SenderTown + " " + data.SenderAddress;
            return data;
        }

        /// <summary>
        /// AnalyzeItem calls this from the worker thread, so Invoke marshals the call to the UI
        /// thread and blocks until the text boxes have been read. BuildExpressForm calls it
        /// directly on the UI thread.
        /// </summary>
        private void PushDefaultSender(ExpressMessage form)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<ExpressMessage>(PushDefaultSender), form);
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
        /// Returns true only when the last printed form in pnlForm.Tag matches the trimmed values
        /// of the seven compared fields, and its stored waybill record has a Printed time later
        /// than 1970-01-01 00:00:00. Receiver tel and order note are not compared. A form that
        /// matches but was never printed does not count.
        /// </summary>
        private bool HadRepeatePrintedForm()
        {
            ExpressMessage form = pnlForm.Tag as ExpressMessage;
            if (form == null)
            {
                return false;
            }
            else if (EqualsValue(form.ReceiverName, txtReceiverName.Text.Trim())
                    && EqualsValue(form.ReceiverMobile, txtReceiverMobile.Text.Trim())
                    && EqualsValue(form.ReceiverProvince, txtReceiverProvince.Text.Trim())
                    && EqualsValue(form.ReceiverCity, txtReceiverCity.Text.Trim())
                    && EqualsValue(form.ReceiverTown, txtReceiverTown.Text.Trim())
                    && EqualsValue(form.ReceiverAddress, txtReceiverAddress.Text.Trim())
                    && EqualsValue(form.OrderWareExplain, txtWareExplain.Text.Trim()))
            {
                WlbWaybillCodeV2 old = WlbWaybillCodeV2Manager.FindCode(form.OrderId, string.Empty);
                if (old != null && old.Printed > Utility.ParseDateTime("1970-01-01 00:00:00"))
                {
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Treats null and "" as equal, otherwise compares ordinally. Examples: (null, "") gives
        /// true, ("a", null) gives false, and (null, "a") gives false through "a".Equals(null).
        /// </summary>
        private bool EqualsValue(string a, string b)
        {
            if (string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b))
            {
                return true;
            }
            else if (!string.IsNullOrEmpty(a))
            {
                return a.Equals(b);
            }
            else
            {
                return b.Equals(a);
            }
        }

        /// <summary>
        /// After OK, the ware keywords are reloaded from the comma-separated setting. Example:
        /// "x,y" becomes ["x", "y"].
        /// </summary>
        private void btnWSHelperSetting_Click(object sender, EventArgs e)
        {
            DlgWSSetting dlg = new DlgWSSetting();
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                WareParser.Keywords = WSHelper.UserSetting.WareKeywords.Split(',');
            }
        }

        /// <summary>
        /// 快捷打印
        /// </summary>
        private void btnQuickPrint_Click(object sender, EventArgs e)
        {
            // Order of steps: validate the inputs, confirm a possible duplicate, then disable the
            // button, which is re-enabled only in OnWaybillCreated_Event. Next the form is built
            // and added as a grid row whose Tag is the form, and OrderCreate is called with that
            // single row.
            if (CheckFormData())
            {
                if (HadRepeatePrintedForm())
                {
                    if (!Utility.ShowConfirmDialog("刚打印过一样的订单，确认要再次打印吗？"))
                    {
                        return;
                    }
                }
                btnQuickPrint.Enabled = false;
                ExpressMessage form = BuildExpressForm();
                object[] itemValue = BuildListItem(form);
                int addIndex = grdTrades.Rows.Add(itemValue); 
                grdTrades.Rows[addIndex].Tag = form;
                List<DataGridViewRow> rows = new List<DataGridViewRow>();
                rows.Add(grdTrades.Rows[addIndex]);
                // The waybill callback is set only when none is assigned yet, so a handler that
                // already exists is kept and used.
                if (onWaybillCreatedEvent == null)
                {
                    onWaybillCreatedEvent = new OnWaybillCreated(OnWaybillCreated_Event);
                }
                OrderCreate(rows);
            }
        }

        /// <summary>
        /// Callback for the quick-print request. A null error means success; any non-null error
        /// text, even an empty one, is shown as a failure. Either way the quick-print button is
        /// enabled again at the end.
        /// </summary>
        private void OnWaybillCreated_Event(ExpressMessage form, string waybill, string error)
        {
            if (error == null)
            {
                txtWaybillCode.Text = waybill;
                labResultMsg.Text = "已获得运单号:" + waybill + "，正在打印...";
                labResultMsg.ForeColor = Color.Blue;
                form = WlbServer.ReBuildForm(form); //重建物流公司相关业务接口数据
                form.PageNo = "1"; //快捷打印，一个订单就一页
                // The print data is looked up in waybillResponses under the key built from OrderId
                // and PackageId. When no entry exists, nothing is printed and the user is asked to
                // retry.
                string key = BuildWaybillKey(form.OrderId, form.PackageId);
                if (waybillResponses.ContainsKey(key))
                {
                    form.Extend10 = (string)waybillResponses[key]["printData"];
                    List<ExpressMessage> forms = new List<ExpressMessage>();
                    forms.Add(form);
                    // The print status is updated before printing. The form is then stored in
                    // pnlForm.Tag, which feeds HadRepeatePrintedForm and the copy-waybill link.
                    UpdatePrintStatus(forms);
                    // CheckFormData required a printer to be selected before the request was sent.
                    PrintWithCainiao(forms, lstPrinter.SelectedItem.ToString(), false);
                    pnlForm.Tag = form;
                }
                else
                    MessageBox.Show("打印数据丢失，请重试");
            }
            else
            {
                labResultMsg.Text = "获取运单号出错:" + error;
                labResultMsg.ForeColor = Color.Red;
            }
            btnQuickPrint.Enabled = true;
        }

        /// <summary>
        /// Checks run in order, and the first failure shows a message and returns false. A receiver
        /// field failure focuses that box; printer, template and site failures switch to the first
        /// tab.
        /// </summary>
        private bool CheckFormData()
        {
            if (txtReceiverName.Text.Trim().Length <= 0)
            {
                MessageBox.Show("收件姓名不能为空");
                txtReceiverName.Focus();
                return false;
            }
            if (txtReceiverMobile.Text.Trim().Length <= 0 && txtReceiverTel.Text.Trim().Length<=0)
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
            // The street address needs more than three characters after trimming. Example: "abc"
            // is rejected and "abcd" passes.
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
            // Besides no selection, the last entry in the template list is also rejected.
            if (cmbTemplate.SelectedIndex < 0 || cmbTemplate.SelectedIndex == cmbTemplate.Items.Count - 1)
            {
                MessageBox.Show("请选择打印模板");
                tabControl1.SelectedIndex = 0;
                return false;
            }
            // With no branch sites in the list, the user is told the electronic waybill service is
            // not set up for sellerNick, and the carrier's service page is opened.
            if (cmbSite.Items.Count <= 0)
            {
                MessageBox.Show(sellerNick + " 尚未开通" + WlbServer.Name + "电子面单服务。\n\n请先前往阿里店铺后台申请");
                Utility.OpenWebUrl("https://waybill.wuliu.taobao.com/myServiceProviders.htm");
                tabControl1.SelectedIndex = 0;
                return false;
            }
            else
            {
                AlBranchAccount account = cmbSite.SelectedItem as AlBranchAccount;
                if (account == null || string.IsNullOrEmpty(account.BranchCode))
                {
                    MessageBox.Show("请先选择物流网点");
                    tabControl1.SelectedIndex = 0;
                    return false;
                }
                // The waybill balance is checked only when cpType is 2 or the branch address
                // starts with the "[超享]" marker. A quantity of zero or less blocks printing.
                if (this.cpType == 2 || account.BranchAddress.StartsWith("[超享]"))
                {
                    if (account.Quantity <= 0)
                    {
                        MessageBox.Show("面单余额不足，请与该物流网点联系");
                        tabControl1.SelectedIndex = 0;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the order from the trimmed receiver fields. Sender fields are filled only by
        /// PushDefaultSender, which runs after the first sender address strings are computed. Those
        /// strings are rebuilt later, so the sender values that are kept join their parts without
        /// spaces, while the receiver ones use spaces.
        /// </summary>
        private ExpressMessage BuildExpressForm()
        {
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
            // Order id = system time as yyMMddHHmmssfff, then the incremented orderNo padded to
            // four digits. Example: counter 7 adds "0007" for a 19-character id. Past 9999 the
            // suffix simply grows longer.
            orderNo++;
            form.OrderId = AppCache.SystemTime.ToString("yyMMddHHmmssfff") + orderNo.ToString("0000");
            PushDefaultSender(form);
            // The form carries a minimal Trade with a creation time and the waiting-to-ship
            // status, and a seller nick that contains the sender name.
            form.AllOrderIds = form.OrderId;
            form.Trade = new Trade();
            form.Trade.Created = AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss");
            form.Trade.Status = "WAIT_SELLER_SEND_GOODS";
            form.SellerNick = "EX:微商打单助手("+form.SenderName+")";
            // All eleven ware-explain slots hold the same text, so whichever slot a template uses
            // shows the goods.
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
            form.ReceiverForepartAdd = form.ReceiverProvince+" "+form.ReceiverCity+" "+form.ReceiverTown;
            form.ReceiverFullAddress = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown + " " + form.ReceiverAddress;
            // The trade type defaults to "微商" when it is still empty at this point.
            if (string.IsNullOrEmpty(form.TradeType))
            {
                form.TradeType = "微商";
            }
            return form;
        }

        /// <summary>
        /// Copies the carrier name, the express code, a tab and the receiver name of the last
        /// printed form. Nothing happens before the first print.
        /// </summary>
        private void btnCopyWaybill_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ExpressMessage form = pnlForm.Tag as ExpressMessage;
            if (form == null)
            {
                return;
            }
            string content = WlbServer.Name + " " + form.ExpressCode + "\t"
                + form.ReceiverName;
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
        /// Saves the new setting and passes the checkbox and its state to the listener, if there is
        /// one.
        /// </summary>
        private void chkAutoFill_CheckedChanged(object sender, EventArgs e)
        {
            WSHelper.UserSetting.AutoFill = chkAutoFill.Checked;
            UserSetting.SaveSettingValue("AutoFill", WSHelper.UserSetting.AutoFill);
            if (onAutoFillChangedEvent != null)
            {
                onAutoFillChangedEvent(chkAutoFill, chkAutoFill.Checked);
            }
        }

        /// <summary>
        /// Handles clipboard text. It acts only when the map is loaded, the second tab (index 1) is
        /// showing, and the text is longer than 30 characters; a 25-character copy is ignored. An
        /// address-only AddressParser pass runs as a quick probe, and only when it finds a receiver
        /// address is the text put into txtContent and the full analysis started.
        /// </summary>
        internal void OnDrawClipboard_Event(object sender, string content)
        {
            if (ParserMap != null && tabControl1.SelectedIndex == 1 && content.Length > 30)
            {
                ExpressMessage data = new ExpressMessage();
                AddressParser praser = new AddressParser(data, content);
                praser.OnlyAddress = true;
                praser.ParserMatchs = ParserMap.Maps["AddressParser"];
                praser.Do();
                if (!string.IsNullOrEmpty(data.ReceiverAddress))
                {
                    txtContent.Text = content;
                    btnAnalyze_Click_1(btnAnalyze, null);
                }
            }
        }

        /// <summary>
        /// Disposes the form's designer components, then lets the base class dispose the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
