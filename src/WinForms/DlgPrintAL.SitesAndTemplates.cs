/*
 * Loads the pickup-branch accounts and the print templates for the current logistics provider
 * (WlbServer.CpCode) in two background workers, fills the site, service-type, pay-method and
 * template combo boxes, and restores each choice from UserSetting entries whose keys are built
 * from the provider code. Each worker does its remote calls in DoWork and passes either a list or
 * an error string to its RunWorkerCompleted handler, which touches controls only if the form is
 * not yet disposed. When a package id cell in grdTrades changes, the matching waybill number is
 * looked up in wlbWaybillCodeV2Result by order id and package id and written to colMainNo.
 * checkData validates the checked grid rows and marks each failing row through ErrorText.
 */
using Jayrock.Json;
using Jayrock.Json.Conversion;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Web;
using System.Text;
using System.Windows.Forms;
using Top.Api.Domain;
using Evmenia.DranoNo.Windows.Reports.WLB;
using EbillSdk;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintAL : BasicForm
    {
        #region 菜鸟电子面单之使用子账号

        /// <summary>
        /// 包裹号变更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdTrades_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header rows (index -1) and out-of-range indexes are ignored, so the cell reads below
            // always address a real row.
            if (e.RowIndex < 0 || e.RowIndex >= grdTrades.Rows.Count)
                return;
            // Only column index 4 is handled; its value is read as the package id, and every other
            // column edit leaves colMainNo alone.
            if (e.ColumnIndex != 4)
                return;

            string packageId = grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
            string orderId = grdTrades.Rows[e.RowIndex].Cells["colOrderId"].Value.ToString();
            // The "自定义" entry opens a dialog to enter a new package id; any other value is looked
            // up directly in the else branch at the end.
            if ("自定义".Equals(packageId))
            {
                DlgPackageDefine dlg = new DlgPackageDefine();
                // packageApplyAll carries the dialog's "apply to all" choice from one custom entry
                // to the next, so the dialog opens with the setting last used.
                dlg.ApplyAll = this.packageApplyAll;
                if (dlg.ShowDialog(this).Equals(DialogResult.OK))
                {
                    string newPack = dlg.PackageId;
                    if (!colPackageId.Items.Contains(newPack))
                    {
                        // The new id is inserted before the current last item so that item stays
                        // at the end of the drop-down list; an id already present is not added
                        // twice.
                        colPackageId.Items.Insert(colPackageId.Items.Count - 1, newPack);
                    }
                    this.packageApplyAll = dlg.ApplyAll;
                    if (dlg.ApplyAll)
                    {
                        // Applying to all rows writes the new package id into every grid row, not
                        // only the checked ones, and refreshes each row's waybill number from the
                        // cache for its own order id.
                        for (int i = 0; i < grdTrades.Rows.Count; i++)
                        {
                            grdTrades.Rows[i].Cells[e.ColumnIndex].Value = dlg.PackageId;
                            orderId = grdTrades.Rows[i].Cells["colOrderId"].Value.ToString();
                            // The key combines the order id with the filtered package id, so each
                            // order and package pair can have its own cached waybill; a pair with
                            // no cached entry gets an empty waybill cell.
                            string wbkey = BuildWaybillKey(orderId, PackageIdFilter(dlg.PackageId));
                            if (wlbWaybillCodeV2Result.ContainsKey(wbkey))
                            {
                                grdTrades.Rows[i].Cells["colMainNo"].Value = wlbWaybillCodeV2Result[wbkey].WaybillCode;
                            }
                            else
                            {
                                grdTrades.Rows[i].Cells["colMainNo"].Value = string.Empty;
                            }
                        }
                    }
                    else
                    {
                        grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dlg.PackageId;
                        string wbkey = BuildWaybillKey(orderId, PackageIdFilter(dlg.PackageId));
                        if (wlbWaybillCodeV2Result.ContainsKey(wbkey))
                        {
                            grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = wlbWaybillCodeV2Result[wbkey].WaybillCode;
                        }
                        else
                        {
                            grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = string.Empty;
                        }
                    }
                }
                else
                {
                    // Cancelling the dialog clears the package id; the lookup then uses an empty
                    // package id passed straight to BuildWaybillKey, without PackageIdFilter.
                    grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = string.Empty;
                    string wbkey = BuildWaybillKey(orderId, string.Empty);
                    if (wlbWaybillCodeV2Result.ContainsKey(wbkey))
                    {
                        grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = wlbWaybillCodeV2Result[wbkey].WaybillCode;
                    }
                    else
                    {
                        grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = string.Empty;
                    }
                }
                // RefreshEdit reloads the cell being edited from its new value, so the grid stops
                // showing the "自定义" entry that triggered the dialog.
                grdTrades.RefreshEdit();
            }
            else
            {
                // A normal package id selection: the waybill cell shows the cached code for this
                // order and package, or becomes empty when none has been fetched.
                string wbkey = BuildWaybillKey(orderId, PackageIdFilter(packageId));
                if (wlbWaybillCodeV2Result.ContainsKey(wbkey))
                {
                    grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = wlbWaybillCodeV2Result[wbkey].WaybillCode;
                }
                else
                {
                    grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = string.Empty;
                }
            }
        }

        /// <summary>
        /// Starts the branch-account lookup off the UI thread; the completed handler then fills
        /// cmbSite and the product-type boxes and may cancel the dialog on failure.
        /// </summary>
        private void WlbWaybillSearch()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(wlbWaybillSearchWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(wlbWaybillSearchWorker_RunWorkerCompleted);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// 查询揽件网点信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wlbWaybillSearchWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread, so it only calls the remote service and sets e.Result,
            // leaving all control updates to the completed handler.
            string err = null;
            string cpCode = WlbServer.CpCode;
            // For provider code "FWSY" the account request is sent with the fixed code
            // "LE09252050" instead; every other provider uses its own code.
            if ("FWSY".Equals(WlbServer.CpCode))
            {
                cpCode = "LE09252050";
            }
            List<AlibabaUtil.AlBranchAccount> accounts = AlibabaUtil.RequestBranchAccounts(accessTokenInit, cpCode, out err);
            // The result is either the account list or the error text, and the completed handler
            // tells them apart by type; a null list with no error arrives there as a null result.
            if (err == null)
            {
                e.Result = accounts;
            }
            else
            {
                e.Result = err;
            }
        }

        private void wlbWaybillSearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the request ran, so nothing is done on a
            // disposed form.
            if (this.IsDisposed)
                return;
            if (e.Result == null)
            {
                // A null result means the request returned neither a list nor an error, and it is
                // reported the same way as an empty account list.
                waybillSearchError = "抱歉，" + sellerNick + " 尚未开通" + WlbServer.Name + "阿里电子面单服务。";
            }
            else
            {
                if (e.Result is List<AlibabaUtil.AlBranchAccount>)
                {
                    List<AlibabaUtil.AlBranchAccount> accounts = e.Result as List<AlibabaUtil.AlBranchAccount>;
                    if (accounts != null && accounts.Count > 0)
                    {
                        cmbSite.Items.Clear();
                        cmbSite.ValueMember = "BranchAddress";
                        cmbSite.DisplayMember = "BranchAddress";
                        // cpType is taken from the first account returned, even when the SF filter
                        // below leaves that account out of the list.
                        this.cpType = accounts[0].CpType;
                        foreach (AlibabaUtil.AlBranchAccount a in accounts)
                        {
                            // For provider "SF" only accounts whose BrandCode is also "SF" are
                            // listed; for every other provider all accounts are added.
                            if ("SF".Equals(WlbServer.CpCode)) //因为为了一次性输出顺丰和丰桥的电子面单，所以这儿把丰桥的揽件网点清掉
                            {
                                if ("SF".Equals(a.BrandCode))
                                {
                                    cmbSite.Items.Add(a);
                                }
                            }
                            else
                            {
                                cmbSite.Items.Add(a);
                            }
                        }
                        // The remembered branch is stored under "A-" plus the provider code, for
                        // example "A-SF", and is matched against BranchAddress; with no saved
                        // value the first site is chosen.
                        if (UserSetting.DefaultELogisticsBranch.ContainsKey("A-" + WlbServer.CpCode))
                        {
                            SelectedWLSite(this.cmbSite, UserSetting.DefaultELogisticsBranch["A-" + WlbServer.CpCode]);
                        }
                        else
                        {
                            SelectedWLSite(this.cmbSite, string.Empty);
                        }
                        // The product-type list depends on the provider code: SF, JD and DB each
                        // have their own product map, and all other codes get the fixed
                        // standard/COD pair.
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
                    else
                    {
                        waybillSearchError = "抱歉，" + sellerNick + " 尚未开通" + WlbServer.Name + "阿里电子面单服务。";
                    }
                }
                else
                {
                    // Any non-list result is read as an error string; "Invalid SessionKey" is
                    // turned into a re-authorisation message and other text is shown as received.
                    string error = e.Result as string;
                    if ("Invalid SessionKey".Equals(error))
                    {
                        waybillSearchError = "抱歉，" + sellerNick + " 授权已失效，请重新授权";
                    }
                    else
                    {
                        waybillSearchError = "检测电子面单服务时出错：" + error;
                    }
                }
            }
            // Any error collected here shows a message box and sets DialogResult to Cancel, which
            // closes the dialog when it is shown modally.
            if (!string.IsNullOrEmpty(waybillSearchError))
            {
                MessageBox.Show(waybillSearchError);
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Selects the first item whose BranchAddress equals value and falls back to index 0 when
        /// none matches; an empty combo box is left unchanged.
        /// </summary>
        private void SelectedWLSite(ComboBox cmb, string value)
        {
            if (cmb.Items.Count > 0)
            {
                for (int i = 0; i < cmb.Items.Count; i++)
                {
                    AlibabaUtil.AlBranchAccount site = cmb.Items[i] as AlibabaUtil.AlBranchAccount;
                    if (value.Equals(site.BranchAddress))
                    {
                        cmb.SelectedIndex = i;
                        return;
                    }
                }
                cmb.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Fallback product types for providers without their own map: only "STANDARD_EXPRESS" and
        /// "COD" are offered.
        /// </summary>
        private void WaybillProductType()
        {
            pnlServiceType.Visible = true;
            List<Option> pts = new List<Option>();
            pts.Add(new Option("STANDARD_EXPRESS", "标准服务"));
            pts.Add(new Option("COD", "代收货款"));
            cmbServiceType.DisplayMember = "Text";
            cmbServiceType.ValueMember = "Value";
            cmbServiceType.DataSource = pts;
            string memory = null;
            // The saved product code lives under "P-" plus the provider code plus "-PC"; for a
            // provider code "YTO" the key would be "P-YTO-PC".
            if (UserSetting.ExpressTemplate.ContainsKey("P-" + WlbServer.CpCode + "-PC"))
            {
                memory = UserSetting.ExpressTemplate["P-" + WlbServer.CpCode + "-PC"];
            }
            // When allCODs is set, "COD" overrides any saved product code.
            if (allCODs)
            {
                memory = "COD";
            }
            // If no saved code matches an item, the selection made by binding the data source
            // stays in place.
            if (memory != null)
            {
                for (int i = 0; i < cmbServiceType.Items.Count; i++)
                {
                    if (((Option)cmbServiceType.Items[i]).Value.Equals(memory))
                    {
                        cmbServiceType.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the service type from SFApi.productMap and also shows the pay-method selector,
        /// restoring both from saved settings.
        /// </summary>
        private void BindSFProductType()
        {
            pnlServiceType.Visible = true;
            List<Option> pts = new List<Option>();
            foreach (string pc in SFApi.productMap.Keys)
            {
                // Product code "242" is left out of the list.
                if ("242".Equals(pc))
                    continue;
                pts.Add(new Option(pc, SFApi.productMap[pc]));
            }
            cmbServiceType.DisplayMember = "Text";
            cmbServiceType.ValueMember = "Value";
            cmbServiceType.DataSource = pts;
            // Index 0 is selected first so there is always a valid choice when the saved code is
            // missing or no longer in the map.
            cmbServiceType.SelectedIndex = 0;
            {
                string memory = null;
                if (UserSetting.ExpressTemplate.ContainsKey("P-" + WlbServer.CpCode + "-PC"))
                {
                    memory = UserSetting.ExpressTemplate["P-" + WlbServer.CpCode + "-PC"];
                }
                if (memory != null)
                {
                    for (int i = 0; i < cmbServiceType.Items.Count; i++)
                    {
                        if (((Option)cmbServiceType.Items[i]).Value.Equals(memory))
                        {
                            cmbServiceType.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
            this.pnlPayMethod.Visible = true;
            {
                List<Option> pms = new List<Option>();
                // The first pay method has an empty value; it is the default and is what a saved
                // empty string selects.
                pms.Add(new Option("", "月结"));
                pms.Add(new Option("1", "寄方现结"));
                pms.Add(new Option("2", "收方付(到付)"));
                pms.Add(new Option("3", "第三方付"));
                this.cmbPayMethod.DataSource = pms;
                this.cmbPayMethod.DisplayMember = "Text";
                this.cmbPayMethod.ValueMember = "Value";
                this.cmbPayMethod.SelectedIndex = 0;
                // The saved pay method is kept under "C-PM-" plus the provider code, separate from
                // the "P-...-PC" product key.
                if (UserSetting.ExpressTemplate.ContainsKey("C-PM-" + WlbServer.CpCode))
                {
                    string memory = UserSetting.ExpressTemplate["C-PM-" + WlbServer.CpCode];
                    for (int i = 0; i < cmbPayMethod.Items.Count; i++)
                    {
                        if (((Option)cmbPayMethod.Items[i]).Value.Equals(memory))
                        {
                            cmbPayMethod.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as the SF binding but driven by WlbJDKD.productMap, with no pay-method
        /// selector; every map entry is offered.
        /// </summary>
        private void BindJDProductType()
        {
            pnlServiceType.Visible = true;
            List<Option> pts = new List<Option>();
            foreach (string pc in WlbJDKD.productMap.Keys)
            {
                pts.Add(new Option(pc, WlbJDKD.productMap[pc]));
            }
            cmbServiceType.DisplayMember = "Text";
            cmbServiceType.ValueMember = "Value";
            cmbServiceType.DataSource = pts;
            cmbServiceType.SelectedIndex = 0;
            {
                string memory = null;
                if (UserSetting.ExpressTemplate.ContainsKey("P-" + WlbServer.CpCode + "-PC"))
                {
                    memory = UserSetting.ExpressTemplate["P-" + WlbServer.CpCode + "-PC"];
                }
                if (memory != null)
                {
                    for (int i = 0; i < cmbServiceType.Items.Count; i++)
                    {
                        if (((Option)cmbServiceType.Items[i]).Value.Equals(memory))
                        {
                            cmbServiceType.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern again with WlbDBKD.productMap; the saved product code uses the same "P-"
        /// plus provider code plus "-PC" key.
        /// </summary>
        private void BindDBProductType()
        {
            pnlServiceType.Visible = true;
            List<Option> pts = new List<Option>();
            foreach (string pc in WlbDBKD.productMap.Keys)
            {
                pts.Add(new Option(pc, WlbDBKD.productMap[pc]));
            }
            cmbServiceType.DisplayMember = "Text";
            cmbServiceType.ValueMember = "Value";
            cmbServiceType.DataSource = pts;
            cmbServiceType.SelectedIndex = 0;
            {
                string memory = null;
                if (UserSetting.ExpressTemplate.ContainsKey("P-" + WlbServer.CpCode + "-PC"))
                {
                    memory = UserSetting.ExpressTemplate["P-" + WlbServer.CpCode + "-PC"];
                }
                if (memory != null)
                {
                    for (int i = 0; i < cmbServiceType.Items.Count; i++)
                    {
                        if (((Option)cmbServiceType.Items[i]).Value.Equals(memory))
                        {
                            cmbServiceType.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Starts the template lookup in the background; the completed handler fills cmbTemplate
        /// and restores the saved template.
        /// </summary>
        private void RequestCainiaoTemplate()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestCainiaoTemplateWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCainiaoTemplateWorker_RunWorkerCompleted);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Builds the template list in a fixed order: custom templates from the application server
        /// first, then the red-style wrapper, then the type-1 wrapper, then the remaining standard
        /// templates.
        /// </summary>
        private void requestCainiaoTemplateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string err = null;
            List<AlibabaUtil.CainiaoTemplate> alltemp = new List<AlibabaUtil.CainiaoTemplate>();
            {
                List<AlibabaUtil.CainiaoTemplate> temps = RequestCustomArea(WlbServer.CpCode);
                if (temps != null && temps.Count > 0)
                {
                    alltemp.AddRange(temps);
                }
            }
            // If the standard-template request reports an error or returns nothing, only the
            // custom templates are passed on.
            List<AlibabaUtil.CainiaoTemplate> temps2 = AlibabaUtil.RequestStdtemplates(accessTokenInit, WlbServer.CpCode, out err);
            if (string.IsNullOrEmpty(err) && temps2.Count > 0)
            {
                //加菜鸟的标准面单
                AlibabaUtil.CainiaoTemplate tp1 = null;
                AlibabaUtil.CainiaoTemplate tpred = null;
                List<AlibabaUtil.CainiaoTemplate> otherTemp = new List<AlibabaUtil.CainiaoTemplate>();
                foreach (AlibabaUtil.CainiaoTemplate ctpl in temps2)
                {
                    // Standard templates of type 7 or 8 are skipped entirely and appear neither as
                    // wrappers nor in otherTemp.
                    if (ctpl.Type.Equals(7) || ctpl.Type.Equals(8))
                    {
                        continue;
                    }
                    else if (ctpl.Type.Equals(1) && tp1 == null)//菜鸟的标准面单
                    {
                        tp1 = new AlibabaUtil.CainiaoTemplate();
                        // Only the first type-1 template is wrapped; its id gets the prefix
                        // 999999, so id 123 becomes 999999123, keeping wrapper ids apart from the
                        // originals.
                        tp1.TemplateId = long.Parse("999999" + ctpl.TemplateId);
                        tp1.TemplateName = ctpl.TemplateName + "-银狐";
                        tp1.TemplateUrl = ctpl.TemplateUrl;
                        tp1.CustomAreaUrl = "https://cloudprint.cainiao.com/template/isv/290263";//这个是标准面单的自定义模板
                        tp1.Type = 100;
                    }
                    // Only the first type-6 template gets a wrapper, built the same way with Type
                    // 100 but pointing at a different custom-area layout.
                    if (ctpl.Type.Equals(6) && tpred == null)//菜鸟红色(不壳套)的标准面单
                    {
                        tpred = new AlibabaUtil.CainiaoTemplate();
                        tpred.TemplateId = long.Parse("999999" + ctpl.TemplateId);
                        tpred.TemplateName = ctpl.TemplateName + "-银狐";
                        tpred.TemplateUrl = ctpl.TemplateUrl;
                        tpred.CustomAreaUrl = "http://localhost:1878/template/101.xml";//这个是标准面单的自定义模板
                        tpred.Type = 100;
                    }
                    // Type 1 and type 6 templates are still added here, so each wrapped template
                    // also appears in its original form further down the list.
                    otherTemp.Add(ctpl);
                }

                if (tpred != null)
                {
                    alltemp.Add(tpred);////将快递单置前，与快递发货保持一致
                }

                if (tp1 != null)
                {
                    alltemp.Add(tp1);////将快递单置前，与快递发货保持一致
                }
                alltemp.AddRange(otherTemp);
            }
            e.Result = alltemp;
        }

        /// <summary>
        /// Posts a form request with service, action and three parameters, where param2 is the
        /// provider code, and turns the "list" array of the JSON reply into templates.
        /// </summary>
        private List<AlibabaUtil.CainiaoTemplate> RequestCustomArea(string cpCode)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection collection = new NameValueCollection();
            collection.Add("service", "ExpressService");
            collection.Add("action", "GetCustomTemplateList");
            collection.Add("param1", "AL");
            collection.Add("param2", cpCode);
            collection.Add("param3", "1");
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Evmenia.DranoNo.Windows.Utility.GetHttpServerAddress(), collection);
            result.Status = client.StatusCode;
            client = null;
            List<AlibabaUtil.CainiaoTemplate> temps = new List<AlibabaUtil.CainiaoTemplate>();
            // A non-OK HTTP status shows an error and yields an empty list; the caller always gets
            // a list, never null.
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                ResponseError error = Evmenia.DranoNo.Windows.Utility.ParseError(result.Text);
                if (error == null)
                {
                    JsonObject jResult = new JsonObject();
                    try
                    {
                        // A parse failure is only logged, and any templates added before the
                        // exception are still returned.
                        jResult.Import(new JsonTextReader(new StringReader(result.Text)));
                        if (jResult.Contains("list"))
                        {
                            JsonArray jTemps = jResult["list"] as JsonArray;
                            for (int i = 0; i < jTemps.Count; i++)
                            {
                                JsonObject temp = jTemps.GetObject(i);
                                AlibabaUtil.CainiaoTemplate ctp = ParseCustomTemplate(temp);
                                temps.Add(ctp);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Evmenia.DranoNo.Windows.Utility.WriteLine(ex.ToString());
                    }
                }
                else
                {
                    Evmenia.DranoNo.Windows.Utility.WriteLine("GetCustomTemplateList Error:" + error);
                }
            }
            else
            {
                Evmenia.DranoNo.Windows.Utility.ShowError(Evmenia.DranoNo.Windows.Utility.ParseError(result.Status));
            }
            return temps;
        }

        /// <summary>
        /// Custom templates get 100000000 added to their recordId, so recordId 45 becomes
        /// 100000045, and are marked as Type 101.
        /// </summary>
        private static AlibabaUtil.CainiaoTemplate ParseCustomTemplate(JsonObject temp)
        {
            AlibabaUtil.CainiaoTemplate ctp = new AlibabaUtil.CainiaoTemplate();
            ctp.TemplateId = 100000000 + Evmenia.DranoNo.Windows.Utility.ParseLong(temp["recordId"].ToString());
            ctp.TemplateName = (string)temp["name"];
            ctp.TemplateUrl = (string)temp["standardUrl"];
            // The server address has "/do.aspx" removed and the template's relative "url"
            // appended, giving the custom-area address on the same server.
            ctp.CustomAreaUrl = Evmenia.DranoNo.Windows.Utility.HttpServerAddress.Replace("/do.aspx", "") + (string)temp["url"];
            ctp.Type = 101;
            // From the comma-separated "keys", the first entry starting with "OrderWareExplain"
            // becomes WareExplain; for "A,OrderWareExplain2,B" it is "OrderWareExplain2".
            string keys = (string)temp["keys"];
            if (!string.IsNullOrEmpty(keys))
            {
                string[] ks = keys.Split(',');
                foreach (string s in ks)
                {
                    if (s.StartsWith("OrderWareExplain"))
                    {
                        ctp.WareExplain = s;
                        break;
                    }
                }
            }
            return ctp;
        }

        private void requestCainiaoTemplateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Returns when the form is gone or the worker threw, leaving the template list as it
            // was.
            if (this.IsDisposed || e.Error != null)
                return;
            List<AlibabaUtil.CainiaoTemplate> temps = e.Result as List<AlibabaUtil.CainiaoTemplate>;
            if (temps.Count > 0)
            {
                this.cmbTemplate.Items.Clear();
                this.cmbTemplate.DisplayMember = "TemplateName";
                foreach (AlibabaUtil.CainiaoTemplate t in temps)
                {
                    this.cmbTemplate.Items.Add(t);
                }
                // A placeholder entry with only a name is appended last as the choice for
                // designing a new template.
                AlibabaUtil.CainiaoTemplate tp = new AlibabaUtil.CainiaoTemplate();
                tp.TemplateName = "[设计菜鸟云模板]";
                this.cmbTemplate.Items.Add(tp);//自定义面单
                // The saved template id is stored under "A-" plus the provider code; if it is
                // missing or matches no item, the first template is selected.
                if (UserSetting.ExpressTemplate.ContainsKey("A-" + WlbServer.CpCode))
                {
                    int index = SelectedTemplate(UserSetting.ExpressTemplate["A-" + WlbServer.CpCode]);
                    if (index < 0)
                    {
                        cmbTemplate.SelectedIndex = 0;
                    }
                }
                else
                {
                    cmbTemplate.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Compares each item's TemplateId as a string with the saved id, selects the first match
        /// and returns its index, or -1 when none matches.
        /// </summary>
        private int SelectedTemplate(string templateId)
        {
            for (int i = 0; i < this.cmbTemplate.Items.Count; i++)
            {
                AlibabaUtil.CainiaoTemplate temp = cmbTemplate.Items[i] as AlibabaUtil.CainiaoTemplate;
                if (temp.TemplateId.ToString().Equals(templateId))
                {
                    this.cmbTemplate.SelectedIndex = i;
                    return i;
                }
            }
            return -1;
        }
        # endregion

        /// <summary>
        /// Checks every checked row and stops at the first failing rule for that row, so each row
        /// shows at most one message.
        /// </summary>
        private bool checkData()
        {
            bool err = false;
            List<DataGridViewRow> rows = GetCheckedRows(grdTrades);
            for (int i = 0; i < rows.Count; i++)
            {
                if (IsEmptyCell(rows[i].Cells["colOrderId"]))
                {
                    rows[i].ErrorText = "订单编号为空";
                    err = true;
                }
                else if (IsEmptyCell(rows[i].Cells["colName"]))
                {
                    rows[i].ErrorText = "收件人为空";
                    err = true;
                }
                else if (IsEmptyCell(rows[i].Cells["colState"]))
                {
                    rows[i].ErrorText = "省份/直辖市为空";
                    err = true;
                }
                else if (IsEmptyCell(rows[i].Cells["colAddress"]))
                {
                    rows[i].ErrorText = "街道地址为空";
                    err = true;
                }
                else if (IsEmptyCell(rows[i].Cells["colPhone"]) && IsEmptyCell(rows[i].Cells["colMobile"]))
                {
                    rows[i].ErrorText = "电话和手机号需提供一项";
                    err = true;
                }
                else if (!IsEmptyCell(rows[i].Cells["colMobile"])
                    && rows[i].Cells["colMobile"].Value.ToString().IndexOf("**") >= 0
                    && ((rows[i].Tag as ExpressMessage).Trade == null || string.IsNullOrEmpty((rows[i].Tag as ExpressMessage).Trade.Oaid)))
                {
                    ExpressMessage em = rows[i].Tag as ExpressMessage;
                    Trade trade = em.Trade;
                    if (trade == null || string.IsNullOrEmpty(trade.Oaid))
                    {
                        rows[i].ErrorText = Evmenia.DranoNo.Windows.Utility.AlterEncryptError(trade);
                        err = true;
                    }
                }
                else
                {
                    ExpressMessage em = rows[i].Tag as ExpressMessage;
                    if (em != null && em.Trade != null)
                    {
                        // For "AL" trades, an order that has a StoreCode while still in
                        // WAIT_SELLER_SEND_GOODS blocks the row, and the StoreCode itself is used
                        // as the error text.
                        if ("AL".Equals(em.Trade.TradeFrom) && em.Trade.Orders != null)
                        {
                            foreach (Order od in em.Trade.Orders)
                            {
                                if (!string.IsNullOrEmpty(od.StoreCode))
                                {
                                    if ("WAIT_SELLER_SEND_GOODS".Equals(od.Status))
                                    {
                                        rows[i].ErrorText = od.StoreCode;
                                        err = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // True only when no checked row failed any rule.
            return !err;
        }

        /// <summary>
        /// A null value or an empty string counts as empty; whitespace is not trimmed here, so a
        /// cell holding only spaces passes.
        /// </summary>
        private bool IsEmptyCell(DataGridViewCell cell)
        {
            return cell.Value == null || string.IsNullOrEmpty(cell.Value.ToString());
        }
        /// <summary>
        /// Returns null for a null cell value and otherwise the trimmed text, so whitespace-only
        /// content comes back as an empty string.
        /// </summary>
        private string GetCellValue(DataGridViewCell cell)
        {
            if (cell.Value == null)
                return null;
            else
                return cell.Value.ToString().Trim();
        }

    }
}
