/*
 * A dialog for creating a custom shipping-label template. On load, a background worker fetches the
 * standard templates for the shop's Alibaba account and keeps those whose carrier code is in the
 * carrier list and whose type is 1, 4, 6 or 9. Results are stored in standardTemplates and
 * filtered into cmbType by the carrier chosen in cmbCP. OK validates the input, then a second
 * worker posts the request to the application's HTTP server. On success the dialog closes with OK,
 * and ResultDesignUrl holds the editor address if the response returned one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Net;

using System.ComponentModel;

using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using System.Collections.Specialized;
using Jayrock.Json;
using System.IO;


namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 新增自定义模板对话框
    /// 
    /// </summary>
    public partial class DlgCustomTemplateAdd : BasicForm
    {
        /// <summary>
        /// Sent to the server as param1 of the create request; defaults to "AL" unless the caller
        /// sets Platform before submitting.
        /// </summary>
        private string platform = "AL";
        /// <summary>
        /// Only used to build the window title in the Load handler, so it must be set before the
        /// dialog is shown.
        /// </summary>
        private string platformName = "阿里";
        /// <summary>
        /// Filled on the UI thread once the template download completes; stays empty until then, so
        /// any earlier binding gives an empty type list.
        /// </summary>
        private List<StandardTemplate> standardTemplates = new List<StandardTemplate>();
        public string Platform
        {
            get { return platform; }
            set { platform = value; } 
        }
        public string PlatformName
        {
            get { return this.platformName; }
            set { platformName = value; }
        }
        
        public DlgCustomTemplateAdd()
        {
            InitializeComponent();

           

            cmbCP.DisplayMember = "Text";
            cmbCP.ValueMember = "Value";
            // Each Option's Value is a carrier code and its Text is a display name, so
            // SelectedValue is read back as a string elsewhere.
            cmbCP.DataSource = BuildCpList();
            // At this point no templates have been downloaded, so whatever binding this selection
            // triggers leaves cmbType empty; the real binding happens in the download's completion
            // handler.
            this.cmbCP.SelectedIndex = 0;
            
            
            
           
        }

        /// <summary>
        /// Builds carrier options from WlbBase.GetCpCodeList(); a code is skipped when
        /// CreateInstance returns null for it, so the list can be shorter than the code list.
        /// </summary>
        private List<Evmenia.DranoNo.DataProviders.Entities.Option> BuildCpList()
        {
            List<Evmenia.DranoNo.DataProviders.Entities.Option> list = new List<DataProviders.Entities.Option>();
            string[] cps = Evmenia.DranoNo.Windows.Reports.WLB.WlbBase.GetCpCodeList();
           

            foreach(string cp in cps)
            {
                Evmenia.DranoNo.DataProviders.Entities.Option op = new DataProviders.Entities.Option();
                op.Value = cp;

                Evmenia.DranoNo.Windows.Reports.WLB.WlbBase wlb = Evmenia.DranoNo.Windows.Reports.WLB.WlbBase.CreateInstance(cp);
                if (wlb != null)
                {
                    op.Text = wlb.Name;
                    list.Add(op);
                }

            }
            return list;

        }

        private void DlgCustomTemplateAdd_Load(object sender, EventArgs e)
        {
            this.Text = "新建" + this.PlatformName + "模板";

            // Runs after the title is set; the dialog stays usable while the download runs in the
            // background.
            RequestCainiaoTemplate();
            
        }


        private void RequestCainiaoTemplate()
        {

            BackgroundWorker requestCainiaoTemplateWorker = new BackgroundWorker();
            requestCainiaoTemplateWorker.DoWork += new DoWorkEventHandler(requestCainiaoTemplateWorker_DoWork);
            requestCainiaoTemplateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCainiaoTemplateWorker_RunWorkerCompleted);
            requestCainiaoTemplateWorker.RunWorkerAsync();

        }

        #region Request CainiaoTemplate
        /// <summary>
        /// Called from DoWork on a worker thread, so the message box and DialogResult change are
        /// marshalled to the UI thread with Invoke; setting DialogResult closes the modal dialog.
        /// </summary>
        private void CancelWithMessage(string text)
        {
            this.Invoke(new MethodInvoker(delegate
            {
                MessageBox.Show(this, text);
                this.DialogResult = DialogResult.Cancel;
            }));
        }
        /// <summary>
        /// Chooses the account nick: the YTO instance's ALUniformIdentityOtherShop when it is set
        /// and has a cached status, otherwise Utility.AlMainNick. On an early return through
        /// CancelWithMessage, e.Result stays null, so the completion handler does nothing more.
        /// </summary>
        private void requestCainiaoTemplateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<AlibabaUtil.CainiaoTemplate> items = new List<AlibabaUtil.CainiaoTemplate>();
            string errorText = null;


            string ebillNick = null;
            Evmenia.DranoNo.Windows.Reports.WLB.WlbBase wlb = Evmenia.DranoNo.Windows.Reports.WLB.WlbBase.CreateInstance("YTO");
            if (!string.IsNullOrEmpty(wlb.ALUniformIdentityOtherShop) 
                && AppCache.FindTaobaoStatus(wlb.ALUniformIdentityOtherShop)!=null)
            {
                ebillNick = wlb.ALUniformIdentityOtherShop;
            }
            else
            {
                ebillNick = Utility.AlMainNick;
            }

            if (string.IsNullOrEmpty(ebillNick))
            {
                CancelWithMessage("抱歉，未发现阿里店");
                return;
            }



            string sessionKey = null;
            TaobaoStatus ts = AppCache.FindTaobaoStatus(ebillNick);
            if (ts != null)
            {
                sessionKey = ts.SessionKey;
            }
            else
            {
                CancelWithMessage("抱歉，未发现阿里店");
                return;
            }


            // A null result means the check was inconclusive; only an explicit false stops the
            // request here.
            bool? authorized = AlibabaUtil.TestSessionKey(ebillNick, sessionKey);
            if (authorized.HasValue && !authorized.Value)
            {
                CancelWithMessage("抱歉，" + ebillNick + " 授权已失效，请重新授权");
                return;
            }

            // The second argument is passed as an empty string; errorText comes back through the
            // out parameter, and an empty or null value is treated as success.
            List<AlibabaUtil.CainiaoTemplate> list = AlibabaUtil.RequestStdtemplates(sessionKey, "", out errorText);
            if (string.IsNullOrEmpty(errorText) && list.Count > 0)
            {
                string[] cps = Evmenia.DranoNo.Windows.Reports.WLB.WlbBase.GetCpCodeList();

                foreach (AlibabaUtil.CainiaoTemplate item in list)
                {
                    bool exist = false;
                    foreach (string cp in cps)
                    {
                        if (item.CpCode.Equals(cp))
                        {
                            exist = true;
                            break;
                        }
                    }

                    if (exist)
                    {
                        // Only types 1, 4, 6 and 9 are offered; btnOK_Click later maps 1 and 4 to
                        // render type 1, and 6 and 9 to render type 2.
                        if (item.Type == 1 || item.Type == 4 || item.Type == 6 || item.Type == 9)
                        {
                            items.Add(item);
                        }
                    }
                    
                }

            }

            // The result type signals the outcome: a string means an error message, a list means
            // success, and the list can be empty if nothing matched.
            if (string.IsNullOrEmpty(errorText))
            {
                e.Result = items;
            }
            else
            {
                e.Result = errorText;
            }
           
        }

        private void requestCainiaoTemplateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The user may have closed the dialog before the download finished; touching its
            // controls then would fail.
            if (this.IsDisposed)
            {
                return;
            }

            if (e.Result is string)
            {
                MessageBox.Show("获取阿里模板错误：" + e.Result);
                this.DialogResult = DialogResult.Cancel;
            }
            else
            {

                List<AlibabaUtil.CainiaoTemplate> items = e.Result as List<AlibabaUtil.CainiaoTemplate>;
                if (items != null && items.Count > 0)
                {
                    // Cleared so a repeated completion replaces, rather than appends to, the
                    // stored templates.
                    this.standardTemplates.Clear();
                    foreach (AlibabaUtil.CainiaoTemplate item in items)
                    {
                        StandardTemplate st = new StandardTemplate();
                        st.CpCode = item.CpCode;
                        st.BrandCode = item.BrandCode;
                        st.TemplateId = item.TemplateId;
                        st.TemplateName = item.TemplateName;
                        st.TemplateUrl = item.TemplateUrl;
                        st.Type = item.Type;

                        this.standardTemplates.Add(st);
                    }


                    // Rebinds for the carrier that is already selected, because changing the
                    // selection will not happen on its own after the download.
                    if (cmbCP.SelectedValue != null)
                    {
                        this.BindStdTemplates((string)cmbCP.SelectedValue);
                    }

                }

            }



        }

        /// <summary>
        /// A UI-side copy of the downloaded template fields; cmbType has no DisplayMember, so the
        /// list shows ToString, which is TemplateName.
        /// </summary>
        private class StandardTemplate
        {
            public string CpCode;
            public string BrandCode;
            public long TemplateId;
            public string TemplateName;
            public string TemplateUrl;

            /// <summary>
            /// 模板类型
            /// </summary>
            public int Type;

            public override string ToString()
            {
                return TemplateName;
            }
            
        }

        #endregion

        /// <summary>
        /// Uses an exact, case-sensitive match on CpCode; a new list is assigned each time so the
        /// combo refreshes, and with no match cmbType ends up with no selected item, which
        /// checkData rejects.
        /// </summary>
        private void BindStdTemplates(string cpCode)
        {
            List<StandardTemplate> list = new List<StandardTemplate>();
            foreach (StandardTemplate template in this.standardTemplates)
            {
                if (template.CpCode.Equals(cpCode))
                {
                    list.Add(template);
                }
            }

            this.cmbType.DataSource = list;
            if (list.Count > 0)
            {
                this.cmbType.SelectedIndex = 0;
            }
            
            

        }


        /// <summary>
        /// Stays null unless a successful response contains a "url" field.
        /// </summary>
        private string resultDeisgnUrl;
        public string ResultDesignUrl
        {
            get { return this.resultDeisgnUrl; }
            set { this.resultDeisgnUrl = value; }
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            if (checkData())
            {
                string cpCode = (string)cmbCP.SelectedValue;
                 StandardTemplate st = cmbType.SelectedItem as StandardTemplate;

                 // Types not listed in the switch keep the default of 1; for example, type 9 sets
                 // renderType to 2, which is sent as "2".
                 int renderType = 1;

                 switch (st.Type)
                 {
                     case 1:
                     case 4:
                         renderType = 1;
                         break;
                     case 6:
                     case 9:
                         renderType = 2;
                         break;
                     case 2:
                         renderType = 3;
                         break;
                 }
                 long stdTempId = st.TemplateId;
                 string stdTempUrl = st.TemplateUrl;
                 string name = txtName.Text;
                 bool splittable = this.chkSplitable.Checked;
                 // The wait indicator is removed by Utility.CancelWait in
                 // requestAddWorker_RunWorkerCompleted.
                 Utility.ShowWait(this, null);

                 BackgroundWorker requestAddWorker = new BackgroundWorker();
                 requestAddWorker.DoWork += new DoWorkEventHandler(requestAddWorker_DoWork);
                 requestAddWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestAddWorker_RunWorkerCompleted);
                 // The values are packed positionally, and requestAddWorker_DoWork reads them by
                 // the same indexes 0–5, so both sides must change together; the bool becomes
                 // "True" or "False".
                 requestAddWorker.RunWorkerAsync(new string[] { cpCode, renderType.ToString(), stdTempId.ToString(), stdTempUrl, name, splittable.ToString() });
                 


            }
        }

        #region 请求新增模板
        private void requestAddWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] ps = e.Argument as string[];

            string cpCode = ps[0];
            string renderType = ps[1];
            string stdTemplateId = ps[2];
            string stdTemplateUrl = ps[3];
            string name = ps [4];
            string splittable = ps[5];



            // Posts a form to Utility.GetHttpServerAddress(); the service and action fields choose
            // the server operation, and param1–param8 carry the platform, template choice, name,
            // split flag and HardwareInfo.GetSID().
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            NameValueCollection postVars = new NameValueCollection();
            postVars.Add("service", "ExpressService");
            postVars.Add("action", "CreateCustomTemplate");
            postVars.Add("param1", this.Platform);
            postVars.Add("param2", cpCode);
            postVars.Add("param3", renderType);
            postVars.Add("param4", stdTemplateId);
            postVars.Add("param5", stdTemplateUrl);
            postVars.Add("param6", name);
            postVars.Add("param7", splittable);
            postVars.Add("param8", HardwareInfo.GetSID());


            ResponseResult result = new ResponseResult();

            result.Text = webClient.Post(Utility.GetHttpServerAddress(), postVars);
            // The status code is kept next to the body so the completion handler can tell HTTP
            // failures apart from errors reported in the body.
            result.Status = webClient.StatusCode;
            webClient = null;

            e.Result = result;
        }

        private void requestAddWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            // Removing the wait indicator comes before any message box, so the indicator never
            // sits behind a dialog.
            ResponseResult result = e.Result as ResponseResult;

            Utility.CancelWait(this);

            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {

                // A null result from ParseError means the body holds no error and is then read as
                // JSON.
                error = Utility.ParseError(result.Text);

                if (error == null)
                {

                    JsonObject dataRow = new JsonObject();
                    try
                    {
                        dataRow.Import(new JsonTextReader(new StringReader(result.Text)));
                        if (dataRow.Contains("url"))
                        {
                            // The design URL is built by removing "/do.aspx" from the server
                            // address and appending the returned url value, so a server address
                            // ending in /do.aspx becomes the site root plus that path.
                            ResultDesignUrl = Utility.HttpServerAddress.Replace("/do.aspx", "") + dataRow["url"];
                        }
                        MessageBox.Show("模板添加成功，将跳转到浏览器编辑模板");
                        // Setting OK closes the dialog; the caller then reads ResultDesignUrl,
                        // which is still null if the response had no url field.
                        DialogResult = DialogResult.OK;

                    }
                    catch (Exception ex)
                    {
                        // A parse failure is logged and shown, but the dialog stays open, so the
                        // user can retry.
                        Utility.WriteLine(ex.ToString());
                        MessageBox.Show("解析数据出错：" + ex.Message);
                    }

                }
                else
                {
                    Utility.ShowError(error);
                    return;
                    
                }
                
            }
            else
            {
                // For a non-OK status, the error text comes from the status code, not from the
                // body.
                Utility.ShowError(Utility.ParseError(result.Status));
                
                
                
            }
                
        }


        #endregion

        /// <summary>
        /// Checks run in on-screen order, carrier, then template, then name, and focus moves to the
        /// first control that fails; a name made only of spaces passes.
        /// </summary>
        private bool checkData()
        {
            if (cmbCP.SelectedItem == null)
            {
                MessageBox.Show("请选择物流公司");
                this.ActiveControl = cmbCP;
                
                return false;
            }

            if (cmbType.SelectedItem == null)
            {
                MessageBox.Show("请选择模板类型");
                this.ActiveControl = cmbType;

                return false;
            }

            if (txtName.Text.Length <= 0)
            {
                
                Utility.ShowToolTip(txtName, "请输入模板名称", true);

                this.ActiveControl = txtName;

                return false;

            }
            return true;
        }

        /// <summary>
        /// Refilters the downloaded templates whenever the carrier changes; before the download
        /// completes this binds an empty list.
        /// </summary>
        private void cmbCP_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbCP.SelectedValue != null)
            {
                this.BindStdTemplates((string)cmbCP.SelectedValue);
            }
        }
    }
}
