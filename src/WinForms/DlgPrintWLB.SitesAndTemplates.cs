/*
 * Builds the waybill part of the print dialog: it fills the site, service-type, pay-method and
 * template combo boxes, and it checks the selected grid rows before printing.
 * wlbWaybillSearchWorker_RunWorkerCompleted turns a CainiaoWaybillIiSearchResponse into one
 * WaybillBranchAccount per shipping address, picks a default site, then calls one product-type
 * binder chosen by WlbServer.CpCode. RequestCainiaoTemplate starts a BackgroundWorker whose DoWork
 * makes blocking TOP calls to collect CainiaoTemplate entries. Its completed handler loads them
 * into cmbTemplate and restores the saved choice. Saved choices come from UserSetting under keys
 * built from WlbServer.CpCode, such as "E-", "P-…-PC" and "C-PM-".
 */
using System;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Top.Api;
using Top.Api.Request;
using Top.Api.Response;
using Top.Api.Domain;
using Evmenia.DranoNo.Windows.Reports.WLB;
using System.Management;
using Jayrock.Json;
using ThoughtWorks.QRCode.Codec;
using Evmenia.DranoNo.Windows.Properties;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintWLB : BasicForm
    {
        /// <summary>
        /// Runs on the UI thread when the waybill search worker ends; e.Result is expected to hold
        /// a CainiaoWaybillIiSearchResponse, or null when the call produced nothing.
        /// </summary>
        private void wlbWaybillSearchWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // The dialog may have been closed while the search was running; touching its controls
            // after disposal would throw.
            if (this.IsDisposed)
            {
                return;
            }
            if (e.Result != null)
            {
                // The as-cast yields null for any other result type, and the else-if further down
                // tests response for null too.
                CainiaoWaybillIiSearchResponse response = e.Result as CainiaoWaybillIiSearchResponse;
                // Only the first subscription entry is used; every later entry in
                // WaybillApplySubscriptionCols is ignored.
                if (!response.IsError && response.WaybillApplySubscriptionCols != null && response.WaybillApplySubscriptionCols.Count > 0)
                {
                    // The carrier type comes from the server response by default.
                    cpType = (int)response.WaybillApplySubscriptionCols[0].CpType;
                    // A positive CpType configured on WlbServer overrides the server value; zero
                    // or negative keeps the response value.
                    if (WlbServer.CpType > 0)
                    {
                        cpType = WlbServer.CpType;
                    }
                    // Cleared before the loop, so a repeated search replaces the old sites instead
                    // of appending to them.
                    cmbSite.Items.Clear();
                    if (response.WaybillApplySubscriptionCols[0].BranchAccountCols != null)
                    {
                        foreach (CainiaoWaybillIiSearchResponse.WaybillBranchAccountDomain account in response.WaybillApplySubscriptionCols[0].BranchAccountCols)
                        {
                            // Marks accounts whose brand came in as "FW_default", so their combo
                            // text gets a bracketed prefix later.
                            bool isFWAccount = false;
                            if ("FW_default".Equals(account.BrandCode))
                            {
                                isFWAccount = true;
                                // The brand code is rewritten in place before the brand filter
                                // below, so such accounts then match a WlbServer.BrandCode of
                                // "FW".
                                account.BrandCode = "FW";
                            }
                            // Keeps accounts with no brand, plus those whose brand equals the
                            // server's brand; all other accounts are skipped.
                            if (String.IsNullOrEmpty(account.BrandCode) || WlbServer.BrandCode.Equals(account.BrandCode))
                            {
                                // Collects the account's service codes as a comma-separated list,
                                // e.g. services "A" then "B" give "A,B"; with no services it stays
                                // empty.
                                string branchName = string.Empty;
                                if (account.ServiceInfoCols != null)
                                {
                                    foreach (var service in account.ServiceInfoCols)
                                    {
                                        if (branchName.Length > 0)
                                        {
                                            branchName += ",";
                                        }
                                        branchName += service.ServiceCode;
                                        // A service with no attribute list is flagged Required on
                                        // the shared response object, and that object is also
                                        // assigned to each item's ServiceInfoCols below.
                                        if (service.ServiceAttributes == null)
                                        {
                                            service.Required = true;
                                        }
                                    }
                                }
                                // Each shipping address of an account becomes its own combo entry,
                                // so one account with three addresses adds three items sharing the
                                // same branch data.
                                foreach (CainiaoWaybillIiSearchResponse.AddressDtoDomain address in account.ShippAddressCols)
                                {
                                    WaybillBranchAccount cmbItem = new WaybillBranchAccount();
                                    cmbItem.BranchCode = account.BranchCode;
                                    // CpCode holds the joined address text, not a carrier code;
                                    // SelectedWLSite later matches saved defaults against this
                                    // text.
                                    cmbItem.CpCode = address.City + address.District + address.Town + address.Detail;
                                    if (isFWAccount)
                                    {
                                        cmbItem.CpCode = "[新丰网]" + cmbItem.CpCode;
                                    }
                                    // A segment code other than "NORMAL" is appended to the
                                    // address text, so two segments at one address give distinct
                                    // entries.
                                    if (!string.IsNullOrEmpty(account.SegmentCode) && !"NORMAL".Equals(account.SegmentCode))
                                    {
                                        cmbItem.CpCode += account.SegmentCode;
                                    }
                                    // CustomerCodeMap is a JSON object keyed by WaybillAddressId;
                                    // only the value for this address is used.
                                    if (account.CustomerCodeMap != null && account.CustomerCodeMap.Length > 0)
                                    {
                                        JsonObject maps = new JsonObject();
                                        try
                                        {
                                            // A parse failure is caught and logged, so one
                                            // malformed map leaves CustomerCode unset without
                                            // stopping the loop.
                                            maps.Import(new JsonTextReader(new StringReader(account.CustomerCodeMap)));
                                            if (maps.Contains(address.WaybillAddressId))
                                            {
                                                cmbItem.CustomerCode = maps[address.WaybillAddressId].ToString();
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Utility.WriteLine(ex.ToString());
                                        }
                                    }
                                    cmbItem.AllocatedQuantity = account.AllocatedQuantity;
                                    cmbItem.CancelQuantity = account.CancelQuantity;
                                    cmbItem.PrintQuantity = account.PrintQuantity;
                                    cmbItem.Quantity = account.Quantity;
                                    cmbItem.BranchName = branchName;
                                    // Seller id is fixed to zero for items built from this search.
                                    cmbItem.SellerId = 0;

                                    // Each item carries exactly one WaybillAddress, copied from
                                    // the current address with District mapped to Area.
                                    cmbItem.ShippAddressCols = new List<WaybillAddress>();
                                    WaybillAddress waybillAddress = new WaybillAddress();
                                    waybillAddress.Province = address.Province;
                                    waybillAddress.City = address.City;
                                    waybillAddress.Area = address.District;
                                    waybillAddress.Town = address.Town;
                                    waybillAddress.AddressDetail = address.Detail;
                                    cmbItem.ShippAddressCols.Add(waybillAddress);
                                    cmbItem.ServiceInfoCols = account.ServiceInfoCols;
                                    cmbSite.Items.Add(cmbItem);
                                }
                            }
                        }
                        // A branch default saved per carrier under "E-" + CpCode wins over the
                        // general DefaultWLBBranchCode; e.g. CpCode "SF" looks up "E-SF".
                        if (UserSetting.DefaultELogisticsBranch.ContainsKey("E-" + WlbServer.CpCode))
                        {
                            SelectedWLSite(cmbSite, UserSetting.DefaultELogisticsBranch["E-" + WlbServer.CpCode]);
                        }
                        else
                        {
                            SelectedWLSite(cmbSite, UserSetting.DefaultWLBBranchCode);
                        }
                    }
                    // The service-type binder is chosen by carrier code; any code not listed falls
                    // through to the generic two-option list.
                    if ("SF".Equals(WlbServer.CpCode))
                    {
                        BindSFProductType();
                    }
                    else if ("LE04284890".Equals(WlbServer.CpCode))
                    {
                        BindJDProductType();
                    }
                    else if ("DBKD".Equals(WlbServer.CpCode))
                    {
                        BindDBProductType();
                    }
                    else
                    {
                        WaybillProductType();
                    }
                }
                else if (response != null)
                {
                    // On failure, only an error text is prepared here; whether it is shown depends
                    // on the PublishBranchUtil check below.
                    if ("subuser.has-no-permission".Equals(response.SubErrCode))
                    {
                        waybillSearchError = "抱歉，请使用主旺旺登录淘宝重新授权本应用";
                    }
                    else if ("27".Equals(response.ErrCode))
                    {
                        waybillSearchError = "抱歉，" + sellerNick + " 授权已失效或已更新，有两种可能：\n1、在其他电脑重新授权了，导致这边授权失效，重启银狐可解决.\n2、如重启银狐还未解决，说明授权已过期，请去淘宝后台授权.";
                    }
                    else if (!response.IsError && response.WaybillApplySubscriptionCols == null)
                    {
                        waybillSearchError = "抱歉，" + sellerNick + " 尚未开通" + WlbServer.Name + "电子面单服务。\n\n开通方法：卖家中心-->物流管理-->电子面单平台";
                    }
                    else
                    {
                        waybillSearchError = "检测电子面单服务时出错：" + response.SubErrCode + "," + response.SubErrMsg;
                    }
                }
                // For company codes known to PublishBranchUtil, LoadPublishBranchApplyList runs
                // and the prepared error is not shown here, even when the search failed.
                if (PublishBranchUtil.ContainsCode(WlbServer.CompanyCode))
                {
                    LoadPublishBranchApplyList();
                }
                else
                {
                    // In every other case, a non-empty error shows a message box and closes the
                    // dialog as cancelled.
                    if (!String.IsNullOrEmpty(waybillSearchError))
                    {
                        MessageBox.Show(waybillSearchError);
                        this.DialogResult = DialogResult.Cancel;
                    }
                }
            }
            else
            {
                // A null result is treated as the service being unreachable, and the dialog is
                // cancelled.
                MessageBox.Show("无法访问淘宝服务");
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Selects the first item whose CpCode equals value. If nothing matches it selects index 0,
        /// and with an empty list it selects nothing.
        /// </summary>
        private void SelectedWLSite(ComboBox cmb, String value)
        {
            if (cmb.Items.Count > 0)
            {
                for (int i = 0; i < cmb.Items.Count; i++)
                {
                    WaybillBranchAccount account = cmb.Items[i] as WaybillBranchAccount;
                    // Items are cast with as, so only WaybillBranchAccount entries are expected in
                    // the list.
                    if (value.Equals(account.CpCode))
                    {
                        cmb.SelectedIndex = i;
                        return;
                    }
                }
                //未找到默认值则选中第一个
                cmb.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Generic fallback: offers standard service and cash on delivery, then restores the saved
        /// choice.
        /// </summary>
        private void WaybillProductType()
        {
            pnlServiceType.Visible = true;
            List<Option> options = new List<Option>();
            options.Add(new Option("STANDARD_EXPRESS", "标准服务"));
            options.Add(new Option("COD", "代收货款"));
            cmbServiceType.DisplayMember = "Text";
            cmbServiceType.ValueMember = "Value";
            cmbServiceType.DataSource = options;

            // The saved service type is read from ExpressTemplate under "P-" + CpCode + "-PC",
            // e.g. "P-ZTO-PC" for CpCode "ZTO".
            string cpServiceType = null;
            if (UserSetting.ExpressTemplate.ContainsKey("P-" + WlbServer.CpCode + "-PC"))
            {
                cpServiceType = UserSetting.ExpressTemplate["P-" + WlbServer.CpCode + "-PC"];
            }
            // When allCODs is set, COD is forced and any saved value is ignored.
            if (allCODs)
            {
                cpServiceType = "COD";
            }
            // With no saved value, or a value not in the list, the code makes no explicit
            // selection.
            if (cpServiceType != null)
            {
                for (int i = 0; i < cmbServiceType.Items.Count; i++)
                {
                    if (((Option)cmbServiceType.Items[i]).Value.Equals(cpServiceType))
                    {
                        cmbServiceType.SelectedIndex = i;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Binds service types from SFApi.productMap, then shows and binds the pay-method list;
        /// both get a saved selection.
        /// </summary>
        private void BindSFProductType()
        {
            pnlServiceType.Visible = true;
            List<Option> options = new List<Option>();
            foreach (String code in SFApi.productMap.Keys)
            {
                // Product code "242" is left out of the list.
                if (!"242".Equals(code))
                {
                    options.Add(new Option(code, SFApi.productMap[code]));
                }
            }
            cmbServiceType.DisplayMember = "Text";
            cmbServiceType.ValueMember = "Value";
            cmbServiceType.DataSource = options;
            // Index 0 is selected first, so a missing or unknown saved value still leaves a
            // defined choice.
            cmbServiceType.SelectedIndex = 0;

            string cpServiceType = null;
            if (UserSetting.ExpressTemplate.ContainsKey("P-" + WlbServer.CpCode + "-PC"))
            {
                cpServiceType = UserSetting.ExpressTemplate["P-" + WlbServer.CpCode + "-PC"];
            }
            if (cpServiceType != null)
            {
                for (int i = 0; i < cmbServiceType.Items.Count; i++)
                {
                    if (((Option)cmbServiceType.Items[i]).Value.Equals(cpServiceType))
                    {
                        cmbServiceType.SelectedIndex = i;
                        // break, not return, because the pay-method panel below still has to be
                        // filled.
                        break;
                    }
                }
            }

            pnlPayMethod.Visible = true;
            List<Option> options_pay_method = new List<Option>();
            // The first option's value is an empty string, so a saved empty string selects it, as
            // does having no saved value at all.
            options_pay_method.Add(new Option("", "月结"));
            options_pay_method.Add(new Option("1", "寄方现结"));
            options_pay_method.Add(new Option("2", "收方付(到付)"));
            options_pay_method.Add(new Option("3", "第三方付"));
            cmbPayMethod.DataSource = options_pay_method;
            cmbPayMethod.DisplayMember = "Text";
            cmbPayMethod.ValueMember = "Value";
            cmbPayMethod.SelectedIndex = 0;
            // The saved pay method is stored per carrier under "C-PM-" + CpCode.
            if (UserSetting.ExpressTemplate.ContainsKey("C-PM-" + WlbServer.CpCode))
            {
                String payMethod = UserSetting.ExpressTemplate["C-PM-" + WlbServer.CpCode];
                for (int i = 0; i < cmbPayMethod.Items.Count; i++)
                {
                    if (((Option)cmbPayMethod.Items[i]).Value.Equals(payMethod))
                    {
                        cmbPayMethod.SelectedIndex = i;
                        return;
                    }
                }
            }

        }



        /// <summary>
        /// Same pattern as BindSFProductType, but the options come from WlbJDKD.productMap and
        /// there is no pay-method panel.
        /// </summary>
        private void BindJDProductType()
        {
            pnlServiceType.Visible = true;
            List<Option> options = new List<Option>();
            foreach (String code in WlbJDKD.productMap.Keys)
            {
                options.Add(new Option(code, WlbJDKD.productMap[code]));
            }
            cmbServiceType.DisplayMember = "Text";
            cmbServiceType.ValueMember = "Value";
            cmbServiceType.DataSource = options;
            // Defaults to the first product before any saved value is applied; this throws if
            // productMap is empty.
            cmbServiceType.SelectedIndex = 0;

            string cpServiceType = null;
            if (UserSetting.ExpressTemplate.ContainsKey("P-" + WlbServer.CpCode + "-PC"))
            {
                cpServiceType = UserSetting.ExpressTemplate["P-" + WlbServer.CpCode + "-PC"];
            }
            if (cpServiceType != null)
            {
                for (int i = 0; i < cmbServiceType.Items.Count; i++)
                {
                    if (((Option)cmbServiceType.Items[i]).Value.Equals(cpServiceType))
                    {
                        cmbServiceType.SelectedIndex = i;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as BindJDProductType, with options from WlbDBKD.productMap.
        /// </summary>
        private void BindDBProductType()
        {
            pnlServiceType.Visible = true;
            List<Option> options = new List<Option>();
            foreach (String code in WlbDBKD.productMap.Keys)
            {
                options.Add(new Option(code, WlbDBKD.productMap[code]));
            }
            cmbServiceType.DisplayMember = "Text";
            cmbServiceType.ValueMember = "Value";
            cmbServiceType.DataSource = options;
            cmbServiceType.SelectedIndex = 0;

            string cpServiceType = null;
            if (UserSetting.ExpressTemplate.ContainsKey("P-" + WlbServer.CpCode + "-PC"))
            {
                cpServiceType = UserSetting.ExpressTemplate["P-" + WlbServer.CpCode + "-PC"];
            }
            if (cpServiceType != null)
            {
                for (int i = 0; i < cmbServiceType.Items.Count; i++)
                {
                    if (((Option)cmbServiceType.Items[i]).Value.Equals(cpServiceType))
                    {
                        cmbServiceType.SelectedIndex = i;
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// The worker is local and not kept, so the completed handler is the only place the result
        /// arrives; calling this twice starts two workers that both refill cmbTemplate.
        /// </summary>
        private void RequestCainiaoTemplate()
        {
            BackgroundWorker requestCainiaoTemplateWorker = new BackgroundWorker();
            requestCainiaoTemplateWorker.DoWork += new DoWorkEventHandler(requestCainiaoTemplateWorker_DoWork);
            requestCainiaoTemplateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCainiaoTemplateWorker_RunWorkerCompleted);
            requestCainiaoTemplateWorker.RunWorkerAsync(); 
        }

        /// <summary>
        /// Runs off the UI thread and makes synchronous TOP requests. It gathers user templates
        /// (Type 2), standard templates with and without a custom area (Type 0) and, when allowed,
        /// ISV templates (Type 1), in that order.
        /// </summary>
        private void requestCainiaoTemplateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // One client is built with the seller's session key and reused for every request in
            // this method, including each RequestCustomArea call.
            TopClient client = new TopClient(Properties.Settings.Default.TopAppkey, Utility.TOP_APPSECRET, Utility.GetSessionKey(sellerNick));
            List<CainiaoTemplate> cainiaoTemplate = new List<CainiaoTemplate>();

            CainiaoCloudprintMystdtemplatesGetRequest Mystdtemplates = new CainiaoCloudprintMystdtemplatesGetRequest();
            var mysTemplateGetRsp = client.Request<CainiaoCloudprintMystdtemplatesGetResponse>(Mystdtemplates);
            // Any failed or empty response skips that template group, and the method goes on to
            // the next.
            if (mysTemplateGetRsp != null && !mysTemplateGetRsp.IsError && mysTemplateGetRsp.Result != null && mysTemplateGetRsp.Result.Datas != null && mysTemplateGetRsp.Result.Datas.Count > 0)
            {
                for (int i = 0; i < mysTemplateGetRsp.Result.Datas.Count; i++)
                {
                    // A carrier group matches when its code equals WlbServer.ParentCpCode; for
                    // CpCode "FWSY", the "LE09252050" group is accepted as well.
                    if (WlbServer.ParentCpCode.Equals(mysTemplateGetRsp.Result.Datas[i].CpCode) ||
                        ("FWSY".Equals(WlbServer.CpCode) && "LE09252050".Equals(mysTemplateGetRsp.Result.Datas[i].CpCode)))
                    {
                        foreach (var userStdTemplate in mysTemplateGetRsp.Result.Datas[i].UserStdTemplates)
                        {
                            // Templates from the "LE09252050" group are tagged with brand "FW"
                            // before the brand filter, the same way FW accounts are handled in the
                            // site search.
                            if ("LE09252050".Equals(mysTemplateGetRsp.Result.Datas[i].CpCode))
                            {
                                userStdTemplate.BrandCode = "FW";
                            }
                            if (string.IsNullOrEmpty(userStdTemplate.BrandCode) || WlbServer.BrandCode.Equals(userStdTemplate.BrandCode))
                            {
                                CainiaoTemplate item = new CainiaoTemplate();
                                item.TemplateId = userStdTemplate.UserStdTemplateId;
                                item.TemplateUrl = userStdTemplate.UserStdTemplateUrl;
                                item.TemplateName = userStdTemplate.UserStdTemplateName;
                                item.Type = 2;
                                // Each user template costs one extra request to fetch its custom
                                // area and WareExplain key.
                                RequestCustomArea(client, userStdTemplate.UserStdTemplateId, item);
                                cainiaoTemplate.Add(item);
                            }
                        }
                    }
                }
            }
         
            CainiaoCloudprintStdtemplatesGetRequest templateGetReq = new CainiaoCloudprintStdtemplatesGetRequest();
            var standardTemplateGetRsp = client.Request<CainiaoCloudprintStdtemplatesGetResponse>(templateGetReq);
            if (standardTemplateGetRsp != null && !standardTemplateGetRsp.IsError && standardTemplateGetRsp.Result != null && standardTemplateGetRsp.Result.Datas != null && standardTemplateGetRsp.Result.Datas.Count > 0)
            {
                // Custom-area resources are fetched once and shared by every standard template
                // below.
                CainiaoCloudprintIsvResourcesGetRequest cccirReq = new CainiaoCloudprintIsvResourcesGetRequest();
                cccirReq.IsvResourceType = "CUSTOM_AREA";
                var isvResourceGetRsp = client.Request<CainiaoCloudprintIsvResourcesGetResponse>(cccirReq);
               
                // Plain standard templates are gathered separately and appended after all
                // customized ones, so the customized entries come first in the combo.
                List<CainiaoTemplate> templateList = new List<CainiaoTemplate>();
                for (int i = 0; i < standardTemplateGetRsp.Result.Datas.Count; i++)
                {
                    if (WlbServer.ParentCpCode.Equals(standardTemplateGetRsp.Result.Datas[i].CpCode) ||
                        ("FWSY".Equals(WlbServer.CpCode) && "LE09252050".Equals(standardTemplateGetRsp.Result.Datas[i].CpCode)))
                    {
                        foreach (var standardTemplate in standardTemplateGetRsp.Result.Datas[i].StandardTemplates)
                        {
                            if ("LE09252050".Equals(standardTemplateGetRsp.Result.Datas[i].CpCode))
                            {
                                standardTemplate.BrandCode = "FW";
                            }
                            if (string.IsNullOrEmpty(standardTemplate.BrandCode) || WlbServer.BrandCode.Equals(standardTemplate.BrandCode))
                            {
                                CainiaoTemplate item = new CainiaoTemplate();
                                // The customized copy gets a prefixed id so it differs from the
                                // plain copy of the same template, e.g. StandardTemplateId 101
                                // becomes 999999101; long.Parse throws if the joined text
                                // overflows a long.
                                item.TemplateId = long.Parse("999999"+standardTemplate.StandardTemplateId);
                                item.TemplateUrl = standardTemplate.StandardTemplateUrl;

                                // cainiaoStdtemplateUrl is set only from the first matching
                                // standard template, and later ones leave it unchanged. It is
                                // written from the worker thread.
                                if (cainiaoStdtemplateUrl == null)
                                {
                                    cainiaoStdtemplateUrl = standardTemplate.StandardTemplateUrl;
                                }

                                // IndexOf(...) > 0 matches only when the text appears after the
                                // first character, so a name starting with the phrase falls
                                // through to the suffix branch.
                                if (standardTemplate.StandardTemplateName.IndexOf("标准模板") > 0)
                                {
                                    item.TemplateName = standardTemplate.StandardTemplateName.Replace("标准模板", "银狐模板");
                                }
                                else if (standardTemplate.StandardTemplateName.IndexOf("标准模版") > 0)
                                {
                                    item.TemplateName = standardTemplate.StandardTemplateName.Replace("标准模版", "银狐模板");
                                }
                                else if (standardTemplate.StandardTemplateName.IndexOf("标准面单") > 0)
                                {
                                    item.TemplateName = standardTemplate.StandardTemplateName.Replace("标准面单", "银狐模板");
                                }
                                else
                                {
                                    // Names without any of the three phrases keep their text and
                                    // get a suffix.
                                    item.TemplateName = standardTemplate.StandardTemplateName + "-银狐";
                                }
                                item.Type = 0;

                                string cp_3st_customArea = null;
                                String cp_custom_customArea = null;
                                String cp_3st_customArea_image = null;
                                String cp_3st_customArea_customUrl = null;
                                // Templates whose name contains the three-part phrase anywhere get
                                // no custom area, so their customized copy is never added.
                                if (isvResourceGetRsp != null && isvResourceGetRsp.Result != null && isvResourceGetRsp.Result.ResourceList != null && isvResourceGetRsp.Result.ResourceList.Count > 0 && standardTemplate.StandardTemplateName.IndexOf("标准三联") < 0)
                                {
                                    foreach (var customArea in isvResourceGetRsp.Result.ResourceList)
                                    {
                                        // A template whose name mentions the portable layout only
                                        // takes resources that mention it too; the part-count and
                                        // standard checks below filter the same way.
                                        if (standardTemplate.StandardTemplateName.IndexOf("便携") > 0 && customArea.ResourceName.IndexOf("便携") < 0)
                                        {
                                            continue;
                                        }
                                        if (standardTemplate.StandardTemplateName.IndexOf("一联") > 0 && customArea.ResourceName.IndexOf("一联") < 0)
                                        {
                                            continue;
                                        }
                                        else if (standardTemplate.StandardTemplateName.IndexOf("标准") > 0 && customArea.ResourceName.IndexOf("标准") < 0)
                                        {
                                            continue;
                                        }
                                        // Resources are sorted by name prefix into
                                        // carrier-specific "[CpCode]", per-template "[ID:id]" and
                                        // "[General]" kinds; within a kind, the last matching
                                        // resource wins.
                                        if (customArea.ResourceName.StartsWith("[" + WlbServer.CpCode + "]"))
                                        {
                                            cp_3st_customArea = customArea.ResourceUrl;
                                        }
                                        else if (customArea.ResourceName.StartsWith("[ID:" + standardTemplate.StandardTemplateId + "]"))
                                        {
                                            cp_custom_customArea = customArea.ResourceUrl;
                                        }
                                        else if (customArea.ResourceName.StartsWith("[General]"))
                                        {
                                            cp_3st_customArea_image = customArea.ResourceUrl;
                                        }
                                    }
                                    // Priority is per-template, then carrier, then general. E.g.
                                    // for template 101 with "[General]a" and "[ID:101]b", the URL
                                    // of b is used.
                                    if (cp_custom_customArea != null)
                                    {
                                        cp_3st_customArea_customUrl = cp_custom_customArea;
                                    }
                                    else if (cp_3st_customArea != null)
                                    {
                                        cp_3st_customArea_customUrl = cp_3st_customArea;
                                    }
                                    else
                                    {
                                        cp_3st_customArea_customUrl = cp_3st_customArea_image;
                                    }
                                }
                                item.CustomAreaUrl = cp_3st_customArea_customUrl;
                                // Default WareExplain key; the user-template and ISV paths may
                                // replace it with the key found in the template's fields.
                                item.WareExplain = "OrderWareExplain";

                                // The customized copy is listed only when a custom-area URL was
                                // found.
                                if (item.CustomAreaUrl != null)
                                {
                                    cainiaoTemplate.Add(item);
                                }

                                // The plain copy starts from Clone(), then takes back the original
                                // id and name and drops the custom area; it is always added.
                                CainiaoTemplate standardTagItem = item.Clone();
                                standardTagItem.TemplateId = standardTemplate.StandardTemplateId;
                                standardTagItem.CustomAreaUrl = null;
                                standardTagItem.TemplateName = standardTemplate.StandardTemplateName;
                                 templateList.Add(standardTagItem);
                            }
                        }
                    } 
                }
               
                
                
                cainiaoTemplate.AddRange(templateList);
            }
            
            // ISV templates are requested only when the printer manager is not the encrypted
            // version.
            if (!CainiaoPrinterManager.IsEncryptVersion)
            {
                CainiaoCloudprintIsvtemplatesGetRequest isvtemGetReq = new CainiaoCloudprintIsvtemplatesGetRequest();
                var isvtemRsp = client.Request<CainiaoCloudprintIsvtemplatesGetResponse>(isvtemGetReq);
                if (isvtemRsp != null && !isvtemRsp.IsError && isvtemRsp.Result != null && isvtemRsp.Result.Datas != null && isvtemRsp.Result.Datas.Count > 0)
                {
                    foreach (var customTemplate in isvtemRsp.Result.Datas)
                    {
                        CainiaoTemplate item = new CainiaoTemplate();
                        item.TemplateId = customTemplate.IsvTemplateId;
                        item.TemplateUrl = customTemplate.IsvTemplateUrl;
                        item.TemplateName = customTemplate.IsvTemplateName;
                        if (customTemplate.Keys != null)
                        {
                            foreach (var key in customTemplate.Keys)
                            {
                                // The suffixed key form is checked first, because the unsuffixed
                                // StartsWith test also matches it. E.g.
                                // "_data.CP_OrderWareExplain_2" becomes
                                // "_data.CP_OrderWareExplain2", and Substring(9) drops the
                                // nine-character "_data.CP_" prefix, leaving "OrderWareExplain2".
                                if (key.KeyName.StartsWith("_data.CP_OrderWareExplain_"))
                                {
                                    item.WareExplain = key.KeyName.Replace("CP_OrderWareExplain_", "CP_OrderWareExplain").Substring(9);
                                    break;
                                }
                                else if (key.KeyName.StartsWith("_data.CP_OrderWareExplain"))
                                {
                                    // Unsuffixed form, e.g. "_data.CP_OrderWareExplain" gives
                                    // "OrderWareExplain", the same value as the default key.
                                    item.WareExplain = key.KeyName.Substring(9);
                                    break;
                                }
                            }
                        }
                        item.Type = 1;
                        cainiaoTemplate.Add(item);
                    }
                }
            }
            // Always a list, possibly empty; the completed handler leaves the combo unchanged when
            // it is empty.
            e.Result = cainiaoTemplate;
        }
        
        /// <summary>
        /// Fills item.CustomAreaUrl and WareExplain from the first custom area returned for
        /// templateId; on failure or an empty result, item is left as it was.
        /// </summary>
        private void RequestCustomArea(TopClient client, long templateId, CainiaoTemplate item)
        {
            CainiaoCloudprintCustomaresGetRequest caoCarReq = new CainiaoCloudprintCustomaresGetRequest();
            caoCarReq.TemplateId = templateId;
            var cainiaoRsp = client.Request<CainiaoCloudprintCustomaresGetResponse>(caoCarReq);
            if (cainiaoRsp != null && !cainiaoRsp.IsError && cainiaoRsp.Result != null && cainiaoRsp.Result.Datas != null && cainiaoRsp.Result.Datas.Count > 0)
            {
                item.CustomAreaUrl = cainiaoRsp.Result.Datas[0].CustomAreaUrl;
                //检查WareExplain
                if (cainiaoRsp.Result.Datas[0].Keys != null)
                {
                    foreach (var key in cainiaoRsp.Result.Datas[0].Keys)
                    {
                        // Same key normalisation as the ISV loop in DoWork: the first matching key
                        // wins, and the loop stops there.
                        if (key.KeyName.StartsWith("_data.CP_OrderWareExplain_"))
                        {
                            item.WareExplain = key.KeyName.Replace("CP_OrderWareExplain_", "CP_OrderWareExplain").Substring(9);
                            break;
                        }
                        else if (key.KeyName.StartsWith("_data.CP_OrderWareExplain"))
                        {
                            item.WareExplain = key.KeyName.Substring(9);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread once the template worker ends.
        /// </summary>
        private void requestCainiaoTemplateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
               
                return;
            }
            // A worker exception is only logged; the template combo keeps whatever it held before.
            if (e.Error != null)
            {
                Utility.WriteLine(e.Error.ToString());
                return;
            }
            List<CainiaoTemplate> templates = e.Result as List<CainiaoTemplate>;
            if (templates.Count > 0)
            {
                // Items are added directly instead of through DataSource, and DisplayMember makes
                // the combo show TemplateName.
                cmbTemplate.Items.Clear();
                cmbTemplate.DisplayMember = "TemplateName";
               
                foreach (CainiaoTemplate item in templates)
                {
                    
                    cmbTemplate.Items.Add(item);
                }
                // An extra last entry with only a name set acts as the design-a-template choice,
                // so it has the default TemplateId.
                CainiaoTemplate itemdefault = new CainiaoTemplate();
                itemdefault.TemplateName = "[设计菜鸟云模板]";
                cmbTemplate.Items.Add(itemdefault);
                // The saved template id is stored under "E-" + CpCode; SelectedTemplate selects it
                // itself when found.
                if (UserSetting.ExpressTemplate.ContainsKey("E-" + WlbServer.CpCode))
                {
                    int selIdx = SelectedTemplate(UserSetting.ExpressTemplate["E-" + WlbServer.CpCode]);
                    // If the saved id matches no entry, the first template is selected instead.
                    if (selIdx < 0)
                    {
                        cmbTemplate.SelectedIndex = 0;
                        return;
                    }
                }
                else
                {
                    cmbTemplate.SelectedIndex = 0;
                }
            }
        }


        /// <summary>
        /// Compares each item's TemplateId as text with templateId and selects the first match. It
        /// returns that index, or -1 without changing the selection.
        /// </summary>
        private int SelectedTemplate(string templateId)
        {
            for (int i = 0; i < cmbTemplate.Items.Count; i++)
            {
                CainiaoTemplate cainiao = cmbTemplate.Items[i] as CainiaoTemplate;
                // Customized standard templates carry the 999999-prefixed id, so a saved choice
                // tells the customized and plain copies apart.
                if (cainiao.TemplateId.ToString().Equals(templateId))
                {
                    cmbTemplate.SelectedIndex = i;
                    return i;
                }
            }
            return -1;
        }



        /// <summary>
        /// Checks every checked row of grdTrades and returns true only when none fails. Each row
        /// gets at most one ErrorText, from the first check it fails, in the order listed.
        /// </summary>
        private bool checkData()
        {
            bool hasError = false;
            // Only checked rows are validated; GetCheckedRows decides which those are.
            List<DataGridViewRow> rows = GetCheckedRows(grdTrades);
            for (int i = 0; i < rows.Count; i++)
            {
                if (IsEmptyCell(rows[i].Cells["colOrderId"]))
                {
                    rows[i].ErrorText = "订单编号为空";
                    hasError = true;
                }
                else if (IsEmptyCell(rows[i].Cells["colName"]))
                {
                    rows[i].ErrorText = "收件人为空";
                    hasError = true;
                }
                else if (IsEmptyCell(rows[i].Cells["colState"]))
                {
                    rows[i].ErrorText = "省份/直辖市为空";
                    hasError = true;
                }
                else if (IsEmptyCell(rows[i].Cells["colAddress"]))
                {
                    rows[i].ErrorText = "街道地址为空";
                    hasError = true;
                }
                else if (IsEmptyCell(rows[i].Cells["colPhone"]) && IsEmptyCell(rows[i].Cells["colMobile"]))
                {
                    rows[i].ErrorText = "电话和手机号需提供一项";
                    hasError = true;
                }
                else if (!IsEmptyCell(rows[i].Cells["colMobile"]) && rows[i].Cells["colMobile"].Value.ToString().IndexOf("**") >= 0)
                {
                    // Assumes every row's Tag holds an ExpressMessage in this branch.
                    ExpressMessage expressMessage = rows[i].Tag as ExpressMessage;
                    Trade trade = expressMessage.Trade;
                    if (trade == null || string.IsNullOrEmpty(trade.Oaid))
                    {
                        rows[i].ErrorText = Utility.AlterEncryptError(trade);
                        hasError = true;
                    }
                }
                else
                {
                    ExpressMessage expressMessage = rows[i].Tag as ExpressMessage;
                    // For trades whose TradeFrom is "AL", any order still waiting for the seller
                    // to ship that has a StoreCode fails the row, and that StoreCode becomes the
                    // row's error text.
                    if (expressMessage != null && expressMessage.Trade != null && "AL".Equals(expressMessage.Trade.TradeFrom) && expressMessage.Trade.Orders != null)
                    {
                        foreach (Order order in expressMessage.Trade.Orders)
                        {
                            if (!string.IsNullOrEmpty(order.StoreCode) && "WAIT_SELLER_SEND_GOODS".Equals(order.Status))
                            {
                                rows[i].ErrorText = order.StoreCode;
                                hasError = true;
                                break;
                            }
                        }
                    }
                }
            }
            return !hasError;
        }

        private bool IsEmptyCell(DataGridViewCell cell)
        {
            // Null, or a value whose text is empty, counts as empty; whitespace such as " " does
            // not.
            return cell.Value == null || String.IsNullOrEmpty(cell.Value.ToString());
        }

        /// <summary>
        /// 安全取值
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        private string GetCellValue(DataGridViewCell cell)
        {
            // Returns null for a null value, otherwise the trimmed text, e.g. "  abc " gives "abc"
            // and "   " gives an empty string.
            if (cell.Value == null)
            {
                return null;
            }
            return cell.Value.ToString().Trim();
        }
        
        
    }
}
