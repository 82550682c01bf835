/*
 * Shows the Taobao delivery agreements passed in as clickable links and lets the user agree or
 * decline for the shop named by SellerNick. Agreeing starts a BackgroundWorker that signs the
 * agreement through the TopClient. It then queries the agreement status again and returns either
 * an error string or the sign flag. The completion handler shows error text; if the flag is false,
 * it first opens the stored Type 2 agreement link. Both the signed and unsigned outcomes close the
 * dialog with DialogResult.No. SellerNick must be set before Load, and TopClient before the agree
 * button is clicked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Trans;
using Top.Api.Response;
using Top.Api.Request;
using System.Web;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgTbPostAgreement : Form
    {
        private string sellerNick;
        /// <summary>
        /// Used only on the worker thread in requestGetWorker_DoWork; a null client throws there
        /// and is reported through e.Error.
        /// </summary>
        private TopClient client;
        /// <summary>
        /// URL of the last agreement with Type 2, opened when the status query reports not signed;
        /// it stays null if no such agreement was passed in.
        /// </summary>
        private string alipayAgreementUrl;

        private System.ComponentModel.IContainer components;
        private FlowLayoutPanel pnlButtons;
        protected Button btnYes;
        protected Button btnNo;
        protected TableLayoutPanel pnlBottomBar;
        private Panel panel1;
        private Label label1;
        private FlowLayoutPanel flowLayoutPanel1;
        private Label label2;
        private Label labShop;

        public string SellerNick
        {
            get { return sellerNick; }
            set { sellerNick = value; }
        }

        public TopClient TopClient
        {
            get { return client; }
            set { client = value; }
        }

        /// <summary>
        /// The agreements list must not be null, since it is enumerated directly.
        /// </summary>
        public DlgTbPostAgreement(List<QianniuDeliveryAgreementQueryResponse.AgreementDomain> agreements)
        {
            InitializeComponent();

            foreach (QianniuDeliveryAgreementQueryResponse.AgreementDomain item in agreements)
            {
                LinkLabel lnkAgreement = new LinkLabel();
                lnkAgreement.AutoSize = true;
                lnkAgreement.Location = new System.Drawing.Point(3, 0);
                lnkAgreement.Text = item.Title;
                // The decoded URL is kept in Tag so the shared click handler can open whichever
                // link was clicked.
                lnkAgreement.Tag = HttpUtility.UrlDecode(item.Url);
                lnkAgreement.Click += new System.EventHandler(this.lnkAgreement_Click);
                this.flowLayoutPanel1.Controls.Add(lnkAgreement);
                // If several Type 2 items arrive, each later one overwrites the earlier URL.
                if (item.Type == 2)
                {
                    alipayAgreementUrl = (string)lnkAgreement.Tag;
                }
            }
        }

        private void lnkAgreement_Click(object sender, EventArgs e)
        {
            LinkLabel lnkAgreement = sender as LinkLabel;
            Utility.OpenWebUrl((string)lnkAgreement.Tag);
        }

        private void DlgTbPostAgreement_Load(object sender, EventArgs e)
        {
            labShop.Text = SellerNick;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            System.ComponentModel.BackgroundWorker requestWorker = new System.ComponentModel.BackgroundWorker();
            requestWorker.WorkerSupportsCancellation = true;
            requestWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(requestGetWorker_DoWork);
            requestWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(requestGetWorker_RunWorkerCompleted);
            // No argument is passed; the worker reads the client field and builds its own
            // requests.
            requestWorker.RunWorkerAsync();
        }

        private void requestGetWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // The sign request is sent with no fields set; a failure comes back either as IsError
            // with error text or as Model false.
            QianniuDeliveryAgreementSignRequest req = new QianniuDeliveryAgreementSignRequest();

            QianniuDeliveryAgreementSignResponse rsp = client.Request<QianniuDeliveryAgreementSignResponse>(req);
            Console.WriteLine(rsp.Body);
            if (rsp != null)
            {
                if (rsp.IsError)
                {
                    string err = rsp.SubErrMsg;
                    // When the sub-error message is empty, the top-level message and sub-error
                    // code are joined, e.g. "msg,code".
                    if (string.IsNullOrEmpty(err))
                    {
                        err = rsp.ErrMsg + "," + rsp.SubErrCode;
                    }
                    e.Result = err;
                    return;
                }
                if (!rsp.Model)
                {
                    e.Result = "千牛动力服务协议签署失败";
                    return;

                }
                // After signing, the status is queried again with channel WAYBILL and client PC,
                // and the returned IsSign decides the next step in the completion handler.
                QianniuDeliveryAgreementQueryRequest req2 = new QianniuDeliveryAgreementQueryRequest();
                QianniuDeliveryAgreementQueryRequest.AgreementQueryTopRequestDomain queryDomain = new QianniuDeliveryAgreementQueryRequest.AgreementQueryTopRequestDomain();
                queryDomain.Channel = "WAYBILL";
                queryDomain.Client = "PC";
                req2.AgreementQueryTopRequest_ = queryDomain;
                QianniuDeliveryAgreementQueryResponse rsp2 = client.Request<QianniuDeliveryAgreementQueryResponse>(req2);
                Console.WriteLine(rsp2.Body);
                if (rsp2 != null)
                {
                    if (rsp2.IsError)
                    {
                        string err = rsp2.SubErrMsg;
                        if (string.IsNullOrEmpty(err))
                        {
                            err = rsp2.ErrMsg + "," + rsp2.SubErrCode;
                        }
                        e.Result = err;
                        return;
                    }
                    // e.Result carries either a string (an error to show) or this sign flag, and
                    // the completion handler tells them apart by type.
                    e.Result = rsp2.Model.IsSign;
                    return;

                }
            }
            // Reached only when the sign response or the query response is null.
            e.Result = "无法访问淘宝服务";
        }

        private void requestGetWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Stops if the dialog was closed while the requests ran.
            if (IsDisposed)
                return;
            Utility.CancelWait(this);
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                return;
            }
            // A null result shows nothing and leaves the dialog open.
            if (e.Result == null)
            {
                return;
            }
            if (e.Result is string)
            {
                MessageBox.Show((string)e.Result);
            }
            else if ((bool)e.Result)
            {
                // Signed: the dialog closes without opening any page.
                this.DialogResult = DialogResult.No;
            }
            else//跳转
            {
                // Not signed: the stored Type 2 agreement link opens in the browser before the
                // dialog closes, and a null URL from the constructor is passed to
                // Utility.OpenWebUrl as it is.
                Utility.OpenWebUrl(alipayAgreementUrl);
                this.DialogResult = DialogResult.No;
            }

        }

        private void btnNo_Click(object sender, EventArgs e)
        {
            // btnNo also carries DialogResult.Cancel, but Button applies that before raising
            // Click, so the caller sees the No set here.
            DialogResult = DialogResult.No;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            pnlButtons = new FlowLayoutPanel();
            btnYes = new Button();
            btnNo = new Button();
            pnlBottomBar = new TableLayoutPanel();
            panel1 = new Panel();
            label1 = new Label();
            flowLayoutPanel1 = new FlowLayoutPanel();
            label2 = new Label();
            labShop = new Label();
            pnlButtons.SuspendLayout();
            pnlBottomBar.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // pnlButtons
            // 
            pnlButtons.Anchor = AnchorStyles.None;
            pnlButtons.AutoSize = true;
            pnlButtons.Controls.Add(btnYes);
            pnlButtons.Controls.Add(btnNo);
            pnlButtons.Location = new Point(96, 16);
            pnlButtons.Margin = new Padding(6);
            pnlButtons.Name = "pnlButtons";
            pnlButtons.Size = new Size(380, 68);
            pnlButtons.TabIndex = 0;
            // 
            // btnYes
            // 
            btnYes.Anchor = AnchorStyles.None;
            btnYes.AutoSize = true;
            btnYes.ImageAlign = ContentAlignment.MiddleLeft;
            btnYes.Location = new Point(0, 0);
            btnYes.Margin = new Padding(0, 0, 10, 0);
            btnYes.Name = "btnYes";
            btnYes.Size = new Size(180, 68);
            btnYes.TabIndex = 11;
            btnYes.Text = "同意(&Y)";
            btnYes.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnYes.UseVisualStyleBackColor = true;
            btnYes.Click += new EventHandler(btnOK_Click);
            // 
            // btnNo
            // 
            btnNo.Anchor = AnchorStyles.None;
            btnNo.AutoSize = true;
            btnNo.DialogResult = DialogResult.Cancel;
            btnNo.ImageAlign = ContentAlignment.MiddleLeft;
            btnNo.Location = new Point(200, 0);
            btnNo.Margin = new Padding(10, 0, 0, 0);
            btnNo.Name = "btnNo";
            btnNo.Size = new Size(180, 68);
            btnNo.TabIndex = 12;
            btnNo.Text = "不同意(&N)";
            btnNo.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnNo.UseVisualStyleBackColor = true;
            btnNo.Click += new EventHandler(btnNo_Click);
            // 
            // pnlBottomBar
            // 
            pnlBottomBar.ColumnCount = 1;
            pnlBottomBar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            pnlBottomBar.Controls.Add(pnlButtons, 0, 0);
            pnlBottomBar.Dock = DockStyle.Bottom;
            pnlBottomBar.Location = new Point(0, 189);
            pnlBottomBar.Margin = new Padding(6);
            pnlBottomBar.Name = "pnlBottomBar";
            pnlBottomBar.RightToLeft = RightToLeft.No;
            pnlBottomBar.RowCount = 1;
            pnlBottomBar.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            pnlBottomBar.Size = new Size(573, 100);
            pnlBottomBar.TabIndex = 4;
            // 
            // panel1
            // 
            panel1.Controls.Add(label2);
            panel1.Controls.Add(labShop);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(flowLayoutPanel1);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(0, 0);
            panel1.Margin = new Padding(20);
            panel1.Name = "panel1";
            panel1.Padding = new Padding(20);
            panel1.Size = new Size(573, 189);
            panel1.TabIndex = 5;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(62, 24);
            label1.Name = "label1";
            label1.Size = new Size(130, 24);
            label1.TabIndex = 1;
            label1.Text = "签约店铺：";
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Location = new Point(34, 98);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(516, 86);
            flowLayoutPanel1.TabIndex = 0;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(62, 63);
            label2.Name = "label2";
            label2.Size = new Size(442, 24);
            label2.TabIndex = 1;
            label2.Text = "使用“淘宝寄件”请先详细阅读服务协议";
            // 
            // labShop
            // 
            labShop.AutoSize = true;
            labShop.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            labShop.Location = new Point(198, 24);
            labShop.Name = "labShop";
            labShop.Size = new Size(85, 24);
            labShop.TabIndex = 1;
            labShop.Text = "店铺名";
            // 
            // DlgTbPostAgreement
            // 
            AcceptButton = btnYes;
            AutoScaleDimensions = new SizeF(12F, 24F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnNo;
            ClientSize = new Size(573, 289);
            Controls.Add(panel1);
            Controls.Add(pnlBottomBar);
            Margin = new Padding(6);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DlgTbPostAgreement";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "签署动力协议";
            Load += new EventHandler(DlgTbPostAgreement_Load);
            pnlButtons.ResumeLayout(false);
            pnlButtons.PerformLayout();
            pnlBottomBar.ResumeLayout(false);
            pnlBottomBar.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
