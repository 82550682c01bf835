/*
 * Lets the user switch every cached product between simple mode and SKU mode in two phases. A
 * pre-check collects distinct product codes, looks each one up on Taobao or JD in a background
 * worker, and stores the found item, or a component marker, in the Tag of the row's pre-check
 * cell. That Tag is the state every later step reads. The switch then clones each product,
 * rebuilds its spec or SKU data from that Tag, and posts the clones one by one to the HTTP server
 * in a second worker. When at least one post succeeds, the SkuMode setting is flipped on the
 * server and the local setting cache is updated, and the grid's status texts can be exported to an
 * Excel file.
 */
using System;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.IO;

using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

using Top.Api.Domain;
using Top.Api.Request;
using Top.Api.Response;
using XPTable.Models;
using System.Drawing;
using System.Data;


using Evmenia.DranoNo.Windows.Properties;


using Jd.Api.Request;
using Jd.Api.Response;

using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmSkuMode : System.Windows.Forms.Form
    {
        /// <summary>
        /// Backing field for Finished; it is set to true only after the server accepts the new
        /// SkuMode setting in requestWorker_RunWorkerCompleted.
        /// </summary>
        bool finished = false;
        /// <summary>
        /// 是否已完成切换
        /// </summary>
        public bool Finished
        {
            set { finished = value; }
            get { return finished; }
        }

        /// <summary>
        /// Display names of the mode before and after the switch. They are filled in
        /// FrmSkuMode_Load and reused in the header label, the result message and the export file
        /// name.
        /// </summary>
        string currentMode;
        string toMode;

        public FrmSkuMode()
        {
            InitializeComponent();
        }

        #region Delegate
        /// <summary>
        /// The lookup worker's DoWork handler is chosen from the nick's prefix when the worker is
        /// first created, and it is not changed later.
        /// </summary>
        private BackgroundWorker requestGetWorker = null;
        /// <summary>
        /// Import worker; ImportProduct checks IsBusy on it to refuse a second submission while one
        /// is running.
        /// </summary>
        private BackgroundWorker requestImportWorker = null;
        #endregion

        private void FrmSkuMode_Load(object sender, EventArgs e)
        {
            currentMode = null;
            // Utility.EnableSkuMode gives the current mode; the target is the other one.
            if (Utility.EnableSkuMode)
            {
                currentMode = "SKU模式";
                toMode = "简单模式";
            }
            else
            {
                currentMode = "简单模式";
                toMode = "SKU模式";
            }
            // The designer text of labToMode holds {0} and {1} placeholders for the current and
            // target mode names.
            labToMode.Text = string.Format(labToMode.Text, currentMode, toMode);

            // Each row's Tag holds the cached Product, and its cells are icon, code, name,
            // pre-check status and switch result; later code reads the last two as Cells[3] and
            // Cells[4].
            grdProductRows.Rows.Clear();
            foreach( Product product in Evmenia.DranoNo.Windows.AppCache.ProductList)
            {
                grdProductRows.Rows.Add(buildListItem(product));
            }
        }

        private XPTable.Models.Row buildListItem(Product item)
        {
            // Component products get a marker prefix on the name. The pre-check cell starts with a
            // waiting text and a null Tag, which later code reads as not yet matched.
            XPTable.Models.Row row = new XPTable.Models.Row(
                new XPTable.Models.Cell[]{ 
                        new XPTable.Models.Cell("",Resources.product_16),
                        new XPTable.Models.Cell(item.Code),
                        new XPTable.Models.Cell(item.IsComponent==0?item.Name:"[组合]"+item.Name),                        
                        new XPTable.Models.Cell("等待..."),
                        new XPTable.Models.Cell(string.Empty)});
            row.Tag = item;
            return row;
        }

        #region 预检测
        private void btnReady_Click(object sender, EventArgs e)
        {
            // An empty grid needs no lookup, so only a message is shown.
            if (grdProductRows.Rows.Count <= 0)
            {
                MessageBox.Show("预检测成功，请点击“开始切换”按钮");
                return;
            }

            // Both buttons stay disabled while the check runs. BeforeSwitch re-enables only btnOK,
            // and ReadyCheck re-enables btnReady only when the main nick is missing.
            btnReady.Enabled = false;
            btnOK.Enabled = false;

            // The progress bar's maximum is the row count. requestGetWorker_ProgressChanged
            // advances it, and BeforeSwitch or ReadyCheck closes it.
            Utility.ShowProgressBar(this, grdProductRows.Rows.Count, "正在准备...");
            ReadyCheck();

            // ReadyCheck may only start the lookup worker and return, so export becomes available
            // as soon as the check has been started.
            btnExport.Enabled = true;
        }

        private void ReadyCheck()
        {
            // The main shop nick selects the credentials and the platform: a "JD:" prefix sends
            // the lookup to JD, and anything else goes to Taobao.
            string rc4 = Utility.TaobaoMainNick;
            if (string.IsNullOrEmpty(rc4))
            {
                Utility.CancelProgressBar(this);
                btnReady.Enabled = true;
                MessageBox.Show("缺少主店昵称，无法检测");
                return;
            }

            Utility.WriteLine("ReadyCheck:" + rc4);

            // Only distinct codes are kept, so several rows with the same code cause one remote
            // lookup. The progress handler then tags every row whose code matches the returned
            // item.
            List<string> codes = new List<string>();
            for (int i = 0; i < grdProductRows.Rows.Count; i++)
            {
                // Only rows whose pre-check Tag is still null are examined, so rows already tagged
                // by an earlier pass are left as they are.
                if (null == grdProductRows.Rows[i].Cells[3].Tag)
                {
                    Product product = grdProductRows.Rows[i].Tag as Product;
                    // An empty code or the fixed placeholder code cannot be matched remotely, so
                    // the row is marked and its Tag stays null.
                    if (product.Code.Length <= 0 || product.Code.Equals("暂缺"))
                    {
                        grdProductRows.Rows[i].Cells[3].Text = "无法转换:缺少编码";
                        grdProductRows.Rows[i].Cells[3].ForeColor = System.Drawing.Color.Red;
                        continue;
                    }

                    // Component products need no remote item. The string "IsComponent" in the Tag
                    // marks them for BeforeSwitch, btnOK_Click and the import progress handler.
                    if (product.IsComponent == 1)
                    {
                        grdProductRows.Rows[i].Cells[3].Text = string.Format("可转换");
                        grdProductRows.Rows[i].Cells[3].ForeColor = System.Drawing.Color.Blue;
                        grdProductRows.Rows[i].Cells[3].Tag = "IsComponent";
                        continue;
                    }

                    if (!codes.Contains(product.Code))
                    {
                        codes.Add(product.Code);
                    }
                }
            }

            // With no codes to look up, no worker runs, so BeforeSwitch is called directly.
            if (codes.Count > 0)
            {//批量到淘宝检查是否可切换
                // PreSwitchMode returns at once; BeforeSwitch runs later from the worker's
                // RunWorkerCompleted handler.
                PreSwitchMode(codes, rc4);
            }
            else
            {
                BeforeSwitch();
            }
        }

        /// <summary>
        /// Final step of the pre-check, run on the UI thread either directly or after the lookup
        /// worker finishes. It counts rows that may not switch cleanly: rows never matched, and,
        /// when leaving simple mode, items whose SKUs fail VerifySkuCode.
        /// </summary>
        private void BeforeSwitch()
        {
            Utility.CancelProgressBar(this);

            int cc = 0;
            bool currentIsSkuMode = Utility.EnableSkuMode;
            for (int i = 0; i < grdProductRows.Rows.Count; i++)
            {
                // A null Tag here means no remote item was reported for this row's code.
                if (null == grdProductRows.Rows[i].Cells[3].Tag)
                {//未检测到
                    cc++;
                    grdProductRows.Rows[i].Cells[3].Text = string.Format("无法转换:编码不匹配");
                    grdProductRows.Rows[i].Cells[3].ForeColor = System.Drawing.Color.Red;
                    continue;
                }

                // Component rows need no SKU check.
                if ("IsComponent".Equals(grdProductRows.Rows[i].Cells[3].Tag))
                {
                    continue;
                }
 
                Item item = grdProductRows.Rows[i].Cells[3].Tag as Item; 
                // Only the simple-to-SKU direction is checked, because in that direction
                // btnOK_Click builds SkuItems from the SKU outer ids.
                if (!currentIsSkuMode)
                {//当前是简单模式.需进行验证该宝贝是否可进行切换
                    if (!VerifySkuCode(item.Skus))
                    {
                        cc++;
                        grdProductRows.Rows[i].Cells[3].Text = string.Format("无法转换:缺少SKU编码或SKU编码重复");
                        grdProductRows.Rows[i].Cells[3].ForeColor = System.Drawing.Color.Red;
                    }
                }
            }

            // btnOK is enabled whatever cc is, so the switch can be forced for the rows flagged
            // above; cc only changes the message.
            btnOK.Enabled = true;
            if (cc > 0)
            {
                MessageBox.Show("检测完毕，有 " + cc + "个产品可能无法完整切换，点击[开始切换]按钮，可强制切换");
            }
            else
            {
                MessageBox.Show("检测完毕，点击[开始切换]按钮，可正常切换到<" + toMode + ">");
            }
        }

        /// <summary>
        /// 预切换
        /// 请求淘宝，判断规格是否可以正常导入
        /// </summary>
        /// <param name="codeList"></param>
        /// <param name="nick"></param>
        private void PreSwitchMode(List<string> codeList, string nick)
        {
            // Once created, the worker keeps the DoWork handler picked for the first nick it saw.
            if (null == requestGetWorker)
            {
                requestGetWorker = new BackgroundWorker();
                if (nick.StartsWith("JD:"))
                {
                    requestGetWorker.DoWork += new DoWorkEventHandler(requestGetWorkerJD_DoWork);
                }
                else
                {
                    requestGetWorker.DoWork += new DoWorkEventHandler(requestGetWorker_DoWork);
                }
                requestGetWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestGetWorker_RunWorkerCompleted);

                requestGetWorker.WorkerReportsProgress = true;
                requestGetWorker.ProgressChanged += new ProgressChangedEventHandler(requestGetWorker_ProgressChanged);
                requestGetWorker.WorkerSupportsCancellation = true;
            }

            // The code list and the nick travel as an object[] and are unpacked in the DoWork
            // handler in the same order.
            requestGetWorker.RunWorkerAsync(new object[] { codeList, nick });
        }

        /// <summary>
        /// Runs on a worker thread. It asks Taobao for items by outer id, one request per code, and
        /// hands each found item to the UI thread through ReportProgress.
        /// </summary>
        private void requestGetWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] parameters = e.Argument as object[];
            List<string> codeList = parameters[0] as List<string>;
            string rc4 = (string)parameters[1];

            string taobaoAppKey = Utility.GetTaobaoAppKey(rc4);//淘宝key
            string taobaoAppSecret = Utility.GetTaoBaoAppSecret(rc4);
            string taobaoSessionKey = Utility.GetSessionKey(rc4);
            // One client built from the nick's key, secret and session key serves every request in
            // the loop.
            TopClient topClient = new TopClient(taobaoAppKey, taobaoAppSecret, taobaoSessionKey);

            foreach (string code in codeList)
            {
                ItemsCustomGetRequest req = new ItemsCustomGetRequest();
                // The sku field is requested so that BeforeSwitch and btnOK_Click can read
                // item.Skus.
                req.Fields = "num_iid,price,num,outer_id,props_name,property_alias,sku";
                req.OuterId = code;
                
                ItemsCustomGetResponse rsp = null;
                // A thrown exception is only logged. rsp stays null and this code is skipped
                // without a report, so its rows keep a null Tag.
                try
                {
                    rsp = topClient.Request(req);
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }

                if (null != rsp)
                {
                    if (!rsp.IsError)
                    {
                        if (null != rsp.Items)
                        {
                            foreach (Item item in rsp.Items)
                            {
                                // When the item lacks props_name, a second detail request fills it
                                // in, because btnOK_Click needs PropsName to parse spec and stock
                                // properties.
                                if (null == item.PropsName)
                                {
                                    Item c_item = FrmImportTaobao.GetItemDetailPlus(
                                            item.NumIid, rc4, "props_name");
                                    if (null != c_item)
                                    {
                                        item.PropsName = c_item.PropsName;
                                    }
                                }

                                // Nick records the source shop; btnOK_Click checks its "JD:"
                                // prefix to choose between the JD and Taobao parsers.
                                item.Nick = rc4;
                                // The progress value is unused; the item itself is the payload.
                                requestGetWorker.ReportProgress(0, item);
                                break;//默认情况下不存在重复宝贝编码，除非你有意进行大批量重复编码，从而导致产品导入时没有结果，请做好测试，或在多个合作者之间协商做好分配工作
                            }
                        }
                    }
                    else
                    {
                        // A platform error is logged with its codes, and the row stays untagged.
                        Utility.WriteLine(string.Format("RequestTaobaoItem fail[Nick={0}\tOuterId={1}\tItemGetRequest Error={2},{3},{4},{5}]"
                            , rc4, code, rsp.ErrCode, rsp.ErrMsg, rsp.SubErrCode, rsp.SubErrMsg));
                    }
                }
            }
        }

        /// <summary>
        /// JD counterpart of requestGetWorker_DoWork. It searches wares by item number, converts
        /// the first hit and its SKUs into Taobao Item and Sku objects, and reports the item the
        /// same way.
        /// </summary>
        private void requestGetWorkerJD_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] parameters = e.Argument as object[];
            List<string> codeList = parameters[0] as List<string>;
            string rc4 = (string)parameters[1];

            string token = Utility.GetSessionKey(rc4);
            JdClient client = new JdClient(token);

            foreach (string code in codeList)
            {
                Jd.Api.Request.WareReadSearchWare4ValidRequest req = new Jd.Api.Request.WareReadSearchWare4ValidRequest();
                req.field = "wareId,title,categoryId,wareStatus,modified,itemNum,logo,jdPrice,stockNum,brandName,barCode,weight";
                req.itemNum = code;
                req.wareStatusValue = "8";
                req.pageNo = 1;

                WareReadSearchWare4ValidResponse rsp = client.Request(req);
                // A null response or error code "66" gets exactly one more request, and the second
                // result is used as it is.
                if (null == rsp || (null != rsp && "66".Equals(rsp.ErrCode)))
                {
                    //经测试有些商品商家编码查询出现服务忙,再查一遍
                    rsp = client.Request(req);
                }

                if (null != rsp)
                {
                    if (!rsp.IsError)
                    {
                        JsonObject jo = new JsonObject();
                        // rsp.page is JSON text. Only the first element of its "data" array is
                        // used, so at most one item is reported per code.
                        jo.Import(new JsonTextReader(new StringReader(rsp.page)));
                        if (null != jo && jo.Contains("data"))
                        {
                            JsonArray arrys = jo["data"] as JsonArray;
                            if (arrys.Count > 0)
                            {
                                JsonObject ja = arrys.GetObject(0);

                                long wareId = JdUtil.GetLongValue(ja["wareId"]);
                                string wareStatus = JdUtil.GetStringValue(ja["wareStatus"]);
                                string brandName = JdUtil.GetStringValue(ja["brandName"]);

                                Item item = new Item();
                                item.NumIid = wareId;
                                item.OuterId = JdUtil.GetStringValue(ja["itemNum"]);
                                // The brand name is stored in PropsName as a name:value pair and
                                // also in SellerCids.
                                item.PropsName = string.Format("品牌:{0}", brandName);
                                item.SellerCids = brandName;
                                item.Title = JdUtil.GetStringValue(ja["title"]);
                                if (ja.Contains("logo"))
                                {
                                    string logo = JdUtil.GetStringValue(ja["logo"]);
                                    // A logo that does not start with "http" is prefixed with the
                                    // JD image host path; a null logo is stored as null.
                                    if (null != logo && !logo.StartsWith("http"))
                                    {
                                        logo = "https://img10.360buyimg.com/n0/" + logo;
                                    }
                                    item.PicUrl = logo;
                                }

                                item.Num = JdUtil.GetLongValue(ja["stockNum"]);
                                item.Price = JdUtil.GetStringValue(ja["jdPrice"]);
                                item.ItemWeight = JdUtil.GetStringValue(ja["weight"]);

                                // SKUs come from a separate request for each ware.
                                List<Jd.Api.Domain.Sku> skus = JdUtil.RequesttWareSkusV2(token, wareId);
                                if (skus != null && skus.Count > 0)
                                {
                                    // A single SKU without sale attributes is treated as an item
                                    // with no specs. Skus stays null and the item stock comes from
                                    // that SKU, so btnOK_Click takes its no-SKU path.
                                    if (skus.Count == 1 && skus[0].saleAttrs == null)
                                    {
                                        item.Skus = null;
                                        item.Num = Utility.ParseLong(skus[0].stockNum);
                                    }
                                    else
                                    {
                                        // Each JD SKU is mapped to a Taobao Sku. saleAttrs goes
                                        // into both PropertiesName and SkuFeature, and
                                        // ParseToJDSku reads SkuFeature back.
                                        List<Top.Api.Domain.Sku> newSkus = new List<Top.Api.Domain.Sku>();
                                        foreach (Jd.Api.Domain.Sku sku in skus)
                                        {
                                            Top.Api.Domain.Sku csku = new Top.Api.Domain.Sku();
                                            csku.SkuId = sku.skuId;
                                            csku.NumIid = wareId;
                                            csku.OuterId = sku.outerId;
                                            csku.Price = sku.jdPrice;
                                            csku.PropertiesName = sku.saleAttrs;
                                            csku.Barcode = sku.barCode;
                                            csku.Quantity = Utility.ParseLong(sku.stockNum);
                                            csku.SkuFeature = sku.saleAttrs;

                                            newSkus.Add(csku);
                                        }
                                        item.Skus = newSkus;
                                    }

                                }
                                // The "JD:"-prefixed nick is kept so that btnOK_Click uses the JD
                                // parsers for this item.
                                item.Nick = rc4;
                                requestGetWorker.ReportProgress(0, item);
                            }
                        }
                    }
                    else
                    {
                        // Failed or unreachable lookups are only logged, and the rows for this
                        // code keep a null Tag.
                        Utility.WriteLine("WareReadSearchWare4ValidRequest(" + code + ") " + rsp.SubErrMsg);
                    }
                }
                else
                {
                    Utility.WriteLine("WareReadSearchWare4ValidRequest(" + code + ") 无法访问京东服务");
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread for each reported item. It tags every row whose product code
        /// equals the item's OuterId, then counts all rows with a non-null Tag, component markers
        /// included, to move the progress bar. For example, with 10 rows, 2 components and 3
        /// matches so far, the bar is set to 5.
        /// </summary>
        private void requestGetWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The form can be closed while the worker is still running; reports that arrive after
            // that are dropped.
            if (this.IsDisposed)
            {
                return;
            }

            Item item = e.UserState as Item;
            if (null != item)
            {
                // 更新进度条。   
                int ss = 0;
                for (int i = 0; i < grdProductRows.Rows.Count; i++)
                {
                    Product product = grdProductRows.Rows[i].Tag as Product;
                    // string.Equals compares ordinally, so the code must match the OuterId
                    // exactly, including case.
                    if (product.Code.Equals(item.OuterId))
                    {
                        grdProductRows.Rows[i].Cells[3].Text = string.Format("可转换,宝贝库存:" + item.Num);
                        grdProductRows.Rows[i].Cells[3].ForeColor = System.Drawing.Color.Blue;
                        // The Item stored in this Tag is what BeforeSwitch and btnOK_Click read
                        // later.
                        grdProductRows.Rows[i].Cells[3].Tag = item;
                    }

                    if (null != grdProductRows.Rows[i].Cells[3].Tag)
                    {
                        ss++;
                    }
                }
                Utility.SetProgressBar(this, ss, "已检测 " + ss + " 个...");
            }
        }

        /// <summary>
        /// 检查SKU，重复以SKU模式上传到淘宝时，会返回 40 错误，故在简单模式切换到SKU模式时，需要进行检查
        /// 
        /// </summary>
        /// <param name="skus"></param>
        /// <returns></returns>
        private bool VerifySkuCode(List<Sku> skus)
        {
            // Items with no SKU list pass.
            if (null == skus)
            {
                return true;
            }

            // Keys are the SKU outer ids, with null treated as empty, so a null id and an empty id
            // collide like any other duplicate.
            Dictionary<string, bool> codeDic = new Dictionary<string, bool>();
            foreach (Sku sku in skus)
            {
                string ckey = sku.OuterId == null ? string.Empty : sku.OuterId;
                codeDic[ckey] = true;
            }

            // Fewer distinct keys than SKUs means a repeat. For ids A, A, B there are 2 keys for 3
            // SKUs, so the result is false.
            if (codeDic.Count < skus.Count)
            {//重复SKU编码
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on the UI thread after every code has been tried, whether or not any item was
        /// found.
        /// </summary>
        private void requestGetWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BeforeSwitch();
        }
        #endregion

        /// <summary>
        /// Builds a changed clone of every row's product for the target mode and hands the list to
        /// ImportProduct. The setting itself is flipped only after the import worker reports
        /// success.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // With no products there is nothing to convert, so only the mode setting is flipped.
            if (grdProductRows.Rows.Count <= 0)
            {
                SetSetting("SkuMode", (Utility.EnableSkuMode ? "0" : "1"));
                MessageBox.Show("切换模式成功");
                return;
            }

            if (!Utility.ShowConfirmDialog("确定开始切换吗？\n\n"
                                           + "切换请务必备份好库存，方法如下：\n"
                                           + "【统计报表】-【库存统计】-【导出打印】"))
            {
                return;
            }
            btnOK.Enabled = false;//这里加个锁，以防万一

            // Read once so every clone gets the same target mode: 0 when leaving SKU mode, 1 when
            // leaving simple mode.
            bool currentIsSkuMode = Utility.EnableSkuMode;
            List<Product> products = new List<Product>();
            for (int i = 0; i < grdProductRows.Rows.Count; i++)
            {                
                // A copy of the cached Product is changed and saved. The cache takes it only once
                // its save succeeds.
                Product product = (grdProductRows.Rows[i].Tag as Product).Clone();
                product.SkuMode = (currentIsSkuMode ? 0 : 1);//切换模式

                // Cells[3].Tag decides how each clone is rebuilt: component marker, remote Item,
                // or null for rows that were never matched.
                if (null != grdProductRows.Rows[i].Cells[3].Tag)
                {//没检测到的产品，切换时不调整规格
                    if ("IsComponent".Equals(grdProductRows.Rows[i].Cells[3].Tag))
                    {//组合产品
                        // A component's clone loses its spec and SKU data and gets an empty
                        // component list.
                        product.SpecProps = null;
                        product.SkuItems = null;
                        product.SkuMode = (currentIsSkuMode ? 0 : 1);
                        product.ComponentList = new List<Evmenia.DranoNo.DataProviders.Entities.Component>();
                        continue;
                    }

                    Item item = grdProductRows.Rows[i].Cells[3].Tag as Item;
                    // The nick prefix chooses the Note text here and the JD or Taobao parsers
                    // below.
                    if (item.Nick.StartsWith("JD:"))
                    {
                        product.Note = "从京东导入";
                    }
                    else
                    {
                        product.Note = "从淘宝网导入";
                    }

                    // item.Skus is non-null only when the remote item has specs. A null list leads
                    // to the single stock note further down.
                    if (null != item.Skus)
                    {
                        // Toward simple mode, the SKUs become spec properties, and their stock is
                        // written into the Note as warehouse,props,quantity triples joined by
                        // semicolons.
                        if (product.SkuMode == 0)
                        {//简单模式
                            if (item.Nick.StartsWith("JD:"))
                            {
                                product.SpecProps = FrmImportJD.ParseSaleProps(ParseToJDSkus(item.Skus));
                            }
                            else
                            {
                                product.SpecProps = FrmImportTaobao.ParseSaleProps(item.PropsName, item.PropertyAlias, item.Skus);
                            }

                            StringBuilder sb = new StringBuilder();
                            foreach (Sku sku in item.Skus)
                            {
                                if (sb.Length > 0)
                                {
                                    sb.Append(";");
                                }

                                if (item.Nick.StartsWith("JD:"))
                                {
                                    // Every triple uses the first cached warehouse, so
                                    // WareHouseList must not be empty here. Two SKUs with stock 5
                                    // and 3 give "W,p1,5;W,p2,3", where W is the warehouse id and
                                    // p1, p2 are the parsed stock props.
                                    sb.AppendFormat("{0},{1},{2}", Evmenia.DranoNo.Windows.AppCache.WareHouseList[0].WareHouseId
                                        , FrmImportJD.ParseStockProps(ParseToJDSku(sku)), sku.Quantity);
                                }
                                else
                                {
                                    sb.AppendFormat("{0},{1},{2}", Evmenia.DranoNo.Windows.AppCache.WareHouseList[0].WareHouseId
                                           , FrmImportTaobao.ParseStockProps(item.PropsName, item.PropertyAlias, sku), sku.Quantity);
                                }

                            }
                            // The triples follow a colon after the source text already in Note.
                            product.Note += ":" + sb.ToString();
                        }
                        else
                        {//SKU模式
                            // Toward SKU mode, each SKU with an outer id becomes a SkuItem; SKUs
                            // without one are dropped.
                            product.SpecProps = null;
                            product.SkuItems = new List<SkuItem>();
                            foreach (Sku sku in item.Skus)
                            {
                                if (string.IsNullOrEmpty(sku.OuterId))
                                {
                                    continue;
                                }
                                SkuItem si = new SkuItem();
                                si.SkuCode = sku.OuterId;
                                if (!string.IsNullOrEmpty(sku.Price))
                                {
                                    // A non-empty price must parse as a double; double.Parse
                                    // throws otherwise.
                                    si.Price1 = double.Parse(sku.Price);
                                }
                                if (item.Nick.StartsWith("JD:"))
                                {
                                    si.SkuName = FrmImportJD.GetSkuText(ParseToJDSku(sku));
                                }
                                else
                                {
                                    si.SkuName = FrmImportTaobao.GetSkuText(item.PropsName, item.PropertyAlias, sku);
                                }
                                if (item.Barcode != null)
                                {
                                    si.Barcode = item.Barcode;
                                }
                                // Stock is the SKU quantity, and cost is copied from the product,
                                // so every SkuItem starts at the product's single cost.
                                si.Stock = (double)sku.Quantity;
                                si.Cost = product.Cost;
                                product.TaobaoId = Evmenia.DranoNo.Windows.AppCache.WareHouseList[0].WareHouseId;
                                product.SkuItems.Add(si);
                            }
                        }
                    }
                    else
                    {
                        // Without SKUs, the note gets one triple with empty props, for example
                        // "W,,12" for a stock of 12.
                        product.Note += ":" + string.Format("{0},,{1}", Evmenia.DranoNo.Windows.AppCache.WareHouseList[0].WareHouseId, item.Num);
                    }
                }
                else
                {
                    // Rows never matched are switched by mode only. Toward simple mode their spec
                    // and SKU data are cleared; toward SKU mode the product gets an empty SkuItem
                    // list.
                    if (product.SkuMode == 0)
                    {
                        product.SkuItems = null;
                        product.SpecProps = null;
                    }
                    else
                    {
                        product.SkuItems = new List<SkuItem>();
                    }
                }

                products.Add(product);
                // The result column shows this text until requestImportWorker_ProgressChanged
                // overwrites it.
                grdProductRows.Rows[i].Cells[4].Text = string.Format("切换中...");
            }

            if (products.Count > 0)
            {
                ImportProduct(products);
            }
        }

        #region 导入
        /// <summary>
        /// Turns Taobao Sku objects back into JD ones, so the FrmImportJD parsers can read SKUs
        /// built by requestGetWorkerJD_DoWork.
        /// </summary>
        public static List<Jd.Api.Domain.Sku> ParseToJDSkus(List<Top.Api.Domain.Sku> list)
        {
            List<Jd.Api.Domain.Sku> jdList = new List<Jd.Api.Domain.Sku>();
            foreach (Top.Api.Domain.Sku sku in list)
            {
                jdList.Add(ParseToJDSku(sku));
            }
            return jdList;
        }

        public static Jd.Api.Domain.Sku ParseToJDSku(Top.Api.Domain.Sku sku)
        {
            Jd.Api.Domain.Sku jdSku = new Jd.Api.Domain.Sku();
            jdSku.skuId = sku.SkuId;
            jdSku.wareId = sku.NumIid.ToString();
            jdSku.outerId = sku.OuterId;
            jdSku.jdPrice = sku.Price;
            jdSku.saleAttrs = sku.PropertiesName;
            jdSku.barCode = sku.Barcode;
            jdSku.stockNum = sku.Quantity.ToString();
            // This second assignment replaces the PropertiesName value set above; for SKUs built
            // by requestGetWorkerJD_DoWork, both hold the same saleAttrs.
            jdSku.saleAttrs = sku.SkuFeature;
            return jdSku;
        }

        /// <summary>
        /// Starts the import worker with the product list. A second call while the worker is still
        /// busy only shows a message.
        /// </summary>
        private void ImportProduct(List<Product> items)
        {
            if (null == requestImportWorker)
            {
                // The progress bar is shown only when the worker is first created, with the list
                // length as its maximum.
                Utility.ShowProgressBar(this, items.Count, "正在准备...");
                requestImportWorker = new BackgroundWorker();
                requestImportWorker.DoWork += new DoWorkEventHandler(requestImportWorker_DoWork);
                requestImportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImportWorker_RunWorkerCompleted);
                requestImportWorker.WorkerReportsProgress = true;
                requestImportWorker.ProgressChanged += new ProgressChangedEventHandler(requestImportWorker_ProgressChanged);
            }
            else if (requestImportWorker.IsBusy)
            {
                MessageBox.Show("系统正忙，请不要重复提交请求");
                return;
            }

            requestImportWorker.RunWorkerAsync(items);
        }

        /// <summary>
        /// Runs on a worker thread. It posts each product as JSON to the server's ProductService
        /// Modify action, one request per product, and reports each outcome to the UI thread.
        /// </summary>
        private void requestImportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            int ec = 0;
            List<Product> items = e.Argument as List<Product>;
            for (int i = 0; i < items.Count; i++)
            {
                // A new client is made for each product; Post returns the body, and StatusCode
                // holds the HTTP status.
                MyWebClient wc = new MyWebClient();
                wc.Encoding = System.Text.Encoding.UTF8;

                NameValueCollection values = new NameValueCollection();
                values.Add("service", "ProductService");
                values.Add("action", "Modify");
                values.Add("param1", items[i].ToJSONString());

                ResponseResult rsp = new ResponseResult();
                rsp.Text = wc.Post(Utility.GetHttpServerAddress(), values);
                rsp.Status = wc.StatusCode;
                wc = null;

                bool successful = false;
                int cd = 0;
                // A product counts as saved only when the status is OK and Utility.ParseError
                // finds no error in the body; an error body leaves it unsaved.
                do
                {
                    ResponseError error = null;
                    if (((HttpStatusCode)rsp.Status).Equals(HttpStatusCode.OK))
                    {
                        error = Utility.ParseError(rsp.Text);
                        if (null != error)
                        {//操作失败，请查看具体原因
                            break;
                        }
                        else
                        {
                            successful = true;
                            break;
                        }
                    }
                    cd++;
                } while (cd < 3);//重试机制，3次

                if (successful)
                {
                    ec++;
                }

                // The loop index goes out as the progress value. The payload carries the code, the
                // outcome and the saved clone for the cache update.
                requestImportWorker.ReportProgress(i, new object[] { items[i].Code, successful, items[i] });
            }
            // The whole switch counts as done if any one product was saved. With 5 products and 1
            // success, the result is true and the setting is flipped.
            e.Result = (ec > 0);
        }

        /// <summary>
        /// Runs on the UI thread for each product. On success, the saved clone replaces the cached
        /// product with the same ItemId; then the first row with the same code gets its result
        /// text.
        /// </summary>
        private void requestImportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            object[] results = e.UserState as object[];
            string code = (string)results[0];
            bool successful = (bool)results[1];
            // successful is part of the loop condition, so a failed save leaves the cache
            // untouched.
            for (int k = 0; successful && k < AppCache.ProductList.Count; k++)
            {
                if (AppCache.ProductList[k].ItemId == ((Product)results[2]).ItemId)
                {
                    AppCache.ProductList[k] = (Product)results[2];
                }
            }

            for (int i = 0; i < grdProductRows.Rows.Count; i++)
            {
                Product product = grdProductRows.Rows[i].Tag as Product;
                if (product.Code.Equals(code))
                {
                    if (successful)
                    {
                        // The result text depends on the pre-check Tag. Null means the row was
                        // switched without a match, the marker means a component, and anything
                        // else is a normal switch.
                        if (null == grdProductRows.Rows[i].Cells[3].Tag)
                        {
                            grdProductRows.Rows[i].Cells[4].Text = string.Format("强制切换成功");
                            grdProductRows.Rows[i].Cells[4].ForeColor = System.Drawing.Color.Sienna;
                        }
                        else
                        {
                            if ("IsComponent".Equals(grdProductRows.Rows[i].Cells[3].Tag))
                            {
                                grdProductRows.Rows[i].Cells[4].Text = string.Format("切换成功，需重构组件表");
                            }
                            else
                            {
                                grdProductRows.Rows[i].Cells[4].Text = string.Format("切换成功");
                            }
                            grdProductRows.Rows[i].Cells[4].ForeColor = System.Drawing.Color.Blue;
                        }
                    }
                    else
                    {
                        grdProductRows.Rows[i].Cells[4].Text = string.Format("切换失败");
                        grdProductRows.Rows[i].Cells[4].ForeColor = System.Drawing.Color.Red;
                    }
                    break;
                }
            }

            // ProgressPercentage carries the worker's loop index, so the count shown starts at 0
            // for the first product.
            Utility.SetProgressBar(this, e.ProgressPercentage, "正在切换，已完成 " + e.ProgressPercentage + " 个...");
        }

        /// <summary>
        /// Closes the progress bar and, only when at least one product was saved, flips the server
        /// setting. e.Result is the bool set at the end of requestImportWorker_DoWork.
        /// </summary>
        private void requestImportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Utility.CancelProgressBar(this);
            if ((bool)e.Result == true)
            {//切换成功后才调整参数设置
                // The value written is the opposite of Utility.EnableSkuMode as read at this
                // moment.
                SetSetting("SkuMode", (Utility.EnableSkuMode ? "0" : "1"));
            }
            else
            {
                MessageBox.Show("切换模式失败");
            }
        }
        #endregion

        /// <summary>
        /// Sends one setting to the server on a fresh worker while a wait indicator is shown;
        /// requestWorker_RunWorkerCompleted applies the result.
        /// </summary>
        private void SetSetting(string key, string value)
        {
            Utility.ShowWait(this, null);

            BackgroundWorker requestWorker = new BackgroundWorker();
            requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            requestWorker.RunWorkerAsync(new string[] { key, value });
        }

        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = System.Text.Encoding.UTF8;

            NameValueCollection values = new NameValueCollection();
            values.Add("service", "SecurityService");
            values.Add("action", "SetSettingValue");
            // The key and the value arrive as a two-element string array, in that order.
            string[] ss = e.Argument as string[];
            values.Add("param1", ss[0]);
            values.Add("param2", ss[1]);

            ResponseResult rsp = new ResponseResult();
            rsp.Text = wc.Post(Utility.GetHttpServerAddress(), values);
            rsp.Status = wc.StatusCode;
            wc = null;

            // The raw response goes back as e.Result for the completion handler to parse.
            e.Result = rsp;
        }

        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If the form is already closed, the rest is skipped, including the cache update.
            if (this.IsDisposed)
            {
                return;
            }

            ResponseResult rsp = e.Result as ResponseResult;
            Utility.CancelWait(this);

            ResponseError error = null;
            // Success needs an OK status and no error in the body. Otherwise the error from the
            // body or from the status code is shown, and the cache is left as it is.
            if (((HttpStatusCode)rsp.Status).Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(rsp.Text);
                if (null == error)
                {
                    // The response body describes the saved setting. Removing any cached entry
                    // with that key first keeps one entry per key.
                    SystemSetting ss = SystemSetting.ParseJSON(rsp.Text);
                    //如果存在的话就先移除
                    AppCache.RemoveSystemSetting(ss.SettingKey);
                    AppCache.SystemSettingList.Add(ss);

                    // This is the only place Finished is set.
                    Finished = true;
                    labToMode.Text = "已切成功切换为<" + toMode + ">";
                    MessageBox.Show(labToMode.Text);
                    // With products in the grid, the form stays open so the result column can be
                    // read or exported.
                    if (grdProductRows.Rows.Count <= 0)
                    {
                        this.Close();
                    }
                    return;
                }

                Utility.ShowError(error);
                return;
            }

            Utility.ShowError(Utility.ParseError(rsp.Status));
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes a modal form. It returns OK whether or not the switch
            // happened, and Finished tells the caller which.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = "Excel文件|*.xls;*.xlsx";
            saveFileDialog.AddExtension = true;
            saveFileDialog.DefaultExt = ".xls";
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.FileName = "产品模式切换报告(从" + currentMode + "切至" + toMode + ")";
            if (saveFileDialog.ShowDialog(this).Equals(System.Windows.Forms.DialogResult.OK))
            {
                string path = saveFileDialog.FileName;
                // An empty workbook resource is first written to the chosen path; when that fails,
                // nothing else happens.
                if (Utility.SaveResourceToFile(Resources.oledb_empty, path))
                {
                    saveFileDialog.Dispose();

                    DataSet ds = new DataSet();
                    ds.Tables.Add("产品资料");
                    ds.Tables[0].Columns.Add("产品编码");
                    ds.Tables[0].Columns.Add("产品名称");
                    ds.Tables[0].Columns.Add("预检测");
                    ds.Tables[0].Columns.Add("切换结果");

                    // One table row is added per grid row, holding the code, name, pre-check and
                    // result texts in the grid's order.
                    for (int i = 0; i < grdProductRows.Rows.Count; i++)
                    {
                        ds.Tables[0].Rows.Add(new object[] { 
                                    grdProductRows.Rows[i].Cells[1].Text,
                                    grdProductRows.Rows[i].Cells[2].Text,
                                    grdProductRows.Rows[i].Cells[3].Text,
                                    grdProductRows.Rows[i].Cells[4].Text });
                    }

                    try
                    {
                        ExcelManager.ExportExcelWithMyXls(ds, path);
                        MessageBox.Show("导出成功！");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("导出失败：" + ex.Message);
                    }
                    finally
                    {
                        // The DataSet is disposed whether or not the export succeeded.
                        ds.Dispose();
                    }
                }
            }
        }
    }
}
