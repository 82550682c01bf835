/*
 * Prints waybills through a local print component and handles the order grid's template, copy and
 * context-menu actions. Every call to the print component branches on BillVersion, so the two
 * printer manager classes are never mixed within one dialog. PrintWithXhsPrinter splits the
 * express messages into batches and builds one JSON print command per batch. When not previewing,
 * it registers the print tasks so results can be matched later, then sends the commands on a
 * BackgroundWorker. SetSetting posts a key and value to the server in the background and refreshes
 * the cached setting when the reply arrives.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.ComponentModel;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using System.Collections.Specialized;
using Evmenia.DranoNo.Windows.Reports.XHS;
using Jayrock.Json;
using Newtonsoft.Json.Linq;
using Evmenia.DranoNo.Windows.Reports.WLB;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintXHS : BasicForm
    {
        /// <summary>
        /// Initializes the library and connects for the current BillVersion. If Connect succeeds
        /// but TestConnect fails, it only warns. If Connect fails, it offers the install dialog and
        /// sets this form's DialogResult to Cancel when the user answers No, which closes the form
        /// if it was shown with ShowDialog.
        /// </summary>
        private void CheckXHSPrinter()
        {
            
            // InitLibrary must run before Connect and TestConnect, and all three must target the
            // same manager, which is why each one branches on BillVersion.
            PrinterInitLibrary();
            if (BillVersion == 2 ? HSPrinterManagerV2.Connect() : HSPrinterManager.Connect())
            {
                if (!PrinterTestConnect())
                {
                    MessageBox.Show("无法连接打印服务，请检查小红书打印组件是否已开启.");
                }
            }
            else
            {
                MessageBox.Show("检测失败，请先安装小红书云打印服务.");
                DlgInstallXhsPrint xhsPrint = new DlgInstallXhsPrint();
                if (xhsPrint.ShowDialog(this).Equals(DialogResult.No))
                {
                    this.DialogResult = DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// 面单版本：1 旧版（本窗口），2 新版（DlgPrintXHSV2，接口和打印组件都换成新版）
        /// </summary>
        protected virtual int BillVersion
        {
            // Returning 1 selects HSPrinterManager for init, connect, send and task registration
            // alike; an override returning 2 switches all of them to HSPrinterManagerV2 together.
            get { return 1; }
        }

        private void PrinterInitLibrary()
        {
            if (BillVersion == 2)
            {
                HSPrinterManagerV2.InitLibrary();
            }
            else
            {
                HSPrinterManager.InitLibrary();
            }
        }

        /// <summary>
        /// Only tests whether the print service answers; callers decide what to show when it does
        /// not.
        /// </summary>
        private bool PrinterTestConnect()
        {
            return BillVersion == 2 ? HSPrinterManagerV2.TestConnect() : HSPrinterManager.TestConnect();
        }

        /// <summary>
        /// Reads the template from cmbTemplate, turns each ExpressMessage in ds into one print
        /// document, and hands the finished commands to requestPrintCainiaoWorker_DoWork. It also
        /// writes each message's PageNo as a side effect.
        /// </summary>
        private void PrintWithXhsPrinter(List<ExpressMessage> ds, string printer, bool preview)
        {
            DlgPrintWLB.CainiaoTemplate templateItem = cmbTemplate.SelectedItem as DlgPrintWLB.CainiaoTemplate;
            string TemplateURL = templateItem.TemplateUrl;
            string CustomAreaURL = templateItem.CustomAreaUrl;
            // Only the standard template URL is required; an empty CustomAreaURL just leaves the
            // custom-area content out of every document.
            if (TemplateURL == null) {
                MessageBox.Show(XhsServer.Name + " 暂未开放使用(缺少标准模板)，敬请关注");
                return;
            }
            
            List<JsonObject> cmdList = new List<JsonObject>();

            // Batch example: 25 messages with a limit of 10 give rowIndex 0, 10 and 20; the last
            // batch count becomes 25 - 20 = 5, so the batches hold 10, 10 and 5 messages.
            int printLimit = UserSetting.CNPrintLimit;
            List<List<ExpressMessage>> printRows = new List<List<ExpressMessage>>();

            if (ds.Count <= printLimit)
            {
                // When everything fits in one batch, the caller's list itself is used as the only
                // batch.
                printRows.Add(ds);
            }
            else
            {
                for (int rowIndex = 0; rowIndex < ds.Count; rowIndex += printLimit)
                {
                    int count = printLimit;
                    if (ds.Count - rowIndex < printLimit)
                    {
                        count = ds.Count - rowIndex;
                    }
                    List<ExpressMessage> items = new List<ExpressMessage>();
                    items.AddRange(ds.GetRange(rowIndex, count));
                    printRows.Add(items);
                }
            }

            // pageNo is not reset per batch, so document numbers run on across all batches.
            // dateTimeStr is taken once, so every task ID from this call shares the same prefix.
            int pageNo = 1;
            string dateTimeStr = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            foreach (List<ExpressMessage> rows in printRows)
            {
                JsonObject cmd = new JsonObject();

                cmd.Put("cmd", "print");
                cmd.Put("requestID", Guid.NewGuid().ToString("N"));
                cmd.Put("verson", "1.0");

                JsonObject task = new JsonObject();
                // task is added to cmd before it is filled; the Puts below still appear in cmd
                // because the same object is stored.
                cmd.Put("task", task);
                // For the second batch of 10, pageNo is 11 and rows.Count is 10, so the task ID
                // ends in ":11-20".
                task.Put("taskID", string.Format("{0}:{1}-{2}", dateTimeStr, pageNo, pageNo + rows.Count - 1));
                task.Put("preview", preview);
                task.Put("printer", printer);
                task.Put("firstDocumentNumber", pageNo);
                // totalDocumentCount is the size of the whole list, not of this batch, while
                // firstDocumentNumber is where this batch starts.
                task.Put("totalDocumentCount", ds.Count);

                JsonArray documents = new JsonArray();
                task.Put("documents", documents);

                List<string> exOrderCodes = new List<string>();
                List<string> originalOrderIds = new List<string>();
                
                foreach (ExpressMessage row in rows)
                {
                    JsonObject doc = new JsonObject();
                    // The express code is the document ID; version 2 registers and reports results
                    // per document under this same key.
                    doc.Put("documentID", row.ExpressCode);
                    // 新版打印组件按面单（documentID）回报打印结果
                    if (!preview && BillVersion == 2)
                    {
                        // Version 2 registers each document on its own, with its page number and
                        // the trade's Tid as a one-item list, or null when there is no trade or
                        // the Tid is not positive. Previews register nothing.
                        HSPrinterManagerV2.RegisterPrintTask(row.ExpressCode, XhsServer.CpCode, pageNo, row.Trade != null && row.Trade.Tid > 0 ? new List<string> { row.Trade.Tid.ToString() } : null);
                    }
                    exOrderCodes.Add(row.ExpressCode);
                    // Order IDs gather the trade's Tid plus any extra IDs listed comma-separated
                    // in BuyerMemo, skipping empty entries and the Tid itself. For example, Tid
                    // 100 with BuyerMemo "100,101,,102" yields 100, 101 and 102.
                    if(row.Trade != null && row.Trade.Tid > 0) {
                        originalOrderIds.Add(row.Trade.Tid.ToString());
                        if(row.Trade.BuyerMemo != null && row.Trade.BuyerMemo.Length>0)
                        {
                            string[] buyerMemoTids = row.Trade.BuyerMemo.Split(',');
                            foreach (string tid in buyerMemoTids) {
                                if(tid.Length > 0 && long.Parse(tid) != row.Trade.Tid) {
                                    originalOrderIds.Add(tid);
                                }
                            }
                        }
                    }
                    
                    JsonArray contents = new JsonArray();
                    JsonObject waybillContent = new JsonObject();
                    JsonObject templateContentJsonObject = new JsonObject();
                    try
                    {
                        // Extend10 is expected to hold the waybill JSON. A parse failure is only
                        // logged, and the four fields below are then read from an empty object.
                        templateContentJsonObject.Import(new JsonTextReader(new System.IO.StringReader(row.Extend10)));
                    }
                    catch (Exception err)
                    {
                        Utility.WriteLine(err.ToString());
                    }
                    // Only these four keys are copied from the stored waybill data into the
                    // document's first content entry.
                    waybillContent.Put("ver", templateContentJsonObject["ver"]);
                    waybillContent.Put("encryptedData", templateContentJsonObject["encryptedData"]);
                    waybillContent.Put("signature", templateContentJsonObject["signature"]);
                    waybillContent.Put("templateURL", templateContentJsonObject["templateURL"]);

                    // With this setting on, the sender block is sent as addData, built from the
                    // message's own sender fields.
                    if (UserSetting.UseLocalSenderInfoForCaiNiao)
                    {
                        JsonObject addDataObject = new JsonObject();
                        JsonObject senderObject = new JsonObject();
                        //送货地址
                        JsonObject addressObject = new JsonObject();
                        addressObject.Put("province", row.SenderProvince);
                        addressObject.Put("city", row.SenderCity);
                        addressObject.Put("district", row.SenderTown);
                        addressObject.Put("detail", row.SenderAddress);

                        senderObject.Put("address", addressObject); //送货地址
                        senderObject.Put("name", row.SenderName);
                        senderObject.Put("mobile", row.SenderMobile);

                        addDataObject.Put("sender", senderObject);
                        waybillContent.Put("addData", addDataObject);
                    }
                    contents.Add(waybillContent);

                    #region 订单要素
                    if (!string.IsNullOrEmpty(CustomAreaURL))
                    {
                        JsonObject customContent = new JsonObject();
                        //自定义区
                        JsonObject dataObject = new JsonObject();
                        JsonArray itemArray = new JsonArray();
                        // Lines come from the message's text for the current wareExplainFormat.
                        // Each is trimmed, blank lines are skipped, and at most 100 lines are
                        // kept.
                        string[] wareExs = row[wareExplainFormat].ToString().Split('\n');
                        foreach (string wareEx in wareExs)
                        {
                            if (wareEx.Trim().Length > 0)
                            {
                                itemArray.Add(wareEx.Trim());
                                if (itemArray.Count >= 100) break;
                            }
                        }

                        dataObject.Put("item", itemArray);

                        JsonArray orderArray = new JsonArray();
                        // OriginalOrderId is used when present, otherwise AllOrderIds;
                        // PushCustomPrintData applies the same rule to CP_OrderId.
                        orderArray.Add(string.IsNullOrEmpty(row.OriginalOrderId) ? row.AllOrderIds : row.OriginalOrderId);
                        dataObject.Put("order", orderArray);
                        //备注
                        JsonArray buyerMemoArray = new JsonArray();
                        buyerMemoArray.Add(row.BuyerMessage);
                        dataObject.Put("buyerMemo", buyerMemoArray);

                        JsonArray sellerMemoArray = new JsonArray();
                        sellerMemoArray.Add(row.OrderNote);
                        dataObject.Put("sellerMemo", sellerMemoArray);

                        // The CP_ fields go into the same data object as the item, order and memo
                        // arrays, so the custom-area template can use both.
                        PushCustomPrintData(row, dataObject);

                        //自定义区            
                        customContent.Put("data", dataObject);
                        customContent.Put("templateURL", CustomAreaURL);
                        contents.Add(customContent);
                    }
                    #endregion

                    doc.Put("contents", contents);
                    documents.Add(doc);

                    // The message keeps its sequence number as a string, and pageNo then moves on
                    // for the next message, including into the next batch.
                    row.PageNo = pageNo.ToString();
                    pageNo++;
                }

                cmdList.Add(cmd);

                // Version 1 registers once per task, with all of the batch's express codes and
                // order IDs, and keeps the task ID in printTaskIdList. Version 2 has already
                // registered each document in the loop above.
                if (!preview && exOrderCodes.Count > 0 && BillVersion != 2) {
                    HSPrinterManager.RegisterPrintTask(task["taskID"].ToString(), XhsServer.CpCode, exOrderCodes, originalOrderIds);
                    printTaskIdList.Add(task["taskID"].ToString());
                }
            }

            try
            {
                // The connection is initialized and tested again right before sending, because the
                // service state may have changed since CheckXHSPrinter ran.
                PrinterInitLibrary();
                if (PrinterTestConnect())
                {
                    // The wait indicator shown here is cleared in
                    // requestPrintCainiaoWorker_RunWorkerCompleted once every command has been
                    // tried.
                    Utility.ShowWait(this);
                    BackgroundWorker req = new BackgroundWorker();
                    req.DoWork += new DoWorkEventHandler(requestPrintCainiaoWorker_DoWork);
                    req.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestPrintCainiaoWorker_RunWorkerCompleted);
                    req.RunWorkerAsync(cmdList);
                }
                else
                {
                    MessageBox.Show("无法连接打印服务，请检查小红书打印组件是否已开启.");
                }
            }
            catch (Exception)
            {
                // Any exception from init, test or starting the worker ends up here; the user gets
                // a message and the installer download page is opened.
                MessageBox.Show("云打印连接器已损坏，请安装小红书打印组件最新版.");
                Utility.OpenWebUrl("https://xhswaybill-printer-1251524319.cos.ap-shanghai.myqcloud.com/XHPrintTool/prod/win/xiaohongshu-win.exe");
            }
        }

        /// <summary>
        /// Fills the custom-area data with CP_ keys from one message. Fields wrapped in ClearNull
        /// turn null into an empty string; the rest are passed on unchanged.
        /// </summary>
        private void PushCustomPrintData(ExpressMessage form, JsonObject customData) {
            customData.Put("CP_OrderShop", ClearNull(form.OrderShop));
            customData.Put("CP_OrderId", string.IsNullOrEmpty(form.OriginalOrderId) ? form.AllOrderIds : form.OriginalOrderId);
            customData.Put("CP_OrderNote", ClearNull(form.OrderNote));
            customData.Put("CP_BuyerMessage", ClearNull(form.BuyerMessage));
            // With OrderWareExplainBreak off, the text is trimmed and line breaks become " / ".
            // For example, "A\r\nB" becomes "A\r / B" and then "A / B" once "\r" is removed.
            customData.Put("CP_OrderWareExplain", templateSetting.OrderWareExplainBreak?form.OrderWareExplain:form.OrderWareExplain.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain1", templateSetting.OrderWareExplainBreak?form.OrderWareExplain1:form.OrderWareExplain1.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain2", templateSetting.OrderWareExplainBreak?form.OrderWareExplain2:form.OrderWareExplain2.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain3", templateSetting.OrderWareExplainBreak?form.OrderWareExplain3:form.OrderWareExplain3.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain4", templateSetting.OrderWareExplainBreak?form.OrderWareExplain4:form.OrderWareExplain4.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain5", templateSetting.OrderWareExplainBreak?form.OrderWareExplain5:form.OrderWareExplain5.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain6", templateSetting.OrderWareExplainBreak?form.OrderWareExplain6:form.OrderWareExplain6.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain7", templateSetting.OrderWareExplainBreak?form.OrderWareExplain7:form.OrderWareExplain7.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain8", templateSetting.OrderWareExplainBreak?form.OrderWareExplain8:form.OrderWareExplain8.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain9", templateSetting.OrderWareExplainBreak?form.OrderWareExplain9:form.OrderWareExplain9.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain10", templateSetting.OrderWareExplainBreak?form.OrderWareExplain10:form.OrderWareExplain10.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain11", templateSetting.OrderWareExplainBreak?form.OrderWareExplain11:form.OrderWareExplain11.Trim().Replace("\n", " / ").Replace("\r", string.Empty));

            customData.Put("CP_OrderNum", form.OrderNum);            
            customData.Put("CP_Weight", ClearNull(form.Weight));
            customData.Put("CP_OrderNick", ClearNull(form.OrderNick));
            customData.Put("CP_SellerNick", form.SellerNick);
            customData.Put("CP_OrderMoney", form.OrderMoney);
            customData.Put("CP_OrderPayment", form.OrderPayment);
            customData.Put("CP_OrderPostFee", form.OrderPostFee);
            customData.Put("CP_PageNo", form.PageNo);
            customData.Put("CP_PayedDate", form.PayedDate);
            customData.Put("CP_CurrDate", form.CurrDate);
            customData.Put("CP_InvoiceName", ClearNull(form.InvoiceName));
            customData.Put("CP_Website", ClearNull(form.Website));
            customData.Put("CP_ReceiverName", form.ReceiverName);
            customData.Put("CP_ReceiverFullAddress", form.ReceiverFullAddress);
            customData.Put("CP_ReceiverTel", ClearNull(form.ReceiverTel));
            customData.Put("CP_ReceiverMobile", ClearNull(form.ReceiverMobile));
            
            customData.Put("CP_SenderName", ClearNull(form.SenderName));
            customData.Put("CP_SenderFullAddress", ClearNull(form.SenderFullAddress));
            customData.Put("CP_SenderTel", ClearNull(form.SenderTel));
            customData.Put("CP_SenderMobile", ClearNull(form.SenderMobile));
            // The operator name is the ticket's NickName, falling back to UserName when NickName
            // is null or empty.
            customData.Put("CP_Master", ClearNull(string.IsNullOrEmpty(Utility.Ticket.NickName) ? Utility.Ticket.UserName : Utility.Ticket.NickName));            
        }

        /// <summary>
        /// Returns an empty string for null and the value itself otherwise.
        /// </summary>
        private string ClearNull(string val) {
            if (val == null) {
                return string.Empty;
            } else {
                return val;
            }
        }

        /// <summary>
        /// Runs off the UI thread. Each command is sent up to three times with a 200 ms pause after
        /// each failed attempt; after the third failure it moves on to the next command without
        /// reporting anything.
        /// </summary>
        private void requestPrintCainiaoWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<JsonObject> cmdList = e.Argument as List<JsonObject>;
            foreach (JsonObject item in cmdList) {
                for (int attempt = 0; attempt < 3; attempt++ ) {
                    bool success = BillVersion == 2 ? HSPrinterManagerV2.Send(item.ToString()) : HSPrinterManager.Send(item.ToString());
                    if (success) {
                        break;
                    }
                    System.Threading.Thread.Sleep(200);
                }
            }
        }

        /// <summary>
        /// Runs when the sending loop ends and only hides the wait indicator shown before
        /// RunWorkerAsync.
        /// </summary>
        private void requestPrintCainiaoWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Utility.CancelWait(this);
        }

        private void cmbTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbTemplate.SelectedItem != null)
            {
                Evmenia.DranoNo.Windows.WinForms.DlgPrintWLB.CainiaoTemplate template = cmbTemplate.SelectedItem as Evmenia.DranoNo.Windows.WinForms.DlgPrintWLB.CainiaoTemplate;
                // A TemplateId of -1 marks an entry that opens the template management web page
                // instead of selecting a template. hasCnTemplate decides which page is opened, and
                // a reminder to restart the print component follows.
                if (template.TemplateId == -1) {
                    if (hasCnTemplate) {
                        Utility.OpenWebUrl(string.Format("https://cloudprint.cainiao.com/cloudprint/templates.htm?identity=seller&appKey={0}", Evmenia.DranoNo.Windows.Properties.Settings.Default.TopAppkey));
                    } else {
                        Utility.OpenWebUrl("https://ebill.xiaohongshu.com/ebill/waybill/template");
                    }
                    MessageBox.Show("提醒：修改云模板后，请重启小红书打印组件方使其生效.");
                } else if (template.WareExplain != null) {
                    wareExplainFormat = template.WareExplain;
                    UpdateRowWareExplain();
                }
            }
        }

        /// <summary>
        /// Rewrites colExplain1 for every row whose Tag is an ExpressMessage, using that message's
        /// indexer with the current wareExplainFormat; rows without such a Tag are left alone.
        /// </summary>
        private void UpdateRowWareExplain() {
            for (int r = 0; r < grdTrades.Rows.Count; r++) {
                ExpressMessage form = grdTrades.Rows[r].Tag as ExpressMessage;
                if (form != null) {
                    grdTrades.Rows[r].Cells["colExplain1"].Value = form[wareExplainFormat];
                }
            }
        }

        /// <summary>
        /// Needs both a printer and a template selected. templateSetting is handed to the settings
        /// dialog and then reloaded by ImportPrintSetting after the dialog closes.
        /// </summary>
        private void btnSetting_Click(object sender, EventArgs e)
        {
            if (lstPrinter.SelectedIndex < 0)
            {
                MessageBox.Show("请选择打印机");
                return;
            }
            

            if (cmbTemplate.SelectedItem == null)
            {
                MessageBox.Show("请选择打印模板");
                return;
            }

            Evmenia.DranoNo.Windows.WinForms.DlgPrintWLB.CainiaoTemplate template = cmbTemplate.SelectedItem as Evmenia.DranoNo.Windows.WinForms.DlgPrintWLB.CainiaoTemplate;
            templateSetting.TemplateName = template.TemplateName;
            DlgXhsTemplateSetting dlg = new DlgXhsTemplateSetting();
            dlg.CpCode = xhsServer.CpCode;
            dlg.CpName = xhsServer.Name;
            dlg.TemplateSetting = templateSetting;
            // The template file path is the report file with ".xml" replaced by CpCode plus
            // ".cnt". For example, "r.xml" with CpCode "X" becomes "rX.cnt".
            dlg.TemplateFile = xhsServer.GetReportFile().Replace(".xml", xhsServer.CpCode + ".cnt");
            dlg.Printer = lstPrinter.SelectedItem.ToString();
            dlg.ShowDialog(this);
            ImportPrintSetting();
            if (dlg.HadDesignTemplate) {
                MessageBox.Show("提醒：新增或修改小红书云模板后，请重启本打印窗口使其生效.");
            }
        }

        
        
        //界面操作
        private void menuCopy2_Click(object sender, EventArgs e)
        {
            // Works on the checked rows, not the selected ones. The copy count comes from the
            // clicked item: menuCopyMore carries it in Tag, while other items encode it after the
            // eight-character "menuCopy" prefix, so "menuCopy3" gives 3.
            List<DataGridViewRow> rows = GetCheckedRows(grdTrades);
            if (rows.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }
            int n = 0;
            ToolStripItem mi = sender as ToolStripItem;
            // menuCopyMore is tested first because its suffix "More" would not parse as a number.
            if (mi.Name.Equals("menuCopyMore"))
            {
                n = int.Parse(mi.Tag.ToString());
            }
            else if (mi.Name.StartsWith("menuCopy"))
            {
                n = int.Parse(mi.Name.Substring(8));
            }
            if (n > 0)
            {
                // rows holds row objects rather than indexes, so each original row is still found
                // after copies have been inserted above it. Each row's grid edits are pushed into
                // its message before cloning, and creation then runs over the enlarged grid.
                for (int i = 0; i < rows.Count; i++)
                {
                    ExpressMessage form = rows[i].Tag as ExpressMessage;
                    PushRowDataToForm(rows[i], form);
                    CopyRows(rows[i], n);
                }
                
                btnCreate_Click(sender, e);
            }
        }

        /// <summary>
        /// Marks the original as 包裹1 and inserts n - 1 copies directly below it, named 包裹2 to 包裹n.
        /// For n = 3, a row at index 5 gets copies at indexes 6 and 7.
        /// </summary>
        private void CopyRows(DataGridViewRow row, int n)
        {
            row.Cells["colPackageId"].Value = "包裹1";
            ExpressMessage item = row.Tag as ExpressMessage;
            for (int i = 1; i < n; i++)
            {
                string pkgName = "包裹" + (i + 1);
                if (!colPackageId.Items.Contains(pkgName))
                {
                    // New package names are inserted before the column's last item, so that item
                    // stays at the end of the list.
                    colPackageId.Items.Insert(colPackageId.Items.Count - 1, pkgName);
                }
                // Each copy gets its own cloned message, so edits to one package do not change
                // another; the copied service cell's Tag is carried over separately below.
                ExpressMessage packageCopy = item.Clone();
                object[] listItem = BuildListItem(packageCopy);
                //复制不复制快递单号
                listItem[2] = string.Empty;
                listItem[4] = pkgName;
                listItem[18] = row.Cells["colService"].Value;
                int index = row.Index + i;
                grdTrades.Rows.Insert(index, listItem);
                grdTrades.Rows[index].Tag = packageCopy;
                grdTrades.Rows[index].Cells["colService"].Tag = row.Cells["colService"].Tag;
            }
        }

        /// <summary>
        /// Asks for a copy count, with 30 as the default, and continues only for values above 1.
        /// The count is stored in menuCopyMore.Tag, and menuCopy2_Click is called with menuCopyMore
        /// as sender so that it reads the Tag.
        /// </summary>
        private void menuCopyMore_Click(object sender, EventArgs e)
        {
            DlgSetProductValue dlg = new DlgSetProductValue();
            dlg.Title = "打印多份";
            dlg.FieldName = "份数";
            dlg.Value = "30";
            dlg.RegexMatch = "int+";
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                int parseInt = Utility.ParseInt(dlg.Value);
                if (parseInt > 1)
                {
                    menuCopyMore.Tag = parseInt.ToString();
                    menuCopy2_Click(menuCopyMore, e);
                }
            }
        }

        private void menuDelRow_Click(object sender, EventArgs e)
        {
            // Rows come from the selected cells. The new-row placeholder and rows no longer in the
            // grid are skipped.
            List<DataGridViewRow> rows = GetSelectedRows();
            foreach (DataGridViewRow row in rows)
            {
                if (grdTrades.Rows.Contains(row) && !row.IsNewRow)
                {
                    grdTrades.Rows.Remove(row);
                }
            }
        }

        private void menuCheckAll_Click(object sender, EventArgs e)
        {
            // Selects all cells; the check column's values are not changed.
            grdTrades.SelectAll();
        }

        private void menuInversion_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetSelectedRows();
            for (int i = 0; i < rows.Count; i++ )
            {
                // The check cell holds the strings "True" or "False" from bool.ToString, and
                // menuUnCheck_Click writes the matching "False".
                rows[i].Cells[0].Value = true.ToString();
            }
        }

        /// <summary>
        /// Collects each row that has at least one selected cell once, then sorts them by grid
        /// index so the copy menus list rows in grid order rather than selection order.
        /// </summary>
        private List<DataGridViewRow> GetSelectedRows() {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            for (int col = 0; col < grdTrades.SelectedCells.Count; col++) {
                if (!rows.Contains(grdTrades.Rows[grdTrades.SelectedCells[col].RowIndex])) {
                    rows.Add(grdTrades.Rows[grdTrades.SelectedCells[col].RowIndex]);
                }
            }
            rows.Sort(SelectedRowCompare);
            return rows;
        }

        private static int SelectedRowCompare(DataGridViewRow a, DataGridViewRow b) {
            return a.Index.CompareTo(b.Index);
        }

        private void menuUnCheck_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetSelectedRows();
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].Cells[0].Value = false.ToString();
            }
        }

        private void menuCopyCode_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetSelectedRows();
            if (rows.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (DataGridViewRow row in rows)
                {
                    if (sb.Length > 0) sb.AppendLine();
                    // Each line is the service name, a space and the main number, with one row per
                    // line and no trailing newline.
                    sb.Append(XhsServer.Name + " " + row.Cells["colMainNo"].Value.ToString());
                }

                try
                {
                    // Clipboard access can fail with ExternalException while another process holds
                    // the clipboard; the user is told instead of the handler throwing.
                    Clipboard.SetText(sb.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }

        private void menuCopyOrderId_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetSelectedRows();
            if (rows.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (DataGridViewRow row in rows)
                {
                    if (sb.Length > 0) sb.AppendLine();
                    sb.Append(row.Cells["colOrderId"].Value.ToString());
                }
                try
                {
                    Clipboard.SetText(sb.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }

        private void menuCopyCodeAndName_Click(object sender, EventArgs e) {
            List<DataGridViewRow> rows = GetSelectedRows();
            if (rows.Count > 0) {
                StringBuilder sb = new StringBuilder();
                foreach (DataGridViewRow row in rows) {
                    if (sb.Length > 0) sb.AppendLine();
                    sb.Append(XhsServer.Name + " " + row.Cells["colMainNo"].Value.ToString() + "\t" + row.Cells["colName"].Value.ToString());
                }
                try {
                    Clipboard.SetText(sb.ToString());
                } catch (System.Runtime.InteropServices.ExternalException) {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }

        private void menuCopyCodeNameArea_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetSelectedRows();
            if (rows.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (DataGridViewRow row in rows)
                {
                    if (sb.Length > 0) sb.AppendLine();
                    // State and city are joined with no separator between them, after a tab.
                    sb.Append(XhsServer.Name + " " + row.Cells["colMainNo"].Value.ToString() + "\t" + row.Cells["colName"].Value.ToString() + "\t" + row.Cells["colState"].Value.ToString() + row.Cells["colCity"].Value.ToString());
                }
                try
                {
                    Clipboard.SetText(sb.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }

        private void menuCopyCodeNameWare_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetSelectedRows();
            if (rows.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (DataGridViewRow row in rows)
                {
                    if (sb.Length > 0) sb.AppendLine();
                    // Line breaks inside the explain text are turned into ";" so that each row
                    // stays on one clipboard line.
                    sb.Append(XhsServer.Name + " " + row.Cells["colMainNo"].Value.ToString() + "\t" + row.Cells["colName"].Value.ToString() + "\t" + row.Cells["colExplain1"].Value.ToString().Replace("\n", ";").Replace("\r",string.Empty));
                }
                try
                {
                    Clipboard.SetText(sb.ToString());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
            }
        }

        /// <summary>
        /// Having a handler stops the grid from showing its default error dialog; the bad cell
        /// value is only logged, and header-row errors are ignored.
        /// </summary>
        private void grdTrades_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            if (e.RowIndex >= 0)
            {
                Utility.WriteLine("grdTrades_DataError:" + dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            }
        }

        private void DlgPrintXHS_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void DlgPrintXHS_Disposed(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Opens the version 2 dialog with the same server and express list. If it reports a
        /// SuccessCount of zero or more, that count is taken over and this dialog closes.
        /// </summary>
        private void btnNewVer_Click(object sender, EventArgs e)
        {
            Evmenia.DranoNo.Windows.WinForms.DlgPrintXHSV2 dlg = new DlgPrintXHSV2(XhsServer, ExpressList);
            dlg.ShowDialog(this);
            if (dlg.SuccessCount >= 0)
            {
                SuccessCount = dlg.SuccessCount;
                Close();
            }
        }

        /// <summary>
        /// Sends the key and value to the server on a worker thread; the caller gets no result and
        /// does not wait.
        /// </summary>
        private void SetSetting(string key, string value)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestSettingWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestSettingWorker_RunWorkerCompleted);
            worker.RunWorkerAsync(new string[] { key, value });
        }

        /// <summary>
        /// Posts the service and action names with the key and value as param1 and param2, and
        /// keeps both the response text and the HTTP status for the completion handler.
        /// </summary>
        private void requestSettingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection postVals = new System.Collections.Specialized.NameValueCollection();
            postVals.Add("service", "SecurityService");
            postVals.Add("action", "SetSettingValue");
            string[] vals = e.Argument as string[];
            postVals.Add("param1", vals[0]);
            postVals.Add("param2", vals[1]);
            ResponseResult d = new ResponseResult();
            d.Text = wc.Post(Utility.GetHttpServerAddress(), postVals);
            d.Status = wc.StatusCode;
            wc = null;
            e.Result = d;
        }

        /// <summary>
        /// Ignores the reply if the form is already disposed. On HTTP OK with no error in the body,
        /// it replaces the cached setting that has the same key; every other outcome is only
        /// logged.
        /// </summary>
        private void requestSettingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed) return;
            if (e.Error != null)
            {
                Utility.WriteLine(e.Error.ToString());
                return;
            }
            ResponseResult result = e.Result as ResponseResult;
            ResponseError error = null;
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    Evmenia.DranoNo.DataProviders.Entities.SystemSetting setting = Evmenia.DranoNo.DataProviders.Entities.SystemSetting.ParseJSON(result.Text);
                    AppCache.RemoveSystemSetting(setting.SettingKey);
                    AppCache.SystemSettingList.Add(setting);
                }
                else
                {
                    Utility.WriteLine(error.Message);
                }
            }
            else
            {
                Utility.WriteLine(result.Status.ToString());
            }
        }

        private void DlgPrintXHS_Shown(object sender, EventArgs e)
        {
            // The notice dialog appears only when Utility.XiaoHongShuBillVer is 0, each time the
            // form is shown.
            if (Utility.XiaoHongShuBillVer == 0) {
                AdShow item = new AdShow();
                item.Id = 20241213;
                item.Title = "切换新版提示";
                item.Content = "新版小红书电子面单已上线，请在新版小红书电子面单页面重新完成电子面单的开通和设置，切换使用新版电子面单打单发货。平台将于2025年3月31日下线旧版电子面单，请尽快完成切换，如超时未切换的，将影响您后续电子面单服务的正常使用。";
                item.Detail = "https://school.xiaohongshu.com/lesson/normal/ba4395753d134b2c95b2c9b0db0f715f?from=ark";
                item.Width = 403;
                item.Height = 170;
                DlgAdShow dlg = new DlgAdShow(item);
                dlg.ShowDialog(this);
            }
        }

        /// <summary>
        /// Disposes the designer components before the base form releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }

}
