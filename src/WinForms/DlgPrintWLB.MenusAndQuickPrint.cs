/*
 * Handles the WLB print dialog's grid context menus and its quick-print tab. The menu handlers
 * turn the grid's selected cells into a sorted, duplicate-free list of rows, then either set the
 * check column or copy row fields to the clipboard. On first entry, the quick-print tab loads a
 * parser map and a default sender. It then parses pasted or clipboard text on a BackgroundWorker
 * into an ExpressMessage that fills the receiver boxes. Quick print validates the boxes, builds a
 * form, adds it as a grid row and passes it to OrderCreate with OnWaybillCreated_Event as the
 * callback; that callback prints and keeps the form in pnlForm.Tag for repeat checks and copying.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Text;
using System.IO;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

using Top.Api;
using Top.Api.Util;
using Top.Api.Request;
using Top.Api.Response;
using Top.Api.Domain;

using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports.WLB;

using FastReport;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using System.Linq;
using System.Data.SQLite;
using Evmenia.DranoNo.DataProviders.Entities;
using WSHelper;
using WSHelper.Entities;
using WSHelper.Parser;


namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 物流宝
    /// </summary>
    public partial class DlgPrintWLB : BasicForm
    {
        #region
        /// <summary>
        /// Groups what one waybill request carries: carrier, product and brand codes, customer
        /// code, sender, encryption flag and the trade orders it covers.
        /// </summary>
        protected class ApplyNewRequestData
        {
            public string CpCode;
            public string ProductCode;
            public string BrandCode;
            public string CustomerCode;
            public string ExtraInfo;
            public CainiaoWaybillIiGetRequest.UserInfoDtoDomain Sender;
            /// <summary>
            /// Defaults to false, so a request asks for no encryption unless a caller sets it.
            /// </summary>
            public bool NeedEncrypt = false;
            /// <summary>
            /// Created empty, so callers can add orders without a null check.
            /// </summary>
            public List<TradeOrderInfoDtoDomain> TradeOrderInfoDtos = new List<TradeOrderInfoDtoDomain>();
        }
        /// <summary>
        /// Extends the Top API trade order item with this program's order and package ids and the
        /// mail number assigned to it.
        /// </summary>
        protected class TradeOrderInfoDtoDomain : CainiaoWaybillIiGetRequest.TradeOrderInfoDtoDomain
        {
            public string OrderId;
            public string PackageId;
            /// <summary>
            /// Starts as an empty string, not null, so it can be read or concatenated before a mail
            /// number is assigned.
            /// </summary>
            public string MailNo = string.Empty;
        }
        #endregion

        /// <summary>
        /// Signature for notifying a listener of the auto-fill check box's new state;
        /// chkAutoFill_CheckedChanged passes the box itself as sender.
        /// </summary>
        internal delegate void OnAutoFillChanged(object sender, bool isChecked);

        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void menuInversion_Click(object sender, EventArgs e)
        {
            // Only rows touched by the grid selection are affected, not every row.
            List<DataGridViewRow> rows = GetSelectedRows();
            for (int i = 0; i < rows.Count; i++)
            {
                // The check column is written as the string "True" rather than a boolean.
                rows[i].Cells[0].Value = true.ToString();
            }
        }
        /// <summary>
        /// Builds the rows behind the selected cells with each row listed once, in grid order. For
        /// example, cells selected in rows 5, 2 and 5 give rows [2, 5].
        /// </summary>
        private List<DataGridViewRow> GetSelectedRows()
        {            
            List<DataGridViewRow> rows = new List<DataGridViewRow>();

            for (int i = 0; i < grdTrades.SelectedCells.Count; i++)
            {
                // Several selected cells can share a row, so a row is added only the first time
                // one of its cells is seen.
                if (!rows.Contains(grdTrades.Rows[grdTrades.SelectedCells[i].RowIndex]))
                {
                    rows.Add(grdTrades.Rows[grdTrades.SelectedCells[i].RowIndex]);
                }
            }
            // SelectedCells has no guaranteed row order, so sorting by Index keeps copied text and
            // check changes top to bottom.
            rows.Sort(new Comparison<DataGridViewRow>(SelectedRowCompare));
            return rows;
        }
        private static int SelectedRowCompare(DataGridViewRow a, DataGridViewRow b)
        {
            return a.Index.CompareTo(b.Index);
        }

        /// <summary>
        /// 全不选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void menuUnCheck_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetSelectedRows();
            for (int i = 0; i < rows.Count; i++)
            {
                // Mirrors menuInversion_Click, writing the string "False" into the check column.
                rows[i].Cells[0].Value = false.ToString();
            }
        }
        /// <summary>
        /// Copies one line per selected row: the carrier name, a space, and the mail number.
        /// </summary>
        void menuCopyCode_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetSelectedRows();
            if (rows.Count > 0)
            {
                StringBuilder buff = new StringBuilder();
                foreach (DataGridViewRow row in rows)
                {
                    // A line break goes before every entry except the first, so the copied text
                    // has no trailing newline.
                    if (buff.Length > 0)
                    {
                        buff.AppendLine();
                    }
                    buff.Append(WlbServer.Name + " " + row.Cells["colMainNo"].Value.ToString());
                }
                try
                {
                    // Clipboard access can fail while another process holds the clipboard, which
                    // surfaces as ExternalException and is reported rather than thrown.
                    Clipboard.SetText(buff.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException externalEx)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }
        /// <summary>
        /// Same pattern as menuCopyCode_Click, but copies only the order id of each selected row.
        /// </summary>
        void menuCopyOrderId_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetSelectedRows();
            if (rows.Count > 0)
            {
                StringBuilder buff = new StringBuilder();
                foreach (DataGridViewRow row in rows)
                {
                    if (buff.Length > 0)
                    {
                        buff.AppendLine();
                    }
                    buff.Append(row.Cells["colOrderId"].Value.ToString());
                }
                try
                {
                    Clipboard.SetText(buff.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException externalEx)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }
        /// <summary>
        /// Same as menuCopyCode_Click, with a tab and the receiver name added to each line.
        /// </summary>
        void menuCopyCodeAndName_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetSelectedRows();
            if (rows.Count > 0)
            {
                StringBuilder buff = new StringBuilder();
                foreach (DataGridViewRow row in rows)
                {
                    if (buff.Length > 0)
                    {
                        buff.AppendLine();
                    }
                    buff.Append(WlbServer.Name + " " + row.Cells["colMainNo"].Value.ToString() + "\t" + row.Cells["colName"].Value.ToString());
                }
                try
                {
                    Clipboard.SetText(buff.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException externalEx)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }
        /// <summary>
        /// Adds the receiver name and then state and city joined with no separator, tab-separated
        /// from the code.
        /// </summary>
        void menuCopyCodeNameArea_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetSelectedRows();
            if (rows.Count > 0)
            {
                StringBuilder buff = new StringBuilder();
                foreach (DataGridViewRow row in rows)
                {
                    if (buff.Length > 0)
                    {
                        buff.AppendLine();
                    }
                    // colState and colCity are concatenated directly, so a state "S" and city "C"
                    // appear as "SC".
                    buff.Append(WlbServer.Name + " " + row.Cells["colMainNo"].Value.ToString() + "\t" + row.Cells["colName"].Value.ToString() + "\t" + row.Cells["colState"].Value.ToString() + row.Cells["colCity"].Value.ToString());
                }
                try
                {
                    Clipboard.SetText(buff.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException externalEx)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }

        /// <summary>
        /// Adds the ware explanation as a third tab-separated column.
        /// </summary>
        void menuCopyCodeNameWare_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetSelectedRows();
            if (rows.Count > 0)
            {
                StringBuilder buff = new StringBuilder();
                foreach (DataGridViewRow row in rows)
                {
                    if (buff.Length > 0)
                    {
                        buff.AppendLine();
                    }
                    // Line feeds in the explanation become ";" and carriage returns are dropped,
                    // so each row stays on one clipboard line.
                    buff.Append(WlbServer.Name + " " + row.Cells["colMainNo"].Value.ToString() + "\t" + row.Cells["colName"].Value.ToString() + "\t" + row.Cells["colExplain1"].Value.ToString().Replace("\n", ";").Replace("\r", string.Empty));
                }
                try
                {
                    Clipboard.SetText(buff.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException externalEx)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }
        /// <summary>
        /// Handling DataError stops the grid from raising its default error dialog; the bad cell
        /// value is only logged.
        /// </summary>
        void grdTrades_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            DataGridView grid = sender as DataGridView;
            // A negative row index refers to a header, which has no row to read from.
            if (e.RowIndex >= 0)
            {
                Utility.WriteLine("grdTrades_DataError:" + grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            }
        }

        private void DlgPrintWLB_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void DlgPrintWLB_Disposed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Adds the session key, ids, parent id, customer code and service info list to the Top API
        /// branch account type. cmbSite holds instances of this type and CheckFormData reads them.
        /// </summary>
        internal class WaybillBranchAccount : Top.Api.Domain.WaybillBranchAccount
        {
            public string SessionKey;
            public long ApplyId;
            public long ShareId;
            public string ParentId;
            public string CustomerCode;
            public List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfoCols;
        }

        /// <summary>
        /// Describes one print template: carrier code, id, name, template URL, custom area URL,
        /// ware explanation and type.
        /// </summary>
        public class CainiaoTemplate
        {
            private string cpCode;
            private long templateId;
            private string templateName;
            private string templateUrl;
            private string customAreaUrl;
            private string wareExplain;
            private int type;

            public string CpCode
            {
                get { return cpCode; }
                set { cpCode = value; }
            }
            public long TemplateId
            {
                get { return templateId; }
                set { templateId = value; }
            }
            public string TemplateName
            {
                get { return templateName; }
                set { templateName = value; }
            }
            public string TemplateUrl
            {
                get { return templateUrl; }
                set { templateUrl = value; }
            }
            public string CustomAreaUrl
            {
                get { return customAreaUrl; }
                set { customAreaUrl = value; }
            }
            public string WareExplain
            {
                get { return wareExplain; }
                set { wareExplain = value; }
            }
            public int Type
            {
                get { return type; }
                set { type = value; }
            }
            /// <summary>
            /// MemberwiseClone makes a shallow copy; every field is a string or value type, so the
            /// copy can be changed without affecting the original.
            /// </summary>
            public CainiaoTemplate Clone()
            {
                return MemberwiseClone() as CainiaoTemplate;
            }
            /// <summary>
            /// Returning the name lets list controls show a template by its name.
            /// </summary>
            public override string ToString()
            {
                return TemplateName;
            }
        }

        /// <summary>
        /// Stays null until LoadParserMap runs. A null map makes tabPage2_Enter initialise, makes
        /// AnalyzeItem fail, and makes OnDrawClipboard_Event ignore clipboard content.
        /// </summary>
        internal ParserMap ParserMap 
        {
            get { return parserMap; }
            set { parserMap = value; }
        }

        /// <summary>
        /// Runs its setup only once: LoadParserMap always leaves ParserMap non-null, so later
        /// entries skip the block.
        /// </summary>
        private void tabPage2_Enter(object sender, EventArgs e)
        {
            if (ParserMap == null)
            {
                LoadParserMap();
                InitDefaultSender();
                if (onAutoFillChangedEvent != null)
                {
                    // The saved value is assigned before the handler is attached, so setting the
                    // initial state does not trigger a save and notification.
                    chkAutoFill.Checked = WSHelper.UserSetting.AutoFill;
                    chkAutoFill.CheckedChanged += new EventHandler(chkAutoFill_CheckedChanged);
                }
                else
                {
                    // With no auto-fill listener there is nothing to notify, so the option is
                    // hidden.
                    chkAutoFill.Visible = false;
                }
            }
        }
        /// <summary>
        /// Reads the map from Data\WsParserMap.dat under the startup folder. It falls back to the
        /// built-in default when the file is missing or its content does not parse.
        /// </summary>
        private void LoadParserMap()
        {
            string mapPath = Application.StartupPath + "\\Data\\WsParserMap.dat";
            if(System.IO.File.Exists(mapPath)) {
                string mapContent = Utility.ReadTextFile(mapPath);
                ParserMap = ParserMap.Parse(mapContent);
            }
            if(ParserMap == null) {
                ParserMap = ParserMap.DefaultParserMap;
            }
        }
        /// <summary>
        /// Fills an empty default sender from the main shop's mail record, then shows the sender in
        /// the sender text boxes.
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
                    // Address is stored as up to four '|'-separated parts: province, city, town
                    // and street. For example, "A|B|C" sets Province A, City B and Town C and
                    // leaves Address unchanged.
                    string[] areas = mail.Address.Split('|');
                    if (areas.Length >= 1)
                    {
                        WSHelper.UserSetting.Sender.Province = areas[0];
                    }
                    if (areas.Length >= 2)
                    {
                        WSHelper.UserSetting.Sender.City = areas[1];
                    }
                    if (areas.Length >= 3)
                    {
                        WSHelper.UserSetting.Sender.Town = areas[2];
                    }
                    if (areas.Length >= 4)
                    {
                        WSHelper.UserSetting.Sender.Address = areas[3];
                    }
                    WSHelper.UserSetting.Sender.PostCode = mail.Postcode;
                    WSHelper.UserSetting.Sender.Tel = mail.Tel;
                    WSHelper.UserSetting.Sender.Mobile = mail.ContactTel;
                }
            }
            // Only name, mobile and the four address parts are shown; company, tel and post code
            // stay in the setting only.
            txtSenderName.Text = WSHelper.UserSetting.Sender.Name;
            txtSenderMobile.Text = WSHelper.UserSetting.Sender.Mobile;

            txtSenderProvince.Text = WSHelper.UserSetting.Sender.Province;
            txtSenderCity.Text = WSHelper.UserSetting.Sender.City;
            txtSenderTown.Text = WSHelper.UserSetting.Sender.Town;
            txtSenderAddress.Text = WSHelper.UserSetting.Sender.Address;
        }

        /// <summary>
        /// Collapses the pasted text onto one line and analyses it as a single item.
        /// </summary>
        private void btnAnalyze_Click_1(object sender, EventArgs e)
        {
            string analyzeContent = txtContent.Text.Trim().Replace("\n", " ").Replace("\r", " ");
            List<string> texts = new List<string>();
            texts.Add(analyzeContent);
            AnalyzeMulti(texts);
        }

        #region 正则表达式
        /// <summary>
        /// Shows a wait indicator and runs parsing on a BackgroundWorker;
        /// analyzeWorker_RunWorkerCompleted clears the indicator.
        /// </summary>
        private void AnalyzeMulti(List<string> items)
        {
            Utility.ShowWait(this, "正在分析...");
            BackgroundWorker analyzeWorker = new BackgroundWorker();
            analyzeWorker.DoWork += new DoWorkEventHandler(analyzeWorker_DoWork);
            analyzeWorker.WorkerReportsProgress = true;
            analyzeWorker.ProgressChanged += new ProgressChangedEventHandler(analyzeWorker_ProgressChanged);
            analyzeWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(analyzeWorker_RunWorkerCompleted);
            analyzeWorker.RunWorkerAsync(items);
        }
        /// <summary>
        /// Runs on the worker thread. Blank items are skipped, each parsed item is reported with
        /// its index and error flag, and the result is true if any item failed.
        /// </summary>
        private void analyzeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<string> items = e.Argument as List<string>;
            bool hasError = false;
            for (int i = 0; i < items.Count; i++)
            {
                // Stops early once the form is closed; e.Result then stays unset, and the
                // completed handler returns before reading it because of its own IsDisposed check.
                if (this.IsDisposed)
                {
                    return;
                }
                string itemContent = items[i];
                if(itemContent.Trim().Length >0 ) {
                    bool hadErr = false;
                    ExpressMessage form = AnalyzeItem(itemContent.Trim(), out hadErr);
                    (sender as BackgroundWorker).ReportProgress(i, new object[]{form, hadErr});
                    if (hadErr)
                    {
                        hasError = true;
                    }
                }
            }
            e.Result = hasError;
        }
        /// <summary>
        /// Runs on the UI thread. Only error-free results reach the text boxes, so with several
        /// items the last successful one is what stays shown.
        /// </summary>
        private void analyzeWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            object[] args = e.UserState as object[];
            ExpressMessage form = args[0] as ExpressMessage;
            bool hasError = (bool)args[1];
            if (!hasError)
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
        /// <summary>
        /// e.Result is the hasError flag from DoWork, so true means at least one item failed and
        /// shows the red failure message.
        /// </summary>
        private void analyzeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            bool noErr = (bool)e.Result;
            if (noErr)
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
        /// Runs the parsers named in ParserMap in key order. The first parser starts from the new
        /// form and the text; each later one is built from the one before it.
        /// </summary>
        private ExpressMessage AnalyzeItem(string itemContent, out bool hasError)
        {
            if (ParserMap == null)
            {
                // Without a map nothing can be parsed, so the item counts as failed and no form is
                // returned.
                hasError = true;
                return null;
            }
            hasError = false;
            // Full-width spaces (U+3000) and line breaks become plain spaces, so the parsers only
            // meet ordinary spaces.
            itemContent = itemContent.Replace("\x3000", " ").Replace("\n", " ").Replace("\r", " ");
            itemContent = itemContent.Replace("街道 ", "街道");

            ExpressMessage form = new ExpressMessage();
            BaseParser childInstance = null;
            foreach (string parserName in ParserMap.Maps.Keys)
            {
                BaseParser current = (childInstance == null) ? BaseParser.CreateInstance(parserName, form, itemContent) : BaseParser.CreateInstance(parserName, childInstance);
                current.ParserMatchs = ParserMap.Maps[parserName];
                current.Do();
                childInstance = current;
            }
            // A result counts only if it has both a receiver address and a mobile number; the
            // sender is filled only for such results.
            if (string.IsNullOrEmpty(form.ReceiverAddress) || string.IsNullOrEmpty(form.ReceiverMobile))
            {
                hasError = true;
            }
            else
            {
                PushDefaultSender(form);
            }
            // Parts are joined with single spaces even when empty. For example, province "P", city
            // "C", empty town and address "A" give "P C  A".
            form.ReceiverForepartAdd = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown;
            form.ReceiverFullAddress = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown + " " + form.ReceiverAddress;

            form.SenderForepartAdd = form.SenderProvince + " " + form.SenderCity + " " + form.SenderTown;
            form.SenderFullAddress = form.SenderProvince + " " + form.SenderCity + " " + form.SenderTown + " " + form.SenderAddress;
            return form;
        }
        /// <summary>
        /// Copies the sender text boxes into the form. It is called from the worker thread by
        /// AnalyzeItem, so it re-invokes itself on the UI thread and waits for that call to finish.
        /// </summary>
        void PushDefaultSender(ExpressMessage form)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate { PushDefaultSender(form); }));
                return;
            }
            form.SenderName = txtSenderName.Text;
            form.SenderMobile = txtSenderMobile.Text;

            form.SenderProvince = txtSenderProvince.Text;
            form.SenderCity = txtSenderCity.Text;
            form.SenderTown = txtSenderTown.Text;
            form.SenderAddress = txtSenderAddress.Text;
        }
        #endregion

        /// <summary>
        /// Returns true only if the last quick-printed form has the same seven receiver and ware
        /// values as the current boxes, and its stored waybill code has a print time after
        /// 1970-01-01.
        /// </summary>
        private bool HadRepeatePrintedForm()
        {
            ExpressMessage prevForm = pnlForm.Tag as ExpressMessage;
            if (prevForm == null)
            {
                return false;
            }
            if (EqualsValue(prevForm.ReceiverName, txtReceiverName.Text.Trim()) && EqualsValue(prevForm.ReceiverMobile, txtReceiverMobile.Text.Trim()) && EqualsValue(prevForm.ReceiverProvince, txtReceiverProvince.Text.Trim()) && EqualsValue(prevForm.ReceiverCity, txtReceiverCity.Text.Trim()) && EqualsValue(prevForm.ReceiverTown, txtReceiverTown.Text.Trim()) && EqualsValue(prevForm.ReceiverAddress, txtReceiverAddress.Text.Trim()) && EqualsValue(prevForm.OrderWareExplain, txtWareExplain.Text.Trim()))
            {
                // The lookup uses the previous form's order id with an empty package id.
                WlbWaybillCodeV2 existsCode = WlbWaybillCodeV2Manager.FindCode(prevForm.OrderId, string.Empty);
                if (existsCode != null && existsCode.Printed > Utility.ParseDateTime("1970-01-01 00:00:00"))
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Treats null and empty as equal and otherwise compares ordinally. For example, (null, "")
        /// gives true, ("", "x") gives false and ("a", "a") gives true.
        /// </summary>
        bool EqualsValue(string first, string last)
        {
            if (string.IsNullOrEmpty(first) && string.IsNullOrEmpty(last))
            {
                return true;
            }
            if (!string.IsNullOrEmpty(first))
            {
                return first.Equals(last);
            }
            // Reached only when first is null or empty and last is not, so the result is false.
            return last.Equals(first);
        }
        private void btnWSHelperSetting_Click(object sender, EventArgs e)
        {
            DlgWSSetting dlg = new DlgWSSetting();
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {

                // After the settings dialog is accepted, the comma-separated ware keywords are
                // reloaded into WareParser.
                WareParser.Keywords = WSHelper.UserSetting.WareKeywords.Split(',');
            }
        }
        /// <summary>
        /// The button stays disabled while the waybill is requested; OnWaybillCreated_Event enables
        /// it again on both success and error.
        /// </summary>
        private void btnQuickPrint_Click(object sender, EventArgs e)
        {
            if (CheckFormData())
            {
                if (HadRepeatePrintedForm() && !Utility.ShowConfirmDialog("刚打印过一样的订单，确认要再次打印吗？"))
                {
                    return;
                }
                btnQuickPrint.Enabled = false;
                ExpressMessage form = BuildExpressForm();
                object[] value = BuildListItem(form);
                int rowIndex = grdTrades.Rows.Add(value);
                // The grid row carries the form in its Tag so later steps can read it back from
                // the row.
                grdTrades.Rows[rowIndex].Tag = form;

                List<DataGridViewRow> rows = new List<DataGridViewRow>();
                rows.Add(grdTrades.Rows[rowIndex]);
                // The callback is attached only on first use and then kept.
                if (onWaybillCreatedEvent == null)
                {
                    onWaybillCreatedEvent = new OnWaybillCreated(OnWaybillCreated_Event);
                }
                OrderCreate(rows);
            }
        }

        private delegate void OnWaybillCreated(ExpressMessage form, string waybill, string error);
        /// <summary>
        /// On success, it shows the waybill, rebuilds the form, attaches the print data saved under
        /// the order and package key, updates print status and prints on the selected printer.
        /// </summary>
        private void OnWaybillCreated_Event(ExpressMessage form, string waybill, string error) {
            if (error == null) {
                txtWaybillCode.Text = waybill;
                labResultMsg.Text = "已获得运单号:" + waybill + "，正在打印...";
                labResultMsg.ForeColor = Color.Blue;

                form = WlbServer.ReBuildForm(form);

                form.PageNo = "1";
                string key = BuildWaybillKey(form.OrderId, form.PackageId);
                // If no response was saved under this key there is nothing to print, and the user
                // is asked to retry.
                if(waybillResponses.ContainsKey(key)) {
                    form.Extend10 = waybillResponses[key].PrintData;

                    List<ExpressMessage> forms = new List<ExpressMessage>();
                    forms.Add(form);
                    UpdatePrintStatus(forms);
                    PrintWithCainiao(forms, lstPrinter.SelectedItem.ToString(),false);
                    // Stored only after printing, so HadRepeatePrintedForm and
                    // btnCopyWaybill_LinkClicked work from the last printed form.
                    pnlForm.Tag = form;
                } else {
                    MessageBox.Show("打印数据丢失，请重试");
                }
            } else {
                labResultMsg.Text = "获取运单号出错:" + error;
                labResultMsg.ForeColor = Color.Red;
            }
            btnQuickPrint.Enabled = true;
        }

        /// <summary>
        /// Checks the boxes in order and stops at the first problem, showing a message and focusing
        /// the related control or switching to the first tab.
        /// </summary>
        private bool CheckFormData()
        {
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
            // An address of three characters or fewer after trimming counts as incomplete.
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
            // The last template entry is treated the same as having no selection.
            if (cmbTemplate.SelectedIndex < 0 || cmbTemplate.SelectedIndex == cmbTemplate.Items.Count - 1)
            {
                MessageBox.Show("请选择打印模板");
                tabControl1.SelectedIndex = 0;
                return false;
            }
            if (cmbSite.Items.Count <= 0)
            {
                MessageBox.Show(sellerNick + " 尚未开通" + WlbServer.Name + "电子面单服务。\n\n开通方法：卖家中心-->物流管理-->电子面单平台");
                tabControl1.SelectedIndex = 0;
                return false;
            }
            WaybillBranchAccount account = cmbSite.SelectedItem as WaybillBranchAccount;
            if (account == null || string.IsNullOrEmpty(account.BranchCode))
            {
                MessageBox.Show("请先选择物流网点");
                tabControl1.SelectedIndex = 0;
                return false;
            }
            // Only for cpType 2 or accounts whose CpCode starts with "[超享]", the branch must have
            // a Quantity above zero.
            if (cpType == 2 || account.CpCode.StartsWith("[超享]"))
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
        /// Builds a new form from the text boxes, adds the default sender and fills fields that
        /// imported orders would normally supply.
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

            // The sender fields are still empty here, because PushDefaultSender runs further down;
            // the sender addresses are computed again after it.
            form.SenderForepartAdd = form.SenderProvince + " " + form.SenderCity + " " + form.SenderTown;
            form.SenderFullAddress = form.SenderProvince + " " + form.SenderCity + " " + form.SenderTown + " " + form.SenderAddress;

            orderNo++;
            // The id is the system time to the millisecond followed by a four-digit counter. For
            // example, counter 7 at 12:00:00.123 on 2 Jan 2024 gives "2401021200001230007". The
            // counter keeps ids distinct within the same millisecond.
            form.OrderId = AppCache.SystemTime.ToString("yyMMddHHmmssfff") + orderNo.ToString("0000");

            PushDefaultSender(form);
            form.AllOrderIds = form.OrderId;
            form.Trade = new Trade();
            form.Trade.Created = AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss");
            form.Trade.Status = "WAIT_SELLER_SEND_GOODS";
            form.SellerNick = "EX:微商打单助手(" + form.SenderName + ")";
            // The same explanation is copied into all eleven numbered explanation fields, so any
            // of them can be used.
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
            // These sender addresses join the parts with no spaces, unlike the receiver addresses
            // below.
            form.SenderForepartAdd = form.SenderProvince + form.SenderCity + form.SenderTown;
            form.SenderFullAddress = form.SenderProvince + form.SenderCity + form.SenderTown + form.SenderAddress;

            form.ReceiverSite = FrmImportTaobaoOrder.GetSiteName(form.ReceiverCity, form.ReceiverTown);
            form.ReceiverForepartAdd = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown;
            form.ReceiverFullAddress = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown + " " + form.ReceiverAddress;

            if(string.IsNullOrEmpty(form.TradeType)) {
                form.TradeType = "微商";
            }

            return form;
        }
        /// <summary>
        /// Copies the carrier name, code and receiver of the last printed form; it does nothing if
        /// nothing has been printed yet.
        /// </summary>
        private void btnCopyWaybill_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ExpressMessage form = pnlForm.Tag as ExpressMessage;
            if (form == null)
            {
                return;
            }
            string clipText = WlbServer.Name + " " + form.ExpressCode + "\t" + form.ReceiverName;
            try
            {
                Clipboard.SetText(clipText);
            }
            catch (System.Runtime.InteropServices.ExternalException externalEx)
            {
                MessageBox.Show("复制失败，粘贴板操作被拦截");
            }
        }

        /// <summary>
        /// Saves the new auto-fill state to user settings, then passes it to the registered
        /// listener, if there is one.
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
        /// Reacts to clipboard text only after the parser map has loaded, only while tab index 1 is
        /// selected, and only for text longer than 30 characters.
        /// </summary>
        internal void OnDrawClipboard_Event(object sender, string content)
        {
            if (ParserMap != null)
            {
                if(tabControl1.SelectedIndex == 1 && content.Length > 30) {
                    ExpressMessage form = new ExpressMessage();
                    // An address-only parse on a throwaway form decides whether the text looks
                    // like an address; only then is it copied into txtContent and fully analysed.
                    new AddressParser(form, content) { OnlyAddress = true, ParserMatchs = ParserMap.Maps["AddressParser"] }.Do();
                    if (!string.IsNullOrEmpty(form.ReceiverAddress))
                    {
                        txtContent.Text = content;
                        btnAnalyze_Click_1(btnAnalyze, null);
                    }
                }
            }
        }
    }
}
