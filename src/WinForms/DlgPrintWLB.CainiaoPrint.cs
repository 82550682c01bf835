/*
 * Runs the print step of the waybill dialog. PrintWithCainiao turns the chosen ExpressMessage rows
 * into print-command JSON in batches of UserSetting.CNPrintLimit. It registers the batches that
 * are not previews with CainiaoPrinterManager and sends them on a BackgroundWorker, trying each
 * one up to three times. UpdatePrintStatus then saves the printer and template choices, makes sure
 * a trade record exists for each printed trade id, and queues one trace notice per seller. The
 * remaining grid and menu handlers edit rows before printing: ware lists, value-added service
 * settings, and copies of a row as extra packages. The branch combo decides which TopClient and
 * extend data later steps use.
 */
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Reports;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.Windows.Trans;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Top.Api;
using Top.Api.Domain;
using ThoughtWorks.QRCode.Codec;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintWLB : BasicForm
    {
        private void UpdatePrintStatus(List<ExpressMessage> ds)
        {
            // Settings are keyed per company code, so each company keeps its own printer. The "E-"
            // key is shared by the printer and template dictionaries, which are saved separately.
            UserSetting.ExpressTemplatePrinter["E-" + wlbServer.CpCode] = lstPrinter.SelectedItem.ToString();
            UserSetting.SaveSettingValue("ExpressTemplatePrinter", UserSetting.ExpressTemplatePrinterToString());
            
            CainiaoTemplate tpl = cmbTemplate.SelectedItem as CainiaoTemplate;
            UserSetting.ExpressTemplate["E-" + wlbServer.CpCode] = tpl.TemplateId.ToString();
            UserSetting.SaveSettingValue("ExpressTemplate", UserSetting.ExpressTemplateToString());
            if (pnlServiceType.Visible)
            {
                // The service type and pay method are saved only while their panels are shown.
                // Hidden panels leave any earlier stored value as it is.
                UserSetting.ExpressTemplate["P-" + WlbServer.CpCode + "-PC"] = cmbServiceType.SelectedValue.ToString();
                UserSetting.SaveSettingValue("ExpressTemplate", UserSetting.ExpressTemplateToString());
            }
            if (pnlPayMethod.Visible)
            {
                UserSetting.ExpressTemplate["C-PM-" + WlbServer.CpCode] = cmbPayMethod.SelectedValue.ToString();
                UserSetting.SaveSettingValue("ExpressTemplate", UserSetting.ExpressTemplateToString());
            }
            WSHelper.UserSetting.LastPrintEPlatform = "CN:" + WlbServer.CpCode;
            WSHelper.UserSetting.SaveSettingValue("LastPrintEPlatform", WSHelper.UserSetting.LastPrintEPlatform);

            // First pass: every message with a positive Tid gets a trade record for its Tid and
            // for each id listed in BuyerMemo.
            foreach (ExpressMessage printer in ds)
            {
                if (printer.Trade != null && printer.Trade.Tid > 0)
                {
                    SetPrintedStatus(printer.Trade.Tid, printer);

                    // BuyerMemo is read as a comma-separated list of trade ids. Example: Tid 100
                    // with memo "100,101," calls SetPrintedStatus for 100, then only for 101:
                    // "100" equals Tid and the trailing "" is empty. A non-numeric entry makes
                    // long.Parse throw and stops the method.
                    if (printer.Trade.BuyerMemo != null && printer.Trade.BuyerMemo.Length > 0)
                    {
                        string[] buyerList = printer.Trade.BuyerMemo.Split(',');
                        foreach (string buyerId in buyerList)
                        {
                            if (buyerId.Length > 0 && long.Parse(buyerId) != printer.Trade.Tid)
                            {
                                SetPrintedStatus(long.Parse(buyerId), printer);
                            }
                        }
                    }
                }
            }

            // Second pass groups trade ids by seller nick so that each seller gets one queued
            // trace call.
            Dictionary<string, List<long>> traceTids = new Dictionary<string, List<long>>();
            foreach (ExpressMessage printer in ds)
            {
                Trade trade = printer.Trade;
                // The nick is skipped only when it contains a colon after its first character.
                // IndexOf returns -1 for "shop" and 0 for ":x", and both pass, while "a:b" gives 1
                // and is skipped. Unlike the first pass, there is no Tid > 0 check here.
                if (trade != null && !string.IsNullOrEmpty(trade.SellerNick) && trade.SellerNick.IndexOf(":") <= 0)
                {
                    if (!traceTids.ContainsKey(trade.SellerNick))
                    {
                        traceTids[trade.SellerNick] = new List<long>();
                    }
                    // When the memo is present, only its ids are sent and Tid is not added on its
                    // own. Example: Tid 100 with memo "101,102" queues 101 and 102 but not 100.
                    if (printer.Trade.BuyerMemo != null && printer.Trade.BuyerMemo.Length > 0)
                    {
                        string[] buyerList = printer.Trade.BuyerMemo.Split(',');
                        foreach (string buyerId in buyerList)
                        {
                            if (buyerId.Length > 0)
                            {
                                traceTids[trade.SellerNick].Add(long.Parse(buyerId));
                            }
                        }
                    }
                    else
                    {
                        traceTids[trade.SellerNick].Add(trade.Tid);
                    }
                }
            }
            // Each seller's ids are joined with ';', so [101, 102] becomes "101;102".
            foreach (string sellerNick in traceTids.Keys)
            {
                StringBuilder joinTids = new StringBuilder();
                foreach (long tid in traceTids[sellerNick])
                {
                    if (joinTids.Length > 0)
                    {
                        joinTids.Append(";");
                    }
                    joinTids.Append(tid);
                }
                // A seller whose memo held only commas ends up with an empty list and is not
                // pushed.
                if (joinTids.Length > 0)
                {
                    Main.PushTBTradeTraceToQueue(joinTids.ToString(), sellerNick, "QIMEN_CP_NOTIFY");
                }
            }
        }

        /// <summary>
        /// Creates the record only when FindTrade returns zero or less, so calling it twice for the
        /// same id adds nothing. A merged id takes its seller, buyer and dates from msg.Trade, the
        /// message's main trade.
        /// </summary>
        private static void SetPrintedStatus(long tradeId, ExpressMessage msg)
        {
            if (TradeStatusManager.FindTrade(tradeId) <= 0)
            {
                TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tradeId, msg.Trade.BuyerNick,
                    msg.Trade.Created, msg.Trade.Modified);
            }
        }

        private void chkHeader1_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                // Writes the checked state as the string "True" or "False" into column 0 of every
                // row.
                grdTrades.Rows[i].Cells[0].Value = chk.Checked.ToString();
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void grdTrades_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                // Column 5 holds the ware list. The edited text goes back into the cell only when
                // the editor returns OK.
                if (e.ColumnIndex == 5)
                {
                    DlgWareExplainText frm = new DlgWareExplainText();
                    frm.Title = "商品清单";
                    frm.Content = GetCellValue(grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex]);
                    if (frm.ShowDialog(this).Equals(DialogResult.OK))
                    {
                        grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = frm.Content;
                    }
                }
                else if (e.ColumnIndex == 18) //增值服务弹出
                {
                    if (cmbSite.SelectedItem == null)
                    {
                        MessageBox.Show("请先选择物流网点");
                        return;
                    }
                    WaybillBranchAccount account = cmbSite.SelectedItem as WaybillBranchAccount;
                    // The service dialog is opened only for a branch that reports at least one
                    // service.
                    if (account.ServiceInfoCols == null || account.ServiceInfoCols.Count <= 0)
                    {
                        MessageBox.Show("当前网点尚未开通任何增值服务");
                        return;
                    }
                    // The cell's Tag holds the row's current service setting and is handed to the
                    // dialog as its starting state.
                    DlgWLBLogisticsService frmService = new DlgWLBLogisticsService(account.ServiceInfoCols,
                        grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag as JsonObject);
                    frmService.CpName = WlbServer.Name;
                    ExpressMessage item = grdTrades.Rows[e.RowIndex].Tag as ExpressMessage;
                    frmService.Money = Utility.ParseDouble(item.OrderPayment);
                    frmService.IsLogisticsService = WlbServer.IsLogistics;
                    if (frmService.ShowDialog(this).Equals(DialogResult.OK))
                    {
                        // The {data, text} object is stored only for apply-to-all. It uses the key
                        // CpCode + BranchName, which cmbSite_SelectedIndexChanged reads back
                        // through DlgPrintWLBLogistics.WLBLogisticsService.
                        JsonObject obj = new JsonObject();
                        obj.Put("data", frmService.ServiceConfig);
                        obj.Put("text", frmService.ServiceText);
                        // An empty service text shows the "(点击添加)" placeholder instead of a blank
                        // cell.
                        string finalText = string.IsNullOrEmpty(frmService.ServiceText) ? "(点击添加)" : frmService.ServiceText;
                        if (frmService.ApplyToAllLine)
                        {
                            UserSetting.WLBLogisticsService[WlbServer.CpCode + account.BranchName] = obj.ToString();
                            UserSetting.SaveSettingValue("WLBLogisticsService", UserSetting.WLBLogisticsServiceToString());
                            // Apply-to-all overwrites every row, including rows that had their own
                            // service setting.
                            for (int i = 0; i < grdTrades.Rows.Count; i++)
                            {
                                grdTrades.Rows[i].Cells["colService"].Tag = frmService.ServiceConfig;
                                grdTrades.Rows[i].Cells["colService"].Value = finalText;
                            }
                        }
                        else
                        {
                            grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = finalText;
                            grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag = frmService.ServiceConfig;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a semicolon-separated label from a service setting. Example: CODMoney 50,
        /// PaymentType "MONTHLY" and VIP give "代收货款(50);月结;VIP". A PaymentType outside the four
        /// cases adds nothing. A setting with nothing set returns "", not the placeholder; only
        /// null returns the placeholder.
        /// </summary>
        private string ParseServicesText(WLBSFServiceConfing data)
        {
            if (data == null)
            {
                return "(点击添加)";
            }
            else
            {
                StringBuilder rtn = new StringBuilder();
                if (data.CODMoney > 0)
                {
                    rtn.Append("代收货款(" + data.CODMoney + ");");
                }
                if (data.PaymentType != null)
                {
                    switch (data.PaymentType)
                    {
                        case "ON-DELIVERY":
                            rtn.Append("现结;");
                            break;

                        case "MONTHLY":
                            rtn.Append("月结;");
                            break;

                        case "RECEIVER-PAY":
                            rtn.Append("到付;");
                            break;

                        case "THIRD-PARTY-PAY":
                            rtn.Append("第三方付;");
                            break;
                    }
                }
                if (data.InsureMoney > 0)
                {
                    rtn.Append("保价(" + data.InsureMoney + ");");
                }
                if (data.DeliveryHeavy)
                {
                    rtn.Append("重包入户;");
                }
                if (data.VIP)
                {
                    rtn.Append("VIP;");
                }
                if (data.PriorDelivery)
                {
                    rtn.Append("优先送;");
                }
                if (data.ReceiverPay)
                {
                    rtn.Append("到付;");
                }
                // Drops the last separator so that the label does not end in ';'.
                if (rtn.ToString().EndsWith(";"))
                {
                    rtn.Remove(rtn.Length - 1, 1);
                }
                return rtn.ToString();
            }
        }

        private void btnPreviewCainiao_Click(object sender, EventArgs e)
        {
            // The preview button runs the print handler with its own sender and event args.
            btnPrint_Click(sender, e);
        }

        private void grdTrades_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            DataGridView grd = sender as DataGridView;
            if (grd.IsCurrentCellDirty)
            {
                // Columns 0 (check box) and 4 (package combo) commit as soon as they are edited,
                // so the new value is in the cell before the cell loses focus.
                if (grd.CurrentCell.ColumnIndex == 0 || grd.CurrentCell.ColumnIndex == 4)
                {
                    grd.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
        }

        private void cmbSite_SelectedIndexChanged(object sender, EventArgs e)
        {
            WaybillBranchAccount account = cmbSite.SelectedItem as WaybillBranchAccount;
            if (account != null)
            {
                // A branch with no BranchCode is not usable yet. The apply dialog opens, and the
                // selection is cleared afterwards. Clearing it raises this handler again with a
                // null item, which the null check ignores.
                if (string.IsNullOrEmpty(account.BranchCode))
                {
                    DlgPublishBranchApplyAdd dlg = new DlgPublishBranchApplyAdd();
                    dlg.StartPosition = FormStartPosition.CenterParent;
                    dlg.Platform = 1;
                    dlg.CpCode = WlbServer.CompanyCode;
                    dlg.ShowDialog(this);
                    cmbSite.SelectedItem = null;
                }
                else
                {
                    // The balance shows the account quantity only when cpType is 2. Other types
                    // show it as unlimited.
                    if (cpType == 2)
                    {
                        labRemain.Text = "电子面单余额：" + account.Quantity + "单";
                    }
                    else
                    {
                        labRemain.Text = "电子面单余额：不限";
                    }
                    // Accounts whose CpCode starts with "[超享]" always show their quantity. They
                    // sign calls with the account's own SessionKey and carry their ids in extend.
                    // Other accounts use the seller's session key with extend null. This branch
                    // leaves colService visibility as it was.
                    if (account.CpCode.StartsWith("[超享]"))
                    {
                        labRemain.Text = "电子面单余额：" + account.Quantity + "单";
                        client = new TopClient(Properties.Settings.Default.TopAppkey, Utility.TOP_APPSECRET, account.SessionKey);
                        extend = new JsonObject();
                        extend.Put("ApplyId", account.ApplyId);
                        extend.Put("OrganId", Utility.Ticket.OrganId);
                        extend.Put("ParentId", account.ParentId);
                        extend.Put("ShareId", account.ShareId);
                        extend.Put("ApplyId", account.ApplyId);
                        extend.Put("CpCode", WlbServer.CompanyCode);
                        extend.Put("BranchCode", account.BranchCode);
                        extend.Put("UserName", Utility.Ticket.UserName);
                    }
                    else
                    {
                        client = new TopClient(Properties.Settings.Default.TopAppkey, Utility.TOP_APPSECRET, Utility.GetSessionKey(sellerNick));
                        extend = null;
                        // The service column is shown only when the branch offers services and its
                        // BranchName is not "SVC-COD".
                        if (account.ServiceInfoCols != null && account.ServiceInfoCols.Count > 0 && !"SVC-COD".Equals(account.BranchName))
                        {
                            //有增值服务
                            colService.Visible = true;
                            string config = DlgPrintWLBLogistics.WLBLogisticsService(WlbServer.CpCode + account.BranchName);
                            // A stored setting is used only if it looks like a JSON object.
                            // ParseServices returns the display text at index 0 and the setting at
                            // index 1.
                            if (!string.IsNullOrEmpty(config) && config.StartsWith("{"))
                            {
                                object[] configData = DlgPrintWLBLogistics.ParseServices(config);
                                string text = configData[0].ToString();
                                for (int i = 0; i < grdTrades.Rows.Count; i++)
                                {
                                    // Only rows without a service Tag take the stored default, so
                                    // settings made on single rows survive a change of branch.
                                    if (grdTrades.Rows[i].Cells["colService"].Tag == null)
                                    {
                                        grdTrades.Rows[i].Cells["colService"].Tag = configData[1];
                                        grdTrades.Rows[i].Cells["colService"].Value = string.IsNullOrEmpty(text) ? "(点击添加)" : text;
                                    }
                                }
                            }
                        }
                        else
                        {
                            colService.Visible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the same branch-apply flow as picking a branch with no code, then clears the
        /// branch selection.
        /// </summary>
        private void labPublishBranchHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DlgPublishBranchApplyAdd dlg = new DlgPublishBranchApplyAdd();
            dlg.StartPosition = FormStartPosition.CenterParent;
            dlg.Platform = 1;
            dlg.CpCode = WlbServer.CompanyCode;
            dlg.ShowDialog(this);
            cmbSite.SelectedItem = null;
        }

        /// <summary>
        /// A failure in InitLibrary cancels the dialog after opening the download page. If Connect
        /// fails, the install dialog opens, and the print dialog is cancelled only when the user
        /// answers No. If Connect works but TestConnect fails, only a message is shown and the
        /// dialog stays open.
        /// </summary>
        private void CheckCaiNiaoPrinter()
        {
            try
            {
                CainiaoPrinterManager.InitLibrary();
            }
            catch (Exception)
            {
                MessageBox.Show("云打印连接器已损坏，请安装菜鸟打印组件最新版.");
                Utility.OpenWebUrl("https://www.cainiao.com/markets/cnwww/print");
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
                return;
            }
            if (CainiaoPrinterManager.Connect())
            {
                if (!CainiaoPrinterManager.TestConnect())
                {
                    MessageBox.Show("无法连接打印服务，请检查菜鸟打印组件是否已开启.");
                }
            }
            else
            {
                MessageBox.Show("菜鸟电子面单已升级为云打印模式，请先安装菜鸟云打印服务.");
                DlgInstallCaiNiaoPrint dlg = new DlgInstallCaiNiaoPrint();
                if (dlg.ShowDialog(this).Equals(DialogResult.No))
                {
                    DialogResult = System.Windows.Forms.DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// Builds one print request per batch, numbers the documents across all batches, and then
        /// sends every request on a background worker.
        /// </summary>
        private void PrintWithCainiao(List<ExpressMessage> ds, string printer, bool preview)
        {
            List<JsonObject> requestList = new List<JsonObject>();
            int printLimit = UserSetting.CNPrintLimit;
            List<List<ExpressMessage>> dsmessage = new List<List<ExpressMessage>>();
            // Example: 250 messages with a limit of 100 give batches of 100, 100 and 50; the last
            // count is cut to the remainder. An empty ds with a limit of zero or more gives one
            // empty batch.
            if (ds.Count <= printLimit)
            {
                dsmessage.Add(ds);
            }
            else
            {
                int index = 0;
                while (index < ds.Count)
                {
                    int count = printLimit;
                    if (ds.Count - index < printLimit)
                    {
                        count = ds.Count - index;
                    }
                    List<ExpressMessage> messageList = new List<ExpressMessage>();
                    messageList.AddRange(ds.GetRange(index, count));
                    dsmessage.Add(messageList);
                    index += printLimit;
                }
            }
            // seqNo is not reset per batch, so document numbers run 1..N over the whole job.
            long seqNo = 1;
            // One millisecond timestamp is shared by all batches of this job. Each batch's taskID
            // is made unique by its number range.
            string dateSeq = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            foreach (List<ExpressMessage> list in dsmessage)
            {
                JsonObject requestObj = new JsonObject();
                requestObj.Put("cmd", "print");
                requestObj.Put("requetid", Guid.NewGuid().ToString("N"));
                requestObj.Put("verson", "1.0");
                JsonObject taskObj = new JsonObject();
                requestObj.Put("task", taskObj);
                // The taskID is "{dateSeq}:first-last". With a limit of 100, the second batch is
                // ":101-200". The range is counted from the batch size before any document fails,
                // and failed documents still take their numbers.
                taskObj.Put("taskID", string.Format("{0}:{1}-{2}", dateSeq, seqNo, seqNo + list.Count - 1));
                taskObj.Put("preview", preview);
                taskObj.Put("printer", printer);
                taskObj.Put("firstDocumentNumber", seqNo);
                // totalDocumentCount is the size of the whole job, not of this batch.
                taskObj.Put("totalDocumentCount", ds.Count);

                JsonArray docArray = new JsonArray();
                taskObj.Put("documents", docArray);

                List<string> trackingNos = new List<string>();
                List<string> joinedTids = new List<string>();

                foreach (ExpressMessage printer2 in list)
                {
                    JsonObject JsonDoc = new JsonObject();
                    JsonDoc.Put("documentID", printer2.ExpressCode);
                    // The tracking number is recorded before the content is built. It is
                    // taken back out if this document's content fails.
                    trackingNos.Add(printer2.ExpressCode);
                    // Marks where this document's trade ids begin in joinedTids, so that a failure
                    // removes exactly those ids.
                    int tidStart = joinedTids.Count;

                    // Collects the main Tid plus the merged ids from BuyerMemo, leaving out any
                    // repeat of Tid.
                    if (printer2.Trade != null && printer2.Trade.Tid > 0)
                    {
                        joinedTids.Add(printer2.Trade.Tid.ToString());
                        if (printer2.Trade.BuyerMemo != null && printer2.Trade.BuyerMemo.Length > 0)
                        {
                            string[] buyerList = printer2.Trade.BuyerMemo.Split(',');
                            foreach (string buyerId in buyerList)
                            {
                                if (buyerId.Length > 0 && long.Parse(buyerId) != printer2.Trade.Tid)
                                {
                                    joinedTids.Add(buyerId);
                                }
                            }
                        }
                    }

                    JsonArray JsonContents = new JsonArray();
                    JsonObject JsonContent1 = new JsonObject();
                    // PageNo is set before the content is built. PushCustomPrintData sends it as
                    // CP_PageNo.
                    printer2.PageNo = seqNo.ToString();
                    try
                    {
                        // Extend10 is parsed as the JSON for the first content part. Bad JSON goes
                        // to the catch, and this document is skipped.
                        JsonContent1.Import(new JsonTextReader(new StringReader(printer2.Extend10)));
                        // 云UI设计的模板URL
                        CainiaoTemplate cntpl = cmbTemplate.SelectedItem as CainiaoTemplate;
                        JsonContent1.Put("templateURL", cntpl.TemplateUrl);
                        // When the encrypted version is in use and local sender info is turned on,
                        // an addData.sender.address block with the message's sender fields is
                        // added to the content.
                        if (CainiaoPrinterManager.IsEncryptVersion && UserSetting.UseLocalSenderInfoForCaiNiao)
                        {
                            JsonObject addData = new JsonObject(), sender = new JsonObject(), senderAdd = new JsonObject();
                            senderAdd.Put("province", printer2.SenderProvince);
                            senderAdd.Put("city", printer2.SenderCity);
                            senderAdd.Put("district", printer2.SenderTown);
                            senderAdd.Put("detail", printer2.SenderAddress);
                            sender.Put("address", senderAdd);
                            addData.Put("sender", sender);
                            JsonContent1.Put("addData", addData);
                        }
                        JsonContents.Add(JsonContent1);

                        // Types 0 and 2 add a second content part for the custom area, and only
                        // when a CustomAreaUrl is set. Type 1 writes the custom fields into the
                        // first content's "data" object. If that object is missing, the null makes
                        // the call throw and the document is skipped.
                        if (cntpl.Type == 0 || cntpl.Type == 2)
                        {
                            // 自定义区域模板
                            if (!string.IsNullOrEmpty(cntpl.CustomAreaUrl))
                            {
                                JsonObject JsonContent2 = new JsonObject();
                                JsonContent2.Put("templateURL", cntpl.CustomAreaUrl);
                                JsonObject JsonData2 = new JsonObject();
                                PushCustomPrintData(printer2, JsonData2, caiNiaoTemplate.OrderWareExplainBreak);
                                JsonContent2.Put("data", JsonData2);
                                JsonContents.Add(JsonContent2);
                            }
                        }
                        else if (cntpl.Type == 1)
                        {
                            JsonObject JsonData3 = JsonContent1["data"] as JsonObject;
                            PushCustomPrintData(printer2, JsonData3, caiNiaoTemplate.OrderWareExplainBreak);
                        }

                        JsonDoc.Put("contents", JsonContents);
                        docArray.Add(JsonDoc);

                    }
                    catch (Exception ex)
                    {
                        // Undoes this document's tracking number and trade ids, so only documents
                        // that were added to the request are registered.
                        trackingNos.RemoveAt(trackingNos.Count - 1);
                        joinedTids.RemoveRange(tidStart, joinedTids.Count - tidStart);
                        Utility.WriteLine(ex.ToString());
                    }
                    // Counts up for every message, failed or not, which keeps the numbering in
                    // line with the taskID ranges.
                    seqNo++;
                }
                // The request is queued even when every document failed, in which case its
                // documents array is empty.
                requestList.Add(requestObj);
                // Previews are not registered. A print batch is registered only if at least one
                // document succeeded, and its taskID is also kept in printTaskIdList.
                if (!preview && trackingNos.Count > 0)
                {
                    CainiaoPrinterManager.RegisterPrintTask(taskObj["taskID"].ToString(), WlbServer.CpCode, trackingNos, joinedTids);
                    this.printTaskIdList.Add(taskObj["taskID"].ToString());
                }
            }

            // The library is initialised and the connection tested again just before sending. A
            // working connection shows the wait indicator and sends on a worker, which keeps the
            // UI thread free. The worker's completion handler closes the indicator.
            try
            {
                CainiaoPrinterManager.InitLibrary();
                if (CainiaoPrinterManager.TestConnect())
                {
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestPrintCainiaoWorker = new BackgroundWorker();
                    requestPrintCainiaoWorker.DoWork += new DoWorkEventHandler(requestPrintCainiaoWorker_DoWork);
                    requestPrintCainiaoWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestPrintCainiaoWorker_RunWorkerCompleted);
                    requestPrintCainiaoWorker.RunWorkerAsync(requestList);
                }
                else
                {
                    MessageBox.Show("无法连接打印服务，请检查菜鸟打印组件是否已开启.");
                }
            }
            catch (Exception)
            {
                MessageBox.Show("云打印连接器已损坏，请安装菜鸟打印组件最新版.");
                Utility.OpenWebUrl("https://www.cainiao.com/markets/cnwww/print");
            }
        }

        /// <summary>
        /// Copies the message's fields into customData as CP_* keys for the custom template area.
        /// When orderWareExplainBreak is false, each ware text is flattened onto one line. Example:
        /// "A\r\nB" becomes "A\r / B" after the '\n' replace, then "A / B" once '\r' is removed. A
        /// null ware text throws while it is flattened.
        /// </summary>
        public static void PushCustomPrintData(ExpressMessage form, JsonObject customData, bool orderWareExplainBreak)
        {
            customData.Put("CP_OrderShop", form.OrderShop);
            // The original order id is used when it is set; otherwise the order id is used.
            customData.Put("CP_OrderId", string.IsNullOrEmpty(form.OriginalOrderId) ? form.OrderId : form.OriginalOrderId);
            customData.Put("CP_OrderNote", form.OrderNote);
            customData.Put("CP_BuyerMessage", form.BuyerMessage);
            customData.Put("CP_OrderWareExplain", orderWareExplainBreak ? form.OrderWareExplain :
                form.OrderWareExplain.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain1", orderWareExplainBreak ? form.OrderWareExplain1 :
                form.OrderWareExplain1.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain2", orderWareExplainBreak ? form.OrderWareExplain2 :
                form.OrderWareExplain2.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain3", orderWareExplainBreak ? form.OrderWareExplain3 :
                form.OrderWareExplain3.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain4", orderWareExplainBreak ? form.OrderWareExplain4 :
                form.OrderWareExplain4.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain5", orderWareExplainBreak ? form.OrderWareExplain5 :
                form.OrderWareExplain5.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain6", orderWareExplainBreak ? form.OrderWareExplain6 :
                form.OrderWareExplain6.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain7", orderWareExplainBreak ? form.OrderWareExplain7 :
                form.OrderWareExplain7.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain8", orderWareExplainBreak ? form.OrderWareExplain8 :
                form.OrderWareExplain8.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain9", orderWareExplainBreak ? form.OrderWareExplain9 :
                form.OrderWareExplain9.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain10", orderWareExplainBreak ? form.OrderWareExplain10 :
                form.OrderWareExplain10.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain11", orderWareExplainBreak ? form.OrderWareExplain11 :
                form.OrderWareExplain11.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderNum", form.OrderNum);
            customData.Put("CP_Weight", form.Weight);
            customData.Put("CP_OrderNick", form.OrderNick);
            customData.Put("CP_SellerNick", form.SellerNick);
            customData.Put("CP_OrderMoney", form.OrderMoney);
            customData.Put("CP_OrderPayment", form.OrderPayment);
            customData.Put("CP_OrderPostFee", form.OrderPostFee);
            customData.Put("CP_PageNo", form.PageNo);
            customData.Put("CP_PayedDate", form.PayedDate);
            customData.Put("CP_CurrDate", form.CurrDate);
            customData.Put("CP_InvoiceName", form.InvoiceName);
            customData.Put("CP_Website", form.Website);
            customData.Put("CP_ReceiverName", form.ReceiverName);
            customData.Put("CP_ReceiverFullAddress", form.ReceiverFullAddress);
            customData.Put("CP_ReceiverTel", form.ReceiverTel);
            customData.Put("CP_ReceiverMobile", form.ReceiverMobile);
            customData.Put("CP_SenderName", form.SenderName);
            customData.Put("CP_SenderFullAddress", form.SenderFullAddress);
            customData.Put("CP_SenderTel", form.SenderTel);
            customData.Put("CP_SenderMobile", form.SenderMobile);
            // CP_Master is the operator's nick name, or the user name when the nick is empty.
            customData.Put("CP_Master", string.IsNullOrEmpty(Utility.Ticket.NickName) ? 
                Utility.Ticket.UserName : Utility.Ticket.NickName);
        }

        /// <summary>
        /// Sends each request in order, trying up to three times and waiting 200 ms after each
        /// failed try, including the third. A request that still fails is dropped without notice,
        /// and the worker moves on to the next one.
        /// </summary>
        private void requestPrintCainiaoWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<JsonObject> requestList = e.Argument as List<JsonObject>;
            foreach (JsonObject requestObj in requestList)
            {
                for (int i = 0; i < 3; i++)
                {
                    bool send = CainiaoPrinterManager.Send(requestObj.ToString());
                    if (send)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(200);
                }
            }
        }

        private void requestPrintCainiaoWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Utility.CancelWait(this);
        }

        private void cmbTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbTemplate.SelectedItem != null)
            {
                CainiaoTemplate item = cmbTemplate.SelectedItem as CainiaoTemplate;
                // An entry with TemplateId 0 opens the web template editor with the client's
                // Appkey instead of selecting a template. Changes made there take effect only
                // after the window is reopened.
                if (item.TemplateId == 0)
                {
                    Utility.OpenWebUrl(string.Format(@"https://cloudprint.cainiao.com/cloudprint/templates.htm?identity=seller&appKey={0}", client.Appkey));
                    MessageBox.Show("提醒：新增或修改菜鸟云模板后，请重启本打印窗口使其生效.");
                }
                else
                {
                    // A template that defines WareExplain replaces the current ware format and
                    // refreshes the grid's ware column.
                    if (item.WareExplain != null)
                    {
                        this.wareExplainFormat = item.WareExplain;
                        UpdateRowWareExplain();
                    }
                }
            }
        }

        private void UpdateRowWareExplain()
        {
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                ExpressMessage row = grdTrades.Rows[i].Tag as ExpressMessage;
                if (row != null)
                {
                    // Reads the text through the ExpressMessage indexer using the current format
                    // string. Rows whose Tag is not an ExpressMessage are left alone.
                    grdTrades.Rows[i].Cells["colExplain1"].Value = row[this.wareExplainFormat];
                }
            }
        }

        private void btnTemplateCainiao_Click(object sender, EventArgs e)
        {
            // The printer check comes before the template check, so only one message is shown.
            if (lstPrinter.SelectedIndex < 0)
            {
                MessageBox.Show("请选择打印机");
            }
            else if (cmbTemplate.SelectedItem == null)
            {
                MessageBox.Show("请选择打印模板");
            }
            else
            {
                CainiaoTemplate item = cmbTemplate.SelectedItem as CainiaoTemplate;
                caiNiaoTemplate.TemplateName = item.TemplateName;
                DlgCaiNiaoDesigner designer = new DlgCaiNiaoDesigner();
                designer.CpCode = wlbServer.CpCode;
                designer.CpName = wlbServer.Name;
                designer.Template = caiNiaoTemplate;
                designer.TemplateFile = wlbServer.GetReportFile(true);
                designer.AppKey = client.Appkey;
                designer.Printer = lstPrinter.SelectedItem.ToString();
                designer.ShowDialog(this);
                // Called once the designer closes, whether or not a template was changed.
                ImportCaiNiaoPrintSetting();
                if (designer.HadDesignTemplate)
                {
                    MessageBox.Show("提醒：新增或修改菜鸟云模板后，请重启本打印窗口使其生效.");
                }
            }
        }

        

        /// <summary>
        /// Turns each checked row into N package rows, then runs btnCreate_Click once for all of
        /// them.
        /// </summary>
        private void menuCopy2_Click(object sender, EventArgs ee)
        {
            List<DataGridViewRow> list = this.GetCheckedRows(this.grdTrades);
            if (list.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }
            int printN = 0;
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            // "menuCopyMore" is tested first because it also starts with "menuCopy". The suffix
            // rule would give "More", and int.Parse would throw.
            if (item.Name.Equals("menuCopyMore"))
            {
                printN = int.Parse((string)item.Tag);
            }
            else if (item.Name.StartsWith("menuCopy"))
            {
                // The copy count is the menu name's suffix, so "menuCopy3" gives 3.
                printN = int.Parse(item.Name.Substring("menuCopy".Length));
            }
            if (printN > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // Each row's grid values are pushed into its message before it is cloned. The
                    // copies then carry any edits made in the grid.
                    ExpressMessage msg = list[i].Tag as ExpressMessage;
                    this.PushRowDataToForm(list[i], msg);
                    this.CopyRows(list[i], printN);
                }
                this.btnCreate_Click(sender, ee);
            }
        }

        /// <summary>
        /// Labels the row "包裹1" and inserts n-1 clones directly below it. Example: n = 3 at index 5
        /// puts "包裹2" at 6 and "包裹3" at 7. With n of 1 or less, the row is only relabelled.
        /// </summary>
        private void CopyRows(DataGridViewRow row, int n)
        {
            row.Cells["colPackageId"].Value = "包裹1";
            ExpressMessage sortingOption = row.Tag as ExpressMessage;
            for (int i = 1; i < n; i++)
            {
                string packageName = "包裹" + (i + 1);
                if (!this.colPackageId.Items.Contains(packageName))
                {
                    // New package names go in before the combo's last item, so that item stays at
                    // the end.
                    this.colPackageId.Items.Insert(this.colPackageId.Items.Count - 1, packageName);
                }
                ExpressMessage newRow = sortingOption.Clone();
                object[] arrangement = this.BuildListItem(newRow);
                // Column 2 of each copy is cleared, column 4 gets the package name, and column 18
                // keeps the source row's service text.
                arrangement[2] = string.Empty;
                arrangement[4] = packageName;
                arrangement[18] = row.Cells["colService"].Value;
                int newIndex = row.Index + i;
                this.grdTrades.Rows.Insert(newIndex, arrangement);
                this.grdTrades.Rows[newIndex].Tag = newRow;
                // The copies share the source row's service Tag object, not a copy of it.
                this.grdTrades.Rows[newIndex].Cells["colService"].Tag = row.Cells["colService"].Tag;
            }
        }

        private void menuCopyMore_Click(object sender, EventArgs e)
        {
            DlgSetProductValue frm = new DlgSetProductValue();
            frm.Title = "打印多份";
            frm.FieldName = "份数";
            frm.Value = "30";
            frm.RegexMatch = "int+";
            if (frm.ShowDialog(this).Equals(DialogResult.OK))
            {
                int n = Utility.ParseInt(frm.Value);
                // Only counts above 1 are used. The count travels in menuCopyMore.Tag, and
                // menuCopyMore is passed as the sender so that menuCopy2_Click takes its count
                // from that Tag.
                if (n > 1)
                {
                    this.menuCopyMore.Tag = n.ToString();
                    menuCopy2_Click(menuCopyMore, e);
                }
            }
        }

        private void menuDelRow_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> selectedRows = GetSelectedRows();
            foreach (DataGridViewRow row in selectedRows)
            {
                // Skips rows that are no longer in the grid and the new-row placeholder, which
                // DataGridView will not remove.
                if (grdTrades.Rows.Contains(row) && !row.IsNewRow)
                {
                    this.grdTrades.Rows.Remove(row);
                }
            }
        }

        private void menuCheckAll_Click(object sender, EventArgs e)
        {
            // Selects every cell of the grid. The check boxes in column 0 are not changed.
            this.grdTrades.SelectAll();
        }
    }
}
