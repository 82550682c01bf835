/*
 * Turns pasted chat text into ExpressMessage orders, shows them in an editable grid and prints
 * them with FrmImportTaobaoOrder.PrintExpress for the chosen courier. Parsing splits the text on
 * blank lines and runs each block through the parsers listed in the parser map. It fills sender
 * details from WSHelper.UserSetting and leaves only the failed blocks in the text box. Each row's
 * Tag holds its ExpressMessage, and columns named "col" plus a field are read and written through
 * the message's string indexer by BindRow and CellEndEdit. On load, background workers fetch the
 * courier list, and the area map if that file is missing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Top.Api.Domain;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using WSHelper.Entities;
using WSHelper.Parser;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 微商打单助手：把聊天记录里的收货人、寄件人、商品识别成快递单，再选物流公司打印。
    /// </summary>
    public partial class FrmWSHelper : Form
    {
        /// <summary>
        /// Load checks only whether this file exists; if it does not, it is downloaded.
        /// </summary>
        private static readonly string AreaMapFile = Application.StartupPath + "\\Data\\WsAreaMap.dat";
        /// <summary>
        /// Counter appended to generated order ids; it grows with each parsed order for the form's
        /// lifetime, so orders parsed in the same millisecond still get different ids.
        /// </summary>
        private int orderNo;

        /// <summary>
        /// Welcome 打开，作为 Main 的 MDI 子窗口。
        /// </summary>
        public FrmWSHelper(Main main)
        {
            InitializeComponent();
        }

        /// <summary>
        /// 物流公司开通的电子面单平台：1 菜鸟，2 京东无界，3 1688，8 拼多多，11 抖店，12 快手，13 小红书，14 微信小店；0 没有。
        /// </summary>
        public static int GetELogisticsPlatform(string code)
        {
            // Each row is setting key, user value, platform number; rows are tried in this order
            // and the first match wins, so a code listed under both PDDELogistics and DYELogistics
            // returns 8.
            string[][] platforms = new string[][] {
                new string[] { "WlbELogistics", UserSetting.WlbELogistics, "1" }, new string[] { "ALELogistics", UserSetting.ALELogistics, "3" },
                new string[] { "PDDELogistics", UserSetting.PDDELogistics, "8" }, new string[] { "DYELogistics", UserSetting.DYELogistics, "11" },
                new string[] { "KSELogistics", UserSetting.KSELogistics, "12" }, new string[] { "HSELogistics", UserSetting.HSELogistics, "13" },
                new string[] { "WXELogistics", UserSetting.WXELogistics, "14" }, new string[] { "JdAlphaELogistics", UserSetting.JdAlphaELogistics, "2" } };
            foreach (string[] p in platforms)
            {
                // A non-empty user setting is used as is; otherwise the system setting under the
                // same key is read.
                string codes = string.IsNullOrEmpty(p[1]) ? AppCache.GetSystemSettingValue(p[0], string.Empty) : p[1];
                if (Utility.ExistsString(codes, code))
                {
                    return int.Parse(p[2]);
                }
            }
            // 0 when no platform lists the code.
            return 0;
        }

        private void FrmWSHelper_Load(object sender, EventArgs e)
        {
            foreach (DataGridViewColumn column in grdOrders.Columns)
            {
                // Only columns whose names are found in ShowColumns stay visible.
                column.Visible = WSHelper.UserSetting.ShowColumns.IndexOf(column.Name) >= 0;
            }
            cmbCompany.DisplayMember = "Name";
            cmbCompany.ValueMember = "Code";
            // Bound at once; when no courier list is cached yet, the worker below downloads it and
            // binds again.
            cmbCompany.DataSource = AppCache.EnableLogisticsCompanyList;
            if (AppCache.LogisticsCompanyList == null)
            {
                // 物流公司尚未下载：如 DlgRecycleWaybill，先下载再绑定。
                BackgroundWorker companyWorker = new BackgroundWorker();
                companyWorker.DoWork += delegate (object s, DoWorkEventArgs args) { args.Result = FrmImportTaobaoOrder.LoadLogisticsCompanys(); };
                companyWorker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs args)
                {
                    // The form may be closed before the worker ends; a null result leaves the
                    // cache as it was.
                    if (IsDisposed || args.Result == null) return;
                    AppCache.LogisticsCompanyList = args.Result as List<LogisticsCompany>;
                    cmbCompany.DataSource = AppCache.EnableLogisticsCompanyList;
                };
                companyWorker.RunWorkerAsync();
            }
            if (!File.Exists(AreaMapFile))
            {
                // Parse stays disabled until the download ends, whether it succeeds or not; a
                // non-empty string result is the error shown.
                btnParse.Enabled = false;
                BackgroundWorker worker = new BackgroundWorker() { WorkerReportsProgress = true };
                worker.DoWork += new DoWorkEventHandler(areaMapWorker_DoWork);
                worker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs args)
                {
                    if (IsDisposed) return;
                    btnParse.Enabled = true;
                    if (!string.IsNullOrEmpty(args.Result as string)) MessageBox.Show("下载地址库失败：" + args.Result);
                };
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// 地址库：服务端给出文件地址（ExpressService.WSAreaMap，空为没有地址库），下载到 Data\WsAreaMap.dat。
        /// </summary>
        void areaMapWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "ExpressService");
            nvc.Add("action", "WSAreaMap");
            nvc.Add("param1", "0");
            // The reply should be a URL; a non-OK status, a null reply or text not starting with
            // http counts as failure, with an empty reply reported as no area map and any other
            // reply shown as is.
            string url = wc.Post(Utility.GetHttpServerAddress(), nvc);
            if (!wc.StatusCode.Equals(System.Net.HttpStatusCode.OK) || url == null || !url.Trim().StartsWith("http"))
            {
                e.Result = string.IsNullOrEmpty(url) ? "服务器没有地址库" : url;
                return;
            }
            string error = null;
            // Downloads to a temporary file; null means failure, with the reason set through
            // error.
            string file = DlgLoadTrades.DownloadFile(sender as BackgroundWorker, url.Trim(), ref error);
            if (file == null)
            {
                e.Result = error;
                return;
            }
            // Overwrites any existing area map, then removes the temporary copy.
            File.Copy(file, AreaMapFile, true);
            File.Delete(file);
        }

        private ParserMap LoadParserMap()
        {
            string mapFile = Application.StartupPath + "\\Data\\WsParserMap.dat";
            // A map file in Data overrides the default; when it is missing or Parse gives null,
            // DefaultParserMap is used.
            ParserMap map = File.Exists(mapFile) ? ParserMap.Parse(Utility.ReadTextFile(mapFile)) : null;
            return map ?? ParserMap.DefaultParserMap;
        }

        /// <summary>
        /// 按空行把粘贴的内容分成多个订单，每个订单依次经过解析规则，识别出收货地址和手机的才加入列表。
        /// </summary>
        private void btnParse_Click(object sender, EventArgs e)
        {
            ParserMap map = LoadParserMap();
            // Comma-separated ware keywords are set on WareParser before any block is parsed.
            WareParser.Keywords = WSHelper.UserSetting.WareKeywords.Split(',');
            // Removing CR first lets CRLF blank lines split as "\n\n"; "A\n\n\nB" gives "A" and
            // "\nB", and the extra newline is trimmed below.
            string[] blocks = txtContent.Text.Replace("\r", string.Empty).Split(new string[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries);
            List<string> failed = new List<string>();
            foreach (string block in blocks)
            {
                // Full-width spaces and newlines become spaces, and "街道 " loses its trailing
                // space, so each block is one line for the parsers.
                string content = block.Trim().Replace("\x3000", " ").Replace("\n", " ").Replace("街道 ", "街道");
                if (content.Length == 0) continue;
                ExpressMessage form = new ExpressMessage();
                BaseParser prev = null;
                // Parsers run in map key order: the first gets the form and text, each later one
                // is created from the one before it.
                foreach (string name in map.Maps.Keys)
                {
                    BaseParser current = prev == null ? BaseParser.CreateInstance(name, form, content) : BaseParser.CreateInstance(name, prev);
                    current.ParserMatchs = map.Maps[name];
                    current.Do();
                    prev = current;
                }
                // An order needs both receiver address and mobile; otherwise its trimmed text is
                // kept for another try.
                if (string.IsNullOrEmpty(form.ReceiverAddress) || string.IsNullOrEmpty(form.ReceiverMobile))
                {
                    failed.Add(block.Trim());
                    continue;
                }
                Sender defaultSender = WSHelper.UserSetting.Sender;
                // Sender name and mobile come from the default only with AutoFill on and no parsed
                // name, while the address fields below are filled whenever no sender province was
                // found, whatever AutoFill says.
                if (WSHelper.UserSetting.AutoFill && string.IsNullOrEmpty(form.SenderName))
                {
                    form.SenderName = defaultSender.Name;
                    form.SenderMobile = defaultSender.Mobile;
                }
                if (string.IsNullOrEmpty(form.SenderProvince))
                {
                    form.SenderOrgan = defaultSender.Company;
                    form.SenderProvince = defaultSender.Province;
                    form.SenderCity = defaultSender.City;
                    form.SenderTown = defaultSender.Town;
                    form.SenderAddress = defaultSender.Address;
                    form.SenderZipcode = defaultSender.PostCode;
                    form.SenderTel = defaultSender.Tel;
                }
                orderNo++;
                // Id is the time as yyMMddHHmmssfff plus the counter in four digits, e.g. counter
                // 12 adds 0012; past 9999 the suffix has five digits.
                form.OrderId = AppCache.SystemTime.ToString("yyMMddHHmmssfff") + orderNo.ToString("0000");
                form.AllOrderIds = form.OrderId;
                // Tag is set before BindRow because BindRow reads the message from it.
                int n = grdOrders.Rows.Add();
                grdOrders.Rows[n].Tag = form;
                BindRow(grdOrders.Rows[n]);
            }
            // The text box keeps only failed blocks, joined by blank lines so they split the same
            // way on the next parse.
            txtContent.Text = string.Join("\r\n\r\n", failed.ToArray());
            if (failed.Count > 0)
            {
                MessageBox.Show(string.Format("有{0}个订单没有识别出收货地址或手机号，请修改后再识别", failed.Count));
            }
        }

        private void BindRow(DataGridViewRow row)
        {
            ExpressMessage form = row.Tag as ExpressMessage;
            foreach (DataGridViewCell cell in row.Cells)
            {
                // Dropping the three-letter prefix gives the indexer key, e.g. colReceiverMobile
                // reads ReceiverMobile.
                cell.Value = form[grdOrders.Columns[cell.ColumnIndex].Name.Substring(3)];
            }
        }

        private void grdOrders_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            ExpressMessage form = grdOrders.Rows[e.RowIndex].Tag as ExpressMessage;
            // Edits are written back as strings; an empty cell's null value becomes an empty
            // string.
            form[grdOrders.Columns[e.ColumnIndex].Name.Substring(3)] = Convert.ToString(grdOrders.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in grdOrders.SelectedRows)
            {
                grdOrders.Rows.Remove(row);
            }
        }

        private void btnSetting_Click(object sender, EventArgs e)
        {
            new DlgWSSetting().ShowDialog(this);
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Printing needs a courier to be selected.
            if (cmbCompany.SelectedValue == null)
            {
                MessageBox.Show("请选择物流公司");
                return;
            }
            List<ExpressMessage> list = new List<ExpressMessage>();
            foreach (DataGridViewRow row in grdOrders.Rows)
            {
                // With more than one row selected, only those rows print; with none or one
                // selected, every row prints.
                if (grdOrders.SelectedRows.Count > 1 && !row.Selected) continue;
                ExpressMessage form = row.Tag as ExpressMessage;
                // Combined address fields are rebuilt from the current parts at each print, so
                // grid edits are included.
                form.ReceiverForepartAdd = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown;
                form.ReceiverFullAddress = form.ReceiverForepartAdd + " " + form.ReceiverAddress;
                form.ReceiverSite = FrmImportTaobaoOrder.GetSiteName(form.ReceiverCity, form.ReceiverTown);
                form.SenderForepartAdd = form.SenderProvince + " " + form.SenderCity + " " + form.SenderTown;
                form.SenderFullAddress = form.SenderForepartAdd + " " + form.SenderAddress;
                form.SenderSite = FrmImportTaobaoOrder.GetSiteName(form.SenderCity, form.SenderTown);
                // This SellerNick prefix is what the waybill log's helper shop entry refers to.
                form.SellerNick = "EX:微商打单助手(" + form.SenderName + ")";
                // Stub trade carrying the current time and a waiting-to-ship status.
                form.Trade = new Trade() { Created = AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"), Status = "WAIT_SELLER_SEND_GOODS" };
                form.PageNo = "1";
                list.Add(form);
            }
            // An empty grid gives nothing to print.
            if (list.Count == 0)
            {
                MessageBox.Show("请先识别订单");
                return;
            }
            FrmImportTaobaoOrder.PrintExpress(this, cmbCompany.SelectedValue.ToString(), list, null);
            // Rows are bound again after printing, so any fields changed during printing show in
            // the grid.
            foreach (DataGridViewRow row in grdOrders.Rows)
            {
                BindRow(row);
            }
        }
    }
}
