/*
 * Shows a modal dialog for trade-search preferences and saves them in three ways. Checkboxes in
 * the search-condition group are loaded on Load from a comma-separated name list and are written
 * back only by OK, which also stores the merge option and the default shop. Most other preference
 * controls save as soon as they are toggled: some go straight into UserSetting, and the
 * server-side ones go through SetSetting, which posts a key/value pair on a BackgroundWorker and
 * refreshes the cached system setting when the reply arrives. BindUserSetting fills every control
 * before hooking up change handlers, so opening the dialog saves nothing. Two public flags tell
 * the caller whether the trade cache was cleared or the columns were refiltered.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Trans;
using System.Collections.Specialized;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class dlgTradeSearchFilter : Form
    {
        /// <summary>
        /// Set only after the trade cache has been cleared successfully; the caller reads it after
        /// the dialog closes to learn that trades must be reloaded.
        /// </summary>
        private bool clearTradeCache;

        public bool ClearTradeCache
        {
            get { return clearTradeCache; }
            set { clearTradeCache = value; }
        }

        /// <summary>
        /// Set when the column-filter dialog opened from this one closes with OK; this dialog stays
        /// open, so the caller checks the flag after its own ShowDialog returns.
        /// </summary>
        private bool filterColumn;

        public bool FilterColumn
        {
            get { return filterColumn; }
            set { filterColumn = value; }
        }

        public dlgTradeSearchFilter()
        {
            InitializeComponent();
            // BindUserSetting needs the controls that InitializeComponent creates, so it must run
            // second; it also runs before Load, which handles only the search-condition group.
            BindUserSetting();
        }

        /// <summary>
        /// Copies stored values into each control first and wires change handlers last, so filling
        /// the controls here saves nothing and starts no server request. A handler attached before
        /// its control was set would fire a save for the value just read.
        /// </summary>
        private void BindUserSetting()
        {
            chkAutoLoadTrade.Checked = UserSetting.AutoLoadTrade;
            chkTradeIncludeGift.Checked = UserSetting.TradeIncludeGift;
            chkAlwayOnlineLogistics.Checked = UserSetting.AlwayOnlineLogistics;
            chkEnableFenXiao.Checked = Utility.EnableFenXiao;
            chkTBOfflineSend.Checked = Utility.ApplyTBOfflineSend;
            chkPrintComponentList.Checked = Utility.PrintComponentList;
            // The name-format choice only matters when component lists are split, so it is shown
            // only while that box is ticked; the checkbox's change handler keeps the two in step.
            cmbPrintComponentName.Visible = chkPrintComponentList.Checked;
            cmbPrintComponentName.SelectedIndex = Utility.PrintComponentName ? 0 : 1;
            chkSearchAutoDownload.Checked = UserSetting.SearchOrderAutoDownload;
            chkUsePaytime.Checked = UserSetting.UsePaytime;
            chkWaitTakeOutAfterGoods.Checked = UserSetting.WaitTakeOutAfterGoods;
            chkUseTradeColumnFilter.Checked = UserSetting.UseTradeColumnFilter;
            chkWarningReceiverAddress.Checked = Utility.WarningReceiverAddress;
            // The stored value is a comma-joined list of checkbox Tags, and a box is ticked when
            // its Tag occurs anywhere in the string, so an empty or missing setting leaves all six
            // boxes unticked.
            string tbTraceSetting = AppCache.GetSystemSettingValue("TBTradeTrace", string.Empty);
            // The foreach casts every child of the group to CheckBox, so adding any other control
            // type to this group would throw InvalidCastException here and in the trace handler.
            // Each box is set before its own handler is attached.
            foreach (CheckBox  cb in grpTbTrace.Controls)
            {
                cb.Checked = (tbTraceSetting.IndexOf(cb.Tag.ToString()) >= 0);
                cb.CheckedChanged += new EventHandler(chkTBTradeTrace_CheckedChanged);
            }

            // Merge options are added here in code rather than in the designer. The selection is
            // set right after the matching option is added, so Count - 1 is that option's index;
            // with no match nothing is selected, and OK then keeps the stored value.
            List<Option> optionList = new List<Option>();
            optionList.Add(new Option("prompt", "提示合并"));
            optionList.Add(new Option("nomerge", "全不合并"));
            optionList.Add(new Option("automerge", "自动合并"));
            this.cmbMergeTradesOption.DisplayMember = "Text";
            this.cmbMergeTradesOption.ValueMember = "Value";
            foreach (Option option in optionList)
            {
                this.cmbMergeTradesOption.Items.Add(option);
                if (option.Value.Equals(UserSetting.MergeTradesOption))
                {
                    cmbMergeTradesOption.SelectedIndex = cmbMergeTradesOption.Items.Count - 1;
                }
            }

            BindShops();
            chkEnableFenXiao.CheckedChanged += new EventHandler(chkEnableFenXiao_CheckedChanged);
            chkTBOfflineSend.CheckedChanged += new EventHandler(chkTBOfflineSend_CheckedChanged);
            chkAutoLoadTrade.CheckedChanged += new EventHandler(AutoLoadTrade_CheckedChanged);
            chkTradeIncludeGift.CheckedChanged += new EventHandler(TradeIncludeGift_CheckedChanged);
            chkAlwayOnlineLogistics.CheckedChanged += new EventHandler(chkAlwayOnlineLogistics_CheckedChanged);
            chkSearchAutoDownload.CheckedChanged += new EventHandler(chkSearchAutoDownload_CheckedChanged);
            chkUsePaytime.CheckedChanged += new EventHandler(chkUsePaytime_CheckedChanged);
            chkWaitTakeOutAfterGoods.CheckedChanged += new EventHandler(chkWaitTakeOutAfterGoods_CheckedChanged);
            chkUseTradeColumnFilter.CheckedChanged += new EventHandler(chkUseTradeColumnFilter_CheckedChanged);
            chkPrintComponentList.CheckedChanged += new EventHandler(chkPrintComponentList_CheckedChanged);
            cmbPrintComponentName.SelectedIndexChanged += new EventHandler(cmbPrintComponentName_SelectedIndexChanged);
            chkWarningReceiverAddress.CheckedChanged += new EventHandler(chkWarningReceiverAddress_CheckedChanged);
        }

        /// <summary>
        /// Lists the default main shop first, then each enabled shop nick, then an all-shops entry.
        /// An empty stored default maps to the first entry, which OK turns back into an empty
        /// string; a stored nick that is no longer enabled leaves no selection, and OK then keeps
        /// the old value.
        /// </summary>
        private void BindShops()
        {
            cmbShop.Items.Clear();
            cmbShop.Items.Add("默认主店");
            foreach (TaobaoStatus item in AppCache.EnableTaobaoStatusList)
            {
                cmbShop.Items.Add(item.Nick);
            }
            cmbShop.Items.Add("全部店铺");

            string selectedItem = UserSetting.DefaultShop;
            if (string.IsNullOrEmpty(selectedItem))
            {
                selectedItem = "默认主店";
            }
            for (int i = 0; i < cmbShop.Items.Count; i++)
            {
                if (selectedItem.Equals(cmbShop.Items[i]))
                {
                    cmbShop.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Ticks a search-condition box when its name, with chk replaced by pnl, appears in the
        /// stored list; for example, a stored 'pnlBuyer,pnlMemo,' ticks chkBuyer and chkMemo and
        /// clears the rest. The is CheckBox test skips the column-filter button that sits in the
        /// same group.
        /// </summary>
        private void dlgTradeSearchFilter_Load(object sender, EventArgs e)
        {
            string filter = UserSetting.TradeSearchUIFilter1;
            for (int i = 0; i < pnlFilter.Controls.Count; i++)
            {
                if (pnlFilter.Controls[i] is CheckBox)
                {
                    CheckBox cb = pnlFilter.Controls[i] as CheckBox;
                    if (filter.IndexOf(cb.Name.Replace("chk", "pnl")) >= 0)
                    {
                        cb.Checked = true;
                    }
                    else
                    {
                        cb.Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the merge option and the default shop unconditionally, then rebuilds the
        /// search-condition list in the same comma-terminated pnl-name form that Load reads.
        /// Setting DialogResult closes the modal dialog.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Option option = cmbMergeTradesOption.SelectedItem as Option;
            UserSetting.MergeTradesOption = option == null ? UserSetting.MergeTradesOption : option.Value;
            UserSetting.SaveSettingValue("MergeTradesOption", UserSetting.MergeTradesOption);

            string shop = cmbShop.SelectedItem == null ? UserSetting.DefaultShop : cmbShop.SelectedItem.ToString();
            // The default main shop is stored as an empty string, matching how BindShops treats an
            // empty value.
            if ("默认主店".Equals(shop))
            {
                shop = string.Empty;
            }
            UserSetting.DefaultShop = shop;
            UserSetting.SaveSettingValue("DefaultShop", UserSetting.DefaultShop);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < pnlFilter.Controls.Count; i++)
            {
                if (pnlFilter.Controls[i] is CheckBox)
                {
                    CheckBox cb = pnlFilter.Controls[i] as CheckBox;
                    if (cb.Checked)
                    {
                        sb.Append(cb.Name.Replace("chk", "pnl"));
                        sb.Append(",");
                    }
                }
            }

            // An unchanged condition list returns Cancel so the caller can skip rebuilding its
            // search panel, even though the merge option and shop above were already saved. For
            // example, ticking only chkBuyer gives 'pnlBuyer,', and nothing is written if that
            // equals the stored value.
            if (sb.ToString().Equals(UserSetting.TradeSearchUIFilter1))
            {
                DialogResult = DialogResult.Cancel;
                return;
            }

            UserSetting.TradeSearchUIFilter1 = sb.ToString();
            UserSetting.SaveSettingValue("TradeSearchUIFilter1", UserSetting.TradeSearchUIFilter1);
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Closes without undoing anything, because toggles in the preference and trace groups were
        /// already saved when they changed.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Turning distribution orders on empties the locally kept UnfenxiaoNicks list before the
        /// server-side flag is sent as 1 or 0.
        /// </summary>
        private void chkEnableFenXiao_CheckedChanged(object sender, EventArgs e)
        {
            if (chkEnableFenXiao.Checked)
            {
                UserSetting.UnfenxiaoNicks = string.Empty;
                UserSetting.SaveSettingValue("UnfenxiaoNicks", UserSetting.UnfenxiaoNicks);
            }
            SetSetting("EnableFenXiao", chkEnableFenXiao.Checked ? "1" : "0");
        }

        /// <summary>
        /// Shared by all six trace boxes. It sends the whole set each time, not just the box that
        /// changed, joined with commas in the group's control order: ticking the waybill and
        /// weighing boxes sends 'X_LOGISTICS_PRINTED,X_WEIGHED', and clearing all of them sends an
        /// empty string.
        /// </summary>
        private void chkTBTradeTrace_CheckedChanged(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            foreach (CheckBox cb in grpTbTrace.Controls)
            {
                if (cb.Checked)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(",");
                    }
                    sb.Append(cb.Tag.ToString());
                }
            }
            SetSetting("TBTradeTrace", sb.ToString());
        }

        private void chkTBOfflineSend_CheckedChanged(object sender, EventArgs e)
        {
            SetSetting("TBOfflineSend", chkTBOfflineSend.Checked ? "1" : "0");
        }

        private void chkPrintComponentList_CheckedChanged(object sender, EventArgs e)
        {
            SetSetting("PrintComponentList", chkPrintComponentList.Checked ? "1" : "0");
            cmbPrintComponentName.Visible = chkPrintComponentList.Checked;
        }

        private void cmbPrintComponentName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the entry that includes the component name and is stored as 1, the
            // reverse of the mapping BindUserSetting uses to pick the index.
            SetSetting("PrintComponentName", cmbPrintComponentName.SelectedIndex == 0 ? "1" : "0");
        }

        private void chkWarningReceiverAddress_CheckedChanged(object sender, EventArgs e)
        {
            SetSetting("WarningReceiverAddress", chkWarningReceiverAddress.Checked ? "1" : "0");
        }

        /// <summary>
        /// This handler and the ones below save per-user values locally at once, without a server
        /// request or the wait indicator.
        /// </summary>
        private void AutoLoadTrade_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.AutoLoadTrade = chkAutoLoadTrade.Checked;
            UserSetting.SaveSettingValue("AutoLoadTrade", UserSetting.AutoLoadTrade);
        }

        private void TradeIncludeGift_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.TradeIncludeGift = chkTradeIncludeGift.Checked;
            UserSetting.SaveSettingValue("TradeIncludeGift", UserSetting.TradeIncludeGift);
        }

        private void chkAlwayOnlineLogistics_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.AlwayOnlineLogistics = chkAlwayOnlineLogistics.Checked;
            UserSetting.SaveSettingValue("AlwayOnlineLogistics", UserSetting.AlwayOnlineLogistics);
        }

        private void chkSearchAutoDownload_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.SearchOrderAutoDownload = chkSearchAutoDownload.Checked;
            UserSetting.SaveSettingValue("SearchOrderAutoDownload", UserSetting.SearchOrderAutoDownload);
        }

        private void chkUsePaytime_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.UsePaytime = chkUsePaytime.Checked;
            UserSetting.SaveSettingValue("UsePaytime", UserSetting.UsePaytime);
        }

        private void chkWaitTakeOutAfterGoods_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.WaitTakeOutAfterGoods = chkWaitTakeOutAfterGoods.Checked;
            UserSetting.SaveSettingValue("WaitTakeOutAfterGoods", UserSetting.WaitTakeOutAfterGoods);
        }

        private void chkUseTradeColumnFilter_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.UseTradeColumnFilter = chkUseTradeColumnFilter.Checked;
            UserSetting.SaveSettingValue("UseTradeColumnFilter", UserSetting.UseTradeColumnFilter);
        }

        /// <summary>
        /// Shows the wait indicator, then posts the key and value on a new BackgroundWorker for
        /// each call, so toggling several boxes quickly starts several independent requests, and
        /// each one hides the indicator when it completes.
        /// </summary>
        private void SetSetting(string key, string value)
        {
            Utility.ShowWait(this, null);
            System.ComponentModel.BackgroundWorker requestWorker = new System.ComponentModel.BackgroundWorker();
            requestWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            requestWorker.RunWorkerAsync(new string[] { key, value });
        }

        /// <summary>
        /// Runs on a worker thread and touches no controls; it only builds the form fields, posts
        /// them to the HTTP server, and passes the body and status code to the completion handler
        /// through e.Result.
        /// </summary>
        private void requestWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection parameter = new NameValueCollection();
            parameter.Add("service", "SecurityService");
            parameter.Add("action", "SetSettingValue");

            string[] param = e.Argument as string[];
            parameter.Add("param1", param[0]);
            parameter.Add("param2", param[1]);

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), parameter);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        /// <summary>
        /// Runs back on the UI thread. The dialog may have closed while the request was in flight,
        /// so a disposed form is left alone. On HTTP 200 the body is either an error or the saved
        /// setting; the setting replaces any cached entry with the same key, removed first so the
        /// cache keeps one entry per key.
        /// </summary>
        private void requestWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);

                if (error == null)
                {
                    SystemSetting setting = SystemSetting.ParseJSON(result.Text);
                    AppCache.RemoveSystemSetting(setting.SettingKey);
                    AppCache.SystemSettingList.Add(setting);
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                // A non-200 status is turned into an error from the status code alone, without
                // parsing the body.
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        private void btnClearTrades_Click(object sender, EventArgs e)
        {
            // Asks for confirmation first; the clear then runs on a worker so the dialog stays
            // responsive while shops are processed.
            if (Utility.ShowConfirmDialog("清理缓存之后，将重新下载订单\n确定清理吗？"))
            {
                Utility.ShowWait(this, null);
                System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
                worker.DoWork += new System.ComponentModel.DoWorkEventHandler(clearTradesWorker_DoWork);
                worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(clearTradesWorker_RunWorkerCompleted);
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Walks every known shop, not only the enabled ones that BindShops lists: it clears each
        /// shop's cached trades and product references and moves its last-update mark back 90 days
        /// from the system time. Any exception stops the loop, leaving earlier shops already
        /// cleared, and its message becomes the result; a null result means success.
        /// </summary>
        private void clearTradesWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                if (AppCache.TaobaoStatusList != null)
                {
                    foreach (TaobaoStatus ts in AppCache.TaobaoStatusList)
                    {
                        TBTradeManager.Clear(ts.Nick, -1);
                        TradeStatusManager.SetTopTradeStatusLastUpdated(ts.Nick, AppCache.SystemTime.AddDays(-90));
                        ProductReferenceManager.Clear(ts.Nick);
                    }
                }
                e.Result = null;
            }
            catch (Exception ex)
            {
                e.Result = ex.Message;
            }
        }

        /// <summary>
        /// Success sets ClearTradeCache and closes the dialog with OK; failure shows the message
        /// and keeps the dialog open so other settings can still be changed.
        /// </summary>
        private void clearTradesWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            if (e.Result == null)
            {
                ClearTradeCache = true;
                DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show("清理失败：" + e.Result);
            }
        }

        /// <summary>
        /// Opens the column-filter dialog owned by this one; only an OK from it raises
        /// FilterColumn, and this dialog stays open afterwards.
        /// </summary>
        private void btnFilterField_Click(object sender, EventArgs e)
        {
            dlgTradeColumnFilter dlg = new dlgTradeColumnFilter();
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                FilterColumn = true;
            }
        }
    }
}
