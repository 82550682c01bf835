/*
 * Downloads refund records for every enabled shop on a background thread and shows per-shop
 * progress in a three-column table. On load the form adds one row per shop of a supported platform
 * and starts a BackgroundWorker. Its DoWork loop picks a platform-specific fetch for each shop.
 * Each fetch saves the refunds it gets and reports progress as a string array of shop nick, status
 * text and error flag. ProgressChanged finds the row by nick and updates it, and the completion
 * handler returns OK unless ConfirmError is set and some shop reported an error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using XPTable.Models;
using System.IO.Compression;
using Top.Api.Domain;
using Evmenia.DranoNo.Windows.Entities;
using System.Net;
using Top.Api.Response;
using Top.Api.Util;

using Top.Api;
using Top.Api.Request;
using System.Collections.Specialized;
using Newtonsoft.Json;
using Evmenia.DranoNo.Windows.Dbase; 
using System.Security;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// ConfirmError is read only in the completion handler, so it takes effect only if set before
    /// the background run finishes.
    /// </summary>
    public class DlgMultiLoadRefunds : Form
    {       
        /// <summary>
        /// When true, a run that hit any error leaves the dialog open instead of returning OK, so
        /// the red status lines stay visible.
        /// </summary>
        private bool confirmError = false;
        /// <summary>
        /// True from the start of DoWork until the completion handler runs; FormClosing uses it to
        /// decide whether to ask before closing.
        /// </summary>
        private bool onRunning = false;
        /// <summary>
        /// Sticky error flag for the whole run. It is set by any progress report carrying error
        /// flag "1" or by an exception escaping the worker, and it is never reset.
        /// </summary>
        private bool hasError = false;

        private System.ComponentModel.IContainer components = null;
        private XPTable.Models.Table grdShops;
        private XPTable.Models.ColumnModel tbShopCols;
        private XPTable.Models.TableModel tbShopRow;
        private XPTable.Models.TextColumn colName;
        private XPTable.Models.ProgressBarColumn colProgress;
        private XPTable.Models.TextColumn colStatus;

        public bool ConfirmError
        {
            get { return confirmError; }
            set { confirmError = value; }
        }

        public DlgMultiLoadRefunds()
        {
            this.InitializeComponent();       
        }

        /// <summary>
        /// The platform filter here matches the dispatch in requestDataWorker_DoWork. A shop
        /// fetched there but given no row here would have its reports ignored, because
        /// ProgressChanged finds rows by nick.
        /// </summary>
        private void DlgMultiLoadRefunds_Load(object sender, EventArgs e)
        {
            // Clearing first means the table holds only rows for this run.
            tbShopRow.Rows.Clear();
            foreach (DataProviders.Entities.TaobaoStatus status in AppCache.EnableTaobaoStatusList)
            {
                // Platforms below 2 go through the server package path; 3, 8, 11, 12, 13 and 14
                // use their own platform helpers. Shops of any other platform get no row and are
                // also skipped by the worker.
                if (status.Platform < 2 || status.Platform == 8 || status.Platform == 11 || status.Platform == 3 || status.Platform == 12 || status.Platform == 13 || status.Platform == 14)
                    tbShopRow.Rows.Add(BuildListItem(status));
            }
            // The worker is local and created on each load. Because it is started from the UI
            // thread, its ProgressChanged and RunWorkerCompleted events are raised there, so those
            // handlers may touch the table directly.
            BackgroundWorker requestDataWorker = new BackgroundWorker();
            requestDataWorker.DoWork += new DoWorkEventHandler(requestDataWorker_DoWork);
            requestDataWorker.WorkerReportsProgress = true;
            requestDataWorker.ProgressChanged += new ProgressChangedEventHandler(requestDataWorker_ProgressChanged);
            requestDataWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestDataWorker_RunWorkerCompleted);
            requestDataWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Cell order must match the column order set in InitializeComponent: name, progress bar
        /// value starting at 0, then status text. Cell 0's text is the key ProgressChanged uses to
        /// find the row.
        /// </summary>
        private Row BuildListItem(DataProviders.Entities.TaobaoStatus shop)
        {
            return new Row(new Cell[] { new Cell(shop.Nick), new Cell(0), new Cell("等待...") });
        }

        /// <summary>
        /// Runs on a worker thread and fetches shops one after another, in AppCache order. Each
        /// branch reads the shop's last saved modification time from TBRefundManager and passes it
        /// on as the fetch's starting point. An exception from one shop is caught and shown on its
        /// row, and the loop goes on to the next shop.
        /// </summary>
        private void requestDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            onRunning = true;
            foreach (DataProviders.Entities.TaobaoStatus shop in AppCache.EnableTaobaoStatusList)
            {
                try
                {
                if (shop.Platform < 2)
                {
                    string modified = TBRefundManager.GetLastModified(shop.Nick);
                    RequestData(sender as BackgroundWorker, shop.Nick, modified);
                }
                else if (shop.Platform == 8)
                {
                    string modified = TBRefundManager.GetLastModified(shop.Nick);
                    RequestPddData(sender as BackgroundWorker, shop.Nick, modified);
                }
                else if (shop.Platform == 11)
                {
                    string modified = TBRefundManager.GetLastModified(shop.Nick);
                    RequestDYData(sender as BackgroundWorker, shop.Nick, modified);
                }
                else if (shop.Platform == 3)
                {
                    string modified = TBRefundManager.GetLastModified(shop.Nick);
                    RequestALData(sender as BackgroundWorker, shop.Nick, modified);
                }
                else if (shop.Platform == 12)
                {
                    string modified = TBRefundManager.GetLastModified(shop.Nick);
                    RequestKSData(sender as BackgroundWorker, shop.Nick, modified);
                }
                else if (shop.Platform == 13)
                {
                    string modified = TBRefundManager.GetLastModified(shop.Nick);
                    RequestHSData(sender as BackgroundWorker, shop.Nick, modified);
                }
                else if (shop.Platform == 14)
                {
                    string modified = TBRefundManager.GetLastModified(shop.Nick);
                    RequestWXData(sender as BackgroundWorker, shop.Nick, modified);
                }
                }
                catch (Exception ex)
                {
                    (sender as BackgroundWorker).ReportProgress(-1, new string[] { shop.Nick, "出错了：" + ex.Message, "1" });
                }
            }
            e.Result = true;
        }
        /// <summary>
        /// Path for platforms below 2: asks the server for a package, downloads it, unpacks it and
        /// saves the refunds. The POST carries the DES-encrypted nick and, when a last time exists,
        /// that time passed through DlgLoadTrades.CutOff30Day. The trimmed response body is a path
        /// relative to the server address naming the file to download.
        /// </summary>
        private string RequestData(BackgroundWorker worker, string sellerNick, string modified)
        {
            string errorMessage = null;
            Trans.MyWebClient webClient = new Trans.MyWebClient();
            webClient.Encoding = System.Text.Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection postVars = new System.Collections.Specialized.NameValueCollection();
            postVars.Add("SellerNick", Utility.DESEncrypt(sellerNick));
            if (modified != null)
            {
                postVars.Add("Modified", DlgLoadTrades.CutOff30Day(modified));
            }
            ResponseResult result = new ResponseResult();
            // Post blocks this worker thread until the server answers; the status code is read
            // from the client afterwards.
            result.Text = webClient.Post(Utility.RdsServerAddress + "/RdsTbRefundZip.aspx", postVars);
            result.Status = webClient.StatusCode;
            webClient = null;
            // The user may have confirmed closing the dialog during the post. In that case the
            // method stops here without reporting progress to a disposed form.
            if (this.IsDisposed)
                return null;

            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                // Progress 0 resets the bar and shows the downloading status before the file
                // transfer starts.
                worker.ReportProgress(0, new string[] { sellerNick, "下载中", "0" });
                if (result.Text.Trim().Length > 0)
                {
                // DownloadFile receives the worker and nick as well as the URL. When it returns
                // null, this method reports nothing further and returns whatever errorMessage it
                // set through the ref argument.
                string localFile = DlgMultiLoadTrades.DownloadFile(worker, sellerNick, Utility.RdsServerAddress + "/" + result.Text.Trim(), ref errorMessage);
                if (localFile != null)
                {
                    // Unpacked data goes to a cache file under Data in the startup folder. Its
                    // name is built from the user id and the current millisecond value, 0 to 999.
                    string dataFile = Application.StartupPath + "\\Data\\cache_" + Utility.Ticket.UserId + "_" + System.DateTime.Now.Millisecond + ".rds";
                    GZipWrapper.DeCompressFile(localFile, dataFile);
                    // The downloaded archive is removed right after unpacking, whether or not
                    // unpacking produced a file.
                    File.Delete(localFile);
                    if (File.Exists(dataFile))
                    {
                        using (StreamReader sr = new StreamReader(dataFile, System.Text.Encoding.UTF8))
                        {
                            string x = sr.ReadToEnd();
                            // The unpacked text is parsed as a RefundsReceiveGetResponse. Each
                            // refund goes through DlgLoadRefunds.PostProcessTbRefund before the
                            // whole list is saved in one call.
                            RefundsReceiveGetResponse rsp = TopUtils.ParseResponse<RefundsReceiveGetResponse>(x);
                            if (rsp != null && rsp.Refunds != null)
                            {
                                foreach (Refund refund in rsp.Refunds)
                                {
                                    DlgLoadRefunds.PostProcessTbRefund(refund);
                                }
                                TBRefundManager.SaveRefunds(rsp.Refunds);
                            }
                        }
                        // Success clears any message DownloadFile may have left. The cache file is
                        // then removed and the row shows 100 percent.
                        errorMessage = null;
                        File.Delete(dataFile);
                        worker.ReportProgress(100, new string[] { sellerNick, "完成", "0" });
                    }
                    else
                    {
                        errorMessage = "出错了：缺少数据文件";
                        worker.ReportProgress(-1, new string[] { sellerNick, errorMessage, "1" });
                    }
                }
                }
                else
                {
                    // An OK reply whose body is empty or blank has no file to fetch and is
                    // reported as an error.
                    errorMessage = "出错了：无法从云端下载数据";
                    worker.ReportProgress(-1, new string[] { sellerNick, errorMessage, "1" });
                }
            }
            else
            {
                // For a non-OK status, the server's body text is shown if present; otherwise a
                // message is derived from the status code. Reporting with percentage 0 also resets
                // the row's bar.
                if (string.IsNullOrEmpty(result.Text))
                    errorMessage = Utility.ParseError(result.Status).Message;
                else
                    errorMessage = result.Text;
                worker.ReportProgress(0, new string[] { sellerNick, errorMessage, "1" });
            }

            return errorMessage;
        }

        /// <summary>
        /// Pattern shared by the platform helpers below: look up the shop, clamp the start time,
        /// fetch with a progress callback, save what came back, then mark the row done or failed. A
        /// shop missing from AppCache is reported as unauthorised and nothing is fetched.
        /// </summary>
        private string RequestPddData(BackgroundWorker worker, string sellerNick, string refundModified)
        {
            string errorMessage = null;

            DataProviders.Entities.TaobaoStatus shop = AppCache.FindTaobaoStatus(sellerNick);
            if (shop == null)
            {
                errorMessage = "店铺未授权，请重新授权！";
                worker.ReportProgress(-1, new string[] { sellerNick, errorMessage, "1" });
                return errorMessage;
            }

            // The times are fixed-width, zero-padded "yyyy-MM-dd HH:mm:ss" strings, so comparing
            // the strings orders them like the times they hold. A missing start, or one earlier
            // than 15 days before AppCache.SystemTime, is moved to exactly 15 days back; a more
            // recent start is kept.
            if (string.IsNullOrEmpty(refundModified) || refundModified.CompareTo(AppCache.SystemTime.AddDays(-15).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
            {
                refundModified = AppCache.SystemTime.AddDays(-15).ToString("yyyy-MM-dd HH:mm:ss");
            }

            //报告退款单拉取进度
            PinDuoDuoUtil.ReportRequestTradeProgress rrtp = delegate (int total, int index)
            {
                // The helper calls this with a total and a current index. Scaling by 95 keeps the
                // bar below 100 until the final report; for example, index 3 of total 10 gives
                // 3/10*95 = 28.5, cast down to 28.
                int percent = (int)((float)index / (float)total * 95);
                worker.ReportProgress(percent, new string[] { sellerNick, "下载中", "0" });
            };
            List<Refund> refunds = null;
            refunds = PinDuoDuoUtil.RequestRefundList(sellerNick, shop.SessionKey, DateTime.ParseExact(refundModified, "yyyy-MM-dd HH:mm:ss", null), rrtp, out errorMessage);
            // Refunds are saved whenever any came back, even if errorMessage is also set, so a
            // partly failed fetch still keeps what it got.
            if (refunds.Count > 0)
                TBRefundManager.SaveRefunds(refunds);
            if (errorMessage == null)
            {
                worker.ReportProgress(100, new string[] { sellerNick, "完成", "0" });
            }
            else
            {
                worker.ReportProgress(-1, new string[] { sellerNick, errorMessage, "1" });
            }
            return errorMessage;
        }

        /// <summary>
        /// Same flow as RequestPddData, except that the helper also gets a flag telling it whether
        /// the start time was defaulted.
        /// </summary>
        private string RequestDYData(BackgroundWorker worker, string sellerNick, string refundModified)
        {
            string errorMessage = null;
            DataProviders.Entities.TaobaoStatus shop = AppCache.FindTaobaoStatus(sellerNick);
            if (shop == null)
            {
                errorMessage = "店铺未授权，请重新授权！";
                worker.ReportProgress(-1, new string[] { sellerNick, errorMessage, "1" });
                return errorMessage;
            }

            // first becomes true only when the stored time was missing or clamped to 15 days back,
            // and it is passed on to DouYinUtil.RequestAfterSaleList.
            bool first = false;
            if (string.IsNullOrEmpty(refundModified) || refundModified.CompareTo(AppCache.SystemTime.AddDays(-15).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
            {
                refundModified = AppCache.SystemTime.AddDays(-15).ToString("yyyy-MM-dd HH:mm:ss");
                first = true;
            }

            //报告退款单拉取进度
            DouYinUtil.ReportRequestTradeProgress rrtp = delegate (int total, int index)
            {
                int percent = (int)((float)index / (float)total * 95);
                worker.ReportProgress(percent, new string[] { sellerNick, "下载中", "0" });
            };
            List<Refund> refunds = null;
            refunds = DouYinUtil.RequestAfterSaleList(sellerNick, shop.SessionKey, DateTime.ParseExact(refundModified, "yyyy-MM-dd HH:mm:ss", null), first, rrtp, out errorMessage);
            if (refunds.Count > 0)
                TBRefundManager.SaveRefunds(refunds);
            if (errorMessage == null)
            {
                worker.ReportProgress(100, new string[] { sellerNick, "完成", "0" });
            }
            else
            {
                worker.ReportProgress(-1, new string[] { sellerNick, errorMessage, "1" });
            }
            return errorMessage;
        }

        /// <summary>
        /// Same flow as RequestPddData, except that the start time goes to AlibabaUtil as the
        /// formatted string rather than a DateTime.
        /// </summary>
        private string RequestALData(BackgroundWorker worker, string sellerNick, string refundModified)
        {
            string errorMessage = null;

            DataProviders.Entities.TaobaoStatus shop = AppCache.FindTaobaoStatus(sellerNick);
            if (shop == null)
            {
                errorMessage = "店铺未授权，请重新授权！";
                worker.ReportProgress(-1, new string[] { sellerNick, errorMessage, "1" });
                return errorMessage;
            }

            if (string.IsNullOrEmpty(refundModified) || refundModified.CompareTo(AppCache.SystemTime.AddDays(-15).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
            {
                refundModified = AppCache.SystemTime.AddDays(-15).ToString("yyyy-MM-dd HH:mm:ss");
            }

            //报告退款单拉取进度
            AlibabaUtil.ReportRequestTradeProgress rrtp = delegate (int total, int index)
            {
                int percent = (int)((float)index / (float)total * 95);
                worker.ReportProgress(percent, new string[] { sellerNick, "下载中", "0" });
            };
            List<Refund> refunds = null;
            refunds = AlibabaUtil.RequestRefundList(sellerNick, shop.SessionKey, refundModified, rrtp, out errorMessage);
            // Unlike the other platforms, refunds are saved only when the fetch reported no error,
            // so a partly failed fetch here saves nothing.
            if (refunds.Count > 0 && errorMessage == null)
                TBRefundManager.SaveRefunds(refunds);
            if (errorMessage == null)
            {
                worker.ReportProgress(100, new string[] { sellerNick, "完成", "0" });
            }
            else
            {
                worker.ReportProgress(-1, new string[] { sellerNick, errorMessage, "1" });
            }
            return errorMessage;
        }

        /// <summary>
        /// Same flow as RequestPddData, using KuaiShouUtil.
        /// </summary>
        private string RequestKSData(BackgroundWorker worker, string sellerNick, string refundModified)
        {
            string errorMessage = null;

            DataProviders.Entities.TaobaoStatus shop = AppCache.FindTaobaoStatus(sellerNick);
            if (shop == null)
            {
                errorMessage = "店铺未授权，请重新授权！";
                worker.ReportProgress(-1, new string[] { sellerNick, errorMessage, "1" });
                return errorMessage;
            }

            if (string.IsNullOrEmpty(refundModified) || refundModified.CompareTo(AppCache.SystemTime.AddDays(-15).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
            {
                refundModified = AppCache.SystemTime.AddDays(-15).ToString("yyyy-MM-dd HH:mm:ss");
            }

            //报告退款单拉取进度
            KuaiShouUtil.ReportRequestTradeProgress rrtp = delegate (int total, int index)
            {
                int percent = (int)((float)index / (float)total * 95);
                worker.ReportProgress(percent, new string[] { sellerNick, "下载中", "0" });
            };
            List<Refund> refunds = null;
            refunds = KuaiShouUtil.RequestRefundList(sellerNick, shop.SessionKey, DateTime.ParseExact(refundModified, "yyyy-MM-dd HH:mm:ss", null), rrtp, out errorMessage);
            if (refunds.Count > 0)
                TBRefundManager.SaveRefunds(refunds);
            if (errorMessage == null)
            {
                worker.ReportProgress(100, new string[] { sellerNick, "完成", "0" });
            }
            else
            {
                worker.ReportProgress(-1, new string[] { sellerNick, errorMessage, "1" });
            }
            return errorMessage;
        }

        /// <summary>
        /// Same flow as RequestDYData, including the first flag, using XiaoHongShuUtil.
        /// </summary>
        private string RequestHSData(BackgroundWorker worker, string sellerNick, string refundModified)
        {
            string errorMessage = null;
            DataProviders.Entities.TaobaoStatus shop = AppCache.FindTaobaoStatus(sellerNick);
            if (shop == null)
            {
                errorMessage = "店铺未授权，请重新授权！";
                worker.ReportProgress(-1, new string[] { sellerNick, errorMessage, "1" });
                return errorMessage;
            }

            bool first = false;
            if (string.IsNullOrEmpty(refundModified) || refundModified.CompareTo(AppCache.SystemTime.AddDays(-15).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
            {
                refundModified = AppCache.SystemTime.AddDays(-15).ToString("yyyy-MM-dd HH:mm:ss");
                first = true;
            }

            //报告退款单拉取进度
            XiaoHongShuUtil.ReportRequestTradeProgress rrtp = delegate (int total, int index)
            {
                int percent = (int)((float)index / (float)total * 95);
                worker.ReportProgress(percent, new string[] { sellerNick, "下载中", "0" });
            };
            List<Refund> refunds = null;
            refunds = XiaoHongShuUtil.RequestRefundList(sellerNick, shop.SessionKey, DateTime.ParseExact(refundModified, "yyyy-MM-dd HH:mm:ss", null), first, rrtp, out errorMessage);
            if (refunds.Count > 0)
                TBRefundManager.SaveRefunds(refunds);
            if (errorMessage == null)
            {
                worker.ReportProgress(100, new string[] { sellerNick, "完成", "0" });
            }
            else
            {
                worker.ReportProgress(-1, new string[] { sellerNick, errorMessage, "1" });
            }
            return errorMessage;
        }

        /// <summary>
        /// Same flow as RequestPddData, except that WXUtil receives the shop's UserId as a string
        /// where the others receive SessionKey.
        /// </summary>
        private string RequestWXData(BackgroundWorker worker, string sellerNick, string refundModified)
        {
            string errorMessage = null;

            DataProviders.Entities.TaobaoStatus shop = AppCache.FindTaobaoStatus(sellerNick);
            if (shop == null)
            {
                errorMessage = "店铺未授权，请重新授权！";
                worker.ReportProgress(-1, new string[] { sellerNick, errorMessage, "1" });
                return errorMessage;
            }

            if (string.IsNullOrEmpty(refundModified) || refundModified.CompareTo(AppCache.SystemTime.AddDays(-15).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
            {
                refundModified = AppCache.SystemTime.AddDays(-15).ToString("yyyy-MM-dd HH:mm:ss");
            }

            //报告退款单拉取进度
            WXUtil.ReportRequestTradeProgress rrtp = delegate (int total, int index)
            {
                int percent = (int)((float)index / (float)total * 95);
                worker.ReportProgress(percent, new string[] { sellerNick, "下载中", "0" });
            };
            List<Refund> refunds = null;
            refunds = WXUtil.RequestRefundList(sellerNick, shop.UserId.ToString(), DateTime.ParseExact(refundModified, "yyyy-MM-dd HH:mm:ss", null), rrtp, out errorMessage);
            if (refunds.Count > 0)
                TBRefundManager.SaveRefunds(refunds);
            if (errorMessage == null)
            {
                worker.ReportProgress(100, new string[] { sellerNick, "完成", "0" });
            }
            else
            {
                worker.ReportProgress(-1, new string[] { sellerNick, errorMessage, "1" });
            }
            return errorMessage;
        }

        /// <summary>
        /// Runs on the UI thread for each ReportProgress call. Each report made in this file passes
        /// nick, status text, and "1" for an error or "0" otherwise. A negative percentage updates
        /// only the status text and leaves the bar where it was.
        /// </summary>
        private void requestDataWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Reports queued before the form was disposed can still arrive after it; they are
            // dropped.
            if (this.IsDisposed)
                return;

            string[] arr = (e.UserState as string[]);
            string sellerNick = arr[0];
            string statusText = arr[1];
            bool withError = "1".Equals(arr[2]);
            if (withError) hasError = true;
            for (int i = 0; i < tbShopRow.Rows.Count; i++)
            {
                // Rows are matched by the nick in the first cell. Only the first match is updated,
                // so a later row with the same nick would never change.
                if (tbShopRow.Rows[i].Cells[0].Text.Equals(sellerNick))
                {
                    if (e.ProgressPercentage >= 0)
                    {
                        tbShopRow.Rows[i].Cells[1].Data = e.ProgressPercentage;
                        tbShopRow.Rows[i].Cells[2].Text = statusText;
                    }
                    else
                        tbShopRow.Rows[i].Cells[2].Text = statusText;
                    // Colour is set on every report, so a later non-error report turns a red
                    // status back to black, while hasError stays set.
                    if (withError) 
                        tbShopRow.Rows[i].Cells[2].ForeColor = System.Drawing.Color.Red;
                    else
                        tbShopRow.Rows[i].Cells[2].ForeColor = System.Drawing.Color.Black;
                    break;
                }
            }
        }

        /// <summary>
        /// Returns OK in every case except when ConfirmError is set and an error was seen. Then the
        /// dialog stays open for the user to close, which no longer asks for confirmation because
        /// onRunning is false by then.
        /// </summary>
        private void requestDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If the user closed the dialog mid-run, nothing on the disposed form is touched.
            if (this.IsDisposed)
                return;

            onRunning = false;
            // An exception escaping DoWork arrives here in e.Error rather than being thrown.
            if (e.Error != null)
                hasError = true;
            if (ConfirmError)
            {
                if (!hasError)
                    this.DialogResult = DialogResult.OK;
            }
            else
                this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Only a close during a run asks for confirmation, and declining cancels the close.
        /// Confirming lets the form close while the worker keeps going, which is why the worker
        /// path and both handlers check IsDisposed.
        /// </summary>
        private void DlgMultiLoadRefunds_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (onRunning)
            {
                if (Utility.ShowConfirmDialog("正在下载退款，确定要取消吗？"))
                {
                    e.Cancel = false;
                }
                else e.Cancel = true;
            }
        }

        /// <summary>
        /// Disposes the designer component container; the worker is a local in the Load handler and
        /// is not part of it.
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
        /// Designer layout: a table fills the form with name, progress and status columns in that
        /// order, which fixes cell indexes 0, 1 and 2 used by BuildListItem and ProgressChanged. It
        /// also wires the Load and FormClosing handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.grdShops = new XPTable.Models.Table();
            this.tbShopCols = new XPTable.Models.ColumnModel();
            this.colName = new XPTable.Models.TextColumn();
            this.colProgress = new XPTable.Models.ProgressBarColumn();
            this.colStatus = new XPTable.Models.TextColumn();
            this.tbShopRow = new XPTable.Models.TableModel();
            ((System.ComponentModel.ISupportInitialize)(this.grdShops)).BeginInit();
            this.SuspendLayout();
            // 
            // grdShops
            // 
            this.grdShops.ColumnModel = this.tbShopCols;
            this.grdShops.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdShops.EditStartAction = XPTable.Editors.EditStartAction.CustomKey;
            this.grdShops.GridLines = XPTable.Models.GridLines.Rows;
            this.grdShops.Location = new System.Drawing.Point(0, 0);
            this.grdShops.MultiSelect = true;
            this.grdShops.Name = "grdShops";
            this.grdShops.NoItemsText = "没有店铺";
            this.grdShops.Size = new System.Drawing.Size(442, 154);
            this.grdShops.TabIndex = 7;
            this.grdShops.TableModel = this.tbShopRow;
            // 
            // tbShopCols
            // 
            this.tbShopCols.Columns.AddRange(new XPTable.Models.Column[] {
            this.colName,
            this.colProgress,
            this.colStatus});
            // 
            // colName
            // 
            this.colName.Editable = false;
            this.colName.Text = "店铺名称";
            this.colName.Width = 120;
            // 
            // colProgress
            // 
            this.colProgress.Text = "下载进度";
            this.colProgress.Width = 150;
            // 
            // colStatus
            // 
            this.colStatus.Editable = false;
            this.colStatus.Text = "状态";
            this.colStatus.Width = 150;
            // 
            // tbShopRow
            // 
            this.tbShopRow.RowHeight = 25;
            // 
            // DlgMultiLoadRefunds
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(442, 154);
            this.Controls.Add(this.grdShops);
            this.Icon = Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgMultiLoadRefunds";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "下载退款单";
            this.Load += new System.EventHandler(this.DlgMultiLoadRefunds_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgMultiLoadRefunds_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.grdShops)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
