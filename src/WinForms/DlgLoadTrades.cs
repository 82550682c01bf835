/*
 * Downloads a shop's orders into the local store on a background worker and shows the progress in
 * a small dialog. The worker first uploads locally changed trade statuses through
 * SubmitUpdateStatus and reads the status watermark. It then picks a per-platform Request method
 * from the prefix of SellerNick; a nick with none of the listed prefixes goes to RequestData,
 * which fetches a prepared file from the RDS server and parses it with ImportTradeFromFile. Most
 * platform methods clamp the window start to 30 days back, save trades, then call
 * DownloadTradeStatus. Progress 0–100 drives the bar, 999 switches to a manual import mode, and
 * the completion handler closes with OK, starts another batch, or shows the error.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Jayrock.Json;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Top.Api.Domain;
using Top.Api.Response;
using Top.Api.Util;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// Set SellerNick before showing this dialog, because Load closes the form at once when the
    /// nick is null or empty.
    /// </summary>
    public  class DlgLoadTrades : Form
    {
        private IContainer components;
        /// <summary>
        /// Shop nick whose prefix, such as "JD:" or "PD:", selects the download path; a nick with
        /// none of the listed prefixes uses the RDS file path in RequestData.
        /// </summary>
        private string sellerNick;
        /// <summary>
        /// Status watermark written by the worker's DoWork; ImportTradeFromFile reads it again when
        /// the file's status line is "null", so DoWork must set it before any import runs.
        /// </summary>
        private string statusModified;
        /// <summary>
        /// True while a download or import worker runs, so FormClosing asks for confirmation only
        /// then; DoWork sets it on the worker thread and the completion handlers clear it.
        /// </summary>
        private bool onRunning;
        /// <summary>
        /// Number of trades parsed from the RDS file in the last import; RequestData resets it to 0
        /// and the completion handler compares it with 1000 to decide on another batch.
        /// </summary>
        private int tbTradesCount;

        public string SellerNick
        {
            get { return sellerNick; }
            set { sellerNick = value; }
        }

        public DlgLoadTrades()
        {
            InitializeComponent();
        }

        private void DlgLoadTrades_Load(object sender, EventArgs e)
        {
            // An empty nick leaves nothing to download, so the form shows a message and closes
            // without starting a worker.
            if (string.IsNullOrEmpty(SellerNick))
            {
                MessageBox.Show("没有店铺");
                Close();
            }
            else
            {
                DownloadTrades(string.Empty);
            }
        }

        /// <summary>
        /// Resets the labels and the bar and starts a worker; it runs on load and again from the
        /// completion handler for each further batch, with initMsg shown in black rather than the
        /// red used for errors.
        /// </summary>
        private void DownloadTrades(string initMsg)
        {
            labNick.Text = SellerNick;
            labProgress.Text = "..%";
            progressBar1.Maximum = 100;
            progressBar1.Value = 0;
            labError.Text = initMsg;
            labError.ForeColor = Color.Black;
            // A fresh worker is created on each call, so each batch restart wires its own
            // handlers.
            BackgroundWorker requestDataWorker = new BackgroundWorker();
            requestDataWorker.DoWork += requestDataWorker_DoWork;
            requestDataWorker.WorkerReportsProgress = true;
            requestDataWorker.ProgressChanged += requestDataWorker_ProgressChanged;
            requestDataWorker.RunWorkerCompleted += requestDataWorker_RunWorkerCompleted;
            requestDataWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread; the string left in e.Result is the outcome RunWorkerCompleted
        /// reads, where null or empty means success.
        /// </summary>
        private void requestDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            onRunning = true;
            // Local status changes go up before anything is read, so a failed upload ends the run
            // with its message plus a prompt to refresh, and nothing is downloaded.
            string result = SubmitUpdateStatus();
            if (!string.IsNullOrEmpty(result))
            {
                e.Result = result + "，请重新刷新";
            }
            else
            {
                //先提交再读取
                statusModified = null;
                // DateTime.MinValue means no watermark is stored, leaving statusModified null;
                // DownloadTradeStatus and RequestData then fall back to 30 days back.
                DateTime date = TradeStatusManager.GetTopTradeStatusLastUpdated(SellerNick);
                if (!date.Equals(DateTime.MinValue))
                {
                    statusModified = date.ToString("yyyy-MM-dd HH:mm:ss");
                }
                Utility.WriteLine(SellerNick + " statusModified:" + statusModified);
                // Each prefix routes to its own platform method, which downloads trades and then
                // statuses; the first matching prefix returns, so the later checks and the RDS
                // path are skipped.
                if (SellerNick.StartsWith("JD:"))
                {
                    result = RequestJDDataV2(sender as BackgroundWorker, SellerNick, statusModified);
                    e.Result = result;
                    return;
                }
                if (SellerNick.StartsWith("AL:"))
                {
                    result = RequestAlibabaData(sender as BackgroundWorker, SellerNick, statusModified);
                    e.Result = result;
                    return;
                }
                if (SellerNick.StartsWith("AS:"))
                {
                    result = RequestAlibabaASCPData(sender as BackgroundWorker, SellerNick, statusModified);
                    e.Result = result;
                    return;
                }
                if (SellerNick.StartsWith("WD:"))
                {
                    result = RequestWDData(sender as BackgroundWorker, SellerNick, statusModified);
                    e.Result = result;
                    return;
                }
                if (SellerNick.StartsWith("YZ:"))
                {
                    result = RequestYZData(sender as BackgroundWorker, SellerNick, statusModified);
                    e.Result = result;
                    return;
                }
                if (SellerNick.StartsWith("ZH:"))
                {
                    result = RequestZhe800Data(sender as BackgroundWorker, SellerNick, statusModified);
                    e.Result = result;
                    return;
                }
                if (SellerNick.StartsWith("PD:"))
                {
                    result = RequestPDDData(sender as BackgroundWorker, SellerNick, statusModified);
                    e.Result = result;
                    return;
                }
                if (SellerNick.StartsWith("DY:"))
                {
                    result = RequestDYData(sender as BackgroundWorker, SellerNick, statusModified);
                    e.Result = result;
                    return;
                }
                if (SellerNick.StartsWith("KS:"))
                {
                    result = RequestKSData(sender as BackgroundWorker, SellerNick, statusModified);
                    e.Result = result;
                    return;
                }
                if (SellerNick.StartsWith("HS:"))
                {
                    result = RequestXHSData(sender as BackgroundWorker, SellerNick, statusModified);
                    e.Result = result;
                    return;
                }
                if (SellerNick.StartsWith("WX:"))
                {
                    result = RequestWXData(sender as BackgroundWorker, SellerNick, statusModified);
                    e.Result = result;
                    return;
                }
                if (SellerNick.StartsWith("DW:"))
                {
                    result = RequestDWData(sender as BackgroundWorker, SellerNick, statusModified);
                    e.Result = result;
                    return;
                }
                // Nicks without a listed prefix take the RDS path, which needs the trade watermark
                // and, unless disabled, the fenxiao watermark.
                string lastModified = TBTradeManager.GetLastModified(SellerNick, false);
                string fenxiaoModified = null;
                // The nick counts as excluded only when the nick followed by a comma appears in
                // UnfenxiaoNicks. "no" is then sent in place of a watermark, and CutOff30Day
                // passes it through unchanged because it is shorter than 11 characters.
                if (Utility.EnableFenXiao && UserSetting.UnfenxiaoNicks.IndexOf(SellerNick + ",") < 0)
                {
                    fenxiaoModified = TBTradeManager.GetLastModified(SellerNick, true);
                }
                else
                {
                    fenxiaoModified = "no";
                }
                result = RequestData(sender as BackgroundWorker, SellerNick, lastModified, statusModified, fenxiaoModified);
                e.Result = result;
            }
        }

        /// <summary>
        /// Pages through orders from the trade watermark to now, saving each page as it arrives,
        /// then pulls remarks modified in the same window and finally the status records; returns
        /// null on success or the first error.
        /// </summary>
        private string RequestJDDataV2(BackgroundWorker backgroundWorker, string SellerNick, string statusModified)
        {
            TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(SellerNick);
            if (taobaoStatus == null)
            {
                return "店铺未授权，请重新授权！";
            }
            
            // For ticket organisations outside this list and nicks other than the named test shop,
            // product references changed since their last stored time are refreshed first;
            // progress 1 is reported only in this branch, 2 always.
            if (!Utility.Ticket.OrganId.Equals("00001466")
                && !Utility.Ticket.OrganId.Equals("00043431")
                && !Utility.Ticket.OrganId.Equals("00020214")
                && !Utility.Ticket.OrganId.Equals("00008649") 
                && !Utility.Ticket.OrganId.Equals("00001470")
                && !Utility.Ticket.OrganId.Equals("00034164")
                && !taobaoStatus.Nick.Equals("JD:服务市场测试店铺"))
            {
                List<ProductReference> productReferenceList = JdUtil.RequestNewWareListV2(taobaoStatus.Nick, taobaoStatus.SessionKey, ProductReferenceManager.FindLastModified(taobaoStatus.Nick));
                backgroundWorker.ReportProgress(1);
                if (productReferenceList.Count > 0)
                {
                    ProductReferenceManager.SaveProductReferences(productReferenceList);
                }
            }
            backgroundWorker.ReportProgress(2);
            int progressStart = 2;

            string error;
            error = null;
            int totalCount = 0;
            int downloadCount = 0;
            int pageSize = 40;
            DateTime curTime = AppCache.SystemTime;
            string tradeModified = TBTradeManager.GetLastModified(SellerNick, false);
            bool progressive = false;
            // Comparing strings works as time comparison because both sides use the fixed
            // "yyyy-MM-dd HH:mm:ss" format. A missing watermark or one older than 30 days restarts
            // 30 days back and marks the run progressive, which enables the empty-first-page
            // message below.
            if (string.IsNullOrEmpty(tradeModified)
                || tradeModified.CompareTo(AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
            {
                tradeModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
                progressive = true;
            }
            Utility.ExistsString("JD:示例店铺A", taobaoStatus.Nick);
            // Pages of 40 are requested until a short page arrives or the downloaded count reaches
            // the total taken from page 1. Example: a total of 95 gives pages of 40, 40 and 15,
            // and the third page ends the loop. end_date stays at curTime for every page.
            for (int pageNo = 1; pageNo <= 2147483647; pageNo++)
            {
                JsonObject jsonObj = new JsonObject();
                jsonObj.Put("token", taobaoStatus.SessionKey);
                jsonObj.Put("app_key", "YOUR_JD_APP_KEY");
                jsonObj.Put("start_date", tradeModified);
                jsonObj.Put("end_date", curTime);
                jsonObj.Put("page", pageNo.ToString());
                jsonObj.Put("page_size", pageSize.ToString());
                var result = JDCloudSDK.Evmenia.HuFuTools.PostHufuApi("jingdong.hufu.order.popOrderSearch", jsonObj.ToString());
                if (result.Error != null)
                {
                    error = result.Error.Message;
                    Utility.LogErr(error);
                    break;
                }

                int tradeCount = 0;
                // A parse error returns at once, skipping the remarks and status steps; a null
                // list with no error becomes a generic parse message and breaks out instead.
                List<Trade> tradeList = JdUtil.ParseTradesV3(SellerNick, result.Result, out tradeCount, out error);
                if (error != null)
                {
                    return error;
                }
                if (tradeList == null)
                {
                    error = "解析订单数据出错";
                    break;
                }
                if (tradeList.Count > 0)
                {
                    if (pageNo == 1)
                    {
                        totalCount = tradeCount;
                    }
                    TBTradeManager.SaveTrades(tradeList);
                    JdUtil.AsyncISVOrderInfoLog(SellerNick,tradeList,"1");
                    downloadCount += tradeList.Count;
                    if (totalCount > 0)
                    {
                        // Example: a total of 200 with 80 downloaded gives 2 + 80/200*90 = 38, so
                        // this phase fills roughly 2 to 92.
                        int progress = progressStart + (int)(totalCount <= 0 ? 0 : ((float)downloadCount / (float)totalCount * 90f));
                        backgroundWorker.ReportProgress(progress);
                    }
                }
                else if (progressive && pageNo == 1)
                {
                    // An empty first page on a progressive run is reported as an error about the
                    // delay after authorisation, and shop info is requested; the loop then ends
                    // because the page is shorter than pageSize.
                    error = "刚授权店铺，订单约有30分钟延时，等会再刷新";
                    JdUtil.RequestJdShopInfo(SellerNick, taobaoStatus.SessionKey, true);
                }
                // When page 1 is empty, totalCount stays 0, so 0 >= 0 also ends the loop.
                if (tradeList.Count < pageSize || (downloadCount >= totalCount))
                {
                    break;
                }
            }
            if (error != null)
            {
                return error;
            }
            else
            {
                // Remarks are fetched over the same window the orders used, from the possibly
                // clamped watermark to curTime, and saved only when some exist.
                string fastForwardStart = tradeModified;
                string fastForwardEnd = curTime.ToString("yyyy-MM-dd HH:mm:ss");
                Dictionary<long, object[]> orderRemarksDict = JdUtil.GetRemarksByModifyTime(taobaoStatus.SessionKey, fastForwardStart, fastForwardEnd);
                if (orderRemarksDict.Count > 0)
                {
                    TBTradeManager.SaveMemos(orderRemarksDict);
                }
            }
            // Status records come last, so any earlier error skips them and leaves the status
            // watermark where it was.
            DownloadTradeStatus(SellerNick, statusModified);
            backgroundWorker.ReportProgress(100);
            return error;
        }

        /// <summary>
        /// Posts an ExpressService request for the nick's status records since statusModified,
        /// where null or older than 30 days becomes 30 days back. A good reply is a timestamp line
        /// followed by a JSON array; the records are created or updated and the timestamp becomes
        /// the new watermark that DoWork reads on the next run. Any other reply is ignored without
        /// an error.
        /// </summary>
        private static void DownloadTradeStatus(string sellerNick, string statusModified)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            NameValueCollection postValues = new NameValueCollection();
            postValues.Add("service", "ExpressService");
            postValues.Add("action", "GetTopTradeStatusListV2");
            postValues.Add("param1", sellerNick);
            if (statusModified == null)
            {
                postValues.Add("param2", AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss"));
            }
            else
            {
                if (statusModified.CompareTo(DateTime.Now.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
                {
                    statusModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
                }
                postValues.Add("param2", statusModified);
            }
            ResponseResult responseResult = new ResponseResult();
            responseResult.Text = webClient.Post(Utility.GetHttpServerAddress(), postValues);
            responseResult.Status = webClient.StatusCode;
            webClient = null;
            // Only an OK status whose trimmed text ends with "]" is parsed, so error texts and
            // empty bodies change nothing.
            if (responseResult.Status.Equals(HttpStatusCode.OK)
                    && responseResult.Text.Trim().EndsWith("]"))
            {
                using (StringReader sr = new StringReader(responseResult.Text.Trim()))
                {
                    DateTime lastUpdated = Utility.ParseDateTime(sr.ReadLine());
                    List<TopTradeStatus> topTradeStatusList = TopTradeStatus.ParseJSONArray(sr.ReadToEnd());
                    if (topTradeStatusList.Count > 0)
                    {
                        TradeStatusManager.CreateOrUpdate(topTradeStatusList);
                    }
                    // The watermark is stored even when the array is empty, so the next request
                    // starts from the server's time.
                    TradeStatusManager.SetTopTradeStatusLastUpdated(sellerNick, lastUpdated);
                }
            }
        }

        /// <summary>
        /// Works in two phases, trade ids first and then full trades for those ids. Progress runs
        /// 0–6 for ids, 6–89 for trades, 90 after saving and 100 after statuses.
        /// </summary>
        private string RequestWDData(BackgroundWorker backgroundWorker, string SellerNick, string statusModified)
        {
            TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(SellerNick);
            if (taobaoStatus == null)
            {
                return "店铺未授权，请重新授权！";
            }
            string error = null;
            string tradeModified = TBTradeManager.GetLastModified(SellerNick, false);
            if (string.IsNullOrEmpty(tradeModified) || tradeModified.CompareTo(DateTime.Now.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
            {
                tradeModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
            }
            WeiDianUtil.ReportRequestTradeProgress onReport;
            onReport = delegate (int total, int index) { 
                int progress = (int)((float)index / total * 6f);
                backgroundWorker.ReportProgress(progress);
            };
            // An error from either phase returns at once, skipping the save and the status
            // download.
            Dictionary<long, string> tids = WeiDianUtil.RequestTradeIds(taobaoStatus.SessionKey, tradeModified, onReport, out error);
            if (string.IsNullOrEmpty(error))
            {
                int totalCount = tids.Count;
                backgroundWorker.ReportProgress(6);
                onReport = delegate (int total, int index) { 
                    // Example: 50 of 100 ids done gives 6 + (int)41.5 = 47. This delegate divides
                    // by the number of ids returned, not by its total argument.
                    int progress = 6 + (int)((float)index / totalCount * 83f);
                    backgroundWorker.ReportProgress(progress);
                };
                List<Trade> tradeList = WeiDianUtil.RequestTrades(SellerNick, taobaoStatus.SessionKey, tids,onReport, out error);
                if (string.IsNullOrEmpty(error))
                {
                    if (tradeList.Count > 0)
                    {
                        TBTradeManager.SaveTrades(tradeList);
                    }
                    backgroundWorker.ReportProgress(90);
                }
                else
                {
                    return error;
                }
            }
            else
            {
                return error;
            }
            DownloadTradeStatus(SellerNick, statusModified);
            backgroundWorker.ReportProgress(100);
            return error;
        }

        /// <summary>
        /// Fetches trades from the clamped watermark to AppCache.SystemTime in one call with
        /// progress scaled to 0–91, saves them, reports 95 and then downloads statuses; an error
        /// returns before anything is saved.
        /// </summary>
        private string RequestYZData(BackgroundWorker backgroundWorker, string SellerNick, string statusModified)
        {
            TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(SellerNick);
            if (taobaoStatus == null)
            {
                return "店铺未授权，请重新授权！";
            }

            string error = null;
            string tradeModified = TBTradeManager.GetLastModified(SellerNick, false);
            if (string.IsNullOrEmpty(tradeModified) 
                || tradeModified.CompareTo(DateTime.Now.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
            {
                tradeModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
            }

            YouZanUtil.ReportRequestTradeProgress onReport;
            onReport = delegate (int total, int index)
            {
                // Example: index 30 of total 60 gives (int)(0.5 * 91) = 45.
                int progress = (int)((float)index / total * 91f);
                backgroundWorker.ReportProgress(progress);
            };
            List<Trade> tradeList = YouZanUtil.RequestTradesV4(SellerNick, taobaoStatus.SessionKey, tradeModified, AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"), onReport, out error);
            if (string.IsNullOrEmpty(error))
            {
                if (tradeList.Count > 0)
                {
                    TBTradeManager.SaveTrades(tradeList);
                }
                backgroundWorker.ReportProgress(95);
            }
            else
            {
                return error;
            }

            DownloadTradeStatus(SellerNick, statusModified);
            backgroundWorker.ReportProgress(100);
            return error;
        }

        /// <summary>
        /// Same flow as RequestYZData through Zhe800Util: one windowed call, save on success, 95,
        /// statuses, then 100; an error returns with nothing saved.
        /// </summary>
        private string RequestZhe800Data(BackgroundWorker backgroundWorker, string SellerNick, string statusModified)
        {
            TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(SellerNick);
            if (taobaoStatus == null)
            {
                return "店铺未授权，请重新授权！";
            }

            string error = null;
            string tradeModified = TBTradeManager.GetLastModified(SellerNick, false);
            if (string.IsNullOrEmpty(tradeModified) || tradeModified.CompareTo(DateTime.Now.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
            {
                tradeModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
            }
            
            Zhe800Util.ReportRequestTradeProgress onReport;
            onReport = delegate (int total, int index)
            {
                int progress = (int)((float)index / total * 91f);
                backgroundWorker.ReportProgress(progress);
            };
            List<Trade> tradeList = Zhe800Util.RequestTrades(SellerNick, taobaoStatus.SessionKey, tradeModified, AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"), onReport, out error);
            if (string.IsNullOrEmpty(error))
            {
                if (tradeList.Count > 0)
                {
                    TBTradeManager.SaveTrades(tradeList);
                }
                backgroundWorker.ReportProgress(95);
            }
            else
            {
                return error;
            }

            DownloadTradeStatus(SellerNick, statusModified);
            backgroundWorker.ReportProgress(100);
            return error;
        }

        /// <summary>
        /// Refreshes product references first, which reports progress 1 and 2. It then calls
        /// RequestFullTrades when the window was reset to 30 days back and RequestTradesV3 for an
        /// incremental window.
        /// </summary>
        private string RequestAlibabaData(BackgroundWorker backgroundWorker, string sellerNick, string statusModified)
        {
            TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
            if (taobaoStatus == null)
            {
                return "店铺未授权，请重新授权！";
            }
            UpdateProductReference(backgroundWorker, taobaoStatus);

            int progressStart = 2;
            string error = null;

            string tradeModified = TBTradeManager.GetLastModified(sellerNick, false);
            bool fullDownload = false;
            if (string.IsNullOrEmpty(tradeModified) || tradeModified.CompareTo(DateTime.Now.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
            {
                tradeModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
                fullDownload = true;
            }

            AlibabaUtil.ReportRequestTradeProgress onReport;
            onReport = delegate (int total, int index)
            {
                // Trade progress is offset by progressStart, so it runs from 2 to 92; example: 3
                // of 4 gives 2 + (int)67.5 = 69.
                int progress = (int)((float)index / total * 90f);
                backgroundWorker.ReportProgress(progressStart + progress);
            };
            List<Trade> tradeList = new List<Trade>();
            if (fullDownload)
            {
                tradeList = AlibabaUtil.RequestFullTrades(sellerNick, taobaoStatus.SessionKey, tradeModified, AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"), onReport, out error);
            }
            else
            {
                tradeList = AlibabaUtil.RequestTradesV3(sellerNick, taobaoStatus.SessionKey,tradeModified, AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"), onReport, out error);
            }
            if (string.IsNullOrEmpty(error))
            {
                if (tradeList.Count > 0)
                {
                    TBTradeManager.SaveTrades(tradeList);
                }
                backgroundWorker.ReportProgress(95);
            }
            else
            {
                return error;
            }

            DownloadTradeStatus(sellerNick, statusModified);
            backgroundWorker.ReportProgress(100);
            return error;
        }

        /// <summary>
        /// Fetches offers published since the nick's last stored product-reference time and saves
        /// any found; it reports 1 after the request and 2 after the save, the point
        /// RequestAlibabaData's progressStart continues from.
        /// </summary>
        private void UpdateProductReference(BackgroundWorker backgroundWorker, TaobaoStatus tbs)
        {
            List<ProductReference> productReferenceList = AlibabaUtil.RequestNewPublishOfferList(tbs.Nick, tbs.SessionKey, ProductReferenceManager.FindLastModified(tbs.Nick));
            backgroundWorker.ReportProgress(1);
            if (productReferenceList.Count > 0)
            {
                ProductReferenceManager.SaveProductReferences(productReferenceList);
            }
            backgroundWorker.ReportProgress(2);
        }



        /// <summary>
        /// Same flow as RequestAlibabaData without the product refresh, and with one trade call
        /// whatever the watermark's age; progress still starts at 2.
        /// </summary>
        private string RequestAlibabaASCPData(BackgroundWorker backgroundWorker, string sellerNick, string statusModified)
        {
            TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
            if (taobaoStatus == null)
            {
                return "店铺未授权，请重新授权！";
            }
            
            int progressStart = 2;
            string error = null;

            string tradeModified = TBTradeManager.GetLastModified(sellerNick, false);
            if (string.IsNullOrEmpty(tradeModified) || tradeModified.CompareTo(DateTime.Now.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
            {
                tradeModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
            }

            AlibabaASCPUtil.ReportRequestTradeProgress onReport;
            onReport = delegate (int total, int index)
            {
                int progress = (int)((float)index / total * 90f);
                backgroundWorker.ReportProgress(progressStart + progress);
            };
            List<Trade> tradeList = AlibabaASCPUtil.RequestTradesV2(sellerNick, taobaoStatus.SessionKey, tradeModified,AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"), onReport, out error);
            if (string.IsNullOrEmpty(error))
            {
                if (tradeList.Count > 0)
                {
                    TBTradeManager.SaveTrades(tradeList);
                }
                backgroundWorker.ReportProgress(95);
            }
            else
            {
                return error;
            }

            DownloadTradeStatus(sellerNick, statusModified);
            backgroundWorker.ReportProgress(100);
            return error;
        }

        private string RequestPDDData(BackgroundWorker backgroundWorker, string SellerNick, string statusModified)
        {
            TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(SellerNick);
            if (taobaoStatus == null)
            {
                return "店铺未授权，请重新授权！";
            }
            string error = null;
            bool fullStart = false;
            string tradeModified = TBTradeManager.GetLastModified(SellerNick, false);
            if (string.IsNullOrEmpty(tradeModified) || tradeModified.CompareTo(AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
            {
                tradeModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
                fullStart = true;
            }
            PinDuoDuoUtil.ReportRequestTradeProgress onReport;
            onReport = delegate (int total, int index)
            {
                int progress = (int)((float)index / total * 91f);
                backgroundWorker.ReportProgress(progress);
            };
            List<Trade> tradeList = null;
            // The trade call takes a DateTime parsed back from the watermark string with the exact
            // format, plus the shop's UserId as a string.
            tradeList = PinDuoDuoUtil.RequestTradesV2(taobaoStatus.UserId.ToString(), SellerNick, taobaoStatus.SessionKey, DateTime.ParseExact(tradeModified, "yyyy-MM-dd HH:mm:ss", null), onReport, out error);
            
            // On a fresh 30-day window with no trades and no error, the run ends with a "no orders
            // yet" message and the shop is added to the data push through AddToRDSDataPush.
            if (tradeList.Count <= 0 && string.IsNullOrEmpty(error))
            {
                if (fullStart)
                {
                    error = "暂未发现订单，等会再刷新";
                    PinDuoDuoUtil.AddToRDSDataPush(taobaoStatus.UserId, taobaoStatus.SessionKey);
                }
            }

            // Trades are saved even when an error came back alongside them; the error check that
            // follows still skips the status download.
            if (tradeList.Count > 0)
            {
                TBTradeManager.SaveTrades(tradeList);
                backgroundWorker.ReportProgress(95);
            }

            if (!string.IsNullOrEmpty(error))
            {
                return error;
            }

            DownloadTradeStatus(SellerNick, statusModified);
            backgroundWorker.ReportProgress(100);
            return error;
        }

        private string RequestDYData(BackgroundWorker backgroundWorker, string SellerNick, string statusModified)
        {
            TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(SellerNick);
            if (taobaoStatus == null)
            {
                return "店铺未绑定，请重新绑定";
            }

            string error = null;
            string tradeModified = TBTradeManager.GetLastModified(SellerNick, false);
            if (string.IsNullOrEmpty(tradeModified) || tradeModified.CompareTo(AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
            {
                tradeModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
                // For the named test shop a reset window starts only 4 days back instead of 30.
                if (Utility.ExistsString("DY:抖店开放平台测试专用店", SellerNick))
                {
                    tradeModified = AppCache.SystemTime.AddDays(-4.0).ToString("yyyy-MM-dd HH:mm:ss");
                }

            }
            DouYinUtil.ReportRequestTradeProgress onReport;
            onReport = delegate (int total, int index)
            {
                int progress = (int)((float)index / total * 91f);
                backgroundWorker.ReportProgress(progress);
            };
            List<Trade> tradeList = null;
            tradeList = DouYinUtil.RequestTradesV2(SellerNick, taobaoStatus.SessionKey, tradeModified, AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"), onReport, out error);
            if (tradeList.Count > 0)
            {
                TBTradeManager.SaveTrades(tradeList);
                // Saved trades still waiting for shipment are collected and passed to
                // TraceBatchRecord with "ERP_TRANSFER" as one batch.
                List<Trade> unShipTradeList = new List<Trade>();
                foreach (var trade in tradeList)
                {
                    if ("WAIT_SELLER_SEND_GOODS".Equals(trade.Status))
                        unShipTradeList.Add(trade);
                }
                if (unShipTradeList.Count > 0)
                {
                    DouYinUtil.TraceBatchRecord(unShipTradeList, "ERP_TRANSFER");
                }
            }
            // The memo list over the same window is fetched only when the trade call returned no
            // error, with progress 91 before and 95 after.
            if (error == null)
            {
                backgroundWorker.ReportProgress(91);
                DouYinUtil.RequestMemoList(taobaoStatus, tradeModified, AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"));
                backgroundWorker.ReportProgress(95);
            }

            if (!string.IsNullOrEmpty(error))
            {
                return error;
            }

            DownloadTradeStatus(SellerNick, statusModified);
            backgroundWorker.ReportProgress(100);
            return error;
        }

        private string RequestKSData(BackgroundWorker backgroundWorker, string SellerNick, string statusModified)
        {
            TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(SellerNick);
            if (taobaoStatus == null)
            {
                return "店铺未绑定，请重新绑定";
            }
            string error = null;
            string tradeModified = TBTradeManager.GetLastModified(SellerNick, false);
            if (string.IsNullOrEmpty(tradeModified) || tradeModified.CompareTo(AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
            {
                tradeModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
            }
            // For this named shop the window start is raised to 7 days back when it is older; a
            // watermark 20 days old becomes 7 days back, one 3 days old stays.
            if ("KS:示例店铺C".Equals(SellerNick))
            {
                if (tradeModified.CompareTo(AppCache.SystemTime.AddDays(-7.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
                {
                    tradeModified = AppCache.SystemTime.AddDays(-7.0).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            KuaiShouUtil.ReportRequestTradeProgress onReport;
            onReport = delegate (int total, int index) { 
                int progress = (int)((float)index / total * 91f);
                backgroundWorker.ReportProgress(progress);
            };
            List<Trade> tradeList = null;
            // Trades are saved before the error test, so a failing call can still store what it
            // returned.
            tradeList = KuaiShouUtil.RequestTradesV2(SellerNick, taobaoStatus.SessionKey, DateTime.ParseExact(tradeModified, "yyyy-MM-dd HH:mm:ss", null), onReport, out error);
            if (tradeList.Count > 0)
            {
                TBTradeManager.SaveTrades(tradeList);
            }
            if (error == null)
            {
                backgroundWorker.ReportProgress(95);
            }

            if (!string.IsNullOrEmpty(error))
            {
                return error;
            }

            DownloadTradeStatus(SellerNick, statusModified);
            backgroundWorker.ReportProgress(100);
            return error;
        }

        /// <summary>
        /// Passes firstLoad to XiaoHongShuUtil.RequestTrades along with the window start; progress
        /// is scaled to 0–91, and 95 is reported only when trades were saved.
        /// </summary>
        private string RequestXHSData(BackgroundWorker backgroundWorker, string SellerNick, string statusModified)
        {
            TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(SellerNick);
            if (taobaoStatus == null)
            {
                return "店铺未授权，请重新授权！";
            }
            string error = null;
            bool firstLoad = false;
            string tradeModified = TBTradeManager.GetLastModified(SellerNick, false);
            // The threshold here is 48 hours. A missing mark, or one older than 48 hours, restarts
            // 30 days back and sets firstLoad; a mark three days old still restarts from 30 days back.
            if (string.IsNullOrEmpty(tradeModified) || tradeModified.CompareTo(AppCache.SystemTime.AddHours(-48.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
            {
                tradeModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
                firstLoad = true;
            }
            XiaoHongShuUtil.ReportRequestTradeProgress onReport;
            onReport = delegate (int total, int index)
            {
                int progress = (int)((float)index / total * 91f);
                backgroundWorker.ReportProgress(progress);
            };
            List<Trade> tradeList = null;
            tradeList = XiaoHongShuUtil.RequestTrades(SellerNick, taobaoStatus.SessionKey, DateTime.ParseExact(tradeModified, "yyyy-MM-dd HH:mm:ss", null), firstLoad, onReport, out error);
            if (tradeList.Count > 0)
            {
                TBTradeManager.SaveTrades(tradeList);
                backgroundWorker.ReportProgress(95);
            }

            if (!string.IsNullOrEmpty(error))
            {
                return error;
            }

            DownloadTradeStatus(SellerNick, statusModified);
            backgroundWorker.ReportProgress(100);
            return error;
        }

        private string RequestWXData(BackgroundWorker backgroundWorker, string SellerNick, string statusModified)
        {
            TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(SellerNick);
            if (taobaoStatus == null)
            {
                return "店铺未绑定，请重新绑定";
            }
            string error = null;
            string tradeModified = TBTradeManager.GetLastModified(SellerNick, false);
            if (string.IsNullOrEmpty(tradeModified) || tradeModified.CompareTo(AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
            {
                tradeModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
            }
            // For this named shop the window start is raised to 7 days back when it is older, as
            // in RequestKSData.
            if ("WX:示例店铺B".Equals(SellerNick))
            {
                string shortModified = AppCache.SystemTime.AddDays(-7.0).ToString("yyyy-MM-dd HH:mm:ss");
                if (tradeModified.CompareTo(shortModified) < 0)
                {
                    tradeModified = shortModified;
                }

            }
            WXUtil.ReportRequestTradeProgress onReport;
            onReport = delegate (int total, int index)
            {
                int progress = (int)((float)index / total * 91f);
                backgroundWorker.ReportProgress(progress);
            };
            List<Trade> tradeList = null;
            // This call passes the shop's UserId as a string rather than the session key.
            tradeList = WXUtil.RequestTrades(SellerNick, taobaoStatus.UserId.ToString(), DateTime.ParseExact(tradeModified, "yyyy-MM-dd HH:mm:ss", null), onReport, out error);
            if (tradeList.Count > 0)
            {
                TBTradeManager.SaveTrades(tradeList);
            }
            if (error == null)
            {
                backgroundWorker.ReportProgress(95);
            }

            if (!string.IsNullOrEmpty(error))
            {
                return error;
            }

            DownloadTradeStatus(SellerNick, statusModified);
            backgroundWorker.ReportProgress(100);
            return error;
        }

        /// <summary>
        /// Chooses a full or incremental fetch from the watermark's age, saves the result, and
        /// downloads statuses only when no error came back.
        /// </summary>
        private string RequestDWData(BackgroundWorker backgroundWorker, string sellerNick, string statusModified)
        {
            TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
            if (taobaoStatus == null)
            {
                return "店铺未授权，请重新授权！";
            }
            string error = null;

            string tradeModified = TBTradeManager.GetLastModified(sellerNick, false);
            bool fullDownload = false;
            if (string.IsNullOrEmpty(tradeModified) || tradeModified.CompareTo(DateTime.Now.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
            {
                tradeModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
                fullDownload = true;
            }
            DeWuUtil.ReportRequestTradeProgress onReport;
            onReport = delegate (int total, int index)
            {
                int progress = (int)((float)index / total * 91f);
                backgroundWorker.ReportProgress(progress);
            };
            List<Trade> tradeList = new List<Trade>();
            // The bool passed is false for a reset 30-day window and true for an incremental one.
            if (fullDownload)
            {
                tradeList = DeWuUtil.RequestTrades(sellerNick, taobaoStatus.SessionKey, Utility.ParseDateTime(tradeModified), false, onReport, out error);
            }
            else
            {
                tradeList = DeWuUtil.RequestTrades(sellerNick, taobaoStatus.SessionKey, Utility.ParseDateTime(tradeModified), true, onReport, out error);
            }
            if (string.IsNullOrEmpty(error))
            {
                if (tradeList.Count > 0)
                {
                    TBTradeManager.SaveTrades(tradeList);
                }
                backgroundWorker.ReportProgress(95);
            }
            else
            {
                // On error, trades from an incremental call are still saved, while those from a
                // full 30-day call are dropped.
                if (tradeList.Count > 0 && !fullDownload)
                {
                    TBTradeManager.SaveTrades(tradeList);
                }
                return error;
            }

            DownloadTradeStatus(sellerNick, statusModified);
            backgroundWorker.ReportProgress(100);
            return error;
        }

        /// <summary>
        /// Asks the RDS server for a prepared file covering the given watermarks, downloads it,
        /// decompresses it when needed and imports it. It returns null on success or an error text,
        /// and signals manual mode through progress 999 when the download fails.
        /// </summary>
        private string RequestData(BackgroundWorker worker, string sellerNick, string tradeModified, string statusModified, string fenxiaoModified)
        {
            // Both batch fields are reset first; tbTradeModified starts at now and is replaced
            // below by the window start actually sent.
            tbTradesCount = 0;
            tbTradeModified = DateTime.Now;

            string error = null;
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            NameValueCollection postValues = new NameValueCollection();
            // The nick is posted encrypted by Utility.DESEncrypt, and the session key comes from
            // Utility.GetSessionKey.
            postValues.Add("SellerNick", Utility.DESEncrypt(sellerNick));
            postValues.Add("SessionKey", Utility.GetSessionKey(sellerNick));
            if (tradeModified != null)
            {
                // Example: a watermark 45 days old is sent as 30 days before AppCache.SystemTime,
                // and tbTradeModified records that clamped start.
                tradeModified = CutOff30Day(tradeModified);
                postValues.Add("TradeModified", tradeModified);
                tbTradeModified = Utility.ParseDateTime(tradeModified);
            }
            else
                tbTradeModified = AppCache.SystemTime.AddDays(-30.0);
            // A null status watermark leaves the StatusModify field out of the post.
            if (statusModified != null)
                postValues.Add("StatusModify", CutOff30Day(statusModified));
            if (!string.IsNullOrEmpty(fenxiaoModified))
                postValues.Add("FenxiaoModify", CutOff30Day(fenxiaoModified));
            Utility.WriteLine(DateTime.Now.ToString("mm:ss.fff") + " SellerNick=" + sellerNick + ",TradeModified=" + postValues["TradeModified"] +",StatusModify="+postValues["StatusModify"]);
            ResponseResult responseResult = new ResponseResult();
            // An OK answer carries a relative file path, which is appended to RdsServerAddress and
            // downloaded.
            responseResult.Text = webClient.Post(Utility.RdsServerAddress + "/RdsTradeZipV4.aspx", postValues);
            responseResult.Status = webClient.StatusCode;
            webClient = null;
            // The dialog may have closed during the post; returning null then ends the worker with
            // no further work.
            if (this.IsDisposed)
            {
                return null;
            }
            if (responseResult.Status.Equals(HttpStatusCode.OK))
            {
                if (responseResult.Text.Trim().Length > 0)
                {
                    Utility.WriteLine(DateTime.Now.ToString("mm:ss.fff") + " BeginDownload:" + responseResult.Text.Trim());
                    string url = Utility.RdsServerAddress + "/" + responseResult.Text.Trim();
                    string filePath = DownloadFile(worker, url, ref error);
                    if (filePath != null)
                    {
                        string originFile = filePath;
                        // A ".txt" path means gzip content: it is decompressed into a separate
                        // ".rds" cache file named with the user id and the current millisecond,
                        // and the downloaded file is deleted.
                        if (responseResult.Text.Trim().EndsWith(".txt"))
                        {
                            filePath = Application.StartupPath + "\\Data\\cache_" + Utility.Ticket.UserId + "_" + DateTime.Now.Millisecond + ".rds";
                            GZipWrapper.DeCompressFile(originFile, filePath);
                            File.Delete(originFile);
                        }
                        // If no data file exists at this point, the run fails with a
                        // missing-data-file message.
                        if (File.Exists(filePath))
                        {
                            using (StreamReader sr = new StreamReader(filePath, Encoding.UTF8))
                            {
                                // ImportTradeFromFile's result becomes the error, and the round
                                // is reported as complete once the file has been read.
                                error = ImportTradeFromFile(sr, null);
                                worker.ReportProgress(100);
                            }
                            // A failed delete of the cache file is only logged, so the import
                            // result stands.
                            try
                            {
                                File.Delete(filePath);
                            }
                            catch (Exception err)
                            {
                                Utility.WriteLine(err.ToString());
                            }
                        }
                        else
                        {
                            error = "出错了：缺少数据文件";
                        }
                    }
                    else
                    {
                        // A failed download reports 999 with the URL, which makes the progress
                        // handler show the manual group; error keeps DownloadFile's message, which
                        // appears when the worker completes.
                        worker.ReportProgress(999, url);
                    }
                }
                else
                {
                    error = "出错了：无法从云端下载数据";
                }
            }
            else if (string.IsNullOrEmpty(responseResult.Text))
            {
                // A non-OK status with an empty body maps BadRequest to a timeout message and
                // other statuses through Utility.ParseError. With a body, the body text itself
                // becomes the result, and RunWorkerCompleted treats the exact text "continue" as a
                // request for another batch.
                if (responseResult.Status.Equals(HttpStatusCode.BadRequest))
                {
                    error = "下载订单超时，请尝试重新刷新";
                }
                else
                {
                    error = Utility.ParseError(responseResult.Status).Message;
                }
            }
            else
            {
                error = responseResult.Text;
            }
            return error;
        }

        /// <summary>
        /// Parses the RDS file layout: trade response lines up to the first empty line, then one
        /// status timestamp line, one status data line, and the rest as fenxiao orders. worker is
        /// null when called from RequestData, so progress is reported only for manual imports. Any
        /// exception is returned as its message, and null means success.
        /// </summary>
        private string ImportTradeFromFile(StreamReader sr, BackgroundWorker worker)
        {
            try
            {
                int progress = 0;
                int tradesCount = 0;
                // Each non-empty line is one serialised trades response, and an empty line ends
                // the trade section.
                for (string line = sr.ReadLine(); line.Length > 0; line = sr.ReadLine())
                {
                    TradesSoldGetResponse response = TopUtils.ParseResponse<TradesSoldGetResponse>(line);
                    if (response != null && response.Trades != null)
                    {
                        TopUtil.ProcessLastShipTime(response.Trades);
                        StringBuilder sbPushList = new StringBuilder();
                        // Tids of trades waiting for shipment are joined with ";" and pushed once
                        // per response line with "QIMEN_ERP_TRANSFER".
                        foreach (var trade in response.Trades)
                        {
                            if ("WAIT_SELLER_SEND_GOODS".Equals(trade.Status))
                            {
                                if (sbPushList.Length > 0)
                                {
                                    sbPushList.Append(";");
                                }
                                sbPushList.Append(trade.Tid);
                            }
                            // A masked nick containing "*" gets the last five characters of
                            // BuyerOpenUid appended, so different masked buyers stay apart; an
                            // open uid "u1234567" turns "a***b" into "a***b(34567)". Open uids of
                            // five characters or fewer add nothing.
                            if (trade.BuyerNick != null && trade.BuyerNick.Contains("*") && trade.BuyerOpenUid != null && trade.BuyerOpenUid.Length > 5)
                            {
                                trade.BuyerNick = trade.BuyerNick + "(" + trade.BuyerOpenUid.Substring(trade.BuyerOpenUid.Length - 5, 5) + ")";
                            }
                            // A missing nick becomes the anonymous label, with the same
                            // five-character suffix when the open uid is long enough.
                            if (trade.BuyerNick == null)
                            {
                                if (trade.BuyerOpenUid != null && trade.BuyerOpenUid.Length > 5)
                                {
                                    trade.BuyerNick = "匿名(" + trade.BuyerOpenUid.Substring(trade.BuyerOpenUid.Length - 5, 5) + ")";
                                }
                                else
                                {
                                    trade.BuyerNick = "匿名";
                                }
                            }
                        }
                        if (sbPushList.Length > 0)
                        {
                            Main.PushTBTradeTraceToQueue(sbPushList.ToString(), this.SellerNick, "QIMEN_ERP_TRANSFER");
                        }
                       
                        TBTradeManager.SaveTrades(response.Trades);
                        tradesCount += response.Trades.Count;
                    }
                    // Manual imports add 5 per line, reporting 5, 10 and so on up to 95, then stop
                    // rising.
                    if (worker != null && progress < 95)
                    {
                        progress += 5;
                        worker.ReportProgress(progress);
                    }
                }
                // Stored for RunWorkerCompleted, which compares it with 1000 to decide whether to
                // fetch another batch.
                this.tbTradesCount = tradesCount;

                string tradeStatusUpdateTime = sr.ReadLine();
                // An empty timestamp line keeps the stored status watermark.
                if (tradeStatusUpdateTime.Length > 0)
                {
                    DateTime lastUpdated = Utility.ParseDateTime(tradeStatusUpdateTime);
                    TradeStatusManager.SetTopTradeStatusLastUpdated(this.SellerNick, lastUpdated);
                }
                string tsData = sr.ReadLine();
                // More than 10 characters is taken as a JSON array of statuses; the literal "null"
                // instead makes the code fetch status records directly, using the statusModified
                // set by DoWork.
                if (tsData.Length > 10)
                {
                    List<TopTradeStatus> topTradeStatusList = TopTradeStatus.ParseJSONArray(tsData);
                    if (topTradeStatusList.Count > 0)
                    {
                        TradeStatusManager.CreateOrUpdate(topTradeStatusList);
                    }
                }
                else if ("null".Equals(tsData))
                {
                    DownloadTradeStatus(this.SellerNick, this.statusModified);
                }
                if (worker != null)
                {
                    worker.ReportProgress(98);
                }

                string fenxiaoData = sr.ReadToEnd();
                // Fenxiao purchase orders are converted to trades by TBTradeManager.ParseTrades
                // before saving; ten or fewer characters means there is no such data.
                if (fenxiaoData.Length > 10)
                {
                    FenxiaoOrdersGetResponse response = TopUtils.ParseResponse<FenxiaoOrdersGetResponse>(fenxiaoData);
                    if (response != null && response.PurchaseOrders != null)
                    {
                        TBTradeManager.SaveTrades(TBTradeManager.ParseTrades(this.SellerNick, response.PurchaseOrders));
                    }
                }
                sr.Close();
                if (worker != null)
                {
                    worker.ReportProgress(100);
                }
                return null;
            }
            catch (Exception err)
            {
                return err.Message;
            }
        }

        /// <summary>
        /// Raises a timestamp older than 30 days before AppCache.SystemTime to exactly that point.
        /// Strings of 10 characters or fewer, such as "no", are returned unchanged without parsing.
        /// </summary>
        public static string CutOff30Day(string date)
        {
            if (date.Length > 10)
            {
                DateTime modified = Utility.ParseDateTime(date);
                if (modified < AppCache.SystemTime.AddDays(-30.0))
                {
                    return AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            return date;
        }

        /// <summary>
        /// Streams url into a cache file named by user id in 10 KB chunks, reporting progress
        /// capped at 99 so that 100 is left for the import; it returns the path, or null with error
        /// set.
        /// </summary>
        public static string DownloadFile(BackgroundWorker worker, string url, ref string error)
        {
            worker.ReportProgress(0);
            long readed = 0;
            // Every download for this user reuses this path, and FileMode.Create truncates any
            // earlier content.
            string filePath = Application.StartupPath + "\\Data\\cache_" + Utility.Ticket.UserId + ".tmp";
            try
            {
                WebRequest webRequest = WebRequest.Create(url);
                WebResponse webResponse = webRequest.GetResponse();
                long totalBytes = webResponse.ContentLength;
                Stream sourceStream = webResponse.GetResponseStream();
                using (FileStream localStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    byte[] buffer = new byte[10240];
                    for (int len = 0; (len = sourceStream.Read(buffer, 0, buffer.Length)) > 0; )
                    {
                        readed += len;
                        localStream.Write(buffer, 0, len);
                        // Example: 51,200 of 102,400 bytes gives 50. The cap at 99 keeps the bar
                        // from showing 100 before the import has run.
                        int progress = (int)(readed * 100f / totalBytes);
                        if (progress > 99)
                        {
                            progress = 99;
                        }
                        worker.ReportProgress(progress);
                    }
                    sourceStream.Close();
                    localStream.Close();
                }
                worker.ReportProgress(99);
                return filePath;
            }
            catch (System.Net.Sockets.SocketException se)
            {
                // A socket failure after some bytes were written resumes through the overload that
                // appends to filePath; a failure before any byte fails at once.
                if (readed > 0)
                {
                    return DownloadFile(worker, filePath, url, ref error);
                }
                else
                {
                    error = "出错了：" + se.Message;
                    return null;
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.ToString());
                error = "出错了：" + err.Message;
                return null;
            }
        }

        /// <summary>
        /// Resumes into filePath by opening it for append and asking for a byte range that starts
        /// at its current length, so bytes already written are kept. Any failure sets error and
        /// returns null without another retry.
        /// </summary>
        private static string DownloadFile(BackgroundWorker worker, string filePath, string url, ref string error)
        {
            using (FileStream localStream = new FileStream(filePath, FileMode.Append, FileAccess.Write))
            {
                long readed = localStream.Length;
                try
                {
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                    httpWebRequest.AddRange((int)readed);
                    WebResponse webResponse = httpWebRequest.GetResponse();
                    long totalBytes = webResponse.ContentLength;
                    Stream sourceStream = httpWebRequest.GetResponse().GetResponseStream();
                    byte[] buffer = new byte[10240];
                    for (int len = 0; (len = sourceStream.Read(buffer, 0, buffer.Length)) > 0; )
                    {
                        readed += len;
                        localStream.Write(buffer, 0, len);
                        int progress = (int)(readed * 100f / totalBytes);
                        if (progress > 99)
                        {
                            progress = 99;
                        }
                        worker.ReportProgress(progress);
                    }
                    sourceStream.Close();
                    localStream.Close();
                    worker.ReportProgress(99);
                    return filePath;
                }
                catch (Exception err)
                {
                    Console.WriteLine(err.ToString());
                    error = "出错了：" + err.Message;
                    return null;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread. Values below Maximum (100) set the bar, 999 is the manual-mode
        /// signal carrying the URL in UserState, and any other value at or above 100 fills the bar.
        /// </summary>
        private void requestDataWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (e.ProgressPercentage < progressBar1.Maximum)
            {
                progressBar1.Value = e.ProgressPercentage;
                labProgress.Text = e.ProgressPercentage + "%";
            }
            else if (e.ProgressPercentage == 999)
            {
                // The URL is kept in the button's Tag for btnCopyUrl_Click to copy.
                btnCopyUrl.Tag = e.UserState as string;
                grpManual.Visible = true;
                // The form grows to reveal the manual group, which sits below the default client
                // area and is hidden at design time.
                this.Height = 270;
                progressBar1.Value = 0;
                labProgress.Text = "0%";
            }
            else
            {
                progressBar1.Value = progressBar1.Maximum;
                labProgress.Text = "100%";
            }
        }

        /// <summary>
        /// Ends a download round. Success closes the dialog or starts another batch, "continue"
        /// starts another batch, and any other text is shown in red while the dialog stays open.
        /// </summary>
        private void requestDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            onRunning = false;
            string result = e.Result as string;
            if (string.IsNullOrEmpty(result))
            {
                // Only nicks without ":" batch. When at least 1000 trades came in and
                // tbTradeModified is no later than 24 hours from now, the dialog downloads again
                // with a batch message instead of closing.
                if (this.SellerNick.IndexOf(":") < 0 && tbTradesCount >= 1000)
                {
                    if (tbTradeModified.CompareTo(DateTime.Now.AddHours(24.0)) <= 0)
                    {
                        DownloadTrades("订单量较大，分批下载中...");
                        return;
                    }
                }
                DialogResult = DialogResult.OK;
            }
            else if ("continue".Equals(result))
            {
                // A result of exactly "continue" also starts another batch instead of being shown
                // as an error.
                DownloadTrades("订单量较大，分批下载中...");
            }
            else
            {
                // The dialog stays open, so the user can close it or use the manual group if it
                // was revealed.
                labError.Text = result;
                labError.ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// Uploads each status record that TradeStatusManager lists as changed; DoWork calls this
        /// before every download so local changes reach the server first.
        /// </summary>
        public static string SubmitUpdateStatus()
        {
            List<TopTradeStatus> statusList = TradeStatusManager.GetChangedList();
            return SubmitUpdateStatus(statusList);
        }

        /// <summary>
        /// Sends records in groups of 1000, each as a compressed JSON array, and marks a group
        /// uploaded once the server accepts it. It stops at the first failing group and returns
        /// that message, while earlier groups stay marked; an empty list returns null.
        /// </summary>
        public static string SubmitUpdateStatus(List<TopTradeStatus> statusList)
        {
            if (statusList.Count > 0)
            {
                string error = null;
                int count = 1000;
                // Example: 2500 records give stepCount (2499)/1000 + 1 = 3, with group lengths
                // 1000, 1000 and 500.
                int stepCount = (statusList.Count - 1) / count + 1;
                for (int step = 0; step < stepCount; step++)
                {
                    int length = count;
                    if (step * count + count > statusList.Count)
                    {
                        length = statusList.Count - step * count;
                    }
                    List<TopTradeStatus> stepList = statusList.GetRange(step * count, length);
                    Utility.WriteLine("SubmitUpdateStatus:" + length);
                    // The group's last LastUpdate is passed with the ids when marking, so the list
                    // order decides which time is recorded.
                    var lastUpdate = stepList[stepList.Count - 1].LastUpdate;
                    // The ids form a parenthesised comma list such as "(1,2,3)" for
                    // SetChangedHadUploaded, and the payload is a JSON array of each record's
                    // ToJSONString.
                    StringBuilder builderTradeIds = new StringBuilder("(");
                    StringBuilder sbHttpData = new StringBuilder("[");
                    foreach (TopTradeStatus ts in stepList)
                    {
                        if (builderTradeIds.Length > 1)
                        {
                            builderTradeIds.Append(",");
                        }
                        builderTradeIds.Append(ts.RecordId);
                        if (sbHttpData.Length > 1)
                        {
                            sbHttpData.Append(",");
                        }
                        sbHttpData.Append(ts.ToJSONString());
                    }
                    builderTradeIds.Append(")");
                    sbHttpData.Append("]");
                    MyWebClient webClient = new MyWebClient();
                    webClient.Encoding = Encoding.UTF8;
                    NameValueCollection postValues = new NameValueCollection();
                    postValues.Add("service", "ExpressService");
                    postValues.Add("action", "UpdateTopTradeStatusListGZipV2");
                    postValues.Add("param1", GZipWrapper.Compress(sbHttpData.ToString(), Encoding.UTF8));
                    ResponseResult responseResult = new ResponseResult();
                    {
                        // At most two posts are made per group, one second apart; a second failure
                        // ends the whole upload.
                        int index = 0;
                        do
                        {
                            responseResult.Text = webClient.Post(Utility.GetHttpServerAddress(), postValues);
                            responseResult.Status = webClient.StatusCode;
                            index++;
                            if (responseResult.Status != HttpStatusCode.OK && index < 2)
                            {
                                System.Threading.Thread.Sleep(1000);
                            }
                        } while (responseResult.Status != HttpStatusCode.OK && index < 2);
                        webClient = null;
                        if (responseResult.Status.Equals(HttpStatusCode.OK))
                        {
                            // An OK reply can still carry an error that Utility.ParseError
                            // extracts, and null means the group was accepted.
                            ResponseError responseError = Utility.ParseError(responseResult.Text);
                            if (responseError == null)
                            {
                                TradeStatusManager.SetChangedHadUploaded(builderTradeIds.ToString(), lastUpdate);
                                Utility.WriteLine("SubmitUpdateStatus group=" + step + " Completed:Success");
                            }
                            else
                            {
                                error = responseError.Message;
                                break;
                            }
                        }
                        else
                        {
                            error = Utility.ParseError(responseResult.Status).Message;
                            break;
                        }
                    }
                }
                return error;
            }
            return null;
        }

        /// <summary>
        /// Closing during a run asks the user first; confirming lets the form close without
        /// cancelling the worker, and the worker's handlers return early once the form is disposed.
        /// </summary>
        private void DlgLoadTrades_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (onRunning)
            {
                if (Utility.ShowConfirmDialog("正在下载订单，确定要取消吗？"))
                {
                    e.Cancel = false;
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        private void btnCopyUrl_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(btnCopyUrl.Tag as string);
            MessageBox.Show("已复制好下载地址，请开启第三方下载工具进行下载");
        }

        /// <summary>
        /// Lets the user choose a .zip file and imports it on a second worker as UTF-8 text through
        /// ImportTradeFromFile, passing that worker so progress is reported.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "数据文件|*.zip;";
            openFileDialog.CheckPathExists = true;
            openFileDialog.CheckFileExists = true;
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                labError.Text = "正在进行手动模式...";
                BackgroundWorker importDataWorker = new BackgroundWorker();
                importDataWorker.DoWork += importDataWorker_DoWork;
                importDataWorker.WorkerReportsProgress = true;
                importDataWorker.ProgressChanged += importDataWorker_ProgressChanged;
                importDataWorker.RunWorkerCompleted += importDataWorker_RunWorkerCompleted;
                importDataWorker.RunWorkerAsync(openFileDialog.FileName);
            }
        }

        private void importDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            onRunning = true;
            // The path comes from the argument given to RunWorkerAsync in btnImport_Click.
            string filePath = e.Argument as string;
            string error = null;
            if (File.Exists(filePath))
            {
                using (StreamReader sr = new StreamReader(filePath, Encoding.UTF8))
                {
                    error = ImportTradeFromFile(sr, sender as BackgroundWorker);
                }
            }
            // The chosen file is deleted only after a successful import, so it can be tried again
            // after an error.
            if (error == null)
            {
                File.Delete(filePath);
            }
            e.Result = error;
        }

        /// <summary>
        /// Same mapping as requestDataWorker_ProgressChanged, without the 999 manual-mode case.
        /// </summary>
        private void importDataWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (e.ProgressPercentage < progressBar1.Maximum)
            {
                progressBar1.Value = e.ProgressPercentage;
                labProgress.Text = e.ProgressPercentage + "%";
            }
            else
            {
                progressBar1.Value = progressBar1.Maximum;
                labProgress.Text = "100%";
            }
        }

        /// <summary>
        /// Success closes the dialog with OK; an error goes into the label, whose color stays as
        /// last set.
        /// </summary>
        private void importDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            onRunning = false;
            string result = e.Result as string;
            if (string.IsNullOrEmpty(result))
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                labError.Text = result;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The client area is only 93 high, which keeps grpManual out of view until the 999 report
        /// enlarges the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.labNick = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.labProgress = new System.Windows.Forms.Label();
            this.labError = new System.Windows.Forms.Label();
            this.grpManual = new System.Windows.Forms.GroupBox();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnCopyUrl = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.grpManual.SuspendLayout();
            this.SuspendLayout();
            // 
            // labNick
            // 
            this.labNick.AutoSize = true;
            this.labNick.Location = new System.Drawing.Point(12, 21);
            this.labNick.Name = "labNick";
            this.labNick.Size = new System.Drawing.Size(89, 12);
            this.labNick.TabIndex = 0;
            this.labNick.Text = "示例店铺";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 42);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(206, 23);
            this.progressBar1.TabIndex = 1;
            // 
            // labProgress
            // 
            this.labProgress.AutoSize = true;
            this.labProgress.Location = new System.Drawing.Point(224, 47);
            this.labProgress.Name = "labProgress";
            this.labProgress.Size = new System.Drawing.Size(23, 12);
            this.labProgress.TabIndex = 0;
            this.labProgress.Text = "10%";
            // 
            // labError
            // 
            this.labError.AutoSize = true;
            this.labError.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labError.ForeColor = System.Drawing.Color.Red;
            this.labError.Location = new System.Drawing.Point(12, 73);
            this.labError.Name = "labError";
            this.labError.Size = new System.Drawing.Size(0, 12);
            this.labError.TabIndex = 2;
            // 
            // grpManual
            // 
            this.grpManual.Controls.Add(this.btnImport);
            this.grpManual.Controls.Add(this.btnCopyUrl);
            this.grpManual.Controls.Add(this.label2);
            this.grpManual.Controls.Add(this.label1);
            this.grpManual.Location = new System.Drawing.Point(12, 93);
            this.grpManual.Name = "grpManual";
            this.grpManual.Size = new System.Drawing.Size(235, 131);
            this.grpManual.TabIndex = 3;
            this.grpManual.TabStop = false;
            this.grpManual.Text = "下载失败可尝试手动模式";
            this.grpManual.Visible = false;
            // 
            // btnImport
            // 
            this.btnImport.Location = new System.Drawing.Point(59, 72);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(164, 51);
            this.btnImport.TabIndex = 1;
            this.btnImport.Text = "导入到银狐";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnCopyUrl
            // 
            this.btnCopyUrl.Location = new System.Drawing.Point(59, 18);
            this.btnCopyUrl.Name = "btnCopyUrl";
            this.btnCopyUrl.Size = new System.Drawing.Size(164, 51);
            this.btnCopyUrl.TabIndex = 1;
            this.btnCopyUrl.Text = "复制下载地址，使用第三方下载工具下载到本地";
            this.btnCopyUrl.UseVisualStyleBackColor = true;
            this.btnCopyUrl.Click += new System.EventHandler(this.btnCopyUrl_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 91);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "第二步：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 38);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "第一步：";
            // 
            // DlgLoadTrades
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(259, 93);
            this.Controls.Add(this.grpManual);
            this.Controls.Add(this.labError);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.labProgress);
            this.Controls.Add(this.labNick);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgLoadTrades";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "下载订单";
            this.Load += new System.EventHandler(this.DlgLoadTrades_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgLoadTrades_FormClosing);
            this.grpManual.ResumeLayout(false);
            this.grpManual.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Start of the window sent in the last RDS request; RequestData sets it and
        /// RunWorkerCompleted compares it with the current time before starting another batch.
        /// </summary>
        private DateTime tbTradeModified = DateTime.Now;

        private Label labNick;
        private ProgressBar progressBar1;
        private Label labProgress;
        private Label labError;
        /// <summary>
        /// Manual-mode group with the copy and import buttons, hidden until a download fails.
        /// </summary>
        private GroupBox grpManual;
        private Button btnCopyUrl;
        private Label label2;
        private Label label1;
        private Button btnImport;
    }
}
