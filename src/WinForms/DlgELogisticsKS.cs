/*
 * Lets the user pick which logistics companies get electronic waybill printing for the linked
 * shops whose Platform is 12, and whether one of those shops' waybills is shared. On load, the
 * dialog restores the ticks from a comma-separated code list and a JSON option string, using the
 * user settings first and the system settings as a fallback. Each checkbox's name without "chk" is
 * its code. On OK, both values are written back to the user settings, and each is pushed to the
 * server through a BackgroundWorker when it is under 500 characters. The ticked companies are also
 * added to the enabled-company list, and each server reply replaces the matching cached system
 * setting.
 */
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
	public class DlgELogisticsKS : Form
	{
		private IContainer components = null;

		protected TableLayoutPanel pnlButtonBar;

		private FlowLayoutPanel flowLayoutPanel1;

		protected Button btnOK;

		protected Button btnCancel;

		private GroupBox grpCompany;

		private CheckBox chkZJS;

		private CheckBox chkYTO;

		private CheckBox chkUC;

		private CheckBox chkSTO;

		private CheckBox chkZTO;

		private CheckBox chkEMS;

		private CheckBox chkPOSTB;

		private CheckBox chkFAST;

		private CheckBox chkJDKD;

		private CheckBox chkUniformIdentity;

		private CheckBox chkCP449455;

		private CheckBox chkYUNDA;

		private CheckBox chkLB;

		private CheckBox chkEYB;

		private CheckBox chkAne56;

		private CheckBox chkDBKD;

		private ComboBox cmbShop;

		private LinkLabel btnHelp;

		private ToolTip toolTip1;

		private CheckBox chkSF;

		private CheckBox chkLE43020550;

		private CheckBox chkTTKDEX;

		private CheckBox chkKYSY;

		private CheckBox chkZYKD;

		private CheckBox chk2383545689_32;

		private CheckBox chk2744832184_543;

		private CheckBox chkFWSY;

		private CheckBox chkCP570969;

		/// <summary>
		/// Comma-separated company codes loaded in DlgELogisticsKS_Load; the save path rebuilds
		/// this list from the checkboxes rather than reading this field.
		/// </summary>
		private string ksELogistics = string.Empty;

		/// <summary>
		/// JSON option text loaded at Load time; btnOK_Click imports it again so that keys this
		/// dialog does not set are kept on save.
		/// </summary>
		private string ksELogisticsOption = string.Empty;

		public DlgELogisticsKS()
		{
			this.InitializeComponent();
			// Only shops whose Platform equals 12 are listed, by Nick; DlgELogisticsKS_Load relies
			// on this list being non-empty.
			foreach (TaobaoStatus taobaoStatus in AppCache.TaobaoStatusList)
			{
				bool otherPlatform = taobaoStatus.Platform != 12;
				if (!otherPlatform)
				{
					this.cmbShop.Items.Add(taobaoStatus.Nick);
				}
			}
            if (this.cmbShop.Items.Count > 0)
            {
                this.cmbShop.SelectedIndex = 0;
            }
        }

        private void DlgELogisticsKS_Load(object sender, EventArgs e)
        {
            // With no matching shop the dialog closes at once, so later code can assume cmbShop
            // has at least one item and SelectedItem is never null.
            if (this.cmbShop.Items.Count <= 0)
            {
                MessageBox.Show("尚未关联快手店铺");
                base.Close();
                return;
            }
            this.cmbShop.SelectedIndex = 0;
            this.ksELogistics = Evmenia.DranoNo.Windows.UserSetting.KSELogistics;
            this.ksELogisticsOption = Evmenia.DranoNo.Windows.UserSetting.KSELogisticsOption;
            // The system settings are used only when the user value is empty; both keys come from
            // the same source so the list and option stay paired.
            if (string.IsNullOrEmpty(this.ksELogistics))
            {
                this.ksELogistics = AppCache.GetSystemSettingValue("KSELogistics", string.Empty);
                this.ksELogisticsOption = AppCache.GetSystemSettingValue("KSELogisticsOption", string.Empty);
            }
            for (int i = 0; i < this.grpCompany.Controls.Count; i++)
            {
                if (this.grpCompany.Controls[i] is CheckBox)
                {
                    CheckBox checkBox = this.grpCompany.Controls[i] as CheckBox;
                    // For example, chkCP449455 gives code "CP449455", which is matched against the
                    // saved list by Utility.ExistsString.
                    string code = checkBox.Name.Replace("chk", string.Empty);
                    if (Utility.ExistsString(this.ksELogistics, code))
                    {
                        checkBox.Checked = true;
                    }
                }
            }
            // An empty option string leaves chkUniformIdentity at its designer default of checked.
            if (!string.IsNullOrEmpty(this.ksELogisticsOption))
            {
                Jayrock.Json.JsonObject jsonObject = new Jayrock.Json.JsonObject();
                try
                {
                    jsonObject.Import(new Jayrock.Json.JsonTextReader(new StringReader(this.ksELogisticsOption)));
                    if (jsonObject.Contains("UniformIdentity"))
                    {
                        // bool.Parse throws on anything other than a true/false text; the catch
                        // below logs it and leaves the remaining controls as they are.
                        this.chkUniformIdentity.Checked = bool.Parse(jsonObject["UniformIdentity"].ToString());
                        if (this.chkUniformIdentity.Checked && jsonObject.Contains("OtherShop"))
                        {
                            string otherShop = jsonObject["OtherShop"].ToString();
                            // An empty or unknown saved shop falls back to the first listed shop.
                            if (string.IsNullOrEmpty(otherShop))
                            {
                                this.cmbShop.SelectedIndex = 0;
                            }
                            else
                            {
                                bool found = false;
                                for (int j = 0; j < this.cmbShop.Items.Count; j++)
                                {
                                    if (otherShop.Equals(this.cmbShop.Items[j]))
                                    {
                                        this.cmbShop.SelectedIndex = j;
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                {
                                    this.cmbShop.SelectedIndex = 0;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A JSON object without UniformIdentity turns sharing off, unlike an empty
                        // option string.
                        this.chkUniformIdentity.Checked = false;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.checkData())
            {
                StringBuilder stringBuilder = new StringBuilder();
                List<string> companyNames = new List<string>();
                // Codes follow grpCompany.Controls order, not screen order. With chkYUNDA and
                // chkSTO ticked, the result is "YUNDA,STO,", trailing comma included. Disabled
                // checkboxes are still saved if they are checked.
                for (int i = 0; i < this.grpCompany.Controls.Count; i++)
                {
                    if (this.grpCompany.Controls[i] is CheckBox)
                    {
                        CheckBox checkBox = this.grpCompany.Controls[i] as CheckBox;
                        if (checkBox.Checked)
                        {
                            string code = checkBox.Name.Replace("chk", string.Empty);
                            stringBuilder.Append(code);
                            stringBuilder.Append(",");
                            string companyName = AppCache.ToStdTopCompanyName(checkBox.Text);
                            companyNames.Add(companyName);
                        }
                    }
                }
                Evmenia.DranoNo.Windows.UserSetting.KSELogistics = stringBuilder.ToString();
                Evmenia.DranoNo.Windows.UserSetting.SaveSettingValue("KSELogistics", Evmenia.DranoNo.Windows.UserSetting.KSELogistics);
                // Only values shorter than 500 characters are sent to the server; longer ones are
                // kept in the user settings alone.
                if (Evmenia.DranoNo.Windows.UserSetting.KSELogistics.Length < 500)
                {
                    this.SetSetting("KSELogistics", Evmenia.DranoNo.Windows.UserSetting.KSELogistics);
                }
                Jayrock.Json.JsonObject jsonObject = new Jayrock.Json.JsonObject();
                try
                {
                    if (!string.IsNullOrEmpty(this.ksELogisticsOption))
                    {
                        // Importing the previous JSON first keeps its other keys. When sharing is
                        // turned off, an earlier OtherShop and OwnerId stay in the object because
                        // Put only overwrites.
                        jsonObject.Import(new Jayrock.Json.JsonTextReader(new StringReader(this.ksELogisticsOption)));
                    }
                    jsonObject.Put("UniformIdentity", this.chkUniformIdentity.Checked);
                    if (this.chkUniformIdentity.Checked)
                    {
                        // SelectedItem is a shop Nick; FindTaobaoStatus maps it back to the UserId
                        // stored as OwnerId.
                        string otherShop = this.cmbShop.SelectedItem.ToString();
                        jsonObject.Put("OtherShop", otherShop);
                        TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(otherShop);
                        jsonObject.Put("OwnerId", taobaoStatus.UserId);
                    }
                    Evmenia.DranoNo.Windows.UserSetting.KSELogisticsOption = jsonObject.ToString();
                    Evmenia.DranoNo.Windows.UserSetting.SaveSettingValue("KSELogisticsOption", Evmenia.DranoNo.Windows.UserSetting.KSELogisticsOption);
                    if (Evmenia.DranoNo.Windows.UserSetting.KSELogisticsOption.Length < 500)
                    {
                        this.SetSetting("KSELogisticsOption", Evmenia.DranoNo.Windows.UserSetting.KSELogisticsOption);
                    }
                    if (companyNames.Count > 0)
                    {
                        foreach (string companyName in companyNames)
                        {
                            if (!Evmenia.DranoNo.Windows.UserSetting.EnableLogisticeCompany(companyName))
                            {
                                // A separator is added only between entries. List "A" plus name
                                // "B" becomes "A,B", "A," becomes "A,B", and an empty list becomes
                                // just "B".
                                if (Evmenia.DranoNo.Windows.UserSetting.EnableLogisticeCompanyList.Length > 0 && !Evmenia.DranoNo.Windows.UserSetting.EnableLogisticeCompanyList.EndsWith(","))
                                {
                                    Evmenia.DranoNo.Windows.UserSetting.EnableLogisticeCompanyList += ",";
                                }
                                Evmenia.DranoNo.Windows.UserSetting.EnableLogisticeCompanyList += companyName;
                            }
                        }
                        Evmenia.DranoNo.Windows.UserSetting.SaveSettingValue("EnableLogisticeCompanyList", Evmenia.DranoNo.Windows.UserSetting.EnableLogisticeCompanyList);
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
                MessageBox.Show("设置成功，需重启【订单管理】窗口后生效\n\n使用说明：\n在订单管理窗口，点击【批量打单】按钮，\n将出现所钩选的物流公司电子面单");
                // DialogResult is set right after the requests start, so the form may close before
                // they finish; the completed handler checks IsDisposed for this reason.
                base.DialogResult = DialogResult.OK;
            }
        }
        private bool checkData()
        {
            // Accepts every input, so btnOK_Click always goes on to save.
            return true;
        }

        /// <summary>
        /// Each call starts its own worker and wait indicator; btnOK_Click may call this twice in a
        /// row, and each completion cancels one wait.
        /// </summary>
        private void SetSetting(string key, string value)
        {
            Utility.ShowWait(this, null);
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += new DoWorkEventHandler(this.requestWorker_DoWork);
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.requestWorker_RunWorkerCompleted);
            backgroundWorker.RunWorkerAsync(new string[]
            {
                key,
                value
            });
        }

        /// <summary>
        /// Runs on a worker thread and touches no controls. It posts
        /// SecurityService/SetSettingValue with the key and value as param1 and param2, and returns
        /// the response text and HTTP status. An exception here reaches the completed handler as
        /// e.Error.
        /// </summary>
        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient myWebClient = new MyWebClient();
            myWebClient.Encoding = Encoding.UTF8;
            NameValueCollection nameValueCollection = new NameValueCollection();
            nameValueCollection.Add("service", "SecurityService");
            nameValueCollection.Add("action", "SetSettingValue");
            string[] args = e.Argument as string[];
            nameValueCollection.Add("param1", args[0]);
            nameValueCollection.Add("param2", args[1]);
            ResponseResult result = new ResponseResult
            {
                Text = myWebClient.Post(Utility.GetHttpServerAddress(), nameValueCollection),
                Status = myWebClient.StatusCode
            };
            myWebClient = null;
            e.Result = result;
        }

        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!base.IsDisposed)
            {
                // Reading e.Result when the worker failed would throw, so a failed request is
                // treated as no response.
                ResponseResult responseResult = e.Error == null ? e.Result as ResponseResult : null;
                Utility.CancelWait(this);
                ResponseError responseError = null;
                // The cache is updated only for a 200 status whose body Utility.ParseError finds
                // no error in and that parses as a SystemSetting.
                if (responseResult != null && responseResult.Status.Equals(HttpStatusCode.OK))
                {
                    responseError = Utility.ParseError(responseResult.Text);
                    if (responseError == null)
                    {
                        Evmenia.DranoNo.DataProviders.Entities.SystemSetting systemSetting = Evmenia.DranoNo.DataProviders.Entities.SystemSetting.ParseJSON(responseResult.Text);
                        if (systemSetting != null)
                        {
                            // Removing the old entry before adding keeps a single cached setting
                            // per key.
                            AppCache.RemoveSystemSetting(systemSetting.SettingKey);
                            AppCache.SystemSettingList.Add(systemSetting);
                        }
                    }
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal dialog without saving anything.
            base.DialogResult = DialogResult.Cancel;
        }

        private void btnHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the help page through Utility.OpenWebUrl.
            Utility.OpenWebUrl("https://docs.qingque.cn/d/home/eZQB1vXxzAdIZIlobyrxWkTW3");
        }

        private void cmbShop_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

		/// <summary>
		/// Builds the layout. chkUC, chkFAST, chkTTKDEX, chkKYSY, chk2744832184_543 and
		/// chk2383545689_32 are disabled, so the user cannot toggle them, but Load can still tick
		/// them. cmbShop is a DropDownList, so its selection is always one of the added Nick
		/// entries.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpCompany = new System.Windows.Forms.GroupBox();
            this.chkCP570969 = new System.Windows.Forms.CheckBox();
            this.chkFWSY = new System.Windows.Forms.CheckBox();
            this.chk2383545689_32 = new System.Windows.Forms.CheckBox();
            this.chkZYKD = new System.Windows.Forms.CheckBox();
            this.chkYUNDA = new System.Windows.Forms.CheckBox();
            this.chkCP449455 = new System.Windows.Forms.CheckBox();
            this.chkJDKD = new System.Windows.Forms.CheckBox();
            this.chkLB = new System.Windows.Forms.CheckBox();
            this.chkEMS = new System.Windows.Forms.CheckBox();
            this.chkAne56 = new System.Windows.Forms.CheckBox();
            this.chkEYB = new System.Windows.Forms.CheckBox();
            this.chkTTKDEX = new System.Windows.Forms.CheckBox();
            this.chkLE43020550 = new System.Windows.Forms.CheckBox();
            this.chkPOSTB = new System.Windows.Forms.CheckBox();
            this.chkFAST = new System.Windows.Forms.CheckBox();
            this.chkSTO = new System.Windows.Forms.CheckBox();
            this.chk2744832184_543 = new System.Windows.Forms.CheckBox();
            this.chkKYSY = new System.Windows.Forms.CheckBox();
            this.chkSF = new System.Windows.Forms.CheckBox();
            this.chkDBKD = new System.Windows.Forms.CheckBox();
            this.chkZTO = new System.Windows.Forms.CheckBox();
            this.chkUC = new System.Windows.Forms.CheckBox();
            this.chkZJS = new System.Windows.Forms.CheckBox();
            this.chkYTO = new System.Windows.Forms.CheckBox();
            this.chkUniformIdentity = new System.Windows.Forms.CheckBox();
            this.cmbShop = new System.Windows.Forms.ComboBox();
            this.btnHelp = new System.Windows.Forms.LinkLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.grpCompany.SuspendLayout();
            this.SuspendLayout();
            // pnlButtonBar
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(15, 419);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.Size = new System.Drawing.Size(628, 122);
            this.pnlButtonBar.TabIndex = 5;
            // flowLayoutPanel1
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(113, 10);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(402, 102);
            this.flowLayoutPanel1.TabIndex = 0;
            // btnOK
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(18, 18);
            this.btnOK.Margin = new System.Windows.Forms.Padding(18);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(165, 66);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "确定(&A)";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // btnCancel
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(219, 18);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(18);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(165, 66);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // grpCompany
            this.grpCompany.Controls.Add(this.chkCP570969);
            this.grpCompany.Controls.Add(this.chkFWSY);
            this.grpCompany.Controls.Add(this.chk2383545689_32);
            this.grpCompany.Controls.Add(this.chkZYKD);
            this.grpCompany.Controls.Add(this.chkYUNDA);
            this.grpCompany.Controls.Add(this.chkCP449455);
            this.grpCompany.Controls.Add(this.chkJDKD);
            this.grpCompany.Controls.Add(this.chkLB);
            this.grpCompany.Controls.Add(this.chkEMS);
            this.grpCompany.Controls.Add(this.chkAne56);
            this.grpCompany.Controls.Add(this.chkEYB);
            this.grpCompany.Controls.Add(this.chkTTKDEX);
            this.grpCompany.Controls.Add(this.chkLE43020550);
            this.grpCompany.Controls.Add(this.chkPOSTB);
            this.grpCompany.Controls.Add(this.chkFAST);
            this.grpCompany.Controls.Add(this.chkSTO);
            this.grpCompany.Controls.Add(this.chk2744832184_543);
            this.grpCompany.Controls.Add(this.chkKYSY);
            this.grpCompany.Controls.Add(this.chkSF);
            this.grpCompany.Controls.Add(this.chkDBKD);
            this.grpCompany.Controls.Add(this.chkZTO);
            this.grpCompany.Controls.Add(this.chkUC);
            this.grpCompany.Controls.Add(this.chkZJS);
            this.grpCompany.Controls.Add(this.chkYTO);
            this.grpCompany.Location = new System.Drawing.Point(20, 19);
            this.grpCompany.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.grpCompany.Name = "grpCompany";
            this.grpCompany.Padding = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.grpCompany.Size = new System.Drawing.Size(618, 350);
            this.grpCompany.TabIndex = 6;
            this.grpCompany.TabStop = false;
            this.grpCompany.Text = "请选择要开通电子面单打印的物流公司";
            // chkCP570969
            this.chkCP570969.AutoSize = true;
            this.chkCP570969.Location = new System.Drawing.Point(442, 312);
            this.chkCP570969.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCP570969.Name = "chkCP570969";
            this.chkCP570969.Size = new System.Drawing.Size(120, 25);
            this.chkCP570969.TabIndex = 5;
            this.chkCP570969.Text = "丹鸟快递";
            this.chkCP570969.UseVisualStyleBackColor = true;
            // chkFWSY
            this.chkFWSY.AutoSize = true;
            this.chkFWSY.Location = new System.Drawing.Point(222, 275);
            this.chkFWSY.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkFWSY.Name = "chkFWSY";
            this.chkFWSY.Size = new System.Drawing.Size(120, 25);
            this.chkFWSY.TabIndex = 4;
            this.chkFWSY.Text = "丰网速运";
            this.chkFWSY.UseVisualStyleBackColor = true;
            // chk2383545689_32
            this.chk2383545689_32.AutoSize = true;
            this.chk2383545689_32.Enabled = false;
            this.chk2383545689_32.Location = new System.Drawing.Point(442, 273);
            this.chk2383545689_32.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chk2383545689_32.Name = "chk2383545689_32";
            this.chk2383545689_32.Size = new System.Drawing.Size(120, 25);
            this.chk2383545689_32.TabIndex = 3;
            this.chk2383545689_32.Text = "九曳鲜配";
            this.chk2383545689_32.UseVisualStyleBackColor = true;
            // chkZYKD
            this.chkZYKD.AutoSize = true;
            this.chkZYKD.Location = new System.Drawing.Point(222, 236);
            this.chkZYKD.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkZYKD.Name = "chkZYKD";
            this.chkZYKD.Size = new System.Drawing.Size(120, 25);
            this.chkZYKD.TabIndex = 2;
            this.chkZYKD.Text = "众邮快递";
            this.chkZYKD.UseVisualStyleBackColor = true;
            // chkYUNDA
            this.chkYUNDA.AutoSize = true;
            this.chkYUNDA.Location = new System.Drawing.Point(26, 82);
            this.chkYUNDA.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkYUNDA.Name = "chkYUNDA";
            this.chkYUNDA.Size = new System.Drawing.Size(120, 25);
            this.chkYUNDA.TabIndex = 1;
            this.chkYUNDA.Text = "韵达快递";
            this.chkYUNDA.UseVisualStyleBackColor = true;
            // chkCP449455
            this.chkCP449455.AutoSize = true;
            this.chkCP449455.Location = new System.Drawing.Point(26, 158);
            this.chkCP449455.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCP449455.Name = "chkCP449455";
            this.chkCP449455.Size = new System.Drawing.Size(120, 25);
            this.chkCP449455.TabIndex = 1;
            this.chkCP449455.Text = "京广速递";
            this.chkCP449455.UseVisualStyleBackColor = true;
            // chkJDKD
            this.chkJDKD.AutoSize = true;
            this.chkJDKD.Location = new System.Drawing.Point(222, 197);
            this.chkJDKD.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkJDKD.Name = "chkJDKD";
            this.chkJDKD.Size = new System.Drawing.Size(120, 25);
            this.chkJDKD.TabIndex = 0;
            this.chkJDKD.Text = "京东快递";
            this.chkJDKD.UseVisualStyleBackColor = true;
            // chkLB
            this.chkLB.AutoSize = true;
            this.chkLB.Location = new System.Drawing.Point(442, 234);
            this.chkLB.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkLB.Name = "chkLB";
            this.chkLB.Size = new System.Drawing.Size(120, 25);
            this.chkLB.TabIndex = 0;
            this.chkLB.Text = "极兔速递";
            this.chkLB.UseVisualStyleBackColor = true;
            // chkEMS
            this.chkEMS.AutoSize = true;
            this.chkEMS.Location = new System.Drawing.Point(442, 119);
            this.chkEMS.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkEMS.Name = "chkEMS";
            this.chkEMS.Size = new System.Drawing.Size(69, 25);
            this.chkEMS.TabIndex = 0;
            this.chkEMS.Text = "EMS";
            this.chkEMS.UseVisualStyleBackColor = true;
            // chkAne56
            this.chkAne56.AutoSize = true;
            this.chkAne56.Location = new System.Drawing.Point(222, 159);
            this.chkAne56.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkAne56.Name = "chkAne56";
            this.chkAne56.Size = new System.Drawing.Size(120, 25);
            this.chkAne56.TabIndex = 0;
            this.chkAne56.Text = "安能快递";
            this.chkAne56.UseVisualStyleBackColor = true;
            // chkEYB
            this.chkEYB.AutoSize = true;
            this.chkEYB.Location = new System.Drawing.Point(442, 196);
            this.chkEYB.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkEYB.Name = "chkEYB";
            this.chkEYB.Size = new System.Drawing.Size(162, 25);
            this.chkEYB.TabIndex = 0;
            this.chkEYB.Text = "邮政电商标快";
            this.chkEYB.UseVisualStyleBackColor = true;
            // chkTTKDEX
            this.chkTTKDEX.AutoSize = true;
            this.chkTTKDEX.Enabled = false;
            this.chkTTKDEX.Location = new System.Drawing.Point(442, 82);
            this.chkTTKDEX.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkTTKDEX.Name = "chkTTKDEX";
            this.chkTTKDEX.Size = new System.Drawing.Size(120, 25);
            this.chkTTKDEX.TabIndex = 0;
            this.chkTTKDEX.Text = "天天快递";
            this.chkTTKDEX.UseVisualStyleBackColor = true;
            // chkLE43020550
            this.chkLE43020550.AutoSize = true;
            this.chkLE43020550.Location = new System.Drawing.Point(222, 312);
            this.chkLE43020550.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkLE43020550.Name = "chkLE43020550";
            this.chkLE43020550.Size = new System.Drawing.Size(120, 25);
            this.chkLE43020550.TabIndex = 0;
            this.chkLE43020550.Text = "笨鸟速运";
            this.chkLE43020550.UseVisualStyleBackColor = true;
            // chkPOSTB
            this.chkPOSTB.AutoSize = true;
            this.chkPOSTB.Location = new System.Drawing.Point(222, 82);
            this.chkPOSTB.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkPOSTB.Name = "chkPOSTB";
            this.chkPOSTB.Size = new System.Drawing.Size(162, 25);
            this.chkPOSTB.TabIndex = 0;
            this.chkPOSTB.Text = "邮政快递包裹";
            this.chkPOSTB.UseVisualStyleBackColor = true;
            // chkFAST
            this.chkFAST.AutoSize = true;
            this.chkFAST.Enabled = false;
            this.chkFAST.Location = new System.Drawing.Point(222, 121);
            this.chkFAST.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkFAST.Name = "chkFAST";
            this.chkFAST.Size = new System.Drawing.Size(120, 25);
            this.chkFAST.TabIndex = 0;
            this.chkFAST.Text = "快捷快递";
            this.chkFAST.UseVisualStyleBackColor = true;
            // chkSTO
            this.chkSTO.AutoSize = true;
            this.chkSTO.Location = new System.Drawing.Point(26, 44);
            this.chkSTO.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkSTO.Name = "chkSTO";
            this.chkSTO.Size = new System.Drawing.Size(120, 25);
            this.chkSTO.TabIndex = 0;
            this.chkSTO.Tag = "";
            this.chkSTO.Text = "申通快递";
            this.chkSTO.UseVisualStyleBackColor = true;
            // chk2744832184_543
            this.chk2744832184_543.AutoSize = true;
            this.chk2744832184_543.Enabled = false;
            this.chk2744832184_543.Location = new System.Drawing.Point(26, 312);
            this.chk2744832184_543.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chk2744832184_543.Name = "chk2744832184_543";
            this.chk2744832184_543.Size = new System.Drawing.Size(120, 25);
            this.chk2744832184_543.TabIndex = 0;
            this.chk2744832184_543.Text = "壹米滴答";
            this.chk2744832184_543.UseVisualStyleBackColor = true;
            // chkKYSY
            this.chkKYSY.AutoSize = true;
            this.chkKYSY.Enabled = false;
            this.chkKYSY.Location = new System.Drawing.Point(26, 273);
            this.chkKYSY.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkKYSY.Name = "chkKYSY";
            this.chkKYSY.Size = new System.Drawing.Size(120, 25);
            this.chkKYSY.TabIndex = 0;
            this.chkKYSY.Text = "跨越速运";
            this.chkKYSY.UseVisualStyleBackColor = true;
            // chkSF
            this.chkSF.AutoSize = true;
            this.chkSF.Location = new System.Drawing.Point(26, 234);
            this.chkSF.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkSF.Name = "chkSF";
            this.chkSF.Size = new System.Drawing.Size(120, 25);
            this.chkSF.TabIndex = 0;
            this.chkSF.Text = "顺丰速递";
            this.chkSF.UseVisualStyleBackColor = true;
            // chkDBKD
            this.chkDBKD.AutoSize = true;
            this.chkDBKD.Location = new System.Drawing.Point(26, 196);
            this.chkDBKD.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkDBKD.Name = "chkDBKD";
            this.chkDBKD.Size = new System.Drawing.Size(120, 25);
            this.chkDBKD.TabIndex = 0;
            this.chkDBKD.Text = "德邦快递";
            this.chkDBKD.UseVisualStyleBackColor = true;
            // chkZTO
            this.chkZTO.AutoSize = true;
            this.chkZTO.Location = new System.Drawing.Point(442, 44);
            this.chkZTO.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkZTO.Name = "chkZTO";
            this.chkZTO.Size = new System.Drawing.Size(120, 25);
            this.chkZTO.TabIndex = 0;
            this.chkZTO.Text = "中通快递";
            this.chkZTO.UseVisualStyleBackColor = true;
            // chkUC
            this.chkUC.AutoSize = true;
            this.chkUC.Enabled = false;
            this.chkUC.Location = new System.Drawing.Point(26, 119);
            this.chkUC.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkUC.Name = "chkUC";
            this.chkUC.Size = new System.Drawing.Size(120, 25);
            this.chkUC.TabIndex = 0;
            this.chkUC.Text = "优速快递";
            this.chkUC.UseVisualStyleBackColor = true;
            // chkZJS
            this.chkZJS.AutoSize = true;
            this.chkZJS.Location = new System.Drawing.Point(442, 158);
            this.chkZJS.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkZJS.Name = "chkZJS";
            this.chkZJS.Size = new System.Drawing.Size(99, 25);
            this.chkZJS.TabIndex = 0;
            this.chkZJS.Text = "宅急送";
            this.chkZJS.UseVisualStyleBackColor = true;
            // chkYTO
            this.chkYTO.AutoSize = true;
            this.chkYTO.Location = new System.Drawing.Point(222, 44);
            this.chkYTO.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkYTO.Name = "chkYTO";
            this.chkYTO.Size = new System.Drawing.Size(120, 25);
            this.chkYTO.TabIndex = 0;
            this.chkYTO.Text = "圆通速递";
            this.chkYTO.UseVisualStyleBackColor = true;
            // chkUniformIdentity
            this.chkUniformIdentity.AutoSize = true;
            this.chkUniformIdentity.Checked = true;
            this.chkUniformIdentity.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUniformIdentity.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chkUniformIdentity.Location = new System.Drawing.Point(28, 389);
            this.chkUniformIdentity.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkUniformIdentity.Name = "chkUniformIdentity";
            this.chkUniformIdentity.Size = new System.Drawing.Size(168, 25);
            this.chkUniformIdentity.TabIndex = 0;
            this.chkUniformIdentity.Text = "共享电子面单";
            this.chkUniformIdentity.UseVisualStyleBackColor = true;
            // cmbShop
            this.cmbShop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbShop.FormattingEnabled = true;
            this.cmbShop.Location = new System.Drawing.Point(211, 382);
            this.cmbShop.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbShop.Name = "cmbShop";
            this.cmbShop.Size = new System.Drawing.Size(301, 29);
            this.cmbShop.TabIndex = 10;
            this.cmbShop.SelectedIndexChanged += new System.EventHandler(this.cmbShop_SelectedIndexChanged);
            // btnHelp
            this.btnHelp.AutoSize = true;
            this.btnHelp.Location = new System.Drawing.Point(526, 388);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(105, 21);
            this.btnHelp.TabIndex = 11;
            this.btnHelp.TabStop = true;
            this.btnHelp.Text = "如何开通?";
            this.toolTip1.SetToolTip(this.btnHelp, "前往开通京东版电子面单");
            this.btnHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnHelp_LinkClicked);
            // DlgELogisticsKS
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(658, 555);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.cmbShop);
            this.Controls.Add(this.chkUniformIdentity);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.grpCompany);
            this.Icon = Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgELogisticsKS";
            this.Padding = new System.Windows.Forms.Padding(15, 14, 15, 14);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "快手电子面单配置";
            this.Load += new System.EventHandler(this.DlgELogisticsKS_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.grpCompany.ResumeLayout(false);
            this.grpCompany.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
	}
}
