/*
 * A modal dialog that changes the logistics company and waybill number of a trade that has already
 * shipped. The caller must set Trade before the form loads and may set CompanyCode and ExpressCode
 * to preselect values. OK validates the input and calls Update, which starts a BackgroundWorker;
 * DoWork picks a platform API by the prefix of the trade's SellerNick and reports failure as a
 * string in e.Result, with null meaning success. RunWorkerCompleted then either shows that message
 * and keeps the dialog open, or stores the new values in CompanyCode and ExpressCode and closes
 * with DialogResult.OK, so the caller reads those properties only after OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;

using Top.Api;
using Top.Api.Domain;
using Top.Api.Request;
using Top.Api.Response;

using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgChangeCompanyCode : Form
    {
        private IContainer components;
        protected TableLayoutPanel pnlButtonBar;
        private FlowLayoutPanel flowLayoutPanel1;
        protected Button btnOK;
        protected Button btnCancel;
        private ComboBox cmbCompany;
        private Label label5;
        private Label label4;
        private TextBox txtExpressCode;
        private Label label1;
        private Label label2;
        private Label labBuyerNick;
        private Label labReceiverName;
        /// <summary>
        /// Must be set before the form is shown; Load, Update and DoWork all read it.
        /// </summary>
        private Trade trade;
        private string companyCode;
        private string expressCode;

        public Trade Trade
        {
            get { return this.trade; }
            set { this.trade = value; }
        }

        public string CompanyCode
        {
            get { return this.companyCode; }
            set { this.companyCode = value; }
        }

        public string ExpressCode
        {
            get { return this.expressCode; }
            set { this.expressCode = value; }
        }

        /// <summary>
        /// 修改物流公司和运单号
        /// </summary>
        public DlgChangeCompanyCode()
        {
            this.InitializeComponent();

            // The list shows each company's Name while SelectedValue is its Code, and that code is
            // what is validated and sent.
            this.cmbCompany.DataSource = AppCache.EnableLogisticsCompanyList;
            this.cmbCompany.DisplayMember = "Name";
            this.cmbCompany.ValueMember = "Code";

            // When the user setting is on, KeyPreview lets the form-level handler see Enter before
            // the focused control does.
            if (UserSetting.UseEnterForTab)
            {
                this.KeyPreview = true;
                this.KeyPress += Utility.Form_KeyPress;
            }
        }

        /// <summary>
        /// A null Trade makes this handler throw on its first line.
        /// </summary>
        private void DlgChangeCompanyCode_Load(object sender, EventArgs e)
        {
            this.labBuyerNick.Text = trade.BuyerNick;
            this.labReceiverName.Text = trade.ReceiverName;

            this.txtExpressCode.Text = this.ExpressCode;

            // A company is preselected only when the caller supplied a non-empty code.
            if (!string.IsNullOrEmpty(this.CompanyCode))
            {
                this.cmbCompany.SelectedValue = this.CompanyCode;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The checks run in order: a company is chosen, the text is non-empty, and the trimmed
            // text passes CheckExpressCode for the chosen company; text of only spaces passes the
            // length check and then goes to the format check.
            if (this.cmbCompany.SelectedValue == null)
            {
                MessageBox.Show("请选择物流公司");
                this.cmbCompany.Focus();
                return;
            }
            if (this.txtExpressCode.Text.Length <= 0)
            {
                MessageBox.Show("请输入运单号");
                this.txtExpressCode.Focus();
                return;
            }
            if (!FrmImportTaobaoOrder.CheckExpressCode(this.cmbCompany.SelectedValue.ToString(), this.txtExpressCode.Text.Trim()))
            {
                MessageBox.Show(string.Format("运单号“{0}”格式是错误的，请更正后再发货", this.txtExpressCode.Text));
                this.txtExpressCode.Focus();
                return;
            }

            // Full-width commas "，" become "," so several waybills typed as "A1，B2" are sent as
            // "A1,B2"; the text is not trimmed here, and the dialog stays open until the worker
            // completes.
            this.Update(this.Trade.Tid, this.cmbCompany.SelectedValue.ToString(), this.txtExpressCode.Text.Replace("，", ","));
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // btnCancel is also the form's CancelButton and has DialogResult.Cancel set in the
            // designer, so Esc closes the dialog the same way.
            this.DialogResult = DialogResult.Cancel;
        }

        #region 重发物流单
        /// <summary>
        /// Holds the most recent worker; each Update call replaces it.
        /// </summary>
        private BackgroundWorker requestReSendWorker;
        public void Update(long tid, string company_code, string out_sid)
        {
            if (this.requestReSendWorker != null)
            {
                // CancelAsync only sets CancellationPending on the earlier worker before the field
                // is reassigned.
                this.requestReSendWorker.CancelAsync();
            }

            // Paired with Utility.CancelWait in the completion handler.
            Utility.ShowWait(this, null);

            this.requestReSendWorker = new BackgroundWorker();
            this.requestReSendWorker.WorkerSupportsCancellation = true;
            this.requestReSendWorker.DoWork += requestReSendWorker_DoWork;
            this.requestReSendWorker.RunWorkerCompleted += requestReSendWorker_RunWorkerCompleted;
            // DoWork reads the arguments by position: [0] trade id, [1] company code, [2] waybill
            // text, [3] seller nick.
            this.requestReSendWorker.RunWorkerAsync(new object[] { tid, company_code, out_sid, this.trade.SellerNick });
        }

        /// <summary>
        /// Runs on a worker thread; leaving e.Result null signals success, and any string placed
        /// there is shown to the user as the error.
        /// </summary>
        private void requestReSendWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] args = e.Argument as object[];
            string sellerNick = (string)args[3];
            // The seller nick's prefix selects the platform; a nick matching none of the prefixes
            // falls to the final branch using the Top API.
            if (sellerNick.StartsWith("JD:"))
            {
                JdClient jdClient = new JdClient(Utility.GetSessionKey(sellerNick));

                Jd.Api.Request.OrderSopWaybillUpdateRequest req = new Jd.Api.Request.OrderSopWaybillUpdateRequest();

                req.orderId = args[0].ToString();
                req.logisticsId = JdUtil.GetLogisticsId(args[1].ToString()).ToString();
                req.waybill = args[2].ToString();

                Jd.Api.Response.OrderSopWaybillUpdateResponse rsp = jdClient.Request(req);
                // A null response and an error response both produce a message; any other response
                // leaves e.Result null, which counts as success.
                if (rsp == null)
                {
                    e.Result = "更改运单失败，服务器正忙";
                }
                else if (rsp.IsError)
                {
                    e.Result = "更改运单失败：" + rsp.SubErrMsg;
                }
            }
            else if (sellerNick.StartsWith("WD:"))
            {
                string companyCode = args[1].ToString();
                long logisticsId = WeiDianUtil.GetLogisticsId(companyCode);
                string logisticsName = null;
                // When the company code maps to no positive id, the code itself is passed as
                // logisticsName; otherwise logisticsName stays null.
                if (logisticsId <= 0)
                {
                    logisticsName = companyCode;
                }

                string s = WeiDianUtil.ModifyDeliver(Utility.GetSessionKey(sellerNick), args[0].ToString(), logisticsId.ToString(), args[2].ToString(), logisticsName);
                // A non-empty string from the platform call is treated as an error message.
                if (!string.IsNullOrEmpty(s))
                {
                    e.Result = s;
                    return;
                }
            }
            else if (sellerNick.StartsWith("DY:"))
            {
                // This branch and the "KS:", "PD:" and "HS:" branches take the session key from
                // the stored status; with no status for the nick they report that the shop is not
                // bound and make no call.
                TaobaoStatus status = AppCache.FindTaobaoStatus(sellerNick);
                string s = null;
                if (status != null)
                {
                    string companyCode = args[1].ToString();
                    // long.Parse throws FormatException for a non-numeric id, and that exception
                    // reaches the completion handler through e.Error.
                    s = DouYinUtil.PostLogisticsEdit(status.SessionKey, long.Parse(args[0].ToString()), companyCode, args[2].ToString());
                }
                else
                {
                    s = "店铺未绑定，请重新绑定";
                }

                if (!string.IsNullOrEmpty(s))
                {
                    e.Result = s;
                    return;
                }
            }
            else if (sellerNick.StartsWith("KS:"))
            {
                TaobaoStatus status = AppCache.FindTaobaoStatus(sellerNick);
                string s = null;
                if (status != null)
                {
                    string companyCode = args[1].ToString();
                    s = KuaiShouUtil.LogisticsUpdate(sellerNick, status.SessionKey, long.Parse(args[0].ToString()), companyCode, args[2].ToString());
                }
                else
                {
                    s = "店铺未绑定，请重新绑定";
                }

                if (!string.IsNullOrEmpty(s))
                {
                    e.Result = s;
                    return;
                }
            }
            else if (sellerNick.StartsWith("AL:"))
            {
                // The "AL:", "YZ:", "ZH:" and "AS:" prefixes return a fixed unsupported message
                // without any remote call.
                e.Result = "阿里巴巴暂不支持修改运单号";
                return;
            }
            else if (sellerNick.StartsWith("YZ:"))
            {
                e.Result = "有赞暂不支持修改运单号";
                return;
            }
            else if (sellerNick.StartsWith("ZH:"))
            {
                e.Result = "折800商城暂不支持修改运单号";
                return;
            }
            else if (sellerNick.StartsWith("PD:"))
            {
                TaobaoStatus status = AppCache.FindTaobaoStatus(sellerNick);
                string s = null;
                if (status != null)
                {
                    string companyCode = args[1].ToString();
                    // This branch passes trade.TradeMemo, not the trade id in args[0], as the
                    // order argument.
                    s = PinDuoDuoUtil.LogisticsOnlineSend(status.SessionKey, trade.TradeMemo, companyCode, args[2].ToString(), 2);

                }
                else
                {
                    s = "店铺未绑定，请重新绑定";
                }

                if (!string.IsNullOrEmpty(s))
                {
                    e.Result = s;
                    return;
                }
            }
            else if (sellerNick.StartsWith("HS:"))
            {
                TaobaoStatus status = AppCache.FindTaobaoStatus(sellerNick);
                string s = null;
                if (status != null)
                {
                    string companyCode = args[1].ToString();
                    s = XiaoHongShuUtil.ModifyExpressInfo(status.SessionKey, trade.TradeMemo, companyCode, args[2].ToString());
                }
                else
                {
                    s = "店铺未绑定，请重新绑定";
                }

                if (!string.IsNullOrEmpty(s))
                {
                    e.Result = s;
                    return;
                }
            }
            else if (sellerNick.StartsWith("WX:"))
            {
                string companyCode = args[1].ToString();

                StringBuilder sb = new StringBuilder();
                //仅获取待收货的子订单
                foreach (Order order in this.trade.Orders)
                {
                    // Only sub-orders in status WAIT_BUYER_CONFIRM_GOODS with a positive Oid are
                    // included, each formatted as "NumIid\tSkuId\tNum" and joined by commas; two
                    // items give "101\t5\t1,102\t0\t2".
                    if ("WAIT_BUYER_CONFIRM_GOODS".Equals(order.Status) && order.Oid > 0)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(",");
                        }
                        sb.AppendFormat("{0}\t{1}\t{2}", order.NumIid, order.SkuId, order.Num);
                    }
                }
                if (sb.Length > 0)
                {
                    string s = WXUtil.ModifyDeliverInfo(sellerNick, this.trade.Tid.ToString(), sb.ToString(), companyCode, args[2].ToString());
                    if (!string.IsNullOrEmpty(s))
                    {
                        e.Result = s;
                        return;
                    }
                }
                else
                {
                    // With no qualifying sub-order no request is sent.
                    e.Result = "当前订单状态不允许改运单";
                    return;
                }
            }
            else if (sellerNick.StartsWith("AS:"))
            {
                e.Result = "阿里淘工厂暂不支持修改运单号";
                return;
            }
            else
            {
                Top.Api.Request.AlibabaAscpLogisticsConsignResendRequest req = new Top.Api.Request.AlibabaAscpLogisticsConsignResendRequest();
                req.Tid = args[0].ToString();
                // Here outSid holds args[1], the company code, and companyCode holds args[2], the
                // waybill text.
                string outSid = (string)args[1];
                string companyCode = (string)args[2];

                // Two company codes are replaced by fixed distributor codes before sending.
                if ("FWSY".Equals(outSid))
                {
                    outSid = "DISTRIBUTOR_30464910";
                }
                if ("JDKD".Equals(outSid))
                {
                    outSid = "DISTRIBUTOR_31481193";
                }

                //修改“，”
                string[] arr = companyCode.Replace("，", ",").Split(',');//数组存储字符串

                List<Top.Api.Request.AlibabaAscpLogisticsConsignResendRequest.TopConsignPkgRequestDomain> list = new List<AlibabaAscpLogisticsConsignResendRequest.TopConsignPkgRequestDomain>();
                // Each non-blank piece of the waybill text becomes one package carrying the same
                // company code; "A1,,B2" gives packages "A1" and "B2", and pieces are not trimmed,
                // so " B2" would be sent with its leading space.
                foreach (string s in arr)
                {
                    if (s.Trim().Length > 0)
                    {
                        //一个包裹
                        Top.Api.Request.AlibabaAscpLogisticsConsignResendRequest.TopConsignPkgRequestDomain pkg = new AlibabaAscpLogisticsConsignResendRequest.TopConsignPkgRequestDomain();
                        list.Add(pkg);

                        //包裹，物流公司
                        pkg.CompanyCode = outSid;
                        //包裹，运单号
                        pkg.OutSid = s;
                    }
                }
                req.ConsignPkgs_ = list;

                // App key, secret and session key are all looked up from the seller nick.
                TopClient topClient = new TopClient(Utility.GetTaobaoAppKey(sellerNick), Utility.GetTaoBaoAppSecret(sellerNick), Utility.GetSessionKey(sellerNick));
                AlibabaAscpLogisticsConsignResendResponse rsp = topClient.Request(req);
                if (rsp == null)
                {
                    e.Result = "更改运单失败，服务器正忙";
                }
                else if (rsp.IsError)
                {
                    e.Result = "更改运单失败：" + rsp.SubErrMsg;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread; if the dialog was closed while the request ran, it returns before
        /// touching any control.
        /// </summary>
        private void requestReSendWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);

            // An exception thrown in DoWork arrives here and is shown, leaving the dialog open for
            // another try.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                return;
            }
            string s = e.Result as string;
            if (s == null)
            {
                // On success the chosen code and comma-normalized text are stored for the caller,
                // and setting DialogResult closes the modal dialog.
                this.CompanyCode = this.cmbCompany.SelectedValue.ToString();
                this.ExpressCode = this.txtExpressCode.Text.Replace("，", ",");

                this.DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(s);
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout; the placeholder texts of labBuyerNick and labReceiverName are
        /// replaced in Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cmbCompany = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtExpressCode = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.labBuyerNick = new System.Windows.Forms.Label();
            this.labReceiverName = new System.Windows.Forms.Label();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 116);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.Size = new System.Drawing.Size(242, 70);
            this.pnlButtonBar.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(12, 6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(218, 58);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(10, 10);
            this.btnOK.Margin = new System.Windows.Forms.Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(89, 38);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "确定(&A)";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(119, 10);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 38);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // cmbCompany
            // 
            this.cmbCompany.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCompany.FormattingEnabled = true;
            this.cmbCompany.Location = new System.Drawing.Point(76, 58);
            this.cmbCompany.Name = "cmbCompany";
            this.cmbCompany.Size = new System.Drawing.Size(142, 20);
            this.cmbCompany.TabIndex = 9;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(26, 90);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 7;
            this.label5.Text = "运单号：";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(14, 61);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = "物流公司：";
            // 
            // txtExpressCode
            // 
            this.txtExpressCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtExpressCode.Location = new System.Drawing.Point(76, 87);
            this.txtExpressCode.Name = "txtExpressCode";
            this.txtExpressCode.Size = new System.Drawing.Size(142, 21);
            this.txtExpressCode.TabIndex = 8;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "买家昵称：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(26, 35);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 6;
            this.label2.Text = "收件人：";
            // 
            // labBuyerNick
            // 
            this.labBuyerNick.AutoSize = true;
            this.labBuyerNick.Location = new System.Drawing.Point(79, 13);
            this.labBuyerNick.Name = "labBuyerNick";
            this.labBuyerNick.Size = new System.Drawing.Size(29, 12);
            this.labBuyerNick.TabIndex = 6;
            this.labBuyerNick.Text = "小明";
            // 
            // labReceiverName
            // 
            this.labReceiverName.AutoSize = true;
            this.labReceiverName.Location = new System.Drawing.Point(79, 35);
            this.labReceiverName.Name = "labReceiverName";
            this.labReceiverName.Size = new System.Drawing.Size(29, 12);
            this.labReceiverName.TabIndex = 6;
            this.labReceiverName.Text = "小明";
            //
            // DlgChangeCompanyCode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(242, 186);
            this.Controls.Add(this.cmbCompany);
            this.Controls.Add(this.labReceiverName);
            this.Controls.Add(this.labBuyerNick);
            this.Controls.Add(this.txtExpressCode);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.pnlButtonBar);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgChangeCompanyCode";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "修改物流公司和运单号";
            this.Load += new System.EventHandler(this.DlgChangeCompanyCode_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
