/*
 * Handles site and template setup for the DlgPrintPDDV2 dialog and checks its trade grid before
 * printing. Two background lookups fill cmbSite. RequestWaybillSearch fetches the seller's own
 * branch accounts and retries once after a token refresh on error "10019". It then either loads
 * shared branches through LoadPublishBranchApplyList, when PublishBranchUtil.ContainsCode accepts
 * the server code, or shows a recorded error and cancels the dialog. RequestPddTemplate fetches
 * standard and custom templates on a worker and fills cmbTemplate, while the service-type binders
 * fill cmbServiceType and preselect a saved choice. The grid handler keeps each row's waybill
 * number in step with its package id through pddWaybillCodeV2Result, and checkData marks rows with
 * missing address or contact data.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Top.Api;
using Top.Api.Domain;
using Top.Api.Request;
using Top.Api.Response;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports;
using Evmenia.DranoNo.Windows.Reports.PDD;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintPDDV2 : BasicForm
    {
        /// <summary>
        /// Keeps the colMainNo cell in step with the package id chosen in column 4 and ignores
        /// every other column. The waybill number is looked up in pddWaybillCodeV2Result under
        /// BuildWaybillKey(orderId, PackageIdFilter(packageId)); when there is no entry, the cell
        /// is set to empty.
        /// </summary>
        private void grdTrades_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header-row events carry index -1, which would make Rows[e.RowIndex] throw.
            if (e.RowIndex < 0 || e.RowIndex >= grdTrades.Rows.Count)
            {
                return;
            }
            switch (e.ColumnIndex)
            {
                case 4:
                    string changedPackageId = grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
                    string orderId = grdTrades.Rows[e.RowIndex].Cells["colOrderId"].Value.ToString();
                    // Picking the item "自定义" opens DlgPackageDefine instead of using the value as
                    // a package id. The cell is then overwritten with the entered id, or emptied
                    // on cancel.
                    if ("自定义".Equals(changedPackageId))
                    {
                        DlgPackageDefine dlg = new DlgPackageDefine();
                        // Preloads the dialog's apply-to-all choice with the answer from the
                        // previous time, which is stored back into packageApplyAll below.
                        dlg.ApplyAll = this.packageApplyAll;
                        if (dlg.ShowDialog(this).Equals(DialogResult.OK))
                        {
                            string packageId = dlg.PackageId;
                            // A new id is inserted just before the current last combo item, so
                            // that item stays at the end. An id already in the list is not added
                            // again.
                            if (!this.colPackageId.Items.Contains(packageId))
                            {
                                this.colPackageId.Items.Insert(this.colPackageId.Items.Count - 1, packageId);
                            }
                            this.packageApplyAll = dlg.ApplyAll;
                            if (dlg.ApplyAll)
                            {
                                // Apply-to-all rewrites the package id of every grid row, not only
                                // checked ones. Each row's waybill number is looked up from that
                                // row's own order id.
                                for (int row = 0; row < grdTrades.Rows.Count; row++)
                                {
                                    grdTrades.Rows[row].Cells[e.ColumnIndex].Value = dlg.PackageId;
                                    orderId = grdTrades.Rows[row].Cells["colOrderId"].Value.ToString();
                                    string tradeKey = BuildWaybillKey(orderId, PackageIdFilter(dlg.PackageId));
                                    if (pddWaybillCodeV2Result.ContainsKey(tradeKey))
                                    {
                                        grdTrades.Rows[row].Cells["colMainNo"].Value = pddWaybillCodeV2Result[tradeKey].WaybillCode;
                                    }
                                    else
                                    {
                                        grdTrades.Rows[row].Cells["colMainNo"].Value = string.Empty;
                                    }
                                }
                            }
                            else
                            {
                                // Single-row case: only the edited row takes the new id.
                                grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dlg.PackageId;
                                string tradeKey = BuildWaybillKey(orderId, PackageIdFilter(dlg.PackageId));
                                if (pddWaybillCodeV2Result.ContainsKey(tradeKey))
                                {
                                    grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = pddWaybillCodeV2Result[tradeKey].WaybillCode;
                                }
                                else
                                {
                                    grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = string.Empty;
                                }
                            }
                        }
                        else
                        {
                            // Cancel empties the package cell and looks up the key built from an
                            // empty package id, which is passed as is rather than through
                            // PackageIdFilter.
                            grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = string.Empty;
                            string tradeKey = BuildWaybillKey(orderId, string.Empty);
                            if (pddWaybillCodeV2Result.ContainsKey(tradeKey))
                            {
                                grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = pddWaybillCodeV2Result[tradeKey].WaybillCode;
                            }
                            else
                            {
                                grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = string.Empty;
                            }
                        }
                        // RefreshEdit reloads the cell still in edit mode from the value just
                        // written, so the editor shows the new id rather than the selected "自定义"
                        // item.
                        grdTrades.RefreshEdit();
                    }
                    else
                    {
                        // Ordinary selection. For example, order "A1" with package "P2" reads
                        // pddWaybillCodeV2Result[BuildWaybillKey("A1",
                        // PackageIdFilter("P2"))].WaybillCode.
                        orderId = grdTrades.Rows[e.RowIndex].Cells["colOrderId"].Value.ToString();
                        string tradeKey = BuildWaybillKey(orderId, PackageIdFilter(changedPackageId));
                        if (pddWaybillCodeV2Result.ContainsKey(tradeKey))
                        {
                            grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = pddWaybillCodeV2Result[tradeKey].WaybillCode;
                        }
                        else
                        {
                            grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = string.Empty;
                        }
                    }
                    break;

            }
        }


        /// <summary>
        /// 加载已绑定代打的网点
        /// </summary>
        private void LoadPublishBranchApplyList()
        {
            // Starts the shared-branch lookup on a worker thread; the completion handler binds the
            // result.
            BackgroundWorker requestPublishBranchApplyListWorker = new BackgroundWorker();
            requestPublishBranchApplyListWorker.DoWork += new DoWorkEventHandler(this.requestPublishBranchApplyListWorker_DoWork);
            requestPublishBranchApplyListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.requestPublishBranchApplyListWorker_RunWorkerCompleted);
            requestPublishBranchApplyListWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Posts a form naming service RdsService, action GetPublishBranchApplyValidList, a fixed
        /// param1 and the server code as param2 to Utility.GetHttpServerAddress(). The response
        /// body and HTTP status go back together as a ResponseResult.
        /// </summary>
        private void requestPublishBranchApplyListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object arg = e.Argument;
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "RdsService");
            nvc.Add("action", "GetPublishBranchApplyValidList");
            nvc.Add("param1", "8");
            nvc.Add("param2", PddServer.Code);

            ResponseResult response = new ResponseResult();
            response.Text = client.Post(Utility.GetHttpServerAddress(), nvc);
            response.Status = client.StatusCode;
            client = null;

            e.Result = response;
        }

        /// <summary>
        /// Binds shared branches only when the status is 200 OK and Utility.ParseError finds no
        /// error in the body. Any other outcome adds nothing and shows no message, though the wait
        /// indicator is still cancelled.
        /// </summary>
        private void requestPublishBranchApplyListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog can be closed while the request runs, and touching its controls after
            // disposal would throw.
            if (this.IsDisposed)
            {
                return;
            }
            ResponseResult response = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            if (((HttpStatusCode)response.Status).Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(response.Text);
                if (error == null)
                {
                    List<PublishBranchApply> applyList = PublishBranchApply.ParseJSONArray(response.Text);
                    Utility.WriteLine("applyList:" + applyList.Count);
                    this.BindPublishBranchApply(applyList);
                }
            }
        }

        /// <summary>
        /// Appends one PddBranchAccount per shared branch after whatever items cmbSite already
        /// holds, then picks the default site. The list is not cleared here.
        /// </summary>
        private void BindPublishBranchApply(List<PublishBranchApply> applyList)
        {
            PinDuoDuoUtil.PddBranchAccount wbg;
            foreach (PublishBranchApply apply in applyList)
            {
                wbg = new PinDuoDuoUtil.PddBranchAccount();
                wbg.BranchCode = apply.BranchCode;
                // BranchAddress, which SelectedWLSite matches against, is the fixed prefix plus
                // city, town and address, without the province. Contact is carried over as
                // SessionKey.
                wbg.BranchAddress = "[超享]" + apply.City + apply.Town + apply.Address;
                wbg.Quantity = apply.Quantity;
                wbg.SessionKey = apply.Contact;
                wbg.ApplyId = apply.ApplyId;
                wbg.ShareId = apply.ShareId;
                wbg.ParentId = apply.ParentId;
                // For a province that Utility.ExistsString finds in this comma-separated list, a
                // suffix is appended before copying. This also rewrites the PublishBranchApply
                // object itself.
                if (Utility.ExistsString("北京,上海,天津,重庆", apply.Province))
                {
                    apply.Province = apply.Province + "市";
                }
                wbg.Province = apply.Province;
                wbg.City = apply.City;
                wbg.District = apply.Town;
                wbg.Detail = apply.Address;
                wbg.ShopName = apply.ShopName;
                this.cmbSite.Items.Add(wbg);
            }
            // With at least one shared branch, the per-server entry under "P-" + PddServer.Code in
            // DefaultELogisticsBranch wins over DefaultPddBranchCode. Both are compared with
            // BranchAddress.
            if (applyList.Count > 0)
            {
                if (UserSetting.DefaultELogisticsBranch.ContainsKey("P-" + PddServer.Code))
                {
                    SelectedWLSite(this.cmbSite, UserSetting.DefaultELogisticsBranch["P-" + PddServer.Code]);
                }
                else
                {
                    SelectedWLSite(this.cmbSite, UserSetting.DefaultPddBranchCode);
                }
            }
            else
            {
                // With no shared branches, a placeholder account with zero quantity and an empty
                // branch code is added. Any error the waybill search recorded is shown only now,
                // and the dialog is not cancelled on this path.
                PinDuoDuoUtil.PddBranchAccount wbg2 = new PinDuoDuoUtil.PddBranchAccount();

                wbg2.BranchAddress = "[超享]去申请超享网点，用别人的面单";
                wbg2.Quantity = 0;
                wbg2.BranchCode = string.Empty;
                wbg2.BranchName = string.Empty;
                this.cmbSite.Items.Add(wbg2);
                if (this.waybillSearchError != null)
                {
                    MessageBox.Show(this.waybillSearchError);
                }
            }
        }

        /// <summary>
        /// 查询灰度用户是否已开通了网点
        /// </summary>
        private void RequestWaybillSearch()
        {
            // Starts the lookup of the seller's own branch accounts; its completion handler may
            // start it once more after a token refresh.
            BackgroundWorker wlbWaybillSearchWorker = new BackgroundWorker();
            wlbWaybillSearchWorker.DoWork += new DoWorkEventHandler(this.wlbWaybillSearchWorker_DoWork);
            wlbWaybillSearchWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.wlbWaybillSearchWorker_RunWorkerCompleted);
            wlbWaybillSearchWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Hands back either the account list, which may be null or empty, or the ResponseError;
        /// the completion handler tells them apart by type.
        /// </summary>
        private void wlbWaybillSearchWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ResponseError error = null;
            List<PinDuoDuoUtil.PddBranchAccount> results = PinDuoDuoUtil.RequestWaybillSearch(sellerNick, accessToken, PddServer.WpCode, out error);
            if (error == null)
            {
                e.Result = results;
            }
            else
            {
                e.Result = error;
            }
        }

        /// <summary>
        /// A null result and an empty list both record the same not-opened message in
        /// waybillSearchError rather than showing it at once. A non-empty list replaces cmbSite's
        /// items and sets cpType from the first account's WpType.
        /// </summary>
        private void wlbWaybillSearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (e.Result == null)
            {
                waybillSearchError = "抱歉，" + sellerNick + " 尚未开通" + PddServer.Name + "拼多多电子面单服务。";
            }
            else if (e.Result is List<PinDuoDuoUtil.PddBranchAccount>)
            {
                List<PinDuoDuoUtil.PddBranchAccount> accounts = e.Result as List<PinDuoDuoUtil.PddBranchAccount>;
                if (accounts != null && accounts.Count > 0)
                {
                    this.cmbSite.Items.Clear();
                    this.cmbSite.ValueMember = "BranchAddress";
                    this.cmbSite.DisplayMember = "BranchAddress";
                    this.cpType = accounts[0].WpType;
                    foreach (PinDuoDuoUtil.PddBranchAccount wbg in accounts)
                    {
                        this.cmbSite.Items.Add(wbg);
                    }
                    // Same default-site rule as in BindPublishBranchApply.
                    if (UserSetting.DefaultELogisticsBranch.ContainsKey("P-" + PddServer.Code))
                    {
                        SelectedWLSite(this.cmbSite, UserSetting.DefaultELogisticsBranch["P-" + PddServer.Code]);
                    }
                    else
                    {
                        SelectedWLSite(this.cmbSite, UserSetting.DefaultPddBranchCode);
                    }
                }
                else
                {
                    waybillSearchError = "抱歉，" + sellerNick + " 尚未开通" + PddServer.Name + "拼多多电子面单服务。";
                }
            }
            else
            {
                // Error "10019" leads to a token refresh attempt; any other error records its
                // message text.
                ResponseError error = e.Result as ResponseError;
                if ("10019".Equals(error.Error))
                {
                    // refreshTokenOk acts as a tri-state guard, where null means no refresh has
                    // been tried. The first "10019" calls PinDuoDuoUtil.RefreshTokenOk, which may
                    // update accessToken by ref, unless sellerNick starts with "无店:". A later
                    // "10019" while the field is set goes straight to false, so the search is
                    // retried at most once while the field stays set.
                    if (!this.refreshTokenOk.HasValue)
                    {
                        if (!this.sellerNick.StartsWith("无店:"))
                        {
                            this.refreshTokenOk = PinDuoDuoUtil.RefreshTokenOk(this.sellerNick, ref accessToken);
                        }
                        else
                        {
                            this.refreshTokenOk = false;
                        }
                    }
                    else
                    {
                        this.refreshTokenOk = false;
                    }
                    // After a successful refresh, the search runs again with the new token. This
                    // handler returns and leaves the rest to that run's completion.
                    if (this.refreshTokenOk.HasValue && this.refreshTokenOk.Value)
                    {
                        this.RequestWaybillSearch();
                        return;
                    }
                    else
                    {
                        // The refresh failed or was not allowed, so the expired-authorisation
                        // message is recorded.
                        this.refreshTokenOk = false;
                        this.waybillSearchError = "抱歉，" + this.sellerNick + " 授权已失效，请重新授权";
                    }
                }
                else
                {
                    waybillSearchError = "检测电子面单服务时出错：" + error.Message;
                }
            }

            // For server codes accepted here, shared branches are loaded next. Any recorded error
            // is left to BindPublishBranchApply, which shows it only when no shared branch exists.
            if (PublishBranchUtil.ContainsCode(this.PddServer.Code))
            {
                LoadPublishBranchApplyList();
                return;
            }

            // Otherwise a recorded error is shown and the dialog closes with Cancel.
            if (!string.IsNullOrEmpty(this.waybillSearchError))
            {
                MessageBox.Show(this.waybillSearchError);
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Selects the first item whose BranchAddress equals value, or index 0 when none matches.
        /// For example, with items "[A]" and "[B]", the value "[B]" selects index 1 and "[C]"
        /// selects index 0.
        /// </summary>
        private void SelectedWLSite(ComboBox cmb, string value)
        {
            for (int i = 0; i < cmb.Items.Count; i++)
            {
                PinDuoDuoUtil.PddBranchAccount wbg = cmb.Items[i] as PinDuoDuoUtil.PddBranchAccount;
                if (value.Equals(wbg.BranchAddress))
                {
                    cmb.SelectedIndex = i;
                    return;
                }
            }
            cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// Shows the service-type panel with two fixed options and preselects the server's default,
        /// which is forced to "COD" when allCODs is set. A value with no matching option leaves the
        /// selection that binding the data source made.
        /// </summary>
        private void WaybillProductType()
        {
            this.pnlServiceType.Visible = true;
            List<Option> serviceList = new List<Option>();
            serviceList.Add(new Option("STANDARD_EXPRESS", "标准服务"));
            serviceList.Add(new Option("COD", "代收货款"));
            cmbServiceType.DisplayMember = "Text";
            cmbServiceType.ValueMember = "Value";
            cmbServiceType.DataSource = serviceList;

            String selectedService = this.PddServer.DefaultServiceType;

            if (this.allCODs)
            {
                selectedService = "COD";
            }

            if (selectedService != null)
            {
                for (int i = 0; i < cmbServiceType.Items.Count; i++)
                {
                    if ((cmbServiceType.Items[i] as Option).Value.Equals(selectedService))
                    {
                        cmbServiceType.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Lists every entry of SFApi.productMap except key "242", in the dictionary's enumeration
        /// order. It preselects the value saved under "P-SF-PC" in UserSetting.ExpressTemplate and
        /// falls back to the first entry.
        /// </summary>
        private void BindSFProductType()
        {
            this.pnlServiceType.Visible = true;
            List<Option> profucts = new List<Option>();

            foreach (string key in SFApi.productMap.Keys)
            {
                if (!"242".Equals(key))
                {
                    profucts.Add(new Option(key, SFApi.productMap[key]));
                }
            }

            cmbServiceType.DisplayMember = "Text";
            cmbServiceType.ValueMember = "Value";
            cmbServiceType.DataSource = profucts;
            cmbServiceType.SelectedIndex = 0;


            String selectedService = null;

            if (UserSetting.ExpressTemplate.ContainsKey("P-SF-PC"))
            {
                selectedService = UserSetting.ExpressTemplate["P-SF-PC"];
            }

            if (selectedService != null)
            {
                for (int i = 0; i < cmbServiceType.Items.Count; i++)
                {
                    if ((cmbServiceType.Items[i] as Option).Value.Equals(selectedService))
                    {
                        cmbServiceType.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as BindSFProductType, with a fixed product list and the saved key
        /// "P-JD-PC".
        /// </summary>
        private void BindJDProductType()
        {
            this.pnlServiceType.Visible = true;
            List<Option> profucts = new List<Option>();
            profucts.Add(new Option("1", "特惠送"));
            profucts.Add(new Option("2", "特快送"));
            profucts.Add(new Option("4", "特瞬送城际"));
            profucts.Add(new Option("5", "同城当日达"));
            profucts.Add(new Option("6", "特快次晨"));
            profucts.Add(new Option("7", "微小件"));
            profucts.Add(new Option("8", "生鲜专送"));
            profucts.Add(new Option("21", "特惠小包"));
            cmbServiceType.DisplayMember = "Text";
            cmbServiceType.ValueMember = "Value";
            cmbServiceType.DataSource = profucts;
            cmbServiceType.SelectedIndex = 0;

            String selectedService = null;

            if (UserSetting.ExpressTemplate.ContainsKey("P-JD-PC"))
            {
                selectedService = UserSetting.ExpressTemplate["P-JD-PC"];
            }

            if (selectedService != null)
            {
                for (int i = 0; i < cmbServiceType.Items.Count; i++)
                {
                    if ((cmbServiceType.Items[i] as Option).Value.Equals(selectedService))
                    {
                        cmbServiceType.SelectedIndex = i;
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Starts the template download on a worker; the completion handler either fills
        /// cmbTemplate or cancels the dialog.
        /// </summary>
        private void RequestPddTemplate()
        {
            BackgroundWorker requestPddTemplateWorker = new BackgroundWorker();
            requestPddTemplateWorker.DoWork += new DoWorkEventHandler(this.requestPddTemplateWorker_DoWork);
            requestPddTemplateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.requestPddTemplateWorker_RunWorkerCompleted);
            requestPddTemplateWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Uses sellerNickInit and accessTokenInit, not the sellerNick/accessToken pair that the
        /// waybill search may refresh. Custom templates are fetched for each standard template with
        /// a non-empty id and appended after all standard ones.
        /// </summary>
        private void requestPddTemplateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            String errorMsg = null;
            List<PinDuoDuoUtil.PddTemplate> templates = PinDuoDuoUtil.RequestStdTemplates(this.sellerNickInit, this.accessTokenInit, PddServer.WpCode, out errorMsg);
            if (templates != null)
            {
                // Ids are gathered first because the second loop appends to templates, and adding
                // to a List while a foreach enumerates it throws InvalidOperationException.
                List<string> customIds = new List<string>();
                foreach (PinDuoDuoUtil.PddTemplate template in templates)
                {
                    if (!string.IsNullOrEmpty(template.TemplateId))
                    {
                        customIds.Add(template.TemplateId);
                    }
                }
                foreach (String id in customIds)
                {
                    // Every call overwrites errorMsg, so the message handed back comes from the
                    // last request made. When templates is null, the standard request's message
                    // passes through unchanged.
                    List<PinDuoDuoUtil.PddTemplate> customers = PinDuoDuoUtil.RequestCustomaresTemplates(sellerNickInit, this.accessTokenInit, PddServer.WpCode, id, out errorMsg);
                    if (customers != null && customers.Count > 0)
                    {
                        templates.AddRange(customers);
                    }
                }
            }
            // Packed as object[]{templates, errorMsg}; the completion handler reads them back by
            // position.
            e.Result = new object[] { templates, errorMsg };
        }

        private void requestPddTemplateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            object[] data = e.Result as object[];

            List<PinDuoDuoUtil.PddTemplate> templates = data[0] as List<PinDuoDuoUtil.PddTemplate>;
            String errorMsg = data[1] as string;

            // A null or empty list goes to the error branch below.
            if (templates != null && templates.Count > 0)
            {
                this.cmbTemplate.Items.Clear();
                this.cmbTemplate.DisplayMember = "TemplateName";

                // When this server's local report file exists, a local entry with TemplateId
                // "[local]", a file URL and Type 100 is placed first.
                string reportFile = Application.StartupPath + "/Reports/" + PddServer.GetReportFile();
                if (File.Exists(reportFile))
                {
                    PinDuoDuoUtil.PddTemplate template = new PinDuoDuoUtil.PddTemplate();
                    template.TemplateName = "银狐本地临时模板";
                    template.TemplateId = "[local]";
                    template.TemplateUrl = "file:///" + reportFile;
                    template.Type = 100;
                    this.cmbTemplate.Items.Add(template);
                }

                foreach (PinDuoDuoUtil.PddTemplate template in templates)
                {
                    // pddStdtemplateUrl takes the URL of the first Type 1 template only while it
                    // is still null, so a value set earlier is kept.
                    if (template.Type == 1 && this.pddStdtemplateUrl == null)
                    {
                        pddStdtemplateUrl = template.TemplateUrl;
                    }
                    this.cmbTemplate.Items.Add(template);
                }
                // The design entry carries only a name and is always the last item.
                PinDuoDuoUtil.PddTemplate newTemplate = new PinDuoDuoUtil.PddTemplate();
                newTemplate.TemplateName = "[设计拼多多云模板]";
                this.cmbTemplate.Items.Add(newTemplate);

                // The choice saved under "P-" + PddServer.Code is matched by SelectedTemplate.
                // When nothing matches or nothing is saved, index 0 is selected, which is the
                // local entry when that exists.
                if (UserSetting.ExpressTemplate.ContainsKey("P-" + PddServer.Code))
                {
                    int index = this.SelectedTemplate(UserSetting.ExpressTemplate["P-" + PddServer.Code]);
                    if (index < 0)
                    {
                        this.cmbTemplate.SelectedIndex = 0;
                    }
                }
                else
                {
                    this.cmbTemplate.SelectedIndex = 0;
                }

                // When the print component is not the encrypted version, the user is told and the
                // download page opens. The dialog cancels only when system setting
                // "PDDForcedEncrypt" is "1".
                if (!PDDPrinterManager.IsEncryptVersion)
                {
                    MessageBox.Show("拼多多打印组件版本过低，请先下载最新版安装");
                    Utility.OpenWebUrl("https://mms.pinduoduo.com/logistics/downloads");
                    if (AppCache.GetSystemSettingValue("PDDForcedEncrypt", "0").Equals("1"))
                    {
                        this.DialogResult = DialogResult.Cancel;
                    }
                }
            }
            else
            {
                // Shows the returned message if there is one, else a generic one, and cancels the
                // dialog either way.
                if (errorMsg == null)
                {
                    MessageBox.Show("加载拼多多模板时出错，请关闭窗口重试");
                }
                else
                {
                    MessageBox.Show(errorMsg);
                }
                this.DialogResult = DialogResult.Cancel;
            }
        }


        /// <summary>
        /// Accepts either "id;name" or a single value. The split form matches an item by id or by
        /// name, and the single form compares the whole value with both. For example, "123;Daily"
        /// selects the first item with TemplateId "123" or TemplateName "Daily". It returns the
        /// selected index, or -1 with the selection untouched.
        /// </summary>
        private int SelectedTemplate(String templateId)
        {
            for (int i = 0; i < this.cmbTemplate.Items.Count; i++)
            {
                PinDuoDuoUtil.PddTemplate template = this.cmbTemplate.Items[i] as PinDuoDuoUtil.PddTemplate;
                if (templateId.Contains(";"))
                {
                    string[] ids = templateId.Split(';');
                    string tid = ids[0];
                    string name = ids[1];
                    if (tid.Equals(template.TemplateId) || name.Equals(template.TemplateName))
                    {
                        this.cmbTemplate.SelectedIndex = i;
                        return i;
                    }
                }
                else if (templateId.Equals(template.TemplateId) || templateId.Equals(template.TemplateName))
                {
                    this.cmbTemplate.SelectedIndex = i;
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Checks every checked row of grdTrades in a fixed order and records only the first
        /// failing rule per row in ErrorText. Returns true when no row failed.
        /// </summary>
        private bool checkData()
        {
            bool hasNull = false;
            List<DataGridViewRow> checkedRows = this.GetCheckedRows(this.grdTrades);
            for (int i = 0; i < checkedRows.Count; i++)
            {
                if (IsEmptyCell(checkedRows[i].Cells["colOrderId"]))
                {
                    checkedRows[i].ErrorText = "订单编号为空";
                    hasNull = true;
                }
                else if (IsEmptyCell(checkedRows[i].Cells["colName"]))
                {
                    checkedRows[i].ErrorText = "收件人为空";
                    hasNull = true;
                }
                else if (IsEmptyCell(checkedRows[i].Cells["colState"]))
                {
                    checkedRows[i].ErrorText = "省份/直辖市为空";
                    hasNull = true;
                }
                else if (IsEmptyCell(checkedRows[i].Cells["colCity"]))
                {
                    checkedRows[i].ErrorText = "城市为空";
                    hasNull = true;
                }
                else if (IsEmptyCell(checkedRows[i].Cells["colDistrict"]))
                {
                    // A missing district is filled with "-" when the city cell has a value, rather
                    // than failing the row.
                    if (!IsEmptyCell(checkedRows[i].Cells["colCity"]))
                    {
                        checkedRows[i].Cells["colDistrict"].Value = "-";
                    }
                    else
                    {
                        checkedRows[i].ErrorText = "城区/县为空";
                        hasNull = true;
                    }
                }
                else if (IsEmptyCell(checkedRows[i].Cells["colAddress"]))
                {
                    checkedRows[i].ErrorText = "街道地址为空";
                    hasNull = true;
                }
                else if (IsEmptyCell(checkedRows[i].Cells["colPhone"]) &&
                    IsEmptyCell(checkedRows[i].Cells["colMobile"]))
                {
                    checkedRows[i].ErrorText = "电话和手机号需提供一项";
                    hasNull = true;
                }
                else
                {
                    // Only rows that pass every address check reach this point. A masked mobile
                    // containing "**" is accepted only when the row's Trade has a BuyerNick, and
                    // either its Sid passes PinDuoDuoUtil.IsEncryptData or the nick starts with
                    // "pd:".
                    ExpressMessage message = checkedRows[i].Tag as ExpressMessage;
                    Trade trade = message.Trade;
                    if (!IsEmptyCell(checkedRows[i].Cells["colMobile"]) && checkedRows[i].Cells["colMobile"].Value.ToString().IndexOf("**") >= 0)
                    {
                        if (trade == null || trade.BuyerNick == null || (!PinDuoDuoUtil.IsEncryptData(trade.Sid) && !trade.BuyerNick.StartsWith("pd:")))
                        {
                            checkedRows[i].ErrorText = Utility.AlterEncryptError(trade);
                            hasNull = true;
                            // Returns at once, so rows after this one are not checked and keep
                            // whatever ErrorText they already had.
                            return !hasNull;
                        }
                    }
                }
            }
            return !hasNull;
        }

        /// <summary>
        /// Whitespace-only values count as filled, since ToString is not trimmed here.
        /// </summary>
        private bool IsEmptyCell(DataGridViewCell cell)
        {
            return (cell.Value == null || string.IsNullOrEmpty(cell.Value.ToString()));
        }

        /// <summary>
        /// Keeps null apart from empty: null stays null and anything else is trimmed, so "  "
        /// becomes "".
        /// </summary>
        private string GetCellValue(DataGridViewCell cell)
        {
            if (cell.Value == null)
            {
                return null;
            }
            return cell.Value.ToString().Trim();
        }
    }
}
