/*
 * Prints waybills through the local cloud print service and records the results for the selected
 * trades. PrintWithCainiao splits the messages into batches of UserSetting.CNPrintLimit and builds
 * one JSON "print" command per batch. It registers each non-preview batch with
 * CainiaoPrinterManager, then a BackgroundWorker sends the commands. UpdatePrintStatus saves the
 * current printer, template and option choices, makes sure a trade-status record exists for each
 * trade, and queues one notification per seller. Trade ids always come from Trade.Tid plus the
 * comma-separated ids in Trade.BuyerMemo, parsed the same way in several places. The grid handlers
 * keep per-row service settings, ware text and package copies in cell values and Tags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Web;

using Top.Api.Response;

using Evmenia.DranoNo.Windows.Reports;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Dbase;

using Jayrock.Json;

using static Evmenia.DranoNo.Windows.AlibabaUtil;
using System.Linq.Expressions;

namespace Evmenia.DranoNo.Windows.WinForms
{
	public partial class DlgPrintAL : BasicForm
	{
        #region 更新发货状态
        /// <summary>
        /// Saves the current choices and then records the printed trades. Each setting key is built
        /// from the company code: the printer under "E-", the template id under "A-", the service
        /// type under "P-…-PC" and the pay method under "C-PM-". Each one is saved as soon as it is
        /// set. It needs a selected printer and a CainiaoTemplate in cmbTemplate, or the first
        /// lines throw.
        /// </summary>
        private void UpdatePrintStatus(List<ExpressMessage> ds)
        {
            UserSetting.ExpressTemplatePrinter["E-" + wlbServer.CpCode] = lstPrinter.SelectedItem.ToString();
            UserSetting.SaveSettingValue("ExpressTemplatePrinter", UserSetting.ExpressTemplatePrinterToString());

            CainiaoTemplate ct = cmbTemplate.SelectedItem as CainiaoTemplate;
            UserSetting.ExpressTemplate["A-" + wlbServer.CpCode] = ct.TemplateId.ToString();
            UserSetting.SaveSettingValue("ExpressTemplate", UserSetting.ExpressTemplateToString());

            // The service type and pay method are stored only while their panels are shown, so a
            // hidden panel leaves the last saved value unchanged.
            if (this.pnlServiceType.Visible)
            {
                UserSetting.ExpressTemplate["P-" + WlbServer.CpCode + "-PC"] = cmbServiceType.SelectedValue.ToString();
                UserSetting.SaveSettingValue("ExpressTemplate", UserSetting.ExpressTemplateToString());
            }

            if (this.pnlPayMethod.Visible)
            {
                UserSetting.ExpressTemplate["C-PM-" + WlbServer.CpCode] = cmbPayMethod.SelectedValue.ToString();
                UserSetting.SaveSettingValue("ExpressTemplate", UserSetting.ExpressTemplateToString());
            }

            // The last platform is stored as "AL:" plus the company code, so a later session can
            // tell which print platform was used last.
            WSHelper.UserSetting.LastPrintEPlatform = "AL:" + WlbServer.CpCode;
            WSHelper.UserSetting.SaveSettingValue("LastPrintEPlatform", WSHelper.UserSetting.LastPrintEPlatform);
            
            // First pass: makes sure a status record exists for the main Tid and for every other
            // id listed in BuyerMemo. For example, Tid 100 with BuyerMemo "100,101," calls
            // SetPrintedStatus for 100 and then 101. The repeated 100 and the empty trailing piece
            // are skipped. A piece that is not a number makes long.Parse throw, which ends the
            // whole method.
            foreach (ExpressMessage msg in ds)
            {
                if (msg.Trade != null && msg.Trade.Tid > 0)
                {
                    SetPrintedStatus(msg.Trade.Tid, msg);

                    if (msg.Trade.BuyerMemo != null && msg.Trade.BuyerMemo.Length > 0)
                    {
                        string[] tids = msg.Trade.BuyerMemo.Split(new char[] { ',' });
                        foreach (var t in tids)
                        {
                            if (t.Length > 0 && long.Parse(t) != msg.Trade.Tid)
                            {
                                SetPrintedStatus(long.Parse(t), msg);
                            }
                        }
                    }
                }
            }

            // Second pass: groups trade ids by seller nick. A nick is used only when it is
            // non-empty and either has no ':' or has one at index 0. When BuyerMemo is set, its
            // ids are used instead of Tid, so the main Tid appears only if the memo lists it.
            // Unlike the first pass, this pass does not check for Tid > 0.
            Dictionary<string, List<long>> tmptrades = new Dictionary<string, List<long>>();
            foreach (ExpressMessage msg in ds)
            {
                Top.Api.Domain.Trade trade = msg.Trade;
                if (trade != null && !string.IsNullOrEmpty(trade.SellerNick) && trade.SellerNick.IndexOf(":")<=0)
                {
                    if (!tmptrades.ContainsKey(trade.SellerNick))
                    {
                        tmptrades[trade.SellerNick] = new List<long>();
                    }
                    if (msg.Trade.BuyerMemo != null && msg.Trade.BuyerMemo.Length > 0)
                    {
                        string[] tids = msg.Trade.BuyerMemo.Split(new char[] { ',' });
                        foreach (var t in tids)
                        {
                            if (t.Length > 0)
                            {
                                tmptrades[trade.SellerNick].Add(long.Parse(t));
                            }
                        }
                    }
                    else
                    {
                        tmptrades[trade.SellerNick].Add(trade.Tid);
                    }
                }
            }

            // Each seller's ids are joined with ';', for example [100, 101] becomes "100;101", and
            // pushed as a single "QIMEN_CP_NOTIFY" trace. Ids repeated across messages are not
            // removed. A seller with an empty list pushes nothing.
            foreach (string seller in tmptrades.Keys)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (long tid in tmptrades[seller])
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(";");
                    }
                    sb.Append(tid);
                }
                if (sb.Length > 0)
                {
                    Main.PushTBTradeTraceToQueue(sb.ToString(), seller, "QIMEN_CP_NOTIFY");
                }
            }
        }

        /// <summary>
        /// Creates a record only when FindTrade returns zero or less, so calling this again for the
        /// same id adds nothing. A merged id takes the seller, buyer and dates of the message it
        /// came from.
        /// </summary>
        private static void SetPrintedStatus(long tradeId, ExpressMessage msg)
        {
            if (TradeStatusManager.FindTrade(tradeId) <= 0)
            {
                TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tradeId, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
            }
        }
        #endregion

        #region 界面事件
        /// <summary>
        /// Writes the header check box state as the string "True" or "False" into column 0 of every
        /// row, whether or not the row is visible.
        /// </summary>
        private void chkHeader1_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                grdTrades.Rows[i].Cells[0].Value = chk.Checked.ToString();
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Only two columns respond to a click: column 5 edits the ware list text and column 18
        /// edits the value-added services. Header clicks, where the row or column index is
        /// negative, are ignored.
        /// </summary>
        private void grdTrades_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                // The edited text is written back only when the dialog returns OK. Cancelling
                // keeps the cell as it was.
                if (e.ColumnIndex == 5)
                {
                    DlgWareExplainText dialog = new DlgWareExplainText();
                    dialog.Title = "商品清单";
                    dialog.Content = GetCellValue(this.grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex]);
                    if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                    {
                        this.grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dialog.Content;
                    }
                }
                else if (e.ColumnIndex == 18)
                {
                    // Services depend on the branch, so a branch must be selected and it must
                    // offer at least one service before the dialog opens.
                    if (this.cmbSite.SelectedItem == null)
                    {
                        MessageBox.Show("请先选择物流网点");
                        return;
                    }
                    AlibabaUtil.AlBranchAccount abc = this.cmbSite.SelectedItem as AlibabaUtil.AlBranchAccount;
                    if (abc.ServiceInfoCols == null || abc.ServiceInfoCols.Count <= 0)
                    {
                        MessageBox.Show("当前网点尚未开通任何增值服务");
                        return;
                    }
                    // The branch's service definitions are converted to the API domain type. The
                    // cell's current Tag is passed in as the existing choice; it becomes null when
                    // the Tag is empty or is not a JsonObject.
                    DlgWLBLogisticsService dialog = new DlgWLBLogisticsService(
                        ParseWLBServiceInfoCols(abc.ServiceInfoCols)
                        , this.grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag as JsonObject);
                    dialog.CpName = this.WlbServer.Name;
                    ExpressMessage form = this.grdTrades.Rows[e.RowIndex].Tag as ExpressMessage;
                    // The row's order payment is parsed into Money and passed to the service
                    // dialog.
                    dialog.Money = Utility.ParseDouble(form.OrderPayment);
                    dialog.IsLogisticsService = WlbServer.IsLogistics;
                    if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                    {
                        // The saved setting keeps both the configuration under "data" and its
                        // display text under "text", so the branch-change handler can restore
                        // both. An empty text shows the placeholder instead.
                        JsonObject jsonObj = new JsonObject();
                        jsonObj.Put("data", dialog.ServiceConfig);
                        jsonObj.Put("text", dialog.ServiceText);
                        string displayTxt = string.IsNullOrEmpty(dialog.ServiceText) ? "(点击添加)" : dialog.ServiceText;
                        // "Apply to all" stores the choice under "AL:" + company code + branch address (as read back on a branch change),
                        // then overwrites the service cell of every row, including rows set one by
                        // one.
                        if (dialog.ApplyToAllLine)
                        {
                            UserSetting.WLBLogisticsService["AL:" + WlbServer.CompanyCode + abc.BranchAddress] = jsonObj.ToString();
                            UserSetting.SaveSettingValue("WLBLogisticsService", UserSetting.WLBLogisticsServiceToString());
                            for (int i = 0; i < this.grdTrades.Rows.Count; i++)
                            {
                                this.grdTrades.Rows[i].Cells["colService"].Tag = dialog.ServiceConfig;
                                this.grdTrades.Rows[i].Cells["colService"].Value = displayTxt;
                            }
                        }
                        else
                        {
                            // Only the clicked row changes; the saved default and the other rows
                            // are left untouched.
                            this.grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = displayTxt;
                            this.grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag = dialog.ServiceConfig;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies each ServiceInfo and its attributes field by field into the search-response
        /// domain types that the service dialog takes. ServiceAttributes stays null when the source
        /// has none. TypeDesc values that are bare JSON objects are wrapped, so {"a":1} becomes
        /// {"desc":{"a":1}}. Values that already contain {"desc": are left as they are, so wrapping
        /// never happens twice.
        /// </summary>
        internal static List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ParseWLBServiceInfoCols(List<AlibabaUtil.ServiceInfo> list)
        {
            List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ret = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
            foreach (AlibabaUtil.ServiceInfo info in list)
            {
                Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain newInfo = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                newInfo.Required = info.Required;
                newInfo.ServiceCode = info.ServiceCode;
                newInfo.ServiceName = info.ServiceName;
                if (info.ServiceAttributes != null)
                {
                    newInfo.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                    foreach (AlibabaUtil.ServiceAttribute attribute in info.ServiceAttributes)
                    {
                        Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain newAttribute = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                        newAttribute.AttributeCode = attribute.AttributeCode;
                        newAttribute.AttributeName = attribute.AttributeName;
                        newAttribute.AttributeType = attribute.AttributeType;
                        newAttribute.TypeDesc = attribute.TypeDesc;
                        if (!string.IsNullOrEmpty(newAttribute.TypeDesc) 
                            && newAttribute.TypeDesc.StartsWith("{")
                            && !newAttribute.TypeDesc.Contains("{\"desc\":"))
                        {
                            newAttribute.TypeDesc = "{\"desc\":" + newAttribute.TypeDesc + "}";
                        }
                        newInfo.ServiceAttributes.Add(newAttribute);
                    }
                }
                ret.Add(newInfo);
            }
            return ret;
        }

        /// <summary>
        /// Delegates entirely to btnPrint_Click with the same sender and event arguments.
        /// </summary>
        private void btnPreviewCainiao_Click(object sender, EventArgs e)
        {
            this.btnPrint_Click(sender, e);
        }

        /// <summary>
        /// Commits edits at once for the check box column 0 and column 4. Their new values then
        /// reach the grid's value-changed handling right away instead of waiting for focus to leave
        /// the cell.
        /// </summary>
        private void grdTrades_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            if (dgv.IsCurrentCellDirty)
            {
                if (dgv.CurrentCell.ColumnIndex == 0
                    || dgv.CurrentCell.ColumnIndex == 4)
                {
                    dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
        }

        /// <summary>
        /// Reacts to a branch choice. A branch with no code opens the branch application dialog and
        /// then clears the selection. Clearing raises this event again with a null item, which the
        /// null check ignores.
        /// </summary>
        private void cmbSite_SelectedIndexChanged(object sender, EventArgs e)
        {
            AlibabaUtil.AlBranchAccount group = this.cmbSite.SelectedItem as AlibabaUtil.AlBranchAccount;
            if (group != null)
            {
                if (string.IsNullOrEmpty(group.BranchCode))
                {
                    DlgPublishBranchApplyAdd frm = new DlgPublishBranchApplyAdd();
                    frm.StartPosition = FormStartPosition.CenterParent;
                    frm.Platform = 1;
                    frm.CpCode = WlbServer.CompanyCode;
                    frm.ShowDialog(this);
                    this.cmbSite.SelectedItem = null;
                }
                else
                {
                    // Only cpType 2 shows the branch's remaining waybill count; any other type
                    // shows the count as unlimited.
                    if (this.cpType == 2)
                    {
                        this.labRemain.Text = "电子面单余额：" + group.Quantity + "单";
                    }
                    else
                    {
                        this.labRemain.Text = "电子面单余额：不限";
                    }
                    // Branches whose address starts with this prefix switch the access token and
                    // seller nick to the branch's own. They also build the extend object with the
                    // apply, organisation, parent, share and branch ids needed to print for them.
                    if (group.BranchAddress.StartsWith("[超享]"))
                    {
                        this.labRemain.Text = "电子面单余额：" + group.Quantity + "单";
                        accessToken = group.SessionKey;
                        sellerNick = group.ShopName;
                        extend = new JsonObject();
                        extend.Put("ApplyId", group.ApplyId);
                        extend.Put("OrganId", Utility.Ticket.OrganId);
                        extend.Put("ParentId", group.ParentId);
                        extend.Put("ShareId", group.ShareId);
                        extend.Put("ApplyId", group.ApplyId);
                        extend.Put("CpCode", this.WlbServer.CompanyCode);
                        extend.Put("BranchCode", group.BranchCode);
                        extend.Put("UserName", Utility.Ticket.UserName);
                    }
                    else
                    {
                        // Any other branch restores the dialog's initial token and nick and clears
                        // extend. Switching back from a prefixed branch therefore returns to the
                        // user's own account.
                        accessToken = accessTokenInit;
                        sellerNick = sellerNickInit;
                        extend = null;
                        // The service column is shown only when the branch offers services and its
                        // BranchName is not "SVC-COD".
                        if (group.ServiceInfoCols != null && group.ServiceInfoCols.Count > 0
                            && !"SVC-COD".Equals(group.BranchName))
                        {
                            this.colService.Visible = true;
                            // Reads the default saved by "apply to all" under the same "AL:" +
                            // company code + branch address key.
                            string strService = DlgPrintWLBLogistics.WLBLogisticsService("AL:" + this.WlbServer.CompanyCode + group.BranchAddress);
                            if (!string.IsNullOrEmpty(strService) && strService.StartsWith("{"))
                            {
                                object[] all = DlgPrintWLBLogistics.ParseServices(strService);
                                string txtService = all[0].ToString();
                                // The default fills only rows whose service Tag is still null, so
                                // choices made row by row survive a branch change. all[0] holds
                                // the display text and all[1] the configuration.
                                for (int i = 0; i < grdTrades.Rows.Count; i++)
                                {
                                    if (this.grdTrades.Rows[i].Cells["colService"].Tag == null)
                                    {
                                        this.grdTrades.Rows[i].Cells["colService"].Tag = all[1];
                                        this.grdTrades.Rows[i].Cells["colService"].Value = string.IsNullOrEmpty(txtService) ? "(点击添加)" : txtService;
                                    }
                                }
                            }
                        }
                        else
                        {
                            this.colService.Visible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the same branch application dialog as a branch without a code, then clears the
        /// branch selection.
        /// </summary>
        private void labPublishBranchHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DlgPublishBranchApplyAdd frm = new DlgPublishBranchApplyAdd();
            frm.StartPosition = FormStartPosition.CenterParent;
            frm.Platform = 1;
            frm.CpCode = WlbServer.CompanyCode;
            frm.ShowDialog(this);
            this.cmbSite.SelectedItem = null;
        }
        #endregion


        #region 打印面单

        /// <summary>
        /// Checks the print component in three steps. If the library fails to load, it shows a
        /// message, opens the download page and cancels the dialog. If it cannot connect, it offers
        /// an install dialog, and answering No cancels. If it connects but the test fails, it only
        /// shows a message and the dialog stays open.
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
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                return;
            }
            if (!CainiaoPrinterManager.Connect())
            {
                MessageBox.Show("菜鸟电子面单已升级为云打印模式，请先安装菜鸟云打印服务.");
                DlgInstallCaiNiaoPrint dlgCaiNiao = new DlgInstallCaiNiaoPrint();
                if (dlgCaiNiao.ShowDialog(this).Equals(DialogResult.No))
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    return;
                }
            }
            else
            {
                if (!CainiaoPrinterManager.TestConnect())
                {
                    MessageBox.Show("无法连接打印服务，请检查菜鸟打印组件是否已开启.");
                }
            }
        }

        /// <summary>
        /// Builds the print commands and sends them in the background. Batches have at most
        /// CNPrintLimit messages; with a limit of 50, 120 messages give batches of 50, 50 and 20.
        /// The last batch takes the remainder, so GetRange never reads past the end.
        /// </summary>
        private void PrintWithCainiao(List<ExpressMessage> ds, string printer, bool preview)
        {
            List<JsonObject> jsonList = new List<JsonObject>();
            int limit = UserSetting.CNPrintLimit;
            List<List<ExpressMessage>> lists = new List<List<ExpressMessage>>();
            if (ds.Count <= limit)
            {
                lists.Add(ds);
            }
            else
            {
                for (int i = 0; i < ds.Count; i += limit)
                {
                    int n = limit;
                    if (ds.Count - i < limit)
                    {
                        n = ds.Count - i;
                    }
                    List<ExpressMessage> rng = new List<ExpressMessage>();
                    rng.AddRange(ds.GetRange(i, n));
                    lists.Add(rng);
                }
            }
            // The document number keeps counting across all batches. The taskID is the millisecond
            // timestamp plus the batch range, for example "…:51-100" for the second batch of 50.
            // totalDocumentCount is always the size of the whole list, not of the batch.
            int firstDocumentNumber = 1;
            string taskGroup = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            foreach (List<ExpressMessage> dsChunk in lists)
            {
                JsonObject input = new JsonObject();
                input.Put("cmd", "print");
                input.Put("requetid", System.Guid.NewGuid().ToString("N"));
                input.Put("verson", "1.0");
                JsonObject task = new JsonObject();
                input.Put("task", task);
                task.Put("taskID", String.Format("{0}:{1}-{2}", taskGroup, firstDocumentNumber, (firstDocumentNumber + dsChunk.Count - 1)));
                task.Put("preview", preview);
                task.Put("printer", printer);
                task.Put("firstDocumentNumber", firstDocumentNumber);
                task.Put("totalDocumentCount", ds.Count);
                JsonArray docs = new JsonArray();
                task.Put("documents", docs);
                List<string> ids = new List<string>();
                List<string> tradeIds = new List<string>();
                // Each message becomes one document whose id is its ExpressCode. tradeIdStart
                // marks where this message's trade ids begin, so the catch below can remove just
                // those ids if the document fails.
                foreach (ExpressMessage form in dsChunk)
                {
                    JsonObject doc = new JsonObject();
                    doc.Put("documentID", form.ExpressCode);
                    ids.Add(form.ExpressCode);
                    int tradeIdStart = tradeIds.Count;
                    if (form.Trade != null && form.Trade.Tid > 0)
                    {
                        tradeIds.Add(form.Trade.Tid.ToString());
                        if (form.Trade.BuyerMemo != null && form.Trade.BuyerMemo.Length > 0)
                        {
                            string[] tids = form.Trade.BuyerMemo.Split(new char[] { ',' });
                            foreach (var t in tids)
                            {
                                if (t.Length > 0 && long.Parse(t) != form.Trade.Tid)
                                {
                                    tradeIds.Add(t);
                                }
                            }
                        }
                    }
                    JsonArray contents = new JsonArray();
                    JsonObject dataJson = new JsonObject();
                    // PageNo is set before the number advances. The number advances even when the
                    // document fails, so later page numbers and the taskID range still count
                    // failed documents.
                    form.PageNo = firstDocumentNumber.ToString();
                    try
                    {
                        // Extend10 must hold the waybill's JSON print data. The selected
                        // template's URL is then added to it, and bad JSON sends this message to
                        // the catch.
                        dataJson.Import(new JsonTextReader(new System.IO.StringReader(form.Extend10)));
                        CainiaoTemplate template = this.cmbTemplate.SelectedItem as CainiaoTemplate;
                        dataJson.Put("templateURL", template.TemplateUrl);
                        // With the encrypted component version and the local-sender setting on,
                        // the sender's province, city, district and detail address are added under
                        // addData.sender.address.
                        if (CainiaoPrinterManager.IsEncryptVersion && UserSetting.UseLocalSenderInfoForCaiNiao)
                        {
                            JsonObject addData = new JsonObject();
                            JsonObject jsonObj = new JsonObject();
                            JsonObject tmp = new JsonObject();
                            tmp.Put("province", form.SenderProvince);
                            tmp.Put("city", form.SenderCity);
                            tmp.Put("district", form.SenderTown);
                            tmp.Put("detail", form.SenderAddress);
                            jsonObj.Put("address", tmp);
                            addData.Put("sender", jsonObj);
                            dataJson.Put("addData", addData);
                        }
                        contents.Add(dataJson);
                        // Templates of type 100 or 101 print the custom fields as a second content
                        // block with its own template URL, but only when a custom area URL is set.
                        // Type 1 instead merges the custom fields into the waybill's own "data"
                        // object. If that object is missing, the call throws and the catch handles
                        // it.
                        if (template.Type == 100 || template.Type == 101)
                        {
                            if (!string.IsNullOrEmpty(template.CustomAreaUrl))
                            {
                                JsonObject customArea = new JsonObject();
                                customArea.Put("templateURL", template.CustomAreaUrl);
                                JsonObject customData = new JsonObject();
                                PushCustomPrintData(form, customData, this.caiNiaoTemplate.OrderWareExplainBreak);
                                customArea.Put("data", customData);
                                contents.Add(customArea);
                            }
                        }
                        else if (template.Type == 1)
                        {
                            JsonObject customData = dataJson["data"] as JsonObject;
                            PushCustomPrintData(form, customData, this.caiNiaoTemplate.OrderWareExplainBreak);
                        }
                        doc.Put("contents", contents);
                        docs.Add(doc);
                    }
                    catch (Exception err)
                    {
                        Utility.WriteLine(err.ToString());
                        ids.RemoveAt(ids.Count - 1);
                        tradeIds.RemoveRange(tradeIdStart, tradeIds.Count - tradeIdStart);
                    }
                    firstDocumentNumber++;
                }
                jsonList.Add(input);


                // Only real prints with at least one good document are registered and tracked in
                // printTaskIdList. The command is still queued for sending even when every
                // document in the batch failed.
                if (!preview && ids.Count > 0)
                {
                    CainiaoPrinterManager.RegisterPrintTask(task["taskID"].ToString(), this.WlbServer.CpCode, ids, tradeIds);
                    this.printTaskIdList.Add(task["taskID"].ToString());
                }
            }
            // Reloads the library and tests the connection before sending. Sending runs on a
            // worker thread while a wait indicator is shown, and the completion handler removes
            // the indicator.
            try
            {
                CainiaoPrinterManager.InitLibrary();
                if (CainiaoPrinterManager.TestConnect())
                {
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestPrintCainiaoWorker = new BackgroundWorker();
                    requestPrintCainiaoWorker.DoWork += new DoWorkEventHandler(requestPrintCainiaoWorker_DoWork);
                    requestPrintCainiaoWorker.RunWorkerCompleted += requestPrintCainiaoWorker_RunWorkerCompleted;
                    requestPrintCainiaoWorker.RunWorkerAsync(jsonList);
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
        /// Fills the CP_ fields read by custom template areas. CP_OrderId uses OriginalOrderId when
        /// it is set and OrderId otherwise. CP_Master uses the ticket's nick name and falls back to
        /// the user name.
        /// </summary>
        public static void PushCustomPrintData(ExpressMessage form, JsonObject customData, bool orderWareExplainBreak)
        {
            customData.Put("CP_OrderShop", form.OrderShop);
            customData.Put("CP_OrderId", string.IsNullOrEmpty(form.OriginalOrderId) ? form.OrderId : form.OriginalOrderId);
            customData.Put("CP_OrderNote", form.OrderNote);
            customData.Put("CP_BuyerMessage", form.BuyerMessage);
            // When line breaks are not kept, each ware text is trimmed and flattened to one line.
            // For example, "A\r\nB\n" becomes "A\r\nB", then "A\r / B", then "A / B". In this mode
            // a null ware field throws.
            customData.Put("CP_OrderWareExplain", orderWareExplainBreak ? form.OrderWareExplain : form.OrderWareExplain.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain1", orderWareExplainBreak ? form.OrderWareExplain1 : form.OrderWareExplain1.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain2", orderWareExplainBreak ? form.OrderWareExplain2 : form.OrderWareExplain2.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain3", orderWareExplainBreak ? form.OrderWareExplain3 : form.OrderWareExplain3.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain4", orderWareExplainBreak ? form.OrderWareExplain4 : form.OrderWareExplain4.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain5", orderWareExplainBreak ? form.OrderWareExplain5 : form.OrderWareExplain5.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain6", orderWareExplainBreak ? form.OrderWareExplain6 : form.OrderWareExplain6.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain7", orderWareExplainBreak ? form.OrderWareExplain7 : form.OrderWareExplain7.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain8", orderWareExplainBreak ? form.OrderWareExplain8 : form.OrderWareExplain8.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain9", orderWareExplainBreak ? form.OrderWareExplain9 : form.OrderWareExplain9.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain10", orderWareExplainBreak ? form.OrderWareExplain10 : form.OrderWareExplain10.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
            customData.Put("CP_OrderWareExplain11", orderWareExplainBreak ? form.OrderWareExplain11 : form.OrderWareExplain11.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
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
            customData.Put("CP_Master", string.IsNullOrEmpty(Utility.Ticket.NickName) ? Utility.Ticket.UserName : Utility.Ticket.NickName);
        }

        /// <summary>
        /// Sends each command in order on the worker thread with up to three attempts, waiting 200
        /// ms after each failed attempt. A command that fails all three times is dropped with no
        /// report, and the next command is still sent.
        /// </summary>
        void requestPrintCainiaoWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<JsonObject> jsonList = e.Argument as List<JsonObject>;
            foreach (JsonObject json in jsonList)
            {
                for (int k = 0; k < 3; k++)
                {
                    bool ret = CainiaoPrinterManager.Send(json.ToString());
                    if (ret)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(200);
                }
            }
        }

        /// <summary>
        /// Runs when every command has been tried, whatever the result, and only removes the wait
        /// indicator.
        /// </summary>
        void requestPrintCainiaoWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Utility.CancelWait(this);
        }
        #endregion

        #region 处理按钮
        /// <summary>
        /// A template with TemplateId 0 opens the custom template manager instead of being used,
        /// and the template list is requested again only when the manager reports a refresh. Any
        /// other template that has a WareExplain format applies that format to the rows.
        /// </summary>
        private void cmbTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cmbTemplate.SelectedItem != null)
            {
                AlibabaUtil.CainiaoTemplate item = this.cmbTemplate.SelectedItem as AlibabaUtil.CainiaoTemplate;
                if (item.TemplateId == 0)
                {
                    FrmCustomTemplates frm = new FrmCustomTemplates();
                    frm.Platform = "AL";
                    frm.PlatformName = "阿里电子面单";
                    frm.ShowDialog(this);

                    if (frm.HasRefreshed)
                    {
                        this.RequestCainiaoTemplate();
                    }
                }
                else if (item.WareExplain != null)
                {
                    this.wareExplainFormat = item.WareExplain;
                    UpdateRowWareExplain();
                }
            }
        }

        /// <summary>
        /// Rewrites colExplain1 of each row by applying the ExpressMessage indexer to the current
        /// wareExplainFormat. Rows whose Tag is not an ExpressMessage are skipped.
        /// </summary>
        private void UpdateRowWareExplain()
        {
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                ExpressMessage form = this.grdTrades.Rows[i].Tag as ExpressMessage;
                if (form != null)
                {
                    this.grdTrades.Rows[i].Cells["colExplain1"].Value = form[wareExplainFormat];
                }
            }
        }

        /// <summary>
        /// Needs both a printer and a template. The designer edits this.caiNiaoTemplate together
        /// with the company's report file. Print settings are re-imported after every close, but
        /// templates are requested again only when a design was made.
        /// </summary>
        private void btnTemplateCainiao_Click(object sender, EventArgs e)
        {
            if (this.lstPrinter.SelectedIndex < 0)
            {
                MessageBox.Show("请选择打印机");
                return;
            }
            if (this.cmbTemplate.SelectedItem == null)
            {
                MessageBox.Show("请选择打印模板");
                return;
            }
            AlibabaUtil.CainiaoTemplate item = this.cmbTemplate.SelectedItem as AlibabaUtil.CainiaoTemplate;
            this.caiNiaoTemplate.TemplateName = item.TemplateName;
            DlgCaiNiaoDesigner frm = new DlgCaiNiaoDesigner();
            frm.CpCode = wlbServer.CpCode;
            frm.CpName = wlbServer.Name;
            frm.Template = this.caiNiaoTemplate;
            frm.TemplateFile = wlbServer.GetReportFile(true);
            frm.AppKey = "AL";
            frm.Printer = this.lstPrinter.SelectedItem.ToString();
            frm.ShowDialog(this);
            this.ImportCaiNiaoPrintSetting();
            if (frm.HadDesignTemplate)
            {
                this.RequestCainiaoTemplate();
            }
        }
       
        /// <summary>
        /// Works on the checked rows only. The copy count comes from the menu item: "menuCopyMore"
        /// reads its Tag, and other "menuCopy" items read the number after the first eight
        /// characters, so "menuCopy3" gives 3. The row list is taken before any inserts, so new
        /// copies are never copied again. When the count is positive, btnCreate_Click runs once at
        /// the end.
        /// </summary>
        private void menuCopy2_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetCheckedRows(grdTrades);
            if (rows.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }

            int copies = 0;
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item.Name.Equals("menuCopyMore"))
            {
                copies = int.Parse((string)item.Tag);
            }
            else if (item.Name.StartsWith("menuCopy"))
            {
                copies = int.Parse(item.Name.Substring(8));
            }

            if (copies > 0)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    ExpressMessage form = rows[i].Tag as ExpressMessage;
                    // Row edits are pushed into the ExpressMessage before cloning, so the copies
                    // carry the current values.
                    PushRowDataToForm(rows[i], form);
                    CopyRows(rows[i], copies);
                }
                btnCreate_Click(sender, e);
            }
        }

        /// <summary>
        /// Labels the original row "包裹1" and inserts n-1 clones directly below it. With n = 3,
        /// clones "包裹2" and "包裹3" go to Index+1 and Index+2. Missing package names are added to the
        /// combo column before its last item, so the last item stays at the end.
        /// </summary>
        private void CopyRows(DataGridViewRow row, int n)
        {
            row.Cells["colPackageId"].Value = "包裹1";
            ExpressMessage form = row.Tag as ExpressMessage;
            for (int j = 1; j < n; j++)
            {
                string pkgId = "包裹" + (j + 1);
                if (!this.colPackageId.Items.Contains(pkgId))
                {
                    colPackageId.Items.Insert(colPackageId.Items.Count - 1, pkgId);
                }
                ExpressMessage newForm = form.Clone();
                object[] newItem = BuildListItem(newForm);
                // Each copy clears column 2, takes its own package name, and reuses the original's
                // service text. The original's service Tag object is assigned to the copy as well.
                newItem[2] = string.Empty;
                newItem[4] = pkgId;
                newItem[18] = row.Cells["colService"].Value;

                int index = row.Index + j;
                this.grdTrades.Rows.Insert(index, newItem);
                this.grdTrades.Rows[index].Tag = newForm;
                this.grdTrades.Rows[index].Cells["colService"].Tag = row.Cells["colService"].Tag;
            }
        }

        /// <summary>
        /// Asks for a count with a default of 30. Only counts above 1 are used. The count is stored
        /// as a string in menuCopyMore.Tag and the copy handler is called with menuCopyMore as the
        /// sender, so that handler reads the count from the Tag.
        /// </summary>
        private void menuCopyMore_Click(object sender, EventArgs e)
        {
            DlgSetProductValue frm = new DlgSetProductValue();
            frm.Title = "打印多份";
            frm.FieldName = "份数";
            frm.Value = "30";
            frm.RegexMatch = "int+";

            if (frm.ShowDialog(this).Equals(DialogResult.OK))
            {
                int copies = Utility.ParseInt(frm.Value);
                if (copies > 1)
                {
                    this.menuCopyMore.Tag = copies.ToString();
                    this.menuCopy2_Click(this.menuCopyMore, e);
                }
            }
        }
        #endregion
	}
}
