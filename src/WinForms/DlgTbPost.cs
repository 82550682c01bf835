/*
 * Lets the user pick a carrier for a batch of ExpressMessage packages, submits them through
 * TopClient requests and records the returned mail numbers locally. On load it reads the seller's
 * ShopMail from AppCache, shows the sender address and requests carrier quotes. It fills one grid
 * row per carrier and fetches each logo on its own BackgroundWorker. Pressing OK runs a chain of
 * background requests, each started from the previous one's completion handler: agreement check,
 * pending-payment check, optional payment, then submission for the selected row. The sender
 * address is kept in shopMail and split from its '|'-separated Address field for every request,
 * and a successful submission closes the dialog with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Net;
using System.Text;
using System.IO;
using XPTable.Models;
using Top.Api.Request;
using Top.Api.Response;
using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports.WLB;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// Modal dialog derived from BasicForm; the packages come in through the constructor, and
    /// ExpressList and SuccessCount are public for the caller.
    /// </summary>
    public class DlgTbPost : BasicForm
    {
        /// <summary>
        /// Packages to send. Each item's AllOrderIds is sent as the package id in the quote request
        /// and matched again in FindExpressMessage after submission, so the two uses must stay
        /// consistent.
        /// </summary>
        private List<ExpressMessage> expressList = new List<ExpressMessage>();

        public List<ExpressMessage> ExpressList
        {
            get { return expressList; }
            set { expressList = value; }
        }

        /// <summary>
        /// Backing field for SuccessCount. This class only ever increases it, by one for each
        /// package that came back with a mail number, and never resets it.
        /// </summary>
        private int sendSareSuccess = 0;

        public int SuccessCount
        {
            get { return sendSareSuccess; }
            set { sendSareSuccess = value; }
        }

        /// <summary>
        /// Seller account taken from the first package; it selects the app key, secret and session
        /// key, and the cached ShopMail.
        /// </summary>
        private string sellerNick = null;
        /// <summary>
        /// Created in the constructor only for a nick with no ':' after its first character;
        /// otherwise it stays null, and Load cancels the dialog before any request is made.
        /// </summary>
        private TopClient client = null;
        /// <summary>
        /// Sender record bound by BindShopMail; the background workers read it to build the sender
        /// address.
        /// </summary>
        private ShopMail shopMail = null;
        /// <summary>
        /// Logo workers from the current grid load, kept so that a reload can cancel them; null
        /// until the first LoadCpRender.
        /// </summary>
        private List<BackgroundWorker> loadImageThreadList = null;

        private IContainer components = null;
        protected TableLayoutPanel pnlButtonBar;
        private FlowLayoutPanel flowLayoutPanel1;
        protected Button btnOK;
        protected Button btnCancel;
        private Panel panel1;
        private Label labAddress;
        private Label label1;
        private LinkLabel lnkModifyAddress;
        private Label labName;
        private Panel panel2;
        private Label labTitle;
        private ColumnModel grdItemsCols;
        private TableModel grdItemsRows;
        private Table grdItems;
        private ImageColumn colImage;
        private TextColumn colName;
        private TextColumn colTime;
        private TextColumn colPrice;
        private TextColumn colValids;
        private ButtonColumn colToDetail;

        /// <summary>
        /// Needs a list with at least one item, because the nick is read from ds[0]; an empty list
        /// throws here.
        /// </summary>
        public DlgTbPost(List<ExpressMessage> ds)
        {
            InitializeComponent();
            InitializeLastSize();

            this.ExpressList = ds;
            this.sellerNick = ds[0].SellerNick;

            // IndexOf > 0 means a ':' appears after the first character, e.g. "shop:clerk" gives 4
            // and returns before a client is created; a leading ':' gives 0 and a client is still
            // built.
            if (this.sellerNick.IndexOf(":") > 0)
            {//!!!此处变相忽略了淘宝子账号对此的权限
                return;
            }

            this.client = new TopClient(Utility.GetTaobaoAppKey(sellerNick), Utility.GetTaoBaoAppSecret(sellerNick), Utility.GetSessionKey(sellerNick));
        }


        /// <summary>
        /// Cancels the dialog for a nick with ':' and also when no ShopMail is cached, since every
        /// later request needs a sender address.
        /// </summary>
        private void DlgTbPost_Load(object sender, EventArgs e)
        {
            if (this.sellerNick.IndexOf(":") > 0)
            {
                MessageBox.Show("抱歉，" + this.sellerNick + " 未支持淘宝寄件服务");
                this.DialogResult = DialogResult.Cancel;
                return;
            }

            // The count in the title is the number of packages passed in, not the number of
            // carriers.
            this.labTitle.Text = string.Format("选择物流(共{0}个包裹)：", this.ExpressList.Count);

            ShopMail mail = AppCache.GetShopMail(this.sellerNick);
            if (mail != null)
            {
                BindShopMail(mail);
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
                return;
            }

            LoadCpRender();
        }

        /// <summary>
        /// Joins up to the first four '|'-separated parts with spaces for display, e.g. "A|B|C|D|E"
        /// shows "A B C D"; the object is also stored for the workers to read.
        /// </summary>
        private void BindShopMail(ShopMail shopMail)
        {
            this.labAddress.Text = string.Empty;
            String[] splitAr = shopMail.Address.Split('|');
            if (splitAr.Length >= 1) this.labAddress.Text = splitAr[0];
            if (splitAr.Length >= 2) this.labAddress.Text += " " + splitAr[1];
            if (splitAr.Length >= 3) this.labAddress.Text += " " + splitAr[2];
            if (splitAr.Length >= 4) this.labAddress.Text += " " + splitAr[3];

            this.labName.Text = shopMail.ContactMan.Trim() + " " + shopMail.ContactTel.Trim();

            this.shopMail = shopMail;
        }

        /// <summary>
        /// Starts or restarts the quote load: shows the wait indicator, cancels logo workers from
        /// any earlier load, clears the grid, then sends the quote request on a worker whose
        /// completion handler fills the rows and hides the indicator.
        /// </summary>
        private void LoadCpRender()
        {
            Utility.ShowWait(this);

            // Old logo workers check their own CancellationPending when they finish; without
            // cancelling them here they could paint images into new rows that have the same
            // CpCode.
            CancelLoadImage();
            loadImageThreadList = new List<BackgroundWorker>();
            this.grdItemsRows.Rows.Clear();

            BackgroundWorker requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            requestListWorker.WorkerSupportsCancellation = true;
            requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            requestListWorker.RunWorkerAsync();
        }

        //获取渠道
        void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs off the UI thread. It reads shopMail and ExpressList but touches no controls,
            // and passes the raw response to the completion handler through e.Result.
            QianniuDeliveryCprenderRequest request = new QianniuDeliveryCprenderRequest();
            QianniuDeliveryCprenderRequest.CpRenderTopRequestDomain param = new QianniuDeliveryCprenderRequest.CpRenderTopRequestDomain();

            QianniuDeliveryCprenderRequest.AddressVODomain sender1 = new QianniuDeliveryCprenderRequest.AddressVODomain();
            // Same four-part split as BindShopMail, mapped to province, city, district and detail;
            // missing parts leave those fields unset.
            String[] splitAr = shopMail.Address.Split('|');
            if (splitAr.Length >= 1) sender1.Province = splitAr[0];
            if (splitAr.Length >= 2) sender1.City = splitAr[1];
            if (splitAr.Length >= 3) sender1.District = splitAr[2];
            if (splitAr.Length >= 4) sender1.Detail = splitAr[3];

            // Town is always sent as this fixed value instead of being taken from the address.
            sender1.Town = "街道";
            sender1.Name = this.shopMail.ContactMan;
            sender1.Phone = this.shopMail.ContactTel;

            // Falls back to the shop's general phone when the contact phone is null or empty.
            if (string.IsNullOrEmpty(sender1.Phone))
            {
                sender1.Phone = this.shopMail.Tel;
            }
            param.Sender = sender1;
            param.Channel = "WAYBILL";

            List<QianniuDeliveryCprenderRequest.PackageVODomain> packageList = new List<QianniuDeliveryCprenderRequest.PackageVODomain>();
            foreach (ExpressMessage row in this.ExpressList)
            {
                QianniuDeliveryCprenderRequest.PackageVODomain one = new QianniuDeliveryCprenderRequest.PackageVODomain();
                packageList.Add(one);

                one.PackageId = row.AllOrderIds;

                // Weight text such as "1.5KG" loses its suffix and is converted to grams: 1.5 ×
                // 1000 = 1500.
                if(!string.IsNullOrEmpty(row.Weight))
                {
                    one.Weight = (long)(Utility.ParseDecimal(row.Weight.Replace("KG","").Trim()) * 1000);
                }
                // Any weight that comes out at zero or below, e.g. "0KG", is sent as 1000 grams.
                if (one.Weight <= 0)
                {
                    one.Weight = 1000L;
                }
            }

            param.PackageList = packageList;
            request.CpRenderTopRequest_ = param;

            QianniuDeliveryCprenderResponse response = client.Request(request);
            e.Result = response;

        }

        void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread. The IsDisposed check comes first because the dialog may close
            // while the request is in flight, and the code below writes to its controls.
            if (this.IsDisposed) return;

            Utility.CancelWait(this);

            QianniuDeliveryCprenderResponse response = e.Result as QianniuDeliveryCprenderResponse;
            if (response != null)
            {
                if (response.IsError)
                {
                    // Prefers the sub-error message; when it is empty, the main message and the
                    // sub-code are shown joined by a comma.
                    String msgStr = response.SubErrMsg;
                    if (string.IsNullOrEmpty(msgStr)) msgStr = response.ErrMsg + "," + response.SubErrCode;

                    MessageBox.Show(msgStr);
                    return;
                }
                else if (response.Model.CpList == null || response.Model.CpList.Count <= 0)
                {
                    // An empty carrier list is reported as a failed quote, with a hint to change
                    // the sender address.
                    MessageBox.Show("查询运费报价失败，请更改寄件人地址再重试");
                    return;
                }


                // Each carrier gets one row, and also its own image worker when it has a logo URL.
                foreach (QianniuDeliveryCprenderResponse.CpListDomain row in response.Model.CpList)
                {
                    this.grdItemsRows.Rows.Add(this.BuildListItem(row));

                    LoadImage(row);
                }

            }
            else
            {
                MessageBox.Show("无法访问淘宝服务");
            }
        }

        /// <summary>
        /// The CpListDomain is stored in the row's Tag so that selection, the detail button and the
        /// logo lookup can get back to it.
        /// </summary>
        private Row BuildListItem(QianniuDeliveryCprenderResponse.CpListDomain render)
        {
            // Cells must follow the column order set in InitializeComponent: image, name, collect
            // time, unreachable count, price, detail button. ActualPrice is in hundredths of a
            // yuan, so 1234 shows as "12.34元".
            Row row = new Row(new Cell[]{
                new Cell("", Evmenia.DranoNo.Windows.Properties.Resources.icon_product),
                new Cell(render.CpName),
                new Cell(render.CollectTime),
                new Cell(SumUnreachables(render.PackageList)),
                new Cell(Math.Round(render.ActualPrice * 0.01,2).ToString() + "元"),
                new Cell("运费明细")
            });
            row.Tag = render;

            return row;
        }

        /// <summary>
        /// Counts packages whose Valid flag is false and returns "无" for zero, otherwise the count
        /// as text. The detail button compares against that exact "无" string to detect the zero
        /// case.
        /// </summary>
        private String SumUnreachables(List<QianniuDeliveryCprenderResponse.PackageListDomain> list)
        {
            int count = 0;
            foreach (QianniuDeliveryCprenderResponse.PackageListDomain item in list)
            {
                if (!item.Valid) count++;
            }
            if (count <= 0)
            {
                return "无";
            }
            else
            {
                return count.ToString();
            }

        }

        /// <summary>
        /// Rows without a logo keep the default product icon, and no worker is queued for them.
        /// </summary>
        private void LoadImage(QianniuDeliveryCprenderResponse.CpListDomain render)
        {
            if (render.Logo != null)
            {
                BackgroundWorker requestImgWorker = new BackgroundWorker();
                // Registered before it starts, so a reload that follows right away can still
                // cancel it.
                loadImageThreadList.Add(requestImgWorker);

                requestImgWorker.DoWork += new DoWorkEventHandler(requestImgWorker_DoWork);
                requestImgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImgWorker_RunWorkerCompleted);
                requestImgWorker.WorkerSupportsCancellation = true;

                ItemAsyncImage argu = new ItemAsyncImage();
                argu.ImgUrl = render.Logo;
                // The carrier code goes with the image so the completion handler can find the row
                // again, because rows may be cleared and rebuilt while the download runs.
                argu.ItemTag = render.CpCode;
                argu.Thread = requestImgWorker;

                requestImgWorker.RunWorkerAsync(argu);
            }
        }

        /// <summary>
        /// Runs on a pool thread. It stops early if cancellation was already requested; otherwise
        /// it downloads the logo with a 15-second timeout and scales it to 32×32, matching the
        /// image column width and the row height.
        /// </summary>
        void requestImgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ItemAsyncImage argu = e.Argument as ItemAsyncImage;

            try
            {
                if (argu.Thread.CancellationPending)
                {
                    e.Result = null;
                    return;
                }

                WebRequest req = WebRequest.Create(argu.ImgUrl);
                req.Timeout = 15 * 1000;
                using (WebResponse resp = req.GetResponse())
                using (Stream stream = resp.GetResponseStream())
                using (Image source = Image.FromStream(stream))
                {
                    // A new Bitmap is built from the decoded image before the using blocks dispose
                    // the response, stream and source image.
                    argu.Image = ImageLoader.CutForCustom(new Bitmap(source), 32, 32, 80);
                }

                // A successful download returns the argument itself; any exception in the try
                // block instead yields null, and the row keeps its icon.
                e.Result = argu;
            }
            catch (System.Exception) { e.Result = null; }
        }

        /// <summary>
        /// Puts a downloaded logo on the first row whose carrier code matches; failed or cancelled
        /// downloads change nothing.
        /// </summary>
        void requestImgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            if (e.Result != null)
            {
                ItemAsyncImage render = e.Result as ItemAsyncImage;
                // A worker cancelled after its download already finished still reaches this
                // handler, so the flag is checked again to keep old images out of a reloaded grid.
                if (render.Thread.CancellationPending) return;

                if (render.Image != null)
                {
                    for (int i = 0, k = this.grdItemsRows.Rows.Count; i < k; i++)
                    {
                        if (((QianniuDeliveryCprenderResponse.CpListDomain)this.grdItemsRows.Rows[i].Tag).CpCode.Equals(render.ItemTag))
                        {
                            this.grdItemsRows.Rows[i].Cells[0].Image = render.Image;
                            break;//跳出查找
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only requests cancellation. Workers already inside a network call run to completion and
        /// are filtered out by the checks in their handlers.
        /// </summary>
        private void CancelLoadImage()
        {
            if (loadImageThreadList != null)
            {
                foreach (BackgroundWorker item in loadImageThreadList)
                {
                    item.CancelAsync();
                }
            }
        }

        /// <summary>
        /// Opens the organisation editor for this shop. On OK it reads the cached ShopMail again
        /// and, only when newAddress != oldAddress holds, rebinds the labels and reloads the
        /// quotes, since carriers and prices depend on the sender address.
        /// </summary>
        private void lnkModifyAddress_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShopMail oldAddress = AppCache.GetShopMail(this.sellerNick);
            DlgOrganInfo dlgOrgan = new DlgOrganInfo() { Shop = this.sellerNick };
            if (dlgOrgan.ShowDialog(this).Equals(DialogResult.OK))
            {
                ShopMail newAddress = AppCache.GetShopMail(this.sellerNick);
                if (newAddress != oldAddress)
                {
                    BindShopMail(newAddress);
                    LoadCpRender();
                }
            }
        }

        /// <summary>
        /// Copies sender fields from a ShopMail into every package; the third address part goes to
        /// SenderTown and the fourth to SenderAddress.
        /// </summary>
        private void UpdateExpressMessages(ShopMail shopMail)
        {
            if (this.ExpressList != null)
            {
                foreach (ExpressMessage item in this.ExpressList)
                {
                    item.SenderName = shopMail.ContactMan;
                    item.SenderOrgan = shopMail.Name;

                    String[] splitAr = shopMail.Address.Split('|');
                    if (splitAr.Length >= 1) item.SenderProvince = splitAr[0];
                    if (splitAr.Length >= 2) item.SenderCity = splitAr[1];
                    if (splitAr.Length >= 3) item.SenderTown = splitAr[2];
                    if (splitAr.Length >= 4) item.SenderAddress = splitAr[3];

                    // The parts are joined without separators: "A", "B", "C", "D" give a forepart
                    // of "ABC" and a full address of "ABCD".
                    item.SenderForepartAdd = item.SenderProvince + item.SenderCity + item.SenderTown;
                    item.SenderFullAddress = item.SenderProvince + item.SenderCity + item.SenderTown + item.SenderAddress;

                    item.SenderZipcode = shopMail.Postcode;
                    item.SenderTel = shopMail.Tel;
                    item.SenderMobile = shopMail.ContactTel;
                }
            }
        }


        /// <summary>
        /// Reacts only to the detail button cell. With no unreachable packages it shows a notice
        /// and stops; otherwise it lists each unreachable package's receiver name, phone, city,
        /// district, detail and reason.
        /// </summary>
        private void grdItems_CellButtonClicked(object sender, XPTable.Events.CellButtonEventArgs e)
        {
            if ("运费明细".Equals(e.Cell.Text))
            {
                QianniuDeliveryCprenderResponse.CpListDomain render = e.Cell.Row.Tag as QianniuDeliveryCprenderResponse.CpListDomain;

                if (SumUnreachables(render.PackageList).Equals("无"))
                {
                    MessageBox.Show("尚未支持查看明细");
                    return;
                }

                List<String> invalids = new List<string>();
                foreach (QianniuDeliveryCprenderResponse.PackageListDomain item in render.PackageList)
                {
                    if (!item.Valid)
                    {
                        invalids.Add(string.Format("{0}({1}) {2} {3}", item.Receiver.Name, item.Receiver.Phone, item.Receiver.City + item.Receiver.District + item.Receiver.Detail, item.InvalidReason));
                    }
                }

                StringBuilder builder = new StringBuilder("不可到达原因：\n");

                // The message is capped at ten reason lines, however many packages are
                // unreachable.
                int idx = 0;
                foreach (String msg in invalids)
                {
                    builder.AppendLine(msg);
                    idx++;
                    if (idx >= 10)
                    {
                        break;
                    }
                }
                MessageBox.Show(builder.ToString());
            }
        }

        /// <summary>
        /// Setting Cancel closes the modal dialog; btnCancel also has DialogResult Cancel set in
        /// the designer.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.CheckAgreement();
        }

        //寄件确认
        private void CheckAgreement()
        {
            // First step of the send chain. Each step runs its request on a worker and starts the
            // next step from its completion handler, which fixes the order: agreement, pending
            // payments, optional payment, submit.
            BackgroundWorker requestGetWorker = new BackgroundWorker();
            requestGetWorker.WorkerSupportsCancellation = true;
            requestGetWorker.DoWork += new DoWorkEventHandler(requestGetWorker_DoWork);
            requestGetWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestGetWorker_RunWorkerCompleted);
            requestGetWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Asks whether the seller has signed the service agreement for the WAYBILL channel from a
        /// PC client.
        /// </summary>
        void requestGetWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            QianniuDeliveryAgreementQueryRequest request = new QianniuDeliveryAgreementQueryRequest();
            QianniuDeliveryAgreementQueryRequest.AgreementQueryTopRequestDomain param = new QianniuDeliveryAgreementQueryRequest.AgreementQueryTopRequestDomain();

            param.Channel = "WAYBILL";
            param.Client = "PC";

            request.AgreementQueryTopRequest_ = param;

            QianniuDeliveryAgreementQueryResponse response = client.Request(request);
            e.Result = response;
        }

        /// <summary>
        /// An error or a null response is shown to the user. An unsigned agreement opens
        /// DlgTbPostAgreement with the same nick and client. Only a signed agreement moves on to
        /// CheckNopay.
        /// </summary>
        void requestGetWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            Utility.CancelWait(this);

            QianniuDeliveryAgreementQueryResponse response = e.Result as QianniuDeliveryAgreementQueryResponse;
            if (response != null)
            {
                if (response.IsError)
                {
                    String msgStr = response.SubErrMsg;
                    if (string.IsNullOrEmpty(msgStr)) msgStr = response.ErrMsg + "," + response.SubErrCode;

                    MessageBox.Show("检测服务协议时出错：" + msgStr);
                    return;
                }
                else if (response.Model.IsSign == false)
                {
                    DlgTbPostAgreement dlgAgreement = new DlgTbPostAgreement(response.Model.Agreement) { SellerNick = this.sellerNick, TopClient = this.client };
                    // No further step starts after the agreement dialog, whatever it returns, so
                    // sending needs another press of the button.
                    if (dlgAgreement.ShowDialog().Equals(DialogResult.Yes))
                    {
                        return;
                    }
                }
                else//已签署协议
                {
                    CheckNopay();
                }
            }
            else
            {
                MessageBox.Show("无法访问淘宝服务");
            }
        }

        //查询代付款
        private void CheckNopay()
        {
            BackgroundWorker requestNoPaysWorker = new BackgroundWorker();
            requestNoPaysWorker.WorkerSupportsCancellation = true;
            requestNoPaysWorker.DoWork += new DoWorkEventHandler(requestNoPaysWorker_DoWork);
            requestNoPaysWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestNoPaysWorker_RunWorkerCompleted);
            requestNoPaysWorker.RunWorkerAsync();
        }

        void requestNoPaysWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            QianniuDeliveryWaitpayQueryRequest request = new QianniuDeliveryWaitpayQueryRequest();
            QianniuDeliveryWaitpayQueryResponse response = client.Request(request);
            e.Result = response;
        }

        /// <summary>
        /// With NeedPay true it totals the pending fees and asks the user to confirm payment; with
        /// nothing pending it goes straight to SubmitPost.
        /// </summary>
        void requestNoPaysWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            Utility.CancelWait(this);

            QianniuDeliveryWaitpayQueryResponse response = e.Result as QianniuDeliveryWaitpayQueryResponse;
            if (response != null)
            {
                if (response.IsError)
                {
                    string msgStr = response.SubErrMsg;
                    if (string.IsNullOrEmpty(msgStr)) msgStr = response.ErrMsg + "," + response.SubErrCode;

                    MessageBox.Show("检测待付款包裹时出错：" + msgStr);
                    return;
                }
                else if ("true".Equals(response.Result.Success) == false)
                {
                    // Success arrives as text, so anything other than the exact string "true"
                    // counts as a failure.
                    MessageBox.Show("检测待付款包裹时出错：" + response.Result.ResErrMsg);
                    return;
                }
                else if (response.Result.Model.NeedPay)
                {
                    // Fees are summed in hundredths of a yuan and shown rounded to whole yuan,
                    // e.g. 1200 + 340 = 1540 → 15.4 → "15".
                    double total = 0.0;
                    foreach (QianniuDeliveryWaitpayQueryResponse.DeliverOrderDetailResponseDomain item in response.Result.Model.WaitPayList)
                    {
                        total += item.Fee;
                    }
                    string content = string.Format("您有{0}个包裹未支付，共计{1}元，请支付后再继续\n\n“{2}”的支付宝签约了免密支付，请确保账号余额充足。", response.Result.Model.WaitPayList.Count, Math.Round(total / (double)100).ToString(), this.sellerNick);
                    // Declining the confirmation ends the chain with nothing submitted.
                    if (Utility.ShowConfirmDialog(content))
                    {
                        ConfirmPayment();
                    }
                }
                else
                {
                    SubmitPost();
                }
            }
            else
            {
                MessageBox.Show("无法访问淘宝服务");
            }
        }

        //确认付款
        private void ConfirmPayment()
        {
            BackgroundWorker requestConfirmPaymentWorker = new BackgroundWorker();
            requestConfirmPaymentWorker.WorkerSupportsCancellation = true;
            requestConfirmPaymentWorker.DoWork += new DoWorkEventHandler(requestConfirmPaymentWorker_DoWork);
            requestConfirmPaymentWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestConfirmPaymentWorker_RunWorkerCompleted);
            requestConfirmPaymentWorker.RunWorkerAsync();
        }

        /// <summary>
        /// The pay request carries no parameters; the completion handler goes on to SubmitPost only
        /// when the call succeeds and Success is "true".
        /// </summary>
        void requestConfirmPaymentWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            QianniuDeliveryOrderPayRequest request = new QianniuDeliveryOrderPayRequest();
            QianniuDeliveryOrderPayResponse response = client.Request(request);
            e.Result = response;
        }

        void requestConfirmPaymentWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            Utility.CancelWait(this);

            QianniuDeliveryOrderPayResponse response = e.Result as QianniuDeliveryOrderPayResponse;
            if (response != null)
            {
                if (response.IsError)
                {
                    String msgStr = response.SubErrMsg;
                    if (string.IsNullOrEmpty(msgStr)) msgStr = response.ErrMsg + "," + response.SubErrCode;

                    MessageBox.Show("支付包裹费用时出错：" + msgStr);
                    return;
                }
                else if ("true".Equals(response.Result.Success) == false)
                {
                    MessageBox.Show("支付包裹费用时出错：" + response.Result.ResErrMsg);
                    return;
                }

                SubmitPost();
            }
            else
            {
                MessageBox.Show("无法访问淘宝服务");
            }
        }


        //提交寄件
        private void SubmitPost()
        {
            // Takes the first selected grid row as the chosen carrier, asks for confirmation
            // showing its package count and price, then submits that quote on a worker. With no
            // selection it only prompts the user to pick a carrier.
            if (grdItems.SelectedItems.Length > 0)
            {
                QianniuDeliveryCprenderResponse.CpListDomain param = grdItems.SelectedItems[0].Tag as QianniuDeliveryCprenderResponse.CpListDomain;
                // The package count and the price come from the chosen carrier's quote, not from
                // ExpressList.
                string content = string.Format("确定将这{0}个包裹(运费{1}元)由{2}邮寄吗？", param.PackageList.Count, Math.Round(param.ActualPrice * 0.01, 2).ToString(), param.CpName);

                if (Utility.ShowConfirmDialog(content))
                {
                    BackgroundWorker requestSubmitWorker = new BackgroundWorker();
                    requestSubmitWorker.WorkerSupportsCancellation = true;
                    requestSubmitWorker.DoWork += new DoWorkEventHandler(requestSubmitWorker_DoWork);
                    requestSubmitWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestSubmitWorker_RunWorkerCompleted);
                    requestSubmitWorker.RunWorkerAsync(param);
                }
            }
            else
            {
                MessageBox.Show("请点击选择寄件的物流公司");
            }
        }

        /// <summary>
        /// Builds the submit request from the chosen quote, using the same sender mapping as the
        /// quote request, the carrier's code and channel, and each quoted package's id and weight
        /// as the quote returned them.
        /// </summary>
        void requestSubmitWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            QianniuDeliveryCprenderResponse.CpListDomain param = (e.Argument as QianniuDeliveryCprenderResponse.CpListDomain);

            QianniuDeliverySubmitRequest request = new QianniuDeliverySubmitRequest();
            QianniuDeliverySubmitRequest.CpSubmitTopRequestDomain parameter = new QianniuDeliverySubmitRequest.CpSubmitTopRequestDomain();

            QianniuDeliverySubmitRequest.AddressVODomain sender1 = new QianniuDeliverySubmitRequest.AddressVODomain();
            String[] splitAr = shopMail.Address.Split('|');
            if (splitAr.Length >= 1) sender1.Province = splitAr[0];
            if (splitAr.Length >= 2) sender1.City = splitAr[1];
            if (splitAr.Length >= 3) sender1.District = splitAr[2];
            if (splitAr.Length >= 4) sender1.Detail = splitAr[3];

            sender1.Town = "街道";
            sender1.Name = this.shopMail.ContactMan;
            sender1.Phone = this.shopMail.ContactTel;

            if (string.IsNullOrEmpty(sender1.Phone))
            {
                sender1.Phone = this.shopMail.Tel;
            }
            parameter.Sender = sender1;


            parameter.CpCode = param.CpCode;
            parameter.Channel = param.Channel;

            List<QianniuDeliverySubmitRequest.PackageVODomain> packageList = new List<QianniuDeliverySubmitRequest.PackageVODomain>();
            foreach (QianniuDeliveryCprenderResponse.PackageListDomain row in param.PackageList)
            {
                QianniuDeliverySubmitRequest.PackageVODomain one = new QianniuDeliverySubmitRequest.PackageVODomain();
                packageList.Add(one);

                one.PackageId = row.PackageId;
                one.Weight = row.Weight;
            }

            parameter.PackageList = packageList;
            request.CpSubmitTopRequest_ = parameter;

            QianniuDeliverySubmitResponse response = client.Request(request);

            // Local records are updated here on the worker thread, before the UI sees the
            // response, and only for packages that got a mail number and match a message that has
            // a Trade.
            if (response != null && !response.IsError && response.Model != null && response.Model.PackageList != null)
            {
                foreach (QianniuDeliverySubmitResponse.PackageSubmitResultVODomain item in response.Model.PackageList)
                {
                    ExpressMessage em = this.FindExpressMessage(item.PackageId);

                    if (em != null && em.Trade != null && !string.IsNullOrEmpty(item.MailNo))
                    {
                        // A package id can hold several order ids separated by commas, e.g.
                        // "101,102"; each one is recorded with the same mail number.
                        string[] tryOrderIds = item.PackageId.Split(',');
                        foreach (string tryOrderId in tryOrderIds)
                        {
                            em.Trade.Status = "WAIT_BUYER_CONFIRM_GOODS";
                            // A local trade record is created first when FindTrade returns zero or
                            // less for that order id.
                            if (TradeStatusManager.FindTrade(Utility.ParseLong(tryOrderId)) <= 0)
                            {
                                TradeStatusManager.CreateTrade(sellerNick, Utility.ParseLong(tryOrderId), em.OrderNick, em.Trade.Created, em.Trade.Modified);
                            }
                            // The company code is derived from the response's carrier code through
                            // WlbBase.CpCodeToCompanyCode.
                            TradeStatusManager.SaveExpressInfo(Utility.ParseLong(tryOrderId), WlbBase.CpCodeToCompanyCode(response.Model.CpCode), item.MailNo);
                            if (Utility.IsTBTrade(this.sellerNick))
                            {
                                // Each order id is queued with the "QIMEN_ERP_CHECK" tag only for
                                // sellers where IsTBTrade holds.
                                Main.PushTBTradeTraceToQueue(tryOrderId, this.sellerNick, "QIMEN_ERP_CHECK");
                            }
                        }
                    }
                }
            }

            e.Result = response;
        }

        /// <summary>
        /// Reports the outcome and closes with OK whenever the call itself succeeded, even if some
        /// packages failed.
        /// </summary>
        void requestSubmitWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            Utility.CancelWait(this);

            QianniuDeliverySubmitResponse response = e.Result as QianniuDeliverySubmitResponse;
            if (response != null)
            {
                if (response.IsError)
                {
                    String msgStr = response.SubErrMsg;
                    if (string.IsNullOrEmpty(msgStr)) msgStr = response.ErrMsg + "," + response.SubErrCode;

                    MessageBox.Show("提交寄件时出错：" + msgStr);
                    return;
                }
                else if (!response.Succ)
                {
                    MessageBox.Show("提交寄件时出错：" + response.ResErrMsg);
                    return;
                }
                else
                {
                    // Packages with a mail number count as sent. Each other package adds its fail
                    // message once, and duplicate messages are dropped.
                    List<string> errs = new List<string>();
                    foreach (QianniuDeliverySubmitResponse.PackageSubmitResultVODomain row in response.Model.PackageList)
                    {
                        if (!string.IsNullOrEmpty(row.MailNo))
                        {
                            this.SuccessCount += 1;
                        }
                        else if (!string.IsNullOrEmpty(row.FailMsg) && !errs.Contains(row.FailMsg))
                        {
                            errs.Add(row.FailMsg);
                        }
                    }
                    
                    // Compares SuccessCount with this response's package count. Example: 5
                    // packages, 3 with mail numbers, give "成功寄件3个，失败2个" followed by up to ten
                    // distinct reasons.
                    if (this.SuccessCount < response.Model.PackageList.Count)
                    {
                        StringBuilder builder = new StringBuilder();
                        int idx = 0;
                        foreach (string msg in errs)
                        {
                            builder.AppendLine(msg);
                            idx++;
                            if (idx >= 10)
                            {
                                break;
                            }
                        }
                        MessageBox.Show(string.Format("成功寄件{0}个，失败{1}个：\n{2}", this.SuccessCount, response.Model.PackageList.Count - this.SuccessCount, builder));
                    }
                    else
                    {
                        MessageBox.Show(string.Format("成功寄件{0}个，请提前打包好包裹等待快递员来揽收", this.SuccessCount));
                    }

                    this.DialogResult = DialogResult.OK;
                }
            }
            else
            {
                MessageBox.Show("无法访问淘宝服务");
            }
        }

        /// <summary>
        /// Linear search that needs the whole AllOrderIds string to match exactly; returns null
        /// when no package matches.
        /// </summary>
        private ExpressMessage FindExpressMessage(string pid)
        {
            foreach (ExpressMessage row in this.ExpressList)
            {
                if (pid.Equals(row.AllOrderIds)) return row;
            }
            return null;
        }

        /// <summary>
        /// Designer dispose pattern; only the components container is disposed here before the base
        /// class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: sender panel and title docked at the top, the carrier grid filling the
        /// middle and the button bar at the bottom. The sample label texts are replaced at runtime.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlButtonBar = new TableLayoutPanel();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.panel1 = new Panel();
            this.lnkModifyAddress = new LinkLabel();
            this.labAddress = new Label();
            this.labName = new Label();
            this.label1 = new Label();
            this.panel2 = new Panel();
            this.labTitle = new Label();
            this.grdItemsCols = new ColumnModel();
            this.colImage = new ImageColumn();
            this.colName = new TextColumn();
            this.colTime = new TextColumn();
            this.colValids = new TextColumn();
            this.colPrice = new TextColumn();
            this.colToDetail = new ButtonColumn();
            this.grdItemsRows = new TableModel();
            this.grdItems = new Table();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((ISupportInitialize)(this.grdItems)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = DockStyle.Bottom;
            this.pnlButtonBar.Location = new Point(15, 663);
            this.pnlButtonBar.Margin = new Padding(6);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 140F));
            this.pnlButtonBar.Size = new Size(1080, 140);
            this.pnlButtonBar.TabIndex = 6;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new Point(320, 12);
            this.flowLayoutPanel1.Margin = new Padding(6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(440, 116);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnOK.Location = new Point(20, 20);
            this.btnOK.Margin = new Padding(20);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(180, 76);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "寄件(&A)";
            this.btnOK.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Image = Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new Point(240, 20);
            this.btnCancel.Margin = new Padding(20);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(180, 76);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.OldLace;
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lnkModifyAddress);
            this.panel1.Controls.Add(this.labAddress);
            this.panel1.Controls.Add(this.labName);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(15, 15);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(1080, 88);
            this.panel1.TabIndex = 7;
            // 
            // lnkModifyAddress
            // 
            this.lnkModifyAddress.AutoSize = true;
            this.lnkModifyAddress.Location = new Point(905, 51);
            this.lnkModifyAddress.Name = "lnkModifyAddress";
            this.lnkModifyAddress.Size = new Size(154, 24);
            this.lnkModifyAddress.TabIndex = 2;
            this.lnkModifyAddress.TabStop = true;
            this.lnkModifyAddress.Text = "修改寄件信息";
            this.lnkModifyAddress.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkModifyAddress_LinkClicked);
            // 
            // labAddress
            // 
            this.labAddress.AutoSize = true;
            this.labAddress.Location = new Point(137, 11);
            this.labAddress.Name = "labAddress";
            this.labAddress.Size = new Size(922, 24);
            this.labAddress.TabIndex = 1;
            this.labAddress.Text = "某省 某市 某区 某街道 示例路1号 示例小区 1栋1单元101";
            // 
            // labName
            // 
            this.labName.AutoSize = true;
            this.labName.Location = new Point(137, 51);
            this.labName.Name = "labName";
            this.labName.Size = new Size(226, 24);
            this.labName.TabIndex = 0;
            this.labName.Text = "李先生 13000000000";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(10, 11);
            this.label1.Name = "label1";
            this.label1.Size = new Size(130, 24);
            this.label1.TabIndex = 0;
            this.label1.Text = "寄件地址：";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.labTitle);
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Location = new Point(15, 103);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(1080, 60);
            this.panel2.TabIndex = 8;
            // 
            // labTitle
            // 
            this.labTitle.AutoSize = true;
            this.labTitle.Location = new Point(10, 18);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new Size(262, 24);
            this.labTitle.TabIndex = 1;
            this.labTitle.Text = "选择物流(共5个包裹)：";
            // 
            // grdItemsCols
            // 
            this.grdItemsCols.Columns.AddRange(new Column[] {
            this.colImage,
            this.colName,
            this.colTime,
            this.colValids,
            this.colPrice,
            this.colToDetail});
            this.grdItemsCols.HeaderHeight = 22;
            // 
            // colImage
            // 
            this.colImage.Selectable = false;
            this.colImage.Width = 32;
            // 
            // colName
            // 
            this.colName.Editable = false;
            this.colName.Sortable = false;
            this.colName.Text = "物流公司";
            this.colName.Width = 100;
            // 
            // colTime
            // 
            this.colTime.Editable = false;
            this.colTime.Sortable = false;
            this.colTime.Text = "揽收时间";
            this.colTime.Width = 190;
            // 
            // colValids
            // 
            this.colValids.Alignment = ColumnAlignment.Right;
            this.colValids.Editable = false;
            this.colValids.Text = "不可达";
            this.colValids.Width = 60;
            // 
            // colPrice
            // 
            this.colPrice.Alignment = ColumnAlignment.Right;
            this.colPrice.Editable = false;
            this.colPrice.Text = "预估运费";
            this.colPrice.Width = 70;
            // 
            // colToDetail
            // 
            this.colToDetail.Text = "运费明细";
            this.colToDetail.Width = 70;
            // 
            // grdItemsRows
            // 
            this.grdItemsRows.RowHeight = 32;
            // 
            // grdItems
            // 
            this.grdItems.ColumnModel = this.grdItemsCols;
            this.grdItems.Dock = DockStyle.Fill;
            this.grdItems.EditStartAction = XPTable.Editors.EditStartAction.CustomKey;
            this.grdItems.FullRowSelect = true;
            this.grdItems.GridLines = GridLines.Both;
            this.grdItems.Location = new Point(15, 163);
            this.grdItems.Margin = new Padding(6);
            this.grdItems.Name = "grdItems";
            this.grdItems.Size = new Size(1080, 500);
            this.grdItems.TabIndex = 13;
            this.grdItems.TableModel = this.grdItemsRows;
            this.grdItems.Text = "table1";
            this.grdItems.CellButtonClicked += new XPTable.Events.CellButtonEventHandler(this.grdItems_CellButtonClicked);
            // 
            // DlgTbPost
            // 
            this.AutoScaleDimensions = new SizeF(12F, 24F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1110, 803);
            this.Controls.Add(this.grdItems);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlButtonBar);
            this.MinimizeBox = false;
            this.Name = "DlgTbPost";
            this.Padding = new Padding(15, 15, 15, 0);
            this.Text = "淘宝寄件 - 选择物流";
            this.Load += new EventHandler(this.DlgTbPost_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((ISupportInitialize)(this.grdItems)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
