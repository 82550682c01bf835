/*
 * Collects one flag value and an optional memo for a batch of trades, then sends each trade's new
 * seller memo to its own platform on a background worker and saves each success locally. The
 * caller sets TradeIds, and optionally Flag and Memo, before the dialog loads. OK reads the radio
 * group and text box into Flag and Memo and starts UpdateMemo. DoWork walks TradeIds in order,
 * picks a branch by IsFenxiao or by the Nick prefix, and on success bumps the shared success
 * counter, marks the item and saves the memo through TBTradeManager. The progress and completion
 * handlers drive the progress bar and decide from success and the distinct error messages whether
 * the dialog closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Top.Api.Response;
using Jd.Api.Response;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.Windows.Trans;
using System.ComponentModel;
using Evmenia.DranoNo.Windows.Dbase;
using Top.Api.Domain;

namespace Evmenia.DranoNo.Windows.WinForms
{
	public partial class DlgBatchMemo : Form
	{
        /// <summary>
        /// Memo supplied by the caller to prefill the text box; after OK it holds the untrimmed
        /// text, or null when the box was blank or whitespace.
        /// </summary>
        string memo = string.Empty;
        public string Memo
        {
            get { return memo; }
            set { memo = value; }
        }

        /// <summary>
        /// Flag value shared with the radio buttons' Tag strings; after OK it holds the Tag of the
        /// checked button, or 0 when none is checked.
        /// </summary>
        int flag;
        public int Flag
        {
            get { return flag; }
            set { flag = value; }
        }

        /// <summary>
        /// Trades to update; must be set before the form loads, because Load and the worker both
        /// read TradeIds.Count. The worker also sets each item's Success on success.
        /// </summary>
        List<BatchMemoTrade> tradeIds;
        public List<BatchMemoTrade> TradeIds
        {
            get { return tradeIds; }
            set { tradeIds = value; }
        }

        /// <summary>
        /// Count of trades updated in the current run; UpdateMemo resets it to 0, the worker
        /// increments it, and the handlers read it for their messages.
        /// </summary>
        int success;
        public int Success
        {
            get { return success; }
            set { success = value; }
        }

        /// <summary>
        /// Holds the worker from the most recent UpdateMemo call, so a later call can signal
        /// CancelAsync on it before replacing it.
        /// </summary>
        private System.ComponentModel.BackgroundWorker requestMemoWorker;

		public DlgBatchMemo()
		{
			this.InitializeComponent();
            // With the setting on, KeyPreview lets the form see key presses before the focused
            // control, so they reach Utility.Form_KeyPress.
            if (UserSetting.UseEnterForTab)
            {
                this.KeyPreview = true;
                this.KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }
		}

        private void DlgBatchMemo_Load(object sender, EventArgs e)
        {
            // The designer text holds a {0} placeholder, so formatting it with, for example, 12
            // trades fills in the count once at load.
            labTotalCount.Text = string.Format(labTotalCount.Text, TradeIds.Count);

            // A Flag of 0 or less leaves every radio button unchecked. The loop casts every child
            // of groupBox1 to RadioButton, which holds only because the group contains nothing
            // else.
            if (this.Flag > 0)
            {
                foreach (RadioButton rdo in groupBox1.Controls)
                {
                    // Matching is by string: Flag 3 becomes "3" and checks rdoFlag3, whose Tag is
                    // "3".
                    if (this.Flag.ToString().Equals(rdo.Tag.ToString()))
                    {
                        rdo.Checked = true;
                        break;
                    }
                }
            }
            if (!string.IsNullOrEmpty(this.Memo))
            {
                txtMemo.Text = this.Memo;
            }
        }

        /// <summary>
        /// Returns the Tag of the checked radio button as an int, or 0 when none is checked. If
        /// several were checked, the last one in control order would win.
        /// </summary>
        private int GetChecked()
        {
            int result = 0;
            foreach (RadioButton rdo in groupBox1.Controls)
            {
                if (rdo.Checked)
                {
                    result = int.Parse(rdo.Tag.ToString());
                }
            }
            return result;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A blank or whitespace-only box sets Memo to null, which later tells GetMemo to fall
            // back to each trade's OldMemo instead of writing empty text.
            if (txtMemo.Text.Trim().Length > 0)
            {
                this.Memo = txtMemo.Text;
            }
            else
            {
                this.Memo = null;
            }
            this.Flag = GetChecked();
            //修改备注
            UpdateMemo(this.Flag, this.Memo);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        #region 批量修改备注
        /// <summary>
        /// Can be called directly with any flag and memo, not only from OK. It opens a progress bar
        /// sized to TradeIds.Count, wires a fresh worker, zeroes success and passes flag and memo
        /// as a two-element array that DoWork unpacks by position.
        /// </summary>
        public void UpdateMemo(int flag, string memo)
        {
            if (this.requestMemoWorker != null)
            {
                // CancelAsync only raises a request on the earlier worker; the loop in DoWork
                // never checks CancellationPending.
                this.requestMemoWorker.CancelAsync();
            }

            Utility.ShowProgressBar(this, TradeIds.Count, "正在准备...");
            this.requestMemoWorker = new System.ComponentModel.BackgroundWorker();
            this.requestMemoWorker.WorkerSupportsCancellation = true;
            this.requestMemoWorker.DoWork += new DoWorkEventHandler(requestMemoWorker_DoWork);
            this.requestMemoWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestMemoWorker_RunWorkerCompleted);
            this.requestMemoWorker.WorkerReportsProgress = true;
            this.requestMemoWorker.ProgressChanged += requestMemoWorker_ProgressChanged;
            // Reset before RunWorkerAsync so the counter shown in progress text and in the summary
            // covers only this run.
            this.success = 0;
            object[] args = new object[2] { flag, memo };
            this.requestMemoWorker.RunWorkerAsync(args);
        }

        /// <summary>
        /// Runs off the UI thread. Every item reports ReportProgress(i + 1, ok), so the progress
        /// value is the number of items handled, not a percentage. Failures add their message to
        /// lstErrors only once, and the list is returned through e.Result.
        /// </summary>
        private void requestMemoWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] arg = e.Argument as object[];
            int flag = (int)arg[0];
            List<string> lstErrors = new List<string>();
            string userMemo = arg[1] as string;

            for (int i = 0; i < TradeIds.Count; i++)
            {
                // The IsFenxiao check comes before any Nick prefix test, so a distribution order
                // goes down this path whatever its Nick starts with.
                if (TradeIds[i].IsFenxiao)
                {
                    //调用API
                    Top.Api.Request.FenxiaoOrderRemarkUpdateRequest req = new Top.Api.Request.FenxiaoOrderRemarkUpdateRequest();
                    req.PurchaseOrderId = long.Parse(TradeIds[i].Tid);
                    // A flag of 0 is sent and saved as 1, so a distribution order always gets a
                    // nonzero supplier flag. The other branches pass flag through unchanged.
                    req.SupplierMemoFlag = flag > 0 ? flag : 1;
                    string Memo = GetMemo(userMemo, TradeIds[i].OldMemo);                    
                    req.SupplierMemo = Memo;

                    Evmenia.DranoNo.Windows.Trans.TopClient client = new Evmenia.DranoNo.Windows.Trans.TopClient(Utility.GetTaobaoAppKey(TradeIds[i].Nick), Utility.GetTaoBaoAppSecret(TradeIds[i].Nick), Utility.GetSessionKey(TradeIds[i].Nick));
                    Top.Api.Response.FenxiaoOrderRemarkUpdateResponse rsp = client.Request(req);

                    string error = GetErrorMessage(rsp);
                    if (error != null)
                    {
                        if (!lstErrors.Contains(error))
                        {
                            lstErrors.Add(error);
                        }
                        requestMemoWorker.ReportProgress(i + 1, false);
                    }
                    else
                    {
                        success++;
                        TradeIds[i].Success = true;
                        TBTradeManager.SaveMemo(long.Parse(TradeIds[i].Tid), flag > 0 ? flag : 1, Memo);

                        requestMemoWorker.ReportProgress(i + 1, true);
                    }
                    continue;
                }

                // Each platform branch ends with continue, so the Top trade-memo request at the
                // bottom runs only for items matched by neither IsFenxiao nor any prefix.
                if (TradeIds[i].Nick.StartsWith("JD:"))
                {
                    Jd.Api.Request.OrderVenderRemarkUpdateRequest req = new Jd.Api.Request.OrderVenderRemarkUpdateRequest();
                    req.orderId = TradeIds[i].Tid;
                    req.flag = flag.ToString();
                    string remark = GetMemo(userMemo, TradeIds[i].OldMemo);
                    req.remark = remark;

                    Evmenia.DranoNo.Windows.Trans.JdClient client = new Evmenia.DranoNo.Windows.Trans.JdClient(Utility.GetSessionKey(TradeIds[i].Nick));
                    OrderVenderRemarkUpdateResponse rsp = client.Request(req);

                    // Same null and IsError mapping as GetErrorMessage, written out inline because
                    // this response type is from the Jd API rather than a TopResponse.
                    string msg = null;
                    if (rsp == null)
                    {
                        msg = "淘宝服务正忙";
                    }
                    else if (rsp.IsError)
                    {
                        msg = rsp.SubErrMsg;
                        if (string.IsNullOrEmpty(msg))
                        {
                            msg = rsp.ErrMsg + "," + rsp.SubErrCode;
                        }
                    }

                    if (msg != null)
                    {
                        if (!lstErrors.Contains(msg))
                        {
                            lstErrors.Add(msg);
                        }
                        requestMemoWorker.ReportProgress(i + 1, false);
                    }
                    else
                    {
                        success++;
                        TradeIds[i].Success = true;
                        TBTradeManager.SaveMemo(long.Parse(TradeIds[i].Tid), flag, remark);
                        requestMemoWorker.ReportProgress(i + 1, true);
                    }
                    continue;
                }

                if (TradeIds[i].Nick.StartsWith("WD:"))
                {
                    //调用API
                    string Memo = GetMemo(userMemo, TradeIds[i].OldMemo);
                    string msg = WeiDianUtil.ModifyNote(Utility.GetSessionKey(TradeIds[i].Nick),TradeIds[i].Tid, flag, Memo);

                    if (msg != null)
                    {
                        if (!lstErrors.Contains(msg))
                        {
                            lstErrors.Add(msg);
                        }
                        requestMemoWorker.ReportProgress(i + 1, false);
                    }
                    else
                    {
                        success++;
                        TradeIds[i].Success = true;
                        Evmenia.DranoNo.Windows.Dbase.TBTradeManager.SaveMemo(long.Parse(TradeIds[i].Tid), flag, Memo);
                        requestMemoWorker.ReportProgress(i + 1, true);
                    }
                    continue;
                }

                if (TradeIds[i].Nick.StartsWith("DY:"))
                {
                    //调用API
                    string Memo = GetMemo(userMemo, TradeIds[i].OldMemo);
                    string msg = DouYinUtil.PostOrderRemarkAdd(Utility.GetSessionKey(TradeIds[i].Nick), long.Parse(TradeIds[i].Tid), flag, Memo);

                    if (msg != null)
                    {
                        if (!lstErrors.Contains(msg))
                        {
                            lstErrors.Add(msg);
                        }
                        requestMemoWorker.ReportProgress(i + 1, false);
                    }
                    else
                    {
                        success++;
                        TradeIds[i].Success = true;
                        Evmenia.DranoNo.Windows.Dbase.TBTradeManager.SaveMemo(long.Parse(TradeIds[i].Tid), flag, Memo);
                        requestMemoWorker.ReportProgress(i + 1, true);
                    }
                    continue;
                }

                // Maps flag to the value this API expects: 1→1, 2→4, 3→3, 4→2; any other flag,
                // including 0 and 5, becomes 0.
                if (TradeIds[i].Nick.StartsWith("AL:"))
                {
                    int statusValue = 0;
                    switch (flag)
                    {
                        case 1:
                            statusValue = 1;
                            break;
                        case 2:
                            statusValue = 4;
                            break;
                        case 3:
                            statusValue = 3;
                            break;
                        case 4:
                            statusValue = 2;
                            break;
                    }
                    string error = null;
                    string Memo = GetMemo(userMemo, TradeIds[i].OldMemo);
                    // The test is on userMemo, not Memo: when the box was left blank every item in
                    // this branch fails with the same message, so lstErrors gains it once.
                    if (userMemo == null)
                    {
                        error = "1688订单批量备注时，必须填写备注内容";
                    }
                    else
                    {
                        error = AlibabaUtil.UpdateMemo(Utility.GetSessionKey(TradeIds[i].Nick), long.Parse(TradeIds[i].Tid), statusValue, Memo);
                    }
                    if (error != null)
                    {
                        if (!lstErrors.Contains(error))
                        {
                            lstErrors.Add(error);
                        }
                        requestMemoWorker.ReportProgress(i + 1, false);
                    }
                    else
                    {
                        success++;
                        TradeIds[i].Success = true;
                        Evmenia.DranoNo.Windows.Dbase.TBTradeManager.SaveMemo(long.Parse(TradeIds[i].Tid), flag, Memo);
                        requestMemoWorker.ReportProgress(i + 1, true);
                    }
                    continue;
                }

                if (TradeIds[i].Nick.StartsWith("YZ:"))
                {
                    // Unlike the other branches, this sends userMemo directly, possibly null,
                    // without the GetMemo fallback to OldMemo.
                    string error = YouZanUtil.UpdateMemo(TradeIds[i].Tid, Utility.GetSessionKey(TradeIds[i].Nick), flag, userMemo);
                    if (error != null)
                    {
                        if (!lstErrors.Contains(error))
                        {
                            lstErrors.Add(error);
                        }
                        requestMemoWorker.ReportProgress(i + 1, false);
                    }
                    else
                    {
                        success++;
                        TradeIds[i].Success = true;
                        // The local save key is Tid with its first five characters dropped before
                        // parsing; a Tid of five characters or fewer makes Substring or long.Parse
                        // throw.
                        Evmenia.DranoNo.Windows.Dbase.TBTradeManager.SaveMemo(long.Parse(TradeIds[i].Tid.Substring(5)), flag, userMemo);
                        requestMemoWorker.ReportProgress(i + 1, true);
                    }
                    continue;
                }
                if (TradeIds[i].Nick.StartsWith("ZH:"))
                {
                    // Items in this branch are reported as failed with no message and no success,
                    // so they count toward the failed total shown at the end but add no error
                    // line.
                    requestMemoWorker.ReportProgress(i + 1, false);

                    continue;
                }
                //拼多多
                if (TradeIds[i].Nick.StartsWith("PD:"))
                {
                    //调用API
                    string Memo = GetMemo(userMemo, TradeIds[i].OldMemo);
                    string msg = PinDuoDuoUtil.UpdateNote(Utility.GetSessionKey(TradeIds[i].Nick), TradeIds[i].Tid, flag, Memo);

                    if (msg != null)
                    {
                        if (!lstErrors.Contains(msg))
                        {
                            lstErrors.Add(msg);
                        }
                        requestMemoWorker.ReportProgress(i + 1, false);
                    }
                    else
                    {
                        success++;
                        TradeIds[i].Success = true;
                        // The local key comes from PinDuoDuoUtil.ParseShortTid rather than
                        // long.Parse, unlike the branches that parse Tid directly.
                        Evmenia.DranoNo.Windows.Dbase.TBTradeManager.SaveMemo(PinDuoDuoUtil.ParseShortTid(TradeIds[i].Tid), flag, Memo);
                        requestMemoWorker.ReportProgress(i + 1, true);
                    }
                    continue;
                }

                #region 爱鲸拍
                if (TradeIds[i].Nick.StartsWith("AS:"))
                {
                    // Same handling as the ZH: branch: progress advances, the item counts as
                    // failed, and no message is added.
                    requestMemoWorker.ReportProgress(i + 1, false);
                    continue;
                }
                #endregion
                #region 快手
                if (TradeIds[i].Nick.StartsWith("KS:"))
                {
                    //调用API
                    string Memo = GetMemo(userMemo, TradeIds[i].OldMemo);
                    string msg = KuaiShouUtil.AddNote(TradeIds[i].Nick, Utility.GetSessionKey(TradeIds[i].Nick), long.Parse(TradeIds[i].Tid), flag, Memo);

                    if (msg != null)
                    {
                        if (!lstErrors.Contains(msg))
                        {
                            lstErrors.Add(msg);
                        }
                        requestMemoWorker.ReportProgress(i + 1, false);
                    }
                    else
                    {
                        success++;
                        TradeIds[i].Success = true;
                        Evmenia.DranoNo.Windows.Dbase.TBTradeManager.SaveMemo(long.Parse(TradeIds[i].Tid), flag, Memo);
                        requestMemoWorker.ReportProgress(i + 1, true);
                    }
                    continue;
                }
                #endregion
                #region 小红书
                if (TradeIds[i].Nick.StartsWith("HS:"))
                {
                    //调用API
                    string Memo = GetMemo(userMemo, TradeIds[i].OldMemo);
                    string msg = XiaoHongShuUtil.ModifySellerMarkInfo(Utility.GetSessionKey(TradeIds[i].Nick), TradeIds[i].Tid, flag, Memo);

                    if (msg != null)
                    {
                        if (!lstErrors.Contains(msg))
                        {
                            lstErrors.Add(msg);
                        }
                        requestMemoWorker.ReportProgress(i + 1, false);
                    }
                    else
                    {
                        success++;
                        TradeIds[i].Success = true;
                        Evmenia.DranoNo.Windows.Dbase.TBTradeManager.SaveMemo(XiaoHongShuUtil.ParseShortTid(TradeIds[i].Tid), flag, Memo);
                        requestMemoWorker.ReportProgress(i + 1, true);
                    }
                    continue;
                }
                #endregion

                #region 微信
                if (TradeIds[i].Nick.StartsWith("WX:"))
                {
                    string msg = null;
                    string Memo = null;
                    // Items in this branch need a cached status for the Nick; without one the item
                    // fails with a message naming the shop, and Memo stays null.
                    TaobaoStatus ts = AppCache.FindTaobaoStatus(TradeIds[i].Nick);
                    if (ts == null)
                    {
                        msg = "店铺" + TradeIds[i].Nick + "未授权，请重新授权！";
                    }
                    else
                    {
                        Memo = GetMemo(userMemo, TradeIds[i].OldMemo);
                        // The note call takes no flag, but the successful save below still stores
                        // the flag passed in.
                        msg = WXUtil.UpdateMerchantNote(ts.UserId.ToString(),TradeIds[i].Tid, Memo);
                    }

                    if (msg != null)
                    {
                        if (!lstErrors.Contains(msg))
                        {
                            lstErrors.Add(msg);
                        }
                        requestMemoWorker.ReportProgress(i + 1, false);
                    }
                    else
                    {
                        success++;
                        TradeIds[i].Success = true;
                        Evmenia.DranoNo.Windows.Dbase.TBTradeManager.SaveMemo(XiaoHongShuUtil.ParseShortTid(TradeIds[i].Tid), flag, Memo);
                        requestMemoWorker.ReportProgress(i + 1, true);
                    }
                    continue;
                }
                #endregion

                //淘宝

                Top.Api.Request.TradeMemoUpdateRequest request = new Top.Api.Request.TradeMemoUpdateRequest();
                request.Tid = long.Parse(TradeIds[i].Tid);
                request.Flag = flag;
                // With no user memo, request.Memo stays unset, and the local save below stores the
                // null userMemo with the flag.
                if (userMemo != null)
                {
                    request.Memo = userMemo;
                }
                // Reset is false for every request from this dialog.
                request.Reset = false;

                Evmenia.DranoNo.Windows.Trans.TopClient tbClient = new Evmenia.DranoNo.Windows.Trans.TopClient(Utility.GetTaobaoAppKey(TradeIds[i].Nick), Utility.GetTaoBaoAppSecret(TradeIds[i].Nick), Utility.GetSessionKey(TradeIds[i].Nick));
                Top.Api.Response.TradeMemoUpdateResponse tbRsp = tbClient.Request(request);

                string error_msg = GetErrorMessage(tbRsp);
                if (error_msg != null)
                {
                    if (!lstErrors.Contains(error_msg))
                    {
                        lstErrors.Add(error_msg);
                    }
                    requestMemoWorker.ReportProgress(i + 1, false);
                }
                else
                {
                    success++;
                    TradeIds[i].Success = true;
                    Evmenia.DranoNo.Windows.Dbase.TBTradeManager.SaveMemo(long.Parse(TradeIds[i].Tid), flag, userMemo);
                    requestMemoWorker.ReportProgress(i + 1, true);
                }
            }

            e.Result = lstErrors;
        }

        /// <summary>
        /// Picks the text to send: a non-empty memo wins; otherwise the old memo, with null turned
        /// into an empty string. For example, memo null with oldMemo "abc" gives "abc", and both
        /// null give "".
        /// </summary>
        string GetMemo(string memo, string oldMemo)
        {
            if (string.IsNullOrEmpty(memo))
            {
                return oldMemo == null ? string.Empty : oldMemo;
            }
            return memo;
        }

        /// <summary>
        /// Runs on the UI thread. A dialog that was disposed while the worker kept reporting is
        /// skipped.
        /// </summary>
        void requestMemoWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            if (e.ProgressPercentage < 0 && e.ProgressPercentage > TradeIds.Count)
            {
                return;
            }

            // success is read here while the worker thread may still be incrementing it, so the
            // shown count can lag the finished item.
            Utility.SetProgressBar(this, e.ProgressPercentage, "正在批量备注，已成功 " + success + " 个...");
        }

        /// <summary>
        /// Outcome rules: no errors closes with OK; errors with zero successes show the messages
        /// and keep the dialog open; partial success shows counts and closes with OK.
        /// </summary>
        void requestMemoWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            Utility.CancelProgressBar(this);

            // If DoWork threw, its message is shown and the dialog stays open.
            if (e.Error != null)
            {
                MessageBox.Show("批量备注失败，错误信息：\n" + e.Error.Message);
                return;
            }
            List<string> lstErrors = e.Result as List<string>;
            // Items from the ZH: and AS: branches fail without adding a message, so a batch made
            // only of those items still ends here with OK.
            if (lstErrors == null || lstErrors.Count == 0)
            {
                this.DialogResult = DialogResult.OK;
                return;
            }

            if (success <= 0)
            {
                MessageBox.Show("批量备注失败，错误信息：\n" + PrintErrorLines(lstErrors));
            }
            else
            {
                // The failed count is TradeIds.Count minus success; for example, 10 trades with 7
                // successes show 7 succeeded and 3 failed, followed by each distinct error once.
                MessageBox.Show(string.Format("批量备注完成，已成功{0}个，失败{1}个：\n", this.success, this.TradeIds.Count - success) + PrintErrorLines(lstErrors));
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Returns null when the call succeeded. A null response gives a busy message; an error
        /// response gives SubErrMsg, or ErrMsg and SubErrCode joined by a comma when SubErrMsg is
        /// empty.
        /// </summary>
        private string GetErrorMessage(Top.Api.TopResponse response)
        {
            if (response == null)
            {
                return "淘宝服务正忙";
            }
            else if (response.IsError)
            {
                string msg = response.SubErrMsg;
                if (string.IsNullOrEmpty(msg))
                {
                    msg = response.ErrMsg + "," + response.SubErrCode;
                }
                return msg;
            }
            return null;
        }

        /// <summary>
        /// Joins the messages with AppendLine, one per line and each ending in a newline, for the
        /// message boxes.
        /// </summary>
        private string PrintErrorLines(List<string> errors)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string error in errors)
            {
                sb.AppendLine(error);
            }
            return sb.ToString();
        }
        #endregion
	}
}
