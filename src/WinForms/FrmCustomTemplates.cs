/*
 * Lists a platform's custom shipping-label templates fetched from the HTTP server, and lets the
 * user add them, open them for design or delete them. Each request runs on a BackgroundWorker
 * whose DoWork posts service, action and param values and packs the response body and HTTP status
 * into a ResponseResult. The matching RunWorkerCompleted handler runs back on the UI thread and
 * checks the HTTP status, then the server error, then parses the JSON. templateList holds the
 * parsed CustomTemplate records, and bindList rebuilds the ListView from it; each row's Tag points
 * at its record, so edit and delete read the selection back. HasRefreshed is raised after any
 * action that may have changed the templates.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
	/// <summary>
	/// 自定义模板列表
	/// </summary>
	public partial class FrmCustomTemplates : BasicForm
	{
		/// <summary>
		/// Set to true after refresh, edit, add or a successful delete; nothing in this form sets
		/// it back to false.
		/// </summary>
		private bool hasRefreshed;
		public bool HasRefreshed
		{
			get { return hasRefreshed; }
			set { hasRefreshed = value; }
		}

		/// <summary>
		/// Both workers are created on first use and then reused, so their event handlers are
		/// attached only once; the edit request instead builds a new worker on every click.
		/// </summary>
		private BackgroundWorker requestListWorker;
		private BackgroundWorker requestDeleteWorker;

		/// <summary>
		/// Holds the single 24x24 template icon added in the constructor; every row refers to it as
		/// image index 0.
		/// </summary>
		private ImageList smallIconList = new ImageList();

		/// <summary>
		/// Platform code sent as param1 of the list request and passed on to the add dialog;
		/// PlatformName is appended to the window title on load.
		/// </summary>
		private string platform = "AL";
		public string Platform
		{
			get { return platform; }
			set { platform = value; }
		}

		private string platformName = "阿里";
		public string PlatformName
		{
			get { return platformName; }
			set { platformName = value; }
		}

        #region 自定义模板
        ///<summary>
        ///自定义模板对象
        ///</summary>        
        public class CustomTemplate
        {
            ///<summary>
            ///物流公司
            ///</summary>
            private string cpCode;
            /// <summary>
            /// Logistics company code from the server's cpCode field; the list view turns it into a
            /// company name through WlbBase.CpCodeToCompanyCode and AppCache.
            /// </summary>
            public string CpCode
            {
                get { return cpCode; }
                set { cpCode = value; }
            }

            ///<summary>
            ///物流品牌
            ///</summary>
            private string brandCode;
            public string BrandCode
            {
                get { return brandCode; }
                set { brandCode = value; }
            }

            ///<summary>
            ///模板ID
            ///</summary>
            private int templateId;
            /// <summary>
            /// Server recordId; it is the argument of the edit and delete requests and the key used
            /// to find the record to remove after a delete.
            /// </summary>
            public int TemplateId
            {
                get { return templateId; }
                set { templateId = value; }
            }

            ///<summary>
            ///模板名称
            ///</summary>
            private string templateName;
            public string TemplateName
            {
                get { return templateName; }
                set { templateName = value; }
            }

            ///<summary>
            ///类型
            ///</summary>
            private int type;
            /// <summary>
            /// Numeric label type; GetCustomTemplateTypeName maps 1, 2, 3, 101 and 102 to display
            /// names and any other value to the undefined label.
            /// </summary>
            public int Type
            {
                get { return type; }
                set { type = value; }
            }

            ///<summary>
            ///模板地址
            ///</summary>
            private string templateUrl;
            public string TemplateUrl
            {
                get { return templateUrl; }
                set { templateUrl = value; }
            }

            ///<summary>
            ///自定义区地址
            ///</summary>
            private string customAreaUrl;
            /// <summary>
            /// Absolute address built in ParseCustomTemplate from the server base address plus the
            /// relative url field.
            /// </summary>
            public string CustomAreaUrl
            {
                get { return customAreaUrl; }
                set { customAreaUrl = value; }
            }

            ///<summary>
            ///商品说明
            ///</summary>
            private string wareExplain;
            /// <summary>
            /// The first key from the server's comma-separated keys that starts with
            /// OrderWareExplain, or null when none does.
            /// </summary>
            public string WareExplain
            {
                get { return wareExplain; }
                set { wareExplain = value; }
            }

            ///<summary>
            ///状态 0-临时 1-正式
            ///</summary>
            private int status;
            /// <summary>
            /// Rows with status 1 show the published text; rows with status 0 are drawn on a light
            /// grey background.
            /// </summary>
            public int Status
            {
                get { return status; }
                set { status = value; }
            }

            private string operator_;
            public string Operator
            {
                get { return operator_; }
                set { operator_ = value; }
            }

            private long modified;
            /// <summary>
            /// Millisecond value passed to Utility.ParseDateTimeMs for display; it stays 0 when the
            /// server omits modified, which leaves the date column blank.
            /// </summary>
            public long Modified
            {
                get { return modified; }
                set { modified = value; }
            }

            /// <summary>
            /// Shallow copy; every field is a string or a number, so setting a property on the copy
            /// leaves the original unchanged.
            /// </summary>
            public CustomTemplate Clone()
            {
                return this.MemberwiseClone() as CustomTemplate;
            }

            /// <summary>
            /// Makes the object display as its template name wherever it is converted to text.
            /// </summary>
            public override string ToString()
            {
                return TemplateName;
            }
        }
        #endregion

		/// <summary>
		/// Shared by the list-load and delete completion handlers; bindList rebuilds the view from
		/// it, so it is the source the rows come from.
		/// </summary>
		private List<CustomTemplate> templateList = new List<CustomTemplate>();

        public FrmCustomTemplates()
		{
			InitializeComponent();

			// 界面尺寸设定
			InitializeLastSize();

			// Set before the image is added, so the icon is stored at 24x24.
			smallIconList.ImageSize = new Size(24, 24);
			smallIconList.Images.Add(Properties.Resources.icon_template24);
			this.listview1.SmallImageList = smallIconList;
		}

		private void FrmCustomTemplates_Load(object sender, EventArgs e)
		{
			// The designer title ends with " - ", and the platform name completes it.
			this.Text += PlatformName;

			LoadData();
		}

		/// <summary>
		/// 加载数据
		/// </summary>
		public void LoadData()
		{
            // A second call while a load is still running returns before ShowWait, so the wait
            // indicator is not shown twice and RunWorkerAsync is not called on a busy worker,
            // which would throw InvalidOperationException.
            if (requestListWorker != null && requestListWorker.IsBusy)
            {
                return ;
            }

            Utility.ShowWait(this);

            if (requestListWorker == null)
            {
                requestListWorker = new BackgroundWorker();
                requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
                requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            }

            requestListWorker.RunWorkerAsync();
		}

        /// <summary>
        /// Runs on a worker thread, so it touches no controls; it only reads Platform and hands the
        /// body and HTTP status to the completion handler through e.Result.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient http = new MyWebClient();
            http.Encoding = Encoding.UTF8;
            NameValueCollection inputParams = new NameValueCollection();
            inputParams.Add("service", "ExpressService");
            inputParams.Add("action", "GetCustomTemplateList");
            inputParams.Add("param1", this.Platform);
            inputParams.Add("param2", string.Empty);
            inputParams.Add("param3", "-1");

            ResponseResult result = new ResponseResult();
            result.Text = http.Post(Utility.GetHttpServerAddress(), inputParams);
            result.Status = http.StatusCode;
            http = null;

            e.Result = result;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form can be closed while the request is in flight; returning here keeps the
            // handler from touching disposed controls.
            if (this.IsDisposed) return ;

            ResponseResult result = e.Result as ResponseResult;

            Utility.CancelWait(this);

            ResponseError error = null;
            // Errors are checked in two layers: a non-OK status becomes an error through
            // Utility.ParseError(status), and an OK body is still inspected by
            // Utility.ParseError(text), with null meaning success.
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);

                if (error == null)
                {
                    JsonObject data = new JsonObject();

                    try
                    {
                        // Cleared before parsing so the response replaces earlier entries instead
                        // of adding to them; a response without list leaves the view empty.
                        templateList.Clear();

                        data.Import(new Jayrock.Json.JsonTextReader(new StringReader(result.Text)));

                        if (data.Contains("list"))
                        {
                            JsonArray list = data["list"] as JsonArray;
                            for (int i = 0; i < list.Count; i++)
                            {
                                JsonObject temp = list.GetObject(i);
                                CustomTemplate record = ParseCustomTemplate(temp);
                                templateList.Add(record);
                            }
                        }

                        bindList();
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        MessageBox.Show("解析数据出错：" + ex.Message);
                    }
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        /// <summary>
        /// Public and static, so other code can turn one server JSON object into a CustomTemplate.
        /// recordId, type and status go through ToString and Utility.ParseInt, while cpCode, name,
        /// standardUrl, url and operator are cast straight to string.
        /// </summary>
        public static CustomTemplate ParseCustomTemplate(JsonObject temp)
        {
            CustomTemplate record = new CustomTemplate();
            record.TemplateId = Utility.ParseInt(temp["recordId"].ToString());
            record.CpCode = (string)temp["cpCode"];
            record.TemplateName = (string)temp["name"];
            record.Type = Utility.ParseInt(temp["type"].ToString());
            record.TemplateUrl = (string)temp["standardUrl"];
            // Removing do.aspx from the server address keeps the slash before it, so the relative
            // url is appended directly after that slash.
            record.CustomAreaUrl = Utility.HttpServerAddress.Replace("do.aspx", "") + (string)temp["url"];

            string keys = (string)temp["keys"];
            if (!string.IsNullOrEmpty(keys)) {
                // Example: keys "A,OrderWareExplainX,OrderWareExplainY" gives WareExplain
                // "OrderWareExplainX", because the loop stops at the first match.
                string[] keysArray = keys.Split(',');
                foreach (string item in keysArray)
                {
                    if (item.StartsWith("OrderWareExplain"))
                    {
                        record.WareExplain = item;
                        break;
                    }
                }
            }

            record.Status = Utility.ParseInt(temp["status"].ToString());
            record.Operator = (string)temp["operator"];
            // Read only when the field is present; otherwise Modified keeps its default of 0.
            if (temp["modified"] != null)
            {
                record.Modified = Utility.ParseLong(temp["modified"].ToString());
            }

            return record;
        }

		/// <summary>
		/// 绑定列表
		/// </summary>
		private void bindList()
		{
			// 控件状态切换
			SetButtonDisable();

			// Clearing the items drops any selection, which is why the edit and delete buttons are
			// disabled first instead of being left pointing at a row that is gone.
			listview1.Items.Clear();
			foreach (CustomTemplate item in templateList)
			{
				listview1.Items.Add(BuildListItem(item));
			}
		}

		/// <summary>
		/// The column order matches the designer's header order: name, company, type, status,
		/// modified date, operator.
		/// </summary>
		private ListViewItem BuildListItem(CustomTemplate temp)
		{
			ListViewItem item = new ListViewItem(new string[] {
                                                    temp.TemplateName,
                                                    AppCache.GetLogisticsCompanyName(WlbBase.CpCodeToCompanyCode(temp.CpCode), false),
                                                    GetCustomTemplateTypeName(temp.Type),
                                                    temp.Status == 1 ? "√已发布" : "<未发布>",
													temp.Modified > 0 ? Utility.ParseDateTimeMs(temp.Modified).ToString("yyyy-MM-dd") : "",
													temp.Operator });
			// The record rides on the row's Tag; edit and delete read it back from the selected
			// item instead of indexing into templateList.
			item.Tag = temp;
            item.ImageIndex = 0;

            if (temp.Status == 0)
            {
                item.BackColor = Color.FromArgb(245, 245, 245);
            }
			return item;
		}

        /// <summary>
        /// Any type outside these five codes, including the default 0, falls through to the
        /// undefined label.
        /// </summary>
        private string GetCustomTemplateTypeName(int type)
        {
            switch (type)
            {
                case 1: return "标准(100*180)";
                case 2: return "一联(76*130)";
                case 3: return "三联(100*180)";
                case 101: return "顺丰(100*150)";
                case 102: return "顺丰(100*210)";
                default:
                    return "未定义";
            }
        }

		private void btnRefresh_Click(object sender, EventArgs e)
		{
			LoadData();
			// Set even though the load runs in the background and may still fail.
			this.HasRefreshed = true;
		}

		// 列表选中发生变化
		private void listview1_SelectedIndexChanged(object sender, EventArgs e)
		{
			// With MultiSelect off, at most one row is selected; the buttons are reset first and
			// enabled again only when a row is still selected.
			this.SetButtonDisable();
			if (listview1.SelectedIndices.Count > 0)
			{
				btnEdit.Enabled = true;
				btnDelete.Enabled = true;
			}
		}

		// 控件状态切换
		private void SetButtonDisable()
		{
			this.btnEdit.Enabled = false;
			this.btnDelete.Enabled = false;
		}

		private void btnSetDef_Click(object sender, EventArgs e)
		{
			if (listview1.SelectedIndices.Count > 0)
			{
				
			}
		}

		private void btnEdit_Click(object sender, EventArgs e)
		{
			if (listview1.SelectedIndices.Count > 0)
			{
				// The selected row's Tag gives the record whose TemplateId is sent to the server.
				CustomTemplate temp = listview1.SelectedItems[0].Tag as CustomTemplate;

                System.ComponentModel.BackgroundWorker editWorker = new System.ComponentModel.BackgroundWorker();
                editWorker.DoWork += new DoWorkEventHandler(requestEditWorker_DoWork);
                editWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestEditWorker_RunWorkerCompleted);
                // Each click starts a new worker that carries the selected TemplateId, so repeated
                // clicks can run overlapping requests.
                editWorker.RunWorkerAsync(temp.TemplateId);
            }
        }

        /// <summary>
        /// Sends the template id and the machine id from HardwareInfo.GetSID to ask the server for
        /// a design link.
        /// </summary>
        private void requestEditWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient http = new MyWebClient();
            http.Encoding = Encoding.UTF8;
            NameValueCollection inputParams = new NameValueCollection();
            inputParams.Add("service", "ExpressService");
            inputParams.Add("action", "GetEditCustomTemplateUrl");
            inputParams.Add("param1", e.Argument.ToString());
            inputParams.Add("param2", HardwareInfo.GetSID());

            ResponseResult result = new ResponseResult();
            result.Text = http.Post(Utility.GetHttpServerAddress(), inputParams);
            result.Status = http.StatusCode;
            http = null;

            e.Result = result;
        }

        private void requestEditWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;

            Utility.CancelWait(this);

            ResponseError error = null;
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);

                if (error == null)
                {
                    JsonObject data = new JsonObject();

                    try
                    {
                        data.Import(new Jayrock.Json.JsonTextReader(new StringReader(result.Text)));

                        if (data.Contains("url"))
                        {
                            // Here "/do.aspx" is removed together with its slash, so the returned
                            // url is expected to begin with one; data["url"] is joined as an
                            // object and contributes its text.
                            string url = Utility.HttpServerAddress.Replace("/do.aspx", "") + data["url"];

                            // 打开浏览器
                            Utility.OpenWebUrl(url);

                            // The dialog shows the same URL, so it can be copied when the browser
                            // did not open it.
                            DlgCopyOAuth2Url dlg = new DlgCopyOAuth2Url();
                            dlg.Title = "模板设计链接";
                            dlg.OauthUrl = url;
                            dlg.ShowDialog(this);

                            // Raised because the template may be changed in the browser designer;
                            // the list itself is not reloaded here.
                            HasRefreshed = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        MessageBox.Show("解析数据出错：" + ex.Message);
                    }
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            if (listview1.SelectedIndices.Count > 0)
            {
                
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (listview1.SelectedIndices.Count > 0)
            {
                // Same busy guard as LoadData: while a delete is running, a second click does
                // nothing.
                if (requestDeleteWorker != null && requestDeleteWorker.IsBusy)
                {
                    return;
                }

                CustomTemplate temp = listview1.SelectedItems[0].Tag as CustomTemplate;

                string title = temp.TemplateName;
                // Published templates get a suffix in the confirmation, so the user sees the
                // status before deleting.
                if (temp.Status == 1) title += "(已发布)";

                if (Utility.ShowConfirmDialog("确定删除模板“" + title + "”吗？"))
                {
                    Utility.ShowWait(this);

                    if (requestDeleteWorker == null)
                    {
                        requestDeleteWorker = new BackgroundWorker();
                        requestDeleteWorker.DoWork += new DoWorkEventHandler(requestDeleteWorker_DoWork);
                        requestDeleteWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestDeleteWorker_RunWorkerCompleted);
                    }

                    // The TemplateId is passed as the worker argument rather than read from the
                    // selection inside DoWork, which runs off the UI thread.
                    requestDeleteWorker.RunWorkerAsync(temp.TemplateId);
                }
            }
        }

        private void requestDeleteWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient http = new MyWebClient();
            http.Encoding = Encoding.UTF8;
            NameValueCollection inputParams = new NameValueCollection();
            inputParams.Add("service", "ExpressService");
            inputParams.Add("action", "DeleteCustomTemplate");
            inputParams.Add("param1", e.Argument.ToString());

            ResponseResult result = new ResponseResult();
            result.Text = http.Post(Utility.GetHttpServerAddress(), inputParams);
            result.Status = http.StatusCode;
            http = null;

            e.Result = result;
        }

        private void requestDeleteWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;

            Utility.CancelWait(this);

            ResponseError error = null;
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);

                if (error == null)
                {
                    JsonObject data = new JsonObject();

                    try
                    {
                        data.Import(new Jayrock.Json.JsonTextReader(new StringReader(result.Text)));

                        // The server echoes the deleted id, and only that record is removed
                        // locally, so no full reload is needed; a non-numeric value makes
                        // int.Parse throw, and the catch below reports it.
                        if (data.Contains("templateId"))
                        {
                            int templateId = int.Parse(data["templateId"].ToString());
                            foreach (CustomTemplate item in templateList)
                            {
                                if (item.TemplateId == templateId)
                                {
                                    // The break right after Remove is needed, because continuing
                                    // the foreach over a modified list would throw
                                    // InvalidOperationException.
                                    templateList.Remove(item);
                                    bindList();
                                    this.HasRefreshed = true;
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        MessageBox.Show("解析数据出错：" + ex.Message);
                    }
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }
        
        private void btnAdd_Click(object sender, EventArgs e)
        {
            DlgCustomTemplateAdd dlg = new DlgCustomTemplateAdd();
            dlg.Platform = this.Platform;
            dlg.PlatformName = this.PlatformName;

            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                this.HasRefreshed = true;
                // Reuses the refresh handler so the new template appears; the load runs in the
                // background while the link dialog below is open.
                btnRefresh_Click(sender, e);

                // 如果模板设计器的链接不为空
                if (!string.IsNullOrEmpty(dlg.ResultDesignUrl))
                {
                    // 打开浏览器
                    Utility.OpenWebUrl(dlg.ResultDesignUrl);

                    // The same link dialog as the edit flow, shown only when the add dialog
                    // returned a design URL.
                    DlgCopyOAuth2Url urlDlg = new DlgCopyOAuth2Url();
                    urlDlg.Title = "模板设计链接";
                    urlDlg.OauthUrl = dlg.ResultDesignUrl;
                    urlDlg.ShowDialog(this);
                }
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FrmCustomTemplates_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

		private void btnHelp_Click(object sender, EventArgs e)
		{
			MessageBox.Show("有问题，请直接联系旺旺客服:shop_helpdesk01");
		}

        private void btnHide_Click(object sender, EventArgs e)
        {
        }

        private void listview1_DoubleClick(object sender, EventArgs e)
        {
            // A double-click goes to the edit handler, whose own selection check ignores a
            // double-click that leaves no row selected.
            btnEdit_Click(sender, e);
        }    }
}
