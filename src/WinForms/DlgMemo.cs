/*
 * A dialog that edits an order's memo text and a flag from 0 to 5, then sends both to the shop's
 * platform on a background worker. The caller sets Memo, Flag, TradeId, Nick and, as needed,
 * ReadOnly and IsFenxiao before showing the dialog, and Load copies these into the controls. OK
 * validates the text, reads the checked flag and calls UpdateMemo, which starts the worker; DoWork
 * picks a branch from IsFenxiao first and then from the prefix of Nick. The dialog closes with OK
 * only when the worker ends with no error and a non-string result. Any string result, even an
 * empty one, is shown as a failure.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Properties;
using Top.Api;
using Top.Api.Request;
using Top.Api.Response;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgMemo : Form
    {
        /// <summary>
        /// Holds the text shown on load, and after a successful OK the validated text that was
        /// sent.
        /// </summary>
        private string memo = string.Empty;

        public string Memo
        {
            get { return memo; }
            set { memo = value; }
        }

        /// <summary>
        /// The flag value matches the N in a radio button named rdoFlagN, and each button's Tag
        /// holds the same digit.
        /// </summary>
        int flag;

        public int Flag
        {
            get { return flag; }
            set { flag = value; }
        }

        /// <summary>
        /// Sent as the order id. Several branches parse it with long.Parse, so a non-numeric id
        /// fails there and reaches the completion handler as e.Error.
        /// </summary>
        string tradeId;

        public string TradeId
        {
            get { return tradeId; }
            set { tradeId = value; }
        }

        bool readOnly;

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }

        /// <summary>
        /// When true, this decides the request type before Nick's prefix is consulted, and
        /// UpdateMemo requires a flag above 0 and non-blank text.
        /// </summary>
        bool isFenxiao;

        /// <summary>
        /// 是否分销订单
        /// </summary>
        public bool IsFenxiao
        {
            get { return isFenxiao; }
            set { isFenxiao = value; }
        }

        /// <summary>
        /// Nick's prefix selects the request branch and the credentials. It must be non-null by the
        /// time Load runs, because StartsWith is called on it there.
        /// </summary>
        string nick;

        /// <summary>
        /// 店铺名
        /// </summary>
        public string Nick
        {
            get { return nick; }
            set { nick = value; }
        }

        public DlgMemo()
        {
            InitializeComponent();
            // With UseEnterForTab, KeyPreview lets the form-level handler see key presses before
            // the focused control does.
            if (UserSetting.UseEnterForTab)
            {
                this.KeyPreview = true;
                this.KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }
        }

        private void DlgMemo_Load(object sender, EventArgs e)
        {
            txtMemo.Text = Memo;
            txtMemo.ReadOnly = ReadOnly;
            // ReadOnly locks the flag buttons as well as the text.
            groupBox1.Enabled = !readOnly;
            SetChecked(Flag);
            // For "AL:" shops, flags 0 and 5 are disabled, and a preloaded flag 0 is moved to 1,
            // so OK sends a flag from 1 to 4.
            if (Nick.StartsWith("AL:"))
            {
                rdoFlag0.Enabled = false;
                rdoFlag5.Enabled = false;
                if (rdoFlag0.Checked)
                {
                    rdoFlag0.Checked = false;
                    rdoFlag1.Checked = true;
                }
            }
        }

        /// <summary>
        /// Checks the button whose name ends in the given number. A value outside 0–5 matches no
        /// button and leaves the group unchecked. The cast in foreach requires groupBox1 to contain
        /// only RadioButtons.
        /// </summary>
        private void SetChecked(int flag)
        {
            foreach (RadioButton c in groupBox1.Controls)
            {
                if (c.Name.Equals("rdoFlag" + flag))
                {
                    c.Checked = true;
                }
            }
        }

        /// <summary>
        /// Returns the Tag of the checked button, or 0 when none is checked. For example, with
        /// rdoFlag3 checked, the Tag "3" parses to 3.
        /// </summary>
        private int GetChecked()
        {
            int flag = 0;
            foreach (RadioButton rdo in groupBox1.Controls)
            {
                if (rdo.Checked)
                {
                    flag = int.Parse(rdo.Tag.ToString());
                }
            }
            return flag;
        }

        /// <summary>
        /// OK does not close the dialog itself; DialogResult is set to OK only in the worker's
        /// completion handler. Failed validation returns focus to the text box and sends nothing.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (txtMemo.Validate())
            {
                Memo = txtMemo.Text;
            }
            else
            {
                txtMemo.Focus();
                return;
            }
            Flag = GetChecked();
            UpdateMemo(Flag, Memo);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// 更新备注
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="memo"></param>
        public void UpdateMemo(int flag, string memo)
        {
            if (IsFenxiao)
            {
                if (flag <= 0)
                {
                    MessageBox.Show("请选择旗帜");
                    return;
                }
                if (memo.Trim().Length <= 0)
                {
                    MessageBox.Show("请选择备注内容");
                    return;
                }
            }

            // Any earlier worker is only asked to cancel. DoWork never checks for cancellation, so
            // that earlier request still runs to the end.
            if (requestMemoWorker != null)
            {
                requestMemoWorker.CancelAsync();
            }
            // The wait indicator shown here is removed by CancelWait in the completion handler.
            Utility.ShowWait(this, null);
            requestMemoWorker = new BackgroundWorker();
            requestMemoWorker.WorkerSupportsCancellation = true;
            requestMemoWorker.DoWork += new DoWorkEventHandler(requestMemoWorker_DoWork);
            requestMemoWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestMemoWorker_RunWorkerCompleted);
            // The flag is boxed as an int, so the (int) casts in DoWork unbox it directly. The
            // order of TradeId, flag and memo in this array is what DoWork relies on.
            requestMemoWorker.RunWorkerAsync(new object[] { TradeId, flag, memo});
        }

        private BackgroundWorker requestMemoWorker;

        /// <summary>
        /// Runs on a worker thread and uses only fields and the argument array, never controls. A
        /// null result means success; a string result carries the failure message. Exceptions
        /// surface as e.Error in the completion handler.
        /// </summary>
        private void requestMemoWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] args = e.Argument as object[];
            if (IsFenxiao)
            {
                FenxiaoOrderRemarkUpdateRequest request = new FenxiaoOrderRemarkUpdateRequest();
                request.PurchaseOrderId = long.Parse(args[0].ToString());
                request.SupplierMemoFlag = (int)args[1];
                request.SupplierMemo = (string)args[2];
                TopClient topClient = new TopClient(Utility.GetTaobaoAppKey(Nick), Utility.GetTaoBaoAppSecret(Nick), Utility.GetSessionKey(Nick));
                FenxiaoOrderRemarkUpdateResponse res = topClient.Request(request);
                // A null response and an error response both end with a message in e.Result.
                // SubErrMsg is preferred; when it is empty, ErrMsg and SubErrCode are joined with
                // a comma.
                if (res == null)
                {
                    e.Result = "更新备注失败，服务器正忙";
                    return;
                }
                if (res.IsError)
                {
                    string errMsg = res.SubErrMsg;
                    if (string.IsNullOrEmpty(errMsg))
                    {
                        errMsg = res.ErrMsg + "," + res.SubErrCode;
                    }
                    e.Result = errMsg;
                    return;
                }
            }
            else if (Nick.StartsWith("JD:"))
            {
                Jd.Api.Request.OrderVenderRemarkUpdateRequest request = new Jd.Api.Request.OrderVenderRemarkUpdateRequest();
                request.orderId = args[0].ToString();
                request.flag = args[1].ToString();
                request.remark = args[2].ToString();

                JdClient client = new JdClient(Utility.GetSessionKey(Nick));

                Jd.Api.Response.OrderVenderRemarkUpdateResponse res = client.Request(request);
                if (res == null)
                {
                    e.Result = "更新备注失败，服务器正忙";
                    return;
                }
                if (res.IsError)
                {
                    string errMsg = res.SubErrMsg;
                    if (string.IsNullOrEmpty(errMsg))
                    {
                        errMsg = res.ErrMsg + "," + res.SubErrCode;
                    }
                    e.Result = errMsg;
                    return;
                }
            }
            else if (Nick.StartsWith("PD:"))
            {
                // For the helper-based branches, the helper's return value becomes the result
                // directly, so a helper must return null on success for the dialog to close with
                // OK.
                string errMsg = PinDuoDuoUtil.UpdateNote(Utility.GetSessionKey(Nick), args[0].ToString(), (int)args[1], args[2].ToString());
                e.Result = errMsg;
                return;
            }
            else if (Nick.StartsWith("YZ:"))
            {
                string errMsg = YouZanUtil.UpdateMemo(args[0].ToString(), Utility.GetSessionKey(Nick), (int)args[1], args[2].ToString());
                e.Result = errMsg;
                return;
            }
            else if (Nick.StartsWith("WD:"))
            {
                string errMsg = WeiDianUtil.ModifyNote(Utility.GetSessionKey(Nick), args[0].ToString(), (int)args[1], args[2].ToString());
                e.Result = errMsg;
                return;
            }
            else if (Nick.StartsWith("DY:"))
            {
                string errMsg = DouYinUtil.PostOrderRemarkAdd(Utility.GetSessionKey(Nick), long.Parse(args[0].ToString()), (int)args[1], args[2].ToString());
                e.Result = errMsg;
                return;
            }
            else if (Nick.StartsWith("AL:"))
            {
                string errMsg = string.Empty;
                int flag = 0;
                // The dialog's flag is remapped before sending. 1 and 3 stay the same, 2 becomes
                // 4, 4 becomes 2, and 0 or any other value becomes 0. For example, checking
                // rdoFlag2 sends 4.
                switch ((int)args[1])
                {
                    case 0:
                        break;
                    case 1:
                        flag = 1;
                        break;
                    case 2:
                        flag = 4;
                        break;
                    case 3:
                        flag = 3;
                        break;
                    case 4:
                        flag = 2;
                        break;
                    default:
                        break;
                }
                errMsg = AlibabaUtil.UpdateMemo(Utility.GetSessionKey(Nick), long.Parse((string)args[0]), flag, (string)args[2]);
                e.Result = errMsg;
                return;
            }
            else if (Nick.StartsWith("KS:"))
            {
                string errMsg = KuaiShouUtil.AddNote(Nick, Utility.GetSessionKey(Nick), long.Parse((string)args[0]), (int)args[1], args[2].ToString());
                e.Result = errMsg;
                return;
            }
            else if (Nick.StartsWith("HS:"))
            {
                string errMsg = XiaoHongShuUtil.ModifySellerMarkInfo(Utility.GetSessionKey(Nick), args[0].ToString(), (int)args[1], args[2].ToString());
                e.Result = errMsg;
                return;
            }
            else if (Nick.StartsWith("WX:"))
            {
                // This branch requires a cached status for the shop and passes its UserId. The
                // flag chosen in the dialog is not sent.
                DataProviders.Entities.TaobaoStatus wxStatus = AppCache.FindTaobaoStatus(Nick);
                if (wxStatus == null)
                {
                    e.Result = "店铺" + Nick + "未授权，请重新授权！";
                    return;
                }
                string errMsg = WXUtil.UpdateMerchantNote(wxStatus.UserId.ToString(), args[0].ToString(), args[2].ToString());
                e.Result = errMsg;
                return;
            }
            else if (Nick.StartsWith("DW:"))
            {
                DataProviders.Entities.TaobaoStatus wxStatus = AppCache.FindTaobaoStatus(Nick);
                if (wxStatus == null)
                {
                    e.Result = "店铺" + Nick + "未授权，请重新授权！";
                    return;
                }
                // The flag is always posted. When the remark is non-empty, the remark call's
                // return value replaces the flag call's as the result.
                string errMsg = DeWuUtil.PostOrderTag(wxStatus.Nick, wxStatus.SessionKey, args[0].ToString(), (int)args[1]);
                string remark = args[2].ToString();
                if (remark.Length > 0)
                {
                    errMsg = DeWuUtil.PostOrderRemark(wxStatus.Nick, wxStatus.SessionKey, args[0].ToString(), remark);
                }
                e.Result = errMsg;
                return;
            }
            else //淘宝
            {
                TradeMemoUpdateRequest req = new TradeMemoUpdateRequest();
                req.Tid = long.Parse(args[0].ToString());
                req.Flag = (int)args[1];
                req.Memo = (string)args[2];
                // An empty memo sets Reset on the request.
                req.Reset = req.Memo.Length <= 0;
                TopClient topClient = new TopClient(Utility.GetTaobaoAppKey(Nick), Utility.GetTaoBaoAppSecret(Nick), Utility.GetSessionKey(Nick));
                TradeMemoUpdateResponse res = topClient.Request(req);
                if (res == null)
                {
                    e.Result = "更新备注失败，服务器正忙";
                    return;
                }
                if (res.IsError)
                {
                    string errMsg = res.SubErrMsg;
                    if(string.IsNullOrEmpty(errMsg))
                    {
                        errMsg = res.ErrMsg + "," + res.SubErrCode;
                    }
                    e.Result = errMsg;
                    return;
                }
            }
        }

        private void requestMemoWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may have been closed while the request was running; returning here avoids
            // touching a disposed form.
            if (IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);

            if (e.Error != null)
            {
                MessageBox.Show("更新备注失败：" + e.Error.Message);
                return;
            }
            // An empty string also counts as a failure here. Only a null result, as left by a
            // successful Top or JD call, closes the dialog with OK.
            if (e.Result is string)
            {
                MessageBox.Show("更新备注失败：" + (string)e.Result);
            }
            else
            {
                DialogResult = DialogResult.OK;
            }
        }
    }
}
