/*
 * Builds a modal dialog that edits one shipping-fee template: a name, a set of checked logistics
 * companies, a set of checked destination areas, and a per-item or per-weight fee rule. The
 * constructor fills the two checked lists from the shared AppCache, from a local area-map file, or
 * through background requests whose completion handlers bind the lists later. On Load an existing
 * template's values are copied into the controls, and the completion handlers re-apply those
 * checks if their list arrives late. On OK the controls are checked and written back into the
 * template, which is then posted as JSON to the HTTP server as a Create or a Modify request.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.DataProviders.Entities;
using System.Net;
using System.Collections.Specialized;
using Evmenia.DranoNo.Windows.Trans;
using Top.Api.Response;
using Top.Api.Request;
using Top.Api.Domain;
using System.Resources;
using Evmenia.DranoNo.Windows.Properties;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgDeliveryTemplate : Form
    {
        public DlgDeliveryTemplate()
        {
            InitializeComponent();
            // Enter-as-Tab handling only works with KeyPreview on, so the form sees key presses
            // before the focused control does.
            if (UserSetting.UseEnterForTab)
            {
                this.KeyPreview = true;
                this.KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }

            // The company list is fetched at most once per application: a cached list is bound at
            // once, otherwise a background load binds it when it completes.
            if (AppCache.LogisticsCompanyList != null)
            {
                BindCompany();
            }
            else {
                LoadCompanyData();
            }

            // The area map has three sources, tried in order: the cache, the data file, then the
            // Taobao areas API. A missing, unreadable or rejected file falls through to the API
            // request.
            if (AppCache.AreaMap == null)
            {
                if (File.Exists(FrmImportTaobaoOrder.AreaMapDatPath))
                {
                    try
                    {
                        using (FileStream fs = new FileStream(FrmImportTaobaoOrder.AreaMapDatPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            BinaryFormatter formatter = new BinaryFormatter();
                            // The binder limits what the file may contain to the area list types;
                            // any other type throws, and the catch below then requests the map
                            // again.
                            formatter.Binder = new AreaMapBinder();
                            AppCache.AreaMap = formatter.Deserialize(fs) as List<Area>;
                            fs.Close();
                        }
                        Utility.WriteLine("loaded AreaMap from File.");
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        LoadAreaMapData();
                    }
                }
                else {
                    LoadAreaMapData();
                }
            }
            // While the API request is still running the cache is null, so this binds nothing and
            // the completion handler binds the areas later.
            BindAreas();
            
        }

      

        private void DlgDeliveryTemplate_Load(object sender, EventArgs e)
        {
            // Template and template are the same field, so a caller that sets no template gets an
            // empty one with a TemplateId of 0.
            if (Template == null) Template = new DeliveryTemplate();
            // New templates keep the designer defaults: starting and extra quantities of 1, fees
            // of 0, and per-item pricing.
            if (Template.TemplateId <= 0)//新记录
            {
                this.Text = "新建运费模板";
                return;
            }
            txtName.Text = Template.Name;

           
            // Checks can only be applied to items already in the lists; items still loading are
            // checked again by the worker completion handlers.
            BindCheckedCompanies();
            BindCheckedDestAreas();
            // Valuation 0 means per item and any other value means per weight; setting a radio
            // button raises the handler that swaps the unit labels.
            if (template.Valuation == 0)
            {
                rdoByNum.Checked = true;
            }
            else {
                rdoByWeigh.Checked = true;
            }
            txtStartStandards.Text = template.StartStandards.ToString();
            txtStartFees.Text = template.StartFees.ToString();
            txtAddStandards.Text = template.AddStandards.ToString();
            txtAddFees.Text = template.AddFees.ToString();
        }

        /// <summary>
        /// DestAreas holds area names, each followed by a comma, as btnOK_Click writes them. This
        /// is a substring search: with "A,B," the item "B" matches because "B," is found.
        /// </summary>
        private void BindCheckedDestAreas()
        {
            if (!string.IsNullOrEmpty(template.DestAreas))
            {
                for (int i = 0; i < chkDestAreas.Items.Count; i++)
                {
                    if (template.DestAreas.IndexOf(chkDestAreas.Items[i].ToString() + ",") >= 0)
                    {
                        chkDestAreas.SetItemChecked(i, true);
                    }
                }
            }
        }

        /// <summary>
        /// Companies holds "code:name;" pairs, and an item is checked when its code followed by a
        /// colon appears anywhere in the string.
        /// </summary>
        private void BindCheckedCompanies()
        {
            if (!string.IsNullOrEmpty(template.Companies))
            {
                for (int i = 0; i < chkCompanies.Items.Count; i++)
                {
                    CompanyOption item = chkCompanies.Items[i] as CompanyOption;
                    if (template.Companies.IndexOf(item.Code + ":") >= 0)
                    {
                        chkCompanies.SetItemChecked(i, true);
                    }
                }
            }
        }

        /// <summary>
        /// Items are added unchecked; BindCheckedCompanies applies a template's saved selection
        /// afterwards.
        /// </summary>
        private void BindCompany()
        {
            CompanyOption item;
            foreach (LogisticsCompany c in AppCache.EnableLogisticsCompanyList)
            {
                item = new CompanyOption(c.Code, c.Name);
                chkCompanies.Items.Add(item, false);
            }
        }

        /// <summary>
        /// Only areas with Type 2 and ParentId 1 are listed, and each item is the bare area name,
        /// which is also the text saved into DestAreas.
        /// </summary>
        private void BindAreas()
        {
            if (AppCache.AreaMap != null)
            {
                foreach (Area area in AppCache.AreaMap)
                {
					if (area.Type == 2 && area.ParentId == 1)
					{
						chkDestAreas.Items.Add(area.Name, false);
					}
                }
            }
        }


        /// <summary>
        /// Holds a company's code next to its display name; the list box shows the result of
        /// ToString, so only the name is shown while the code stays available when saving.
        /// </summary>
        private class CompanyOption
        {
            private string name;

            public string Name
            {
                get { return name; }
                set { name = value; }
            }
            private string code;

            public string Code
            {
                get { return code; }
                set { code = value; }
            }

            public CompanyOption(string code, string name)
            {
                this.Code = code;
                this.Name = name;
            }

            public override string ToString()
            {
                return this.Name;
            }
        }

        private sealed class AreaMapBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // With throwOnError false an unresolvable name yields null, which matches none of
                // the allowed types and therefore also throws.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == typeof(List<Area>) || type == typeof(Area) || type == typeof(Area[]))
                {
                    return type;
                }
                throw new SerializationException("Unexpected type in area map: " + typeName);
            }
        }


        /// <summary>
        /// Nothing is saved unless CheckData passes; the template is then filled in from the
        /// controls before it is serialized.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.CheckData())
            {
                Template.Name = txtName.Text;

                StringBuilder sb=new StringBuilder();

                for (int i = 0; i < chkCompanies.CheckedItems.Count; i++)
                {
                    CompanyOption option=chkCompanies.CheckedItems[i] as CompanyOption;
                    // With two checked companies whose codes are X and Y this builds
                    // "X:NameX;Y:NameY;", the format BindCheckedCompanies searches.
                    sb.AppendFormat("{0}:{1};", option.Code, option.Name);
                }
                
                Template.Companies = sb.ToString();

                StringBuilder sb1 = new StringBuilder();

                for (int i = 0; i < chkDestAreas.CheckedItems.Count; i++)
                {
                    // Every name gets a trailing comma, including the last, so each name can be
                    // matched by searching for it followed by a comma.
                    sb1.Append(chkDestAreas.CheckedItems[i].ToString());
                    sb1.Append(",");
                }

                Template.DestAreas = sb1.ToString();

                if (rdoByNum.Checked)
                {
                    Template.Valuation = 0;
                }
                else {
                    Template.Valuation = 1;
                }
                Template.StartStandards = Utility.ParseDouble(txtStartStandards.Text);
                Template.StartFees=Utility.ParseDouble(txtStartFees.Text);
                Template.AddStandards=Utility.ParseDouble(txtAddStandards.Text);
                Template.AddFees=Utility.ParseDouble(txtAddFees.Text);


                // A TemplateId of 0 or less marks a template the server has not stored yet, so it
                // is created; otherwise the existing one is modified.
                if (Template.TemplateId <= 0)
                {
                    BackgroundWorker requestAddWorker = new BackgroundWorker();
                    requestAddWorker.DoWork += new DoWorkEventHandler(requestAddWorker_DoWork);
                    requestAddWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestAddWorker_RunWorkerCompleted);
                    // The JSON string is passed as the worker argument, so the background thread
                    // does not read the form's controls.
                    requestAddWorker.RunWorkerAsync(Template.ToJSONString());
                }
                else {
                    BackgroundWorker requestModifyWorker = new BackgroundWorker();
                    requestModifyWorker.DoWork += new DoWorkEventHandler(requestModifyWorker_DoWork);
                    requestModifyWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestModifyWorker_RunWorkerCompleted);
                    requestModifyWorker.RunWorkerAsync(Template.ToJSONString());
                }
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, so the user sees one problem at a
        /// time.
        /// </summary>
        private bool CheckData()
        {
            if (!txtName.Validate())
            {
                txtName.Focus();
                return false;
            }

            if (chkCompanies.CheckedItems.Count <= 0)
            {
                MessageBox.Show("请选择物流公司");
                return false;
            }
            if (chkDestAreas.CheckedItems.Count <= 0)
            {
                MessageBox.Show("请选择目的地区");
                return false;
            }

            if (!txtStartStandards.Validate())
            {
                return false;
            }

            if (!txtStartFees.Validate())
            {
                return false;
            }

            if (!txtAddStandards.Validate())
            {
                return false;
            }
            // The extra quantity must be positive: an entry of 0 passes the format check above but
            // is rejected here with a tooltip.
            if (Utility.ParseDouble(txtAddStandards.Text) <= 0)
            {
                Utility.ShowToolTip(this.txtAddStandards, "必须大于0", ToolTipIcon.Warning);
                return false;
            }
            if (!txtAddFees.Validate())
            {
                return false;
            }

            return true;
        }
    
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes a dialog shown modally and reports Cancel to the caller.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Both radio buttons raise this handler, and the unit labels take the sender's Tag ("kg"
        /// or "件"). label8's visibility reads rdoByWeigh directly, so it does not depend on which
        /// button raised the event.
        /// </summary>
        private void rdoByNum_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rdo = (RadioButton)sender;
            labUnit1.Text = rdo.Tag.ToString();
            labUnit2.Text = rdo.Tag.ToString();
            label8.Visible = rdoByWeigh.Checked;
        }

        /// <summary>
        /// Returns without starting a second request while one is still running; the worker is
        /// created on first use and reused afterwards.
        /// </summary>
        public void LoadCompanyData()
        {
            if (this.requestCompanyWorker != null && this.requestCompanyWorker.IsBusy)
            {
                Utility.WriteLine("正在加载，请等待...");
                return;
            }
            if (this.requestCompanyWorker == null)
            {
                this.requestCompanyWorker = new BackgroundWorker();
                this.requestCompanyWorker.DoWork += new DoWorkEventHandler(requestCompanyWorker_DoWork);
                this.requestCompanyWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCompanyWorker_RunWorkerCompleted);
            }
            requestCompanyWorker.RunWorkerAsync();
        }

        private void requestCompanyWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread, so it only fetches the list; the cache and the controls are
            // updated in the completion handler on the UI thread.
            e.Result = FrmImportTaobaoOrder.LoadLogisticsCompanys();

        }

        private void requestCompanyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The request can finish after the dialog has closed, so a disposed form ignores the
            // result.
            if (this.IsDisposed) return;
            if (e.Result != null)
            {
                // The result is stored for the whole application before binding, so later dialogs
                // take the cached path in the constructor.
                AppCache.LogisticsCompanyList = e.Result as List<LogisticsCompany>;
                BindCompany();
                BindCheckedCompanies();
            }
            else
            {
                // A null result closes the dialog with Cancel, because no template can be saved
                // without a company to choose.
                MessageBox.Show("加载物流公司失败，淘宝服务器正忙，请稍后重试");
                this.DialogResult = DialogResult.Cancel;
            }
        }


        /// <summary>
        /// Same re-entry guard and one-time worker setup as LoadCompanyData.
        /// </summary>
        public void LoadAreaMapData()
        {
            if (requestAreasWorker != null && requestAreasWorker.IsBusy)
            {
                Utility.WriteLine("正在加载，请等待...");
                return;
            }
            if (requestAreasWorker == null)
            {
                requestAreasWorker = new BackgroundWorker();
                requestAreasWorker.DoWork += new DoWorkEventHandler(requestAreasWorker_DoWork);
                requestAreasWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestAreasWorker_RunWorkerCompleted);
            }
           
            requestAreasWorker.RunWorkerAsync();
        }

        private void requestAreasWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            AreasGetRequest req = new AreasGetRequest();
            // These fields are requested from the areas API; BindAreas reads type, name and
            // parent_id.
            req.Fields = "id,type,name,parent_id,zip";
            TopClient client = new TopClient(Utility.TaoBaoMainAppkey, Utility.TaoBaoMainAppSecret);
            AreasGetResponse rsp2 = client.Request<AreasGetResponse>(req);
            e.Result = rsp2;
        }

        private void requestAreasWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;
            AreasGetResponse rsp = e.Result as AreasGetResponse;
            if (rsp != null)
            {
                if (!rsp.IsError && rsp.Areas != null)
                {

                    // The map is cached before it is written to disk, so a failed file write only
                    // loses the local copy and the dialog still binds the areas.
                    AppCache.AreaMap = rsp.Areas;
					try
					{
						using (FileStream fs = new FileStream(Application.StartupPath + "/Data/AreaMap.dat", FileMode.Create, FileAccess.Write))
						{
							new BinaryFormatter().Serialize(fs, AppCache.AreaMap);
							fs.Close();
						}
					}
					catch (Exception ex)
					{
						Utility.WriteLine(ex.ToString());
					}
                    Utility.WriteLine("AreaMap request success:" + rsp.Areas);
                    this.BindAreas();
                    // Re-applies an existing template's saved destinations now that the list has
                    // items.
                    BindCheckedDestAreas();
                }
                else
                {
                    // An API error is only logged; the area list stays empty and the user cannot
                    // pick a destination in this dialog.
                    Utility.WriteLine("AreaMap request Error:" + rsp.ErrCode + "," + rsp.SubErrCode);
                }
            }
            else {
                Utility.WriteLine("AreaMap request exception.");
            }
        }

        private void requestModifyWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The request is a form post of service, action and param1 to the server address; the
            // response body and HTTP status go back together in a ResponseResult.
            MyWebClient wc = new MyWebClient();
            wc.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "DeliveryTemplateService");
            nvc.Add("action", "Modify");
            nvc.Add("param1", e.Argument.ToString());
            ResponseResult rr = new ResponseResult();
            rr.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            rr.Status = wc.StatusCode;
            wc = null;
            e.Result = rr;
        }

        private void requestModifyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;
            ResponseResult rr = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError err = null;
            // A 200 response can still carry an application error in its body, so the text is
            // parsed; only a body with no error sets DialogResult OK and closes the dialog.
            if (rr.Status.Equals(HttpStatusCode.OK))
            {

                err = Utility.ParseError(rr.Text);
                if (err == null)
                {
                    this.DialogResult = DialogResult.OK;
                }
                else
                { //逻辑错误
                    Utility.ShowError(err);
                }
            }
            else
            {//HTTP问题
                // Any other status is turned into an error from the status code alone and shown,
                // leaving the dialog open so the user can retry.
                Utility.ShowError(Utility.ParseError(rr.Status));
            }
        }

        private void requestAddWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Same post as the Modify worker except that the action is Create.
            MyWebClient wc = new MyWebClient();
            wc.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "DeliveryTemplateService");
            nvc.Add("action", "Create");
            nvc.Add("param1", e.Argument.ToString());
            ResponseResult rr = new ResponseResult();
            rr.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            rr.Status = wc.StatusCode;
            wc = null;
            e.Result = rr;
        }

        private void requestAddWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;
            ResponseResult rr = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError err = null;
            if (rr.Status.Equals(HttpStatusCode.OK))
            {

                // As with Modify, the dialog closes only when the body parses to no error;
                // otherwise it stays open with the edited values.
                err = Utility.ParseError(rr.Text);
                if (err == null)
                {
                    this.DialogResult = DialogResult.OK;
                }
                else
                { //逻辑错误
                    Utility.ShowError(err);
                }
            }
            else
            {//HTTP问题
                Utility.ShowError(Utility.ParseError(rr.Status));
            }
        }

        /// <summary>
        /// This link and the two below act only on the destination areas, not on the company list.
        /// </summary>
        private void btnCheckAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            for (int i = 0; i < chkDestAreas.Items.Count; i++)
            {
                    chkDestAreas.SetItemChecked(i, true);   
            }
        }

        private void chkInversion_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            for (int i = 0; i < chkDestAreas.Items.Count; i++)
            {
                // Inverts each item on its own, so with three areas of which only the first is
                // checked, the second and third end up checked.
                chkDestAreas.SetItemChecked(i,! chkDestAreas.GetItemChecked(i));
            }
        }

        private void btnUncheck_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            for (int i = 0; i < chkDestAreas.Items.Count; i++)
            {
                chkDestAreas.SetItemChecked(i, false);
            }
        }
    }
}
