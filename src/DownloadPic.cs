/*
 * Downloads express-template background images listed in a remote XML file, turns each new
 * download into a SQL statement shown in the log box, and can also write small copies of those
 * images. button1 starts a BackgroundWorker whose DoWork fetches and walks the XML off the UI
 * thread. It hands results back only through ReportProgress, with an object[] of {bar maximum,
 * text} as UserState, and ProgressChanged updates the log and bar on the UI thread.
 * RunWorkerCompleted re-enables the button, and closing the form requests cancellation. button2
 * works synchronously on the downloaded folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.DataProviders.Entities;
using System.Xml;

namespace Evmenia.DranoNo.Windows
{
    public partial class DownloadPic : Form
    {
        private const string url = "http://templates.example/moban_pic/test.xml";
        private const string PicPath = "D:/工作空间/我的项目/淘宝平台/库存管理/其他";
        /// <summary>
        /// A new worker is assigned on each button1 click; it stays null until the first click, and
        /// the closing handler cancels the one created last.
        /// </summary>
        private System.ComponentModel.BackgroundWorker requestStockWorker;
        
        public DownloadPic()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The bar starts with a maximum of 100, and ProgressChanged rescales it to the node
            // count once the first image is reported. button1 stays disabled until
            // RunWorkerCompleted, so this button can run only one worker at a time.
            Utility.ShowProgressBar(this, 100, "正在准备...");
            requestStockWorker = new System.ComponentModel.BackgroundWorker();
            requestStockWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(requestStockWorker_DoWork);
            requestStockWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(requestStockWorker_RunWorkerCompleted);
            requestStockWorker.WorkerReportsProgress = true;
            requestStockWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(requestStockWorker_ProgressChanged);
            requestStockWorker.WorkerSupportsCancellation = true;
            requestStockWorker.RunWorkerAsync();
            button1.Enabled = false;
        }
        private void requestStockWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            System.ComponentModel.BackgroundWorker worker = requestStockWorker as System.ComponentModel.BackgroundWorker;
            int progress = 0;

            MyWebClient myClient = new MyWebClient();
            string xml = myClient.GetHtml(url);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            // Percentage 1 is reserved for the fetched XML; ProgressChanged treats it as the start
            // and writes the DECLARE header instead of appending.
            progress++;
            worker.ReportProgress(progress, new object[] { 100, xml });
            XmlNodeList nodeList = doc.SelectNodes("//member");
            foreach (XmlNode node in nodeList)
            {
                // Cancellation is checked once per member node, so a download already under way
                // finishes before the loop stops.
                if (worker != null && worker.CancellationPending)
                {
                    e.Cancel = true;
                    Utility.WriteLine("requestStockWorker Canceled on DoWork");
                    break;
                }
                string email = node.SelectSingleNode("email").InnerText;
                string fileName = node.SelectSingleNode("tname").InnerText + ".jpg";
                string picUrl = "http://templates.example/moban_pic/" + node.SelectSingleNode("dir").InnerText + "/" + fileName;
                string path = PicPath + "/MobanBg/" + fileName;
                // Files already on disk are skipped without advancing progress, so the counter
                // counts only images tried in this run, failed ones included.
                if (!File.Exists(path))
                {
                    progress++;
                    int errc = 0;
                    // Makes up to four calls with 200 ms pauses: errc reaches 3 after the third
                    // failure and the loop then calls once more. The check below takes the image
                    // as downloaded only when errc stayed below 3, meaning one of the first three
                    // calls succeeded.
                    while (!MyWebClient.DownloadFile(picUrl, path) && errc < 3) { errc++; System.Threading.Thread.Sleep(200); }
                    if (errc < 3)
                    {
                        Utility.WriteLine("success:" + picUrl);
                        // Single quotes in email and file name are doubled so they stay inside the
                        // N'...' literals; the statement uses @out_TemplateId from the log header.
                        string sqlAfter = String.Format("EXEC [dbo].[proc_ExpressTemplate_Create] @out_TemplateId = @out_TemplateId OUTPUT,@OrganId = NULL,@Name = N'{0}',@PublishType = 4,@Content = N'',@ReportFile = N'',@Background = N'http://app.example/UpFile/Express/MobanBg/{1}',@Note = N'模板背景',@CreateDate = N'{2}',@OperatorId = N'';\r\n", email.Replace("'", "''"), fileName.Replace("'", "''"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        requestStockWorker.ReportProgress(progress, new object[] { nodeList.Count, sqlAfter });
                    }
                    else
                    {
                        Utility.WriteLine("error:" + picUrl);
                        // A null text makes ProgressChanged advance the bar without appending to
                        // the log.
                        requestStockWorker.ReportProgress(progress, new object[] { nodeList.Count, null });
                    }
                }
            }
            e.Result = true;
        }

        private void requestStockWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            object[] args = e.UserState as object[];
            int progress = (int)args[0];
            string sqlAfter = (string)args[1];

            // Skips UI updates once the form is disposed, since the worker can keep reporting
            // after closing.
            if (this.IsDisposed)
                return;
            if (e.ProgressPercentage == 1) // first report
            {
                txtLog.Text = "DECLARE @out_TemplateId int;\r\n";
                Utility.SetProgressBar(this, e.ProgressPercentage, "正在下载，已成功获取xml...");
                return;
            }
            // Percentage 2 is the first new image, whose args[0] is the node count, so the bar is
            // shown again with that maximum before the normal update below.
            if (e.ProgressPercentage == 2) // second report
            {
                Utility.ShowProgressBar(this, progress, "准备下载背景图片...");
            }
            if (sqlAfter != null)
            {
                txtLog.Text += sqlAfter;
            }
            // Percentage minus one gives images handled so far; the third new image arrives as 4
            // and shows 3.
            Utility.SetProgressBar(this, e.ProgressPercentage - 1, "正在下载，已成功 " + (e.ProgressPercentage - 1) + " 项...");
        }

        private void requestStockWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            button1.Enabled = true;
            Utility.CancelProgressBar(this);
        }

        private void DownloadPic_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only requests cancellation; DoWork notices it at the next node.
            if (requestStockWorker != null)
                requestStockWorker.CancelAsync();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            DirectoryInfo di = new DirectoryInfo(PicPath + "/MobanBg");
            FileInfo[] files = di.GetFiles("*.jpg", SearchOption.TopDirectoryOnly);
            // Scans only the top folder and, on the UI thread, saves a small copy into the Small
            // subfolder for each .jpg that lacks one.
            for (int i = 0; i != files.Length; i++)
            {
                string path = PicPath + "/MobanBg/Small/" + files[i].Name;
                if (!File.Exists(path))
                {
                    Image image = Image.FromFile(files[i].FullName);
                    Image dst = ImageLoader.CutForCustom(image, 230, 140, 80);
                    dst.Save(path);
                }
            }
        }
    }
}
