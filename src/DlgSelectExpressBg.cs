/*
 * Lets the user pick an express waybill background from a paged, keyword-filtered server list, and
 * returns a local file path for it in BackgroundPic while closing with DialogResult.OK. Three
 * BackgroundWorkers split the work. One posts the list request for the current keyword and page.
 * One downloads thumbnails for the page just shown and pushes them into the shared ImageList. One
 * downloads the full image into the Data location under the startup path. pageIndex and toEnd are
 * shared state: a successful page advances pageIndex, a short page sets toEnd, and a search resets
 * both. A file already on disk is reused without downloading.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Net;
using System.IO;
using System.Collections.Specialized;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.WinForms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.DataProviders;

namespace Evmenia.DranoNo.Windows
{
    public partial class DlgSelectExpressBg : Form
    {
        /// <summary>
        /// Serves both as the page size sent to the server and as the end-of-list test: a page with
        /// fewer templates than this sets toEnd.
        /// </summary>
        private static int PAGE_SIZE = 30;
        /// <summary>
        /// Set once a page returns fewer than PAGE_SIZE templates; only a search clears it again.
        /// </summary>
        private bool toEnd = false;
        private BackgroundWorker requestListWorker;
        /// <summary>
        /// Replaced by a new worker for every loaded page, so this field always refers to the
        /// newest thumbnail download.
        /// </summary>
        private BackgroundWorker requestImageWorker;
        private BackgroundWorker requestFileWorker;
        public string BackgroundPic
        {
            get { return backgroundPic; }
            set { backgroundPic = value; }
        }
        private string backgroundPic = string.Empty;
        /// <summary>
        /// One-based page number read by the list worker; it is advanced after each page is added
        /// and reset to 1 by a search.
        /// </summary>
        private int pageIndex = 1;
        /// <summary>
        /// Index 0 always holds the placeholder icon that each new item points at; downloaded
        /// thumbnails are added under their template id as key.
        /// </summary>
        ImageList imageList = new ImageList();

        public DlgSelectExpressBg()
        {
            InitializeComponent();

            imageList.Images.Add(Properties.Resources.icon_product);
            imageList.ImageSize = new Size(230, 140);
            listview1.SmallImageList = imageList;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Only the first selected item is used, since the list view disallows multiple
            // selection.
            if (listview1.SelectedItems.Count > 0)
            {
               
                ExpressTemplate template = listview1.SelectedItems[0].Tag as ExpressTemplate;
                // An empty background URL cannot be downloaded, so the dialog stays open.
                if (template.Background.Length <= 0)
                {
                    MessageBox.Show("该快递单图片无效");
                    return;
                }

                DownloadFile(template.Background);
            }
            else
            {
                MessageBox.Show("请选择一个快递单");
            }
        }

        private void DlgSelectExpressBg_Load(object sender, EventArgs e)
        {
            LoadData();
        }

        public void LoadData()
        {
            //防止请求过多
            if (requestListWorker != null && requestListWorker.IsBusy)
            {
                Utility.WriteLine("正在加载，请等待...");
                return;
            }
            // The wait indicator shown here is cleared in requestListWorker_RunWorkerCompleted.
            Utility.ShowWait(this);
            // The worker is created once and reused for every page, so its handlers are attached
            // only once.
            if (requestListWorker == null)
            {
                requestListWorker = new BackgroundWorker();
                requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
                requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            }

            // The keyword is passed as the argument, while the page number is read from pageIndex
            // by the worker itself.
            requestListWorker.RunWorkerAsync(txtKeyword.Text);
            // On a first page (a new search), thumbnails still downloading for the earlier list
            // are cancelled so they do not land in the cleared list.
            if (pageIndex == 1 && requestImageWorker != null && requestImageWorker.IsBusy)
            {
                requestImageWorker.CancelAsync();
                Utility.WriteLine("requestImageWorker.CancelAsync");
            }
        }

        void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs off the UI thread: posts the service, action, keyword, page and page size to
            // the HTTP server, and hands back the body text and status code as a ResponseResult.
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection data = new NameValueCollection();
            data.Add("service", "ExpressService");
            data.Add("action", "GetTemplateBgList");
            data.Add("param1", e.Argument.ToString());
            data.Add("param2", pageIndex.ToString());
            data.Add("param3", PAGE_SIZE.ToString());

            ResponseResult rr = new ResponseResult();
            rr.Text = client.Post(Utility.GetHttpServerAddress(), data);
            rr.Status = client.StatusCode;
            client = null;

            e.Result = rr;
        }

        void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may have been closed and disposed while the request ran, and its controls
            // must not be touched then.
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);

            ResponseResult rr = e.Result as ResponseResult;
            ResponseError error = null;
            // A 200 response can still carry an error body, so the text is checked with ParseError
            // before it is read as a template array.
            if (rr.Status.Equals(HttpStatusCode.OK))
            {

                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                    List<ExpressTemplate> templates = ExpressTemplate.ParseJSONArray(rr.Text);
                    pushToList(templates);
                    //异步加载图片
                    LoadImage(templates);
                    // Example: with PAGE_SIZE 30, a page of 12 templates marks the end and
                    // disables the next-page button. A full page of 30 leaves the button enabled,
                    // so only a later short or empty page reaches the end.
                    if (templates.Count < PAGE_SIZE)
                    {
                        toEnd = true;
               
                    }
                    if (toEnd)
                    {
                        btnNextPage.Enabled = false;
                        btnNextPage.Text = "已到最后";
                    }
                    // The count covers every page loaded so far, not just this one.
                    labCount.Text = "已加载" + listview1.Items.Count + "个";
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else 
            {
                Utility.ShowError(Utility.ParseError(rr.Status));
            }
        }

        private void pushToList(List<ExpressTemplate> list)
        {
            // Page 1 replaces the list; later pages append to it.
            if (pageIndex == 1)
            {
                ClearListData();
            }
            foreach (ExpressTemplate template in list)
            {
                listview1.Items.Add(BuildListItem(template));
            }
            // Advanced only after a successful page, so a failed request asks for the same page
            // again on the next click.
            pageIndex++;
        }

        private ListViewItem BuildListItem(ExpressTemplate template)
        {
            ListViewItem item = new ListViewItem(template.Name);
            // The item starts on the placeholder at index 0 until its thumbnail arrives.
            item.ImageIndex = 0;
            // The template is kept on the item so that selection, double-click and thumbnail
            // matching can reach its id and background URL.
            item.Tag = template;
            return item;
        }

        private void ClearListData()
        {
            imageList.Images.Clear();
            // The placeholder is re-added so index 0 stays valid for items built afterward.
            imageList.Images.Add(Properties.Resources.icon_product);
            listview1.Items.Clear();
        }

        private void LoadImage(List<ExpressTemplate> templates)
        {
            // A fresh worker is made per page, so an earlier page's download keeps running
            // alongside it unless cancelled.
            requestImageWorker = new BackgroundWorker();
            requestImageWorker.DoWork += new DoWorkEventHandler(requestImageWorker_DoWork);
            requestImageWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImageWorker_RunWorkerCompleted);
            requestImageWorker.WorkerReportsProgress = true;
            requestImageWorker.ProgressChanged += new ProgressChangedEventHandler(requestImageWorker_ProgressChanged);
            requestImageWorker.WorkerSupportsCancellation = true;
            requestImageWorker.RunWorkerAsync(templates);

        }

        void requestImageWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            BackgroundWorker worker = requestImageWorker;
            List<ExpressTemplate> templates = e.Argument as List<ExpressTemplate>;
            // Cancellation is checked before each download, so a cancel takes effect between
            // images, not during one.
            for (int i = 0; i < templates.Count; i++)
            {

                //用于判断是否取消了操作
                if (worker != null && worker.CancellationPending)
                {
                    e.Cancel = true;
                    Utility.WriteLine("requestImageWorker Canceled on DoWork");
                    break;
                }

                ExpressTemplate template = templates[i];
                ItemAsyncImage aimg = new ItemAsyncImage();
                // The thumbnail URL is the background URL with the folder swapped:
                // .../MobanBg/a.jpg becomes .../MobanBg/Small/a.jpg.
                aimg.ImgUrl = template.Background.Replace("MobanBg/", "MobanBg/Small/");
                aimg.ItemId = template.TemplateId;
                // The producing worker travels with the result so ProgressChanged can test that
                // worker's cancellation.
                aimg.Thread = requestImageWorker;
                Utility.WriteLine("begin download img:" + aimg.ImgUrl);
                try
                {
                    WebRequest request = WebRequest.Create(aimg.ImgUrl);
                    request.Timeout = 15000;
                    using (WebResponse response = request.GetResponse())
                    using (Stream stream = response.GetResponseStream())
                    using (Image img = Image.FromStream(stream))
                    {
                        // Copied into a new Bitmap because an image from Image.FromStream needs
                        // its stream kept open, and the stream is disposed here.
                        aimg.Image = new Bitmap(img);
                    }
                    Utility.WriteLine("download img:" + aimg.ImgUrl + " success");

                    requestImageWorker.ReportProgress(i, aimg);
                }
                catch (Exception ex)
                {
                    Utility.WriteLine("download img:" + aimg.ImgUrl + " faild:" + ex.Message);
                    // Failures are still reported with Image left null; ProgressChanged ignores
                    // those, so the item keeps its placeholder.
                    requestImageWorker.ReportProgress(i, aimg);
                }
            }
            e.Result = true;
        }

        void requestImageWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ItemAsyncImage aimg = e.UserState as ItemAsyncImage;
            BackgroundWorker worker = aimg.Thread;
     
            if(this.IsDisposed){
                return;
            }
            // Results from a cancelled worker are dropped, since the list they belonged to may
            // already be cleared.
            if (worker.CancellationPending)
            {
                Utility.WriteLine("requestImageWorker Canceled on ProgressChanged");
                return;
            }
            if (aimg.Image != null)
            {
                // Keyed by template id so the matching item can switch from the index-0
                // placeholder to this image through ImageKey.
                imageList.Images.Add(aimg.ItemId.ToString(), aimg.Image);
                // Linear scan; only the first item with a matching id is updated.
                for (int i = 0; i < listview1.Items.Count; i++)
                {
                    if (((ExpressTemplate)listview1.Items[i].Tag).TemplateId == (int)aimg.ItemId)
                    {
                        listview1.Items[i].ImageKey = aimg.ItemId.ToString();
                        break;
                    }
                }
            }
        }

        void requestImageWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) { return; }

        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            if (requestListWorker != null && requestListWorker.IsBusy)
            {
                Utility.WriteLine("正在加载，请等待...");
                return;
            }
            // Resetting to page 1 makes pushToList clear the list and makes LoadData cancel
            // pending thumbnails.
            pageIndex = 1;
            toEnd = false;
            LoadData();
            // Re-enables next-page, which an earlier search may have disabled on reaching the end.
            btnNextPage.Enabled = true;
            btnNextPage.Text = "下一页(&N)";
        }

        private void btnNextPage_Click(object sender, EventArgs e)
        {
            // Continues at the current pageIndex; the button is disabled once the end is reached.
            LoadData();
        }

        private void DlgSelectExpressBg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only thumbnail downloads are cancelled here; the list and file workers run on, and
            // their completion handlers check IsDisposed before touching the form.
            if (requestImageWorker != null && requestImageWorker.IsBusy)
            {
                requestImageWorker.CancelAsync();
                Utility.WriteLine("requestImageWorker.CancelAsync");
            }
        }

        private void listview1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click takes the same path as the OK button.
            if (listview1.SelectedItems.Count > 0)
            {

                ExpressTemplate item = listview1.SelectedItems[0].Tag as ExpressTemplate;
                if (item.Background.Length <= 0)
                {
                    MessageBox.Show("该快递单图片无效");
                    return;
                }

                DownloadFile(item.Background);
            }
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="fileUrl"></param>
        public void DownloadFile(string fileUrl)
        {

            string fileName = Utility.GetFileName(fileUrl);
            // The file name is appended directly after "/Data", with no separator added here.
            string filepath = Application.StartupPath + "/Data" + fileName;

            // A background already downloaded is reused, and setting DialogResult closes the modal
            // dialog at once.
            if (File.Exists(filepath))
            {
                BackgroundPic = filepath;
                DialogResult = DialogResult.OK;
                return;
            }

            //防止请求过多
            if (requestFileWorker != null && requestFileWorker.IsBusy)
            {
                Utility.WriteLine("正在加载，请等待...");
                return;
            }
            Utility.ShowWait(this);
            if (requestFileWorker == null)
            {
                requestFileWorker = new BackgroundWorker();
                requestFileWorker.DoWork += new DoWorkEventHandler(requestFileWorker_DoWork);
                requestFileWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestFileWorker_RunWorkerCompleted);
            }

            // The URL and the target path travel together as a two-element object array, which
            // requestFileWorker_DoWork unpacks.
            requestFileWorker.RunWorkerAsync(new object[] { fileUrl, filepath });
        }


        void requestFileWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] args = e.Argument as object[];
            string fileUrl = (string)args[0];
            string filepath = (string)args[1];

            // Each failed attempt made while retry is under 3 increments retry and waits 200 ms.
            // The path is returned only if the loop ends with retry still under 3; otherwise the
            // result is null.
            int retry = 0;
            while (MyWebClient.DownloadFile(fileUrl, filepath) == false && retry < 3)
            {
                retry++;
                System.Threading.Thread.Sleep(200);
            }

            if (retry < 3)
            {
                Utility.WriteLine("success:" + fileUrl);
                e.Result = filepath;
            }
            else
            {
                Utility.WriteLine("error:" + fileUrl);
                e.Result = null;
            }

        }

        void requestFileWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            // Pairs with the ShowWait call in DownloadFile.
            Utility.CancelWait(this);

            string filepath = (string)e.Result;
            // Null means the download attempts failed; the dialog stays open so another template
            // can be chosen.
            if (filepath == null)
            {
                MessageBox.Show("无法下载该快递单背景图");
                return;
            }
            BackgroundPic = filepath;
            DialogResult = DialogResult.OK;
        }
    }
}
