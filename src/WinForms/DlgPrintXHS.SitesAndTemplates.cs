/*
 * Fills the dialog's pickers for a waybill service, loads print templates, checks the checked grid
 * rows and builds waybill requests from them. A background branch search ends in
 * wlbWaybillSearchWorker_RunWorkerCompleted, which lists the accounts in cmbSite. BindProductType
 * and BindPayMethod fill their combos from XhsServer and restore saved choices from UserSetting.
 * RequestTemplate runs a worker that gathers templates from two sources. Its completed handler
 * binds them to cmbTemplate. The worker also stores stdtemplateId and stdtemplateUrl, which the
 * local template entry and OrderCreate's update requests read later, so it should finish before
 * orders are built.
 */
namespace Evmenia.DranoNo.Windows.WinForms
{
    using Evmenia.DranoNo.DataProviders.Entities;
    using Evmenia.DranoNo.Windows.Entities;
    using Evmenia.DranoNo.Windows.Reports.XHS;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    public partial class DlgPrintXHS : BasicForm
    {
        /// <summary>
        /// Runs after the background branch search. e.Result is null, a list of branch accounts, or
        /// an error string. Any other outcome leaves a message in waybillSearchError, shows it and
        /// cancels the dialog.
        /// </summary>
        private void wlbWaybillSearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            string errorMessage;
            // The search can finish after the dialog has closed, so disposed controls are not
            // touched.
            if (!this.IsDisposed)
            {
                if (e.Result == null)
                {
                    this.waybillSearchError = "抱歉，" + this.sellerNick + " 尚未开通" + this.XhsServer.Name + "小红书电子面单服务。";
                }
                else if (e.Result is List<XiaoHongShuUtil.XhsBranchAccount>)
                {
                    // An empty list is treated the same as a null result, because the seller has
                    // no usable branch to print from.
                    List<XiaoHongShuUtil.XhsBranchAccount> list = e.Result as List<XiaoHongShuUtil.XhsBranchAccount>;
                    if ((list == null) || (list.Count <= 0))
                    {
                        this.waybillSearchError = "抱歉，" + this.sellerNick + " 尚未开通" + this.XhsServer.Name + "小红书电子面单服务。";
                    }
                    else
                    {
                        this.cmbSite.Items.Clear();
                        this.cmbSite.ValueMember = "BranchAddress";
                        this.cmbSite.DisplayMember = "BranchAddress";
                        // The carrier type is taken only from the first account, even when several
                        // branches are listed.
                        this.cpType = list[0].CpType;
                        foreach (XiaoHongShuUtil.XhsBranchAccount account in list)
                        {
                            this.cmbSite.Items.Add(account);
                        }
                        // A branch saved under "H-" plus the server code wins. Otherwise the
                        // shared default branch setting is tried. Either value is matched against
                        // BranchAddress by SelectedWLSite.
                        if (UserSetting.DefaultELogisticsBranch.ContainsKey("H-" + this.XhsServer.Code))
                        {
                            this.SelectedWLSite(this.cmbSite, UserSetting.DefaultELogisticsBranch["H-" + this.XhsServer.Code]);
                        }
                        else
                        {
                            this.SelectedWLSite(this.cmbSite, UserSetting.DefaultPddBranchCode);
                        }
                    }
                }
                else
                {
                    // The cast gives null if the result is neither a list nor a string, so the
                    // message then ends after the prefix.
                    errorMessage = e.Result as string;
                    this.waybillSearchError = "检测电子面单服务时出错：" + errorMessage;
                }
                // This reads the field rather than a local value, so any non-empty text stored
                // there cancels the dialog.
                if (!string.IsNullOrEmpty(this.waybillSearchError))
                {
                    MessageBox.Show(this.waybillSearchError);
                    base.DialogResult = DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// Selects the first item whose BranchAddress equals value and falls back to index 0 when
        /// none match. The items must be XhsBranchAccount instances and value must be non-null. The
        /// fallback also needs at least one item, which the caller ensures by binding only
        /// non-empty lists.
        /// </summary>
        private void SelectedWLSite(ComboBox cmb, string value)
        {
            for (int i = 0; i < cmb.Items.Count; i++)
            {
                XiaoHongShuUtil.XhsBranchAccount account = cmb.Items[i] as XiaoHongShuUtil.XhsBranchAccount;
                if (value.Equals(account.BranchAddress))
                {
                    cmb.SelectedIndex = i;
                    return;
                }
            }
            cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// Builds service-type options from the XhsServer.ServiceTypes dictionary and shows the
        /// panel. Index 0 is selected first, so the dictionary must not be empty. Then a preferred
        /// value replaces that selection if it matches an option's Value.
        /// </summary>
        private void BindProductType()
        {
            int index;
            this.pnlServiceType.Visible = true;
            List<Option> dataSource = new List<Option>();
            foreach (string key in this.XhsServer.ServiceTypes.Keys)
            {
                dataSource.Add(new Option(key, this.XhsServer.ServiceTypes[key]));
            }
            this.cmbServiceType.DisplayMember = "Text";
            this.cmbServiceType.ValueMember = "Value";
            this.cmbServiceType.DataSource = dataSource;
            this.cmbServiceType.SelectedIndex = 0;
            // The server's default is used unless a saved choice exists under the fixed key
            // "H-PT". That key is shared across all servers, unlike the per-server pay-method key.
            // With neither value present, the first option stays selected.
            string defaultServiceType = this.XhsServer.DefaultServiceType;
            if (UserSetting.ExpressTemplate.ContainsKey("H-PT"))
            {
                defaultServiceType = UserSetting.ExpressTemplate["H-PT"];
            }
            if (defaultServiceType != null)
            {
                index = 0;
                while (true)
                {
                    if (index >= this.cmbServiceType.Items.Count)
                    {
                        break;
                    }
                    // The first option whose Value equals the preferred value is selected. If no
                    // option matches, the loop runs off the end and index 0 stays selected.
                    if (((Option) this.cmbServiceType.Items[index]).Value.Equals(defaultServiceType))
                    {
                        this.cmbServiceType.SelectedIndex = index;
                        break;
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// Builds pay-method options from XhsServer.PayMethods in the same way as the service
        /// types. The saved choice is looked up under "H-PM-" plus the server code; for code "SF"
        /// that is "H-PM-SF". An unmatched saved value leaves the first option selected.
        /// </summary>
        private void BindPayMethod()
        {
            this.pnlPayMethod.Visible = true;
            List<Option> dataSource = new List<Option>();
            foreach (string key in this.XhsServer.PayMethods.Keys)
            {
                dataSource.Add(new Option(key, this.XhsServer.PayMethods[key]));
            }
            this.cmbPayMethod.DataSource = dataSource;
            this.cmbPayMethod.DisplayMember = "Text";
            this.cmbPayMethod.ValueMember = "Value";
            this.cmbPayMethod.SelectedIndex = 0;
            if (UserSetting.ExpressTemplate.ContainsKey("H-PM-" + this.XhsServer.Code))
            {
                string savedPayMethod = UserSetting.ExpressTemplate["H-PM-" + this.XhsServer.Code];
                int index = 0;
                while (true)
                {
                    if (index >= this.cmbPayMethod.Items.Count)
                    {
                        break;
                    }
                    if (((Option) this.cmbPayMethod.Items[index]).Value.Equals(savedPayMethod))
                    {
                        this.cmbPayMethod.SelectedIndex = index;
                        break;
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// Starts the template lookup on a BackgroundWorker. DoWork runs off the UI thread, and the
        /// completed handler is raised back on the thread that started the worker.
        /// </summary>
        private void RequestTemplate()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(this.requestXhsTemplateWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.requestXhsTemplateWorker_RunWorkerCompleted);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Gathers templates in this order: cloud-print templates for the matching carrier from
        /// TopClient, then custom templates, then the standard list from XiaoHongShuUtil. It also
        /// records the default standard template in stdtemplateId and stdtemplateUrl. The result is
        /// null whenever errorMsg is set after the last XiaoHongShuUtil call, and that discards
        /// every template gathered.
        /// </summary>
        private void requestXhsTemplateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            int index;
            string errorMsg = null;
            List<DlgPrintWLB.CainiaoTemplate> list = new List<DlgPrintWLB.CainiaoTemplate>();
            string taobaoNick = null;
            // The instance is used only for its identity settings, which choose whose session key
            // the TopClient calls use.
            Evmenia.DranoNo.Windows.Reports.WLB.WlbBase wlbBase = Evmenia.DranoNo.Windows.Reports.WLB.WlbBase.CreateInstance("YTO");
            if (!wlbBase.UniformIdentity)
            {
                taobaoNick = Utility.TaobaoMainNick;
            }
            else if (!string.IsNullOrEmpty(wlbBase.UniformIdentityOtherShop) && (AppCache.FindTaobaoStatus(wlbBase.UniformIdentityOtherShop) != null))
            {
                taobaoNick = wlbBase.UniformIdentityOtherShop;
            }
            else
            {
                taobaoNick = Utility.TaobaoMainNick;
            }
            List<DlgPrintWLB.CainiaoTemplate> topTemplates = new List<DlgPrintWLB.CainiaoTemplate>();
            Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus status = AppCache.FindTaobaoStatus(taobaoNick);
            // Cloud-print templates are fetched only when a status exists and its session key is
            // longer than ten characters. Otherwise this source contributes nothing.
            if ((status != null) && (status.SessionKey.Length > 10))
            {
                string cpCode = this.XhsServer.CpCode;
                // The server's carrier code is rewritten for this one case so it can match the
                // codes returned by the template service.
                if ("JDKD".Equals(cpCode))
                {
                    cpCode = "CP449455";
                }
                Evmenia.DranoNo.Windows.Trans.TopClient client = new Evmenia.DranoNo.Windows.Trans.TopClient(Evmenia.DranoNo.Windows.Properties.Settings.Default.TopAppkey, Utility.TOP_APPSECRET, Utility.GetSessionKey(taobaoNick));
                Top.Api.Request.CainiaoCloudprintMystdtemplatesGetRequest request = new Top.Api.Request.CainiaoCloudprintMystdtemplatesGetRequest();
                Top.Api.Response.CainiaoCloudprintMystdtemplatesGetResponse response = client.Request<Top.Api.Response.CainiaoCloudprintMystdtemplatesGetResponse>(request);
                if (((response != null) && !response.IsError) && ((response.Result != null) && (response.Result.Datas != null)))
                {
                    index = 0;
                    while (index < response.Result.Datas.Count)
                    {
                        if (cpCode.Equals(response.Result.Datas[index].CpCode))
                        {
                            // Each standard template of a matching carrier needs a second request
                            // for its custom area. Templates whose custom-area lookup fails or
                            // returns no data are left out.
                            foreach (Top.Api.Response.CainiaoCloudprintMystdtemplatesGetResponse.UserTemplateDoDomain userTemplateDoDomain in response.Result.Datas[index].UserStdTemplates)
                            {
                                Top.Api.Request.CainiaoCloudprintCustomaresGetRequest request2 = new Top.Api.Request.CainiaoCloudprintCustomaresGetRequest {
                                    TemplateId = new long?(userTemplateDoDomain.UserStdTemplateId)
                                };
                                Top.Api.Response.CainiaoCloudprintCustomaresGetResponse response2 = client.Request<Top.Api.Response.CainiaoCloudprintCustomaresGetResponse>(request2);
                                if ((((response2 != null) && !response2.IsError) && ((response2.Result != null) && (response2.Result.Datas != null))) && (response2.Result.Datas.Count > 0))
                                {
                                    DlgPrintWLB.CainiaoTemplate item = new DlgPrintWLB.CainiaoTemplate {
                                        TemplateId = userTemplateDoDomain.UserStdTemplateId,
                                        TemplateName = userTemplateDoDomain.UserStdTemplateName,
                                        TemplateUrl = userTemplateDoDomain.UserStdTemplateUrl,
                                        CustomAreaUrl = response2.Result.Datas[0].CustomAreaUrl,
                                        Type = 2,
                                        WareExplain = "OrderWareExplain"
                                    };
                                    if (response2.Result.Datas[0].Keys != null)
                                    {
                                        foreach (Top.Api.Response.CainiaoCloudprintCustomaresGetResponse.KeyResultDomain keyResult in response2.Result.Datas[0].Keys)
                                        {
                                            // The longer prefix is tested first because the
                                            // shorter one would also match it. For example,
                                            // "_data.CP_OrderWareExplain_Foo" loses the underscore
                                            // after the marker and then its first nine characters
                                            // ("_data.CP_"), giving "OrderWareExplainFoo".
                                            if (keyResult.KeyName.StartsWith("_data.CP_OrderWareExplain_"))
                                            {
                                                item.WareExplain = keyResult.KeyName.Replace("CP_OrderWareExplain_", "CP_OrderWareExplain").Substring(9);
                                                break;
                                            }
                                            // A plain "_data.CP_OrderWareExplain" becomes
                                            // "OrderWareExplain" after the first nine characters
                                            // are dropped. The loop stops at the first matching
                                            // key, so later keys are ignored.
                                            if (keyResult.KeyName.StartsWith("_data.CP_OrderWareExplain"))
                                            {
                                                item.WareExplain = keyResult.KeyName.Substring(9);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        item.WareExplain = "OrderWareExplain";
                                    }
                                    topTemplates.Add(item);
                                }
                            }
                        }
                        index++;
                    }
                }
            }
            if (topTemplates.Count > 0)
            {
                list.AddRange(topTemplates);
                this.hasCnTemplate = true;
            }
            // errorMsg is overwritten by the custom-template call when the standard list is
            // non-null. So the final error state reflects whichever call ran last.
            List<DlgPrintWLB.CainiaoTemplate> collection = XiaoHongShuUtil.RequestStandardTemplates(this.accessTokenInit, this.XhsServer.WpCode, this.XhsServer.BrandCode, BillVersion, out errorMsg);
            if (collection != null)
            {
                List<DlgPrintWLB.CainiaoTemplate> customTemplates = (BillVersion == 2 ? XiaoHongShuUtil.RequestCustomTemplatesV2(this.accessTokenInit, this.XhsServer.WpCode, this.XhsServer.BrandCode, out errorMsg) : XiaoHongShuUtil.RequestCustomTemplates(this.accessTokenInit, this.XhsServer.WpCode, this.XhsServer.BrandCode, out errorMsg));
                if ((customTemplates != null) && (customTemplates.Count > 0))
                {
                    foreach (DlgPrintWLB.CainiaoTemplate template in customTemplates)
                    {
                        // A custom template whose id already appears in the standard list is
                        // skipped, so that id is listed once, in the standard position.
                        if (!this.ExistOverlayTemplate(collection, template.TemplateId))
                        {
                            list.Add(template);
                        }
                    }
                }
                list.AddRange(collection);
                foreach (DlgPrintWLB.CainiaoTemplate template in collection)
                {
                    // This keeps the first standard template with Type below 1 whose URL is
                    // non-null. A value already stored by an earlier run is kept as well.
                    if ((this.stdtemplateUrl == null) && (template.Type < 1))
                    {
                        this.stdtemplateId = template.TemplateId;
                        this.stdtemplateUrl = template.TemplateUrl;
                    }
                }
            }
            if (errorMsg == null)
            {
                e.Result = list;
            }
            else
            {
                e.Result = null;
            }
        }

        /// <summary>
        /// Linear search for a template id. It returns false for an empty list.
        /// </summary>
        private bool ExistOverlayTemplate(List<DlgPrintWLB.CainiaoTemplate> templates, long id)
        {
            foreach (DlgPrintWLB.CainiaoTemplate template in templates)
            {
                if (template.TemplateId == id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Binds the gathered templates to cmbTemplate on the UI thread. A null or empty result
        /// leaves the combo unchanged without a message. Only an exception thrown in DoWork is
        /// reported.
        /// </summary>
        private void requestXhsTemplateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!this.IsDisposed)
            {
                if (e.Error != null)
                {
                    MessageBox.Show("获取电子面单模板时出错：" + e.Error.Message);
                    return;
                }
                List<DlgPrintWLB.CainiaoTemplate> result = e.Result as List<DlgPrintWLB.CainiaoTemplate>;
                if ((result != null) && (result.Count > 0))
                {
                    this.cmbTemplate.Items.Clear();
                    this.cmbTemplate.DisplayMember = "TemplateName";
                    // When the report file exists, a local entry with id 0 goes first. It reuses
                    // the default standard URL stored by the worker and points its custom area at
                    // the file.
                    string path = Application.StartupPath + "/Reports/" + this.XhsServer.GetReportFile();
                    if (System.IO.File.Exists(path))
                    {
                        DlgPrintWLB.CainiaoTemplate item = new DlgPrintWLB.CainiaoTemplate {
                            TemplateName = "银狐本地临时模板",
                            TemplateId = 0L,
                            TemplateUrl = this.stdtemplateUrl,
                            CustomAreaUrl = "file:///" + path,
                            Type = 2
                        };
                        this.cmbTemplate.Items.Add(item);
                    }
                    foreach (DlgPrintWLB.CainiaoTemplate template in result)
                    {
                        this.cmbTemplate.Items.Add(template);
                    }
                    // A design entry with id -1 and Type 40 is always appended last, after the
                    // real templates.
                    DlgPrintWLB.CainiaoTemplate designTemplate = new DlgPrintWLB.CainiaoTemplate {
                        TemplateId = -1L,
                        TemplateName = "[设计小红书云模板]",
                        Type = 40
                    };
                    this.cmbTemplate.Items.Add(designTemplate);
                    // The saved choice under "H-" plus the server code can be either a template id
                    // or a template name. If nothing matches, or nothing was saved, index 0 is
                    // selected. That is the local entry when the report file exists.
                    if (UserSetting.ExpressTemplate.ContainsKey("H-" + this.XhsServer.Code))
                    {
                        int index = this.SelectedTemplate(UserSetting.ExpressTemplate["H-" + this.XhsServer.Code]);
                        if (index < 0)
                        {
                            this.cmbTemplate.SelectedIndex = 0;
                        }
                    }
                    else
                    {
                        this.cmbTemplate.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the index of the first item whose id text or name equals templateId and selects
        /// it. It returns -1 and leaves the selection unchanged when nothing matches. templateId
        /// must be non-null.
        /// </summary>
        private int SelectedTemplate(string templateId)
        {
            for (int i = 0; i < this.cmbTemplate.Items.Count; i++)
            {
                DlgPrintWLB.CainiaoTemplate template = this.cmbTemplate.Items[i] as DlgPrintWLB.CainiaoTemplate;
                if (templateId.Equals(template.TemplateId.ToString()) || templateId.Equals(template.TemplateName))
                {
                    this.cmbTemplate.SelectedIndex = i;
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Checks every checked row of grdTrades and returns true only if no row failed. Rules run
        /// in a fixed order, and the first failure sets the row's ErrorText and skips to the next
        /// row, so each row shows at most one message. Each checked row's Tag must be an
        /// ExpressMessage, because it is cast and used without a null check.
        /// </summary>
        private bool checkData()
        {
            bool hasError = false;
            List<DataGridViewRow> checkedRows = this.GetCheckedRows(this.grdTrades);
            for (int i = 0; i < checkedRows.Count; i++)
            {
                if (this.IsEmptyCell(checkedRows[i].Cells["colOrderId"]))
                {
                    checkedRows[i].ErrorText = "订单编号为空";
                    hasError = true;
                    continue;
                }
                if (this.IsEmptyCell(checkedRows[i].Cells["colName"]))
                {
                    checkedRows[i].ErrorText = "收件人为空";
                    hasError = true;
                    continue;
                }
                if (this.IsEmptyCell(checkedRows[i].Cells["colState"]))
                {
                    checkedRows[i].ErrorText = "省份/直辖市为空";
                    hasError = true;
                    continue;
                }
                if (this.IsEmptyCell(checkedRows[i].Cells["colCity"]))
                {
                    checkedRows[i].ErrorText = "城市为空";
                    hasError = true;
                    continue;
                }
                // When the city is present, an empty district is filled with "-" in the grid so
                // the row can pass.
                if (this.IsEmptyCell(checkedRows[i].Cells["colDistrict"]))
                {
                    if (!this.IsEmptyCell(checkedRows[i].Cells["colCity"]))
                    {
                        checkedRows[i].Cells["colDistrict"].Value = "-";
                    }
                    else
                    {
                        checkedRows[i].ErrorText = "城区/县为空";
                        hasError = true;
                        continue;
                    }
                }
                if (this.IsEmptyCell(checkedRows[i].Cells["colAddress"]))
                {
                    checkedRows[i].ErrorText = "街道地址为空";
                    hasError = true;
                    continue;
                }
                // A row passes if either the phone or the mobile number is given. Only when both
                // are empty does it fail.
                if (this.IsEmptyCell(checkedRows[i].Cells["colPhone"]) && this.IsEmptyCell(checkedRows[i].Cells["colMobile"]))
                {
                    checkedRows[i].ErrorText = "电话和手机号需提供一项";
                    hasError = true;
                    continue;
                }
                ExpressMessage tag = checkedRows[i].Tag as ExpressMessage;
                Top.Api.Domain.Trade trade = tag.Trade;
                // A mobile number containing "**" is accepted only if the trade exists, has a
                // BuyerNick, and either its Sid is encrypted data or its BuyerNick starts with
                // "hs:". A failure here returns at once, so rows after it are not checked.
                if ((!this.IsEmptyCell(checkedRows[i].Cells["colMobile"]) && (checkedRows[i].Cells["colMobile"].Value.ToString().IndexOf("**") >= 0)) && (((trade == null) || (trade.BuyerNick == null)) || (!XiaoHongShuUtil.IsEncryptData(trade.Sid) && !trade.BuyerNick.StartsWith("hs:"))))
                {
                    checkedRows[i].ErrorText = Utility.AlterEncryptError(trade);
                    hasError = true;
                    return !hasError;
                }
            }
            return !hasError;
        }

        /// <summary>
        /// Only null or a value whose text is empty counts as empty. A cell holding " " is not
        /// empty, because the text is not trimmed here.
        /// </summary>
        private bool IsEmptyCell(DataGridViewCell cell)
        {
            return ((cell.Value == null) || string.IsNullOrEmpty(cell.Value.ToString()));
        }

        /// <summary>
        /// Returns the trimmed text, or null for a null value. A blank cell yields "" rather than
        /// null.
        /// </summary>
        private string GetCellValue(DataGridViewCell cell)
        {
            if (cell.Value == null)
            {
                return null;
            }
            return cell.Value.ToString().Trim();
        }

        /// <summary>
        /// Turns the checked rows into waybill request batches and hands them to Submit. Rows are
        /// grouped by seller nick, sender name, sender mobile and sender tel. A row with an
        /// existing express code becomes its own update request. Other rows are packed into
        /// new-order requests of up to ten orders per group. Each order's details are recorded in
        /// wlbWaybillCodeV2Result under BuildWaybillKey(order id, package id).
        /// </summary>
        private void OrderCreate()
        {
            List<DataGridViewRow> checkedRows = this.GetCheckedRows(this.grdTrades);
            if (checkedRows.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
            }
            else
            {
                XiaoHongShuUtil.XhsBranchAccount selectedItem = this.cmbSite.SelectedItem as XiaoHongShuUtil.XhsBranchAccount;
                if (selectedItem == null)
                {
                    MessageBox.Show("请先选择物流网点");
                }
                else
                {
                    Dictionary<string, List<ExpressMessage>> senderGroups = new Dictionary<string, List<ExpressMessage>>();
                    for (int i = 0; i < checkedRows.Count; i++)
                    {
                        ExpressMessage tag = checkedRows[i].Tag as ExpressMessage;
                        string orderId = this.GetCellValue(checkedRows[i].Cells["colOrderId"]);
                        string expressCode = this.GetCellValue(checkedRows[i].Cells["colMainNo"]);
                        // The row's edited order id, express code and filtered package id are
                        // written back to its ExpressMessage before grouping. The sender fields
                        // come from PushRowDataToForm, so they must be set before the group key is
                        // built.
                        tag.OrderId = orderId;
                        tag.ExpressCode = expressCode;
                        tag.PackageId = this.PackageIdFilter(this.GetCellValue(checkedRows[i].Cells["colPackageId"]));
                        this.PushRowDataToForm(checkedRows[i], tag);
                        string key = tag.SellerNick + "-" + tag.SenderName + "-" + tag.SenderMobile + "-" + tag.SenderTel + "-";
                        if (!senderGroups.ContainsKey(key))
                        {
                            senderGroups[key] = new List<ExpressMessage>();
                        }
                        senderGroups[key].Add(tag);
                    }
                    List<Jayrock.Json.JsonObject> newRequests = new List<Jayrock.Json.JsonObject>();
                    List<Jayrock.Json.JsonObject> updateRequests = new List<Jayrock.Json.JsonObject>();
                    foreach (string groupKey in senderGroups.Keys)
                    {
                        // An empty placeholder starts each group. Its first new order finds no
                        // order list and opens a fresh batch, so orders from different sender
                        // groups never share one. The placeholder itself is dropped later because
                        // it has no order list.
                        newRequests.Add(new Jayrock.Json.JsonObject());
                        foreach (ExpressMessage message in senderGroups[groupKey])
                        {
                            string expressCode = message.ExpressCode;
                            string packageId = string.IsNullOrEmpty(message.PackageId) ? string.Empty : message.PackageId;
                            Jayrock.Json.JsonObject orderData = this.BuildOrderData(selectedItem, message);
                            // An express code longer than two characters marks an existing
                            // waybill. That order is sent as a standalone update request instead
                            // of joining a batch.
                            if ((expressCode != null) && (expressCode.Length > 2))
                            {
                                Jayrock.Json.JsonObject item = new Jayrock.Json.JsonObject();
                                item.Put("objectId", BuildWaybillKey(message.OrderId, packageId));
                                item.Put("cpCode", this.XhsServer.WpCode);
                                item.Put("order_id", message.OrderId);
                                item.Put("waybillCode", expressCode);
                                if (this.XhsServer.BrandCode != null)
                                {
                                    item.Put("brandCode", this.XhsServer.BrandCode);
                                }
                                string productTypeCode = this.GetProductTypeCode();
                                if (!string.IsNullOrEmpty(productTypeCode))
                                {
                                    item.Put("productCode", productTypeCode);
                                }
                                string customerCode = selectedItem.CustomerCode;
                                if (!string.IsNullOrEmpty(customerCode))
                                {
                                    item.Put("customerCode", customerCode);
                                }
                                string sellerNick = message.SellerNick;
                                // Any seller nick that starts with the fixed "EX:" prefix followed
                                // by an opening parenthesis is cut back to that prefix before it
                                // is sent.
                                if (sellerNick.StartsWith("EX:微商打单助手("))
                                {
                                    sellerNick = "EX:微商打单助手";
                                }
                                item.Put("sellerName", sellerNick);
                                // The "hs:" prefix is removed from the branch code in the request.
                                // The unmodified code is kept in the stored result.
                                item.Put("branchCode", selectedItem.BranchCode.Replace("hs:", string.Empty));
                                item.Put("sender", BuildSender(selectedItem, message));
                                item.Put("recipient", orderData["recipient"]);
                                item.Put("orderInfo", orderData["orderInfo"]);
                                item.Put("packageInfo", orderData["packageInfo"]);
                                if (orderData.Contains("logisticsServices"))
                                {
                                    item.Put("logisticsServices", orderData["logisticsServices"]);
                                }
                                // stdtemplateId comes from the template worker, so updates built
                                // before that worker finishes carry its unset value.
                                item.Put("templateId", this.stdtemplateId);
                                updateRequests.Add(item);
                            }
                            else
                            {
                                Jayrock.Json.JsonArray orderInfoList = null;
                                Jayrock.Json.JsonObject lastRequest = newRequests[newRequests.Count - 1];
                                if (lastRequest.Contains("tradeOrderInfoList"))
                                {
                                    orderInfoList = lastRequest["tradeOrderInfoList"] as Jayrock.Json.JsonArray;
                                }
                                // A new batch opens when there is no current list or the list
                                // already holds ten orders. It also opens for every order when the
                                // server code is "SF" or the carrier code matches the listed one,
                                // so those carriers get one order per request. For example, a
                                // group of 23 orders otherwise yields batches of 10, 10 and 3.
                                if (((orderInfoList == null) || (orderInfoList.Count >= 10)) || ("SF".Equals(this.XhsServer.Code) || "CP570969".Equals(this.XhsServer.CpCode)))
                                {
                                    Jayrock.Json.JsonObject newRequest = new Jayrock.Json.JsonObject();
                                    newRequest.Put("cpCode", this.XhsServer.WpCode);
                                    if (this.XhsServer.BrandCode != null)
                                    {
                                        newRequest.Put("brandCode", this.XhsServer.BrandCode);
                                    }
                                    string productTypeCode = this.GetProductTypeCode();
                                    if (!string.IsNullOrEmpty(productTypeCode))
                                    {
                                        newRequest.Put("productCode", productTypeCode);
                                    }
                                    string customerCode = selectedItem.CustomerCode;
                                    if (!string.IsNullOrEmpty(customerCode))
                                    {
                                        newRequest.Put("customerCode", customerCode);
                                    }
                                    string sellerNick = message.SellerNick;
                                    if (sellerNick.StartsWith("EX:微商打单助手("))
                                    {
                                        sellerNick = "EX:微商打单助手";
                                    }
                                    newRequest.Put("sellerName", sellerNick);
                                    newRequest.Put("branchCode", selectedItem.BranchCode.Replace("hs:", string.Empty));
                                    newRequest.Put("sender", BuildSender(selectedItem, message));
                                    orderInfoList = new Jayrock.Json.JsonArray();
                                    orderInfoList.Add(orderData);
                                    newRequest.Put("tradeOrderInfoList", orderInfoList);
                                    newRequests.Add(newRequest);
                                }
                                else
                                {
                                    orderInfoList.Add(orderData);
                                }
                            }
                            // Orders sharing an order id and package id produce the same key, so a
                            // later row overwrites the stored result of an earlier one.
                            string waybillKey = BuildWaybillKey(message.OrderId, packageId);
                            WlbWaybillCodeV2 result = new WlbWaybillCodeV2 {
                                Branch = selectedItem.BranchCode,
                                ProductType = this.GetProductTypeName(),
                                SellerNick = message.SellerNick,
                                OrderId = message.OrderId,
                                PackageId = packageId,
                                CP = this.XhsServer.CpCode,
                                Province = message.ReceiverProvince,
                                City = message.ReceiverCity,
                                Town = message.ReceiverTown,
                                Address = message.ReceiverAddress,
                                Mobile = message.ReceiverMobile
                            };
                            // The stored mobile falls back to the receiver's landline when no
                            // mobile is given.
                            if (string.IsNullOrEmpty(result.Mobile))
                            {
                                result.Mobile = message.ReceiverTel;
                            }
                            result.Name = message.ReceiverName;
                            if (!string.IsNullOrEmpty(message.Weight))
                            {
                                // Weight text such as "1.5 KG" becomes "1.5" before parsing. Only
                                // the upper-case "KG" suffix is removed.
                                result.Weight = Utility.ParseDecimal(message.Weight.Replace("KG", string.Empty).Trim());
                            }
                            result.PrintConfig = message[this.wareExplainFormat].ToString();
                            result.Memo = message.OrderNote;
                            this.wlbWaybillCodeV2Result[waybillKey] = result;
                        }
                    }
                    // New-order batches are queued before update requests, each wrapped under
                    // "newRequest" or "updateRequest". The running count in the log lines numbers
                    // them in submission order.
                    List<Jayrock.Json.JsonObject> args = new List<Jayrock.Json.JsonObject>();
                    foreach (Jayrock.Json.JsonObject request in newRequests)
                    {
                        if (request.Contains("tradeOrderInfoList"))
                        {
                            Jayrock.Json.JsonObject item = new Jayrock.Json.JsonObject();
                            item.Put("newRequest", request);
                            args.Add(item);
                            Jayrock.Json.JsonArray orderInfoList = request["tradeOrderInfoList"] as Jayrock.Json.JsonArray;
                            Utility.WriteLine("group " + args.Count + " new,order count=" + orderInfoList.Count);
                        }
                    }
                    foreach (Jayrock.Json.JsonObject updateRequest in updateRequests)
                    {
                        Jayrock.Json.JsonObject item = new Jayrock.Json.JsonObject();
                        item.Put("updateRequest", updateRequest);
                        args.Add(item);
                        Utility.WriteLine("group " + args.Count + "update,waybillCode=" + updateRequest["waybillCode"]);
                    }
                    // If every checked row was skipped, nothing is submitted and the user is told
                    // there is no printable order data.
                    if (args.Count <= 0)
                    {
                        MessageBox.Show("没有可打印的订单数据");
                    }
                    else
                    {
                        this.Submit(args);
                    }
                }
            }
        }
    }
}
