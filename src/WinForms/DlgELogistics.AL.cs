/*
 * Lets the user choose which carriers get electronic waybill printing for the Ali 1688 shops, and
 * whether one shop's waybill identity is shared. On load it reads the saved carrier list and JSON
 * options from user settings, falling back to system settings, and ticks the matching checkboxes.
 * On OK it rebuilds the list from the checked boxes and merges the shop choice into the earlier
 * options. It saves both values locally and sends short values to the server on a background
 * worker, whose reply refreshes the cached system setting. The chosen carriers are also added to
 * the enabled-company list.
 */
namespace Evmenia.DranoNo.Windows.WinForms
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Collections.Generic;
    using Jayrock.Json;
    using System.IO;
    using System.Text;
    using Jayrock.Json.Conversion;
    using Evmenia.DranoNo.Windows.Entities;
    using System.Net;
    using Evmenia.DranoNo.Windows.Trans;
    using Evmenia.DranoNo.DataProviders.Entities;
    using System.Collections.Specialized;

    /// <summary>
    /// 阿里电子面单
    /// </summary>
    public partial class DlgELogisticsAL : Form
    {
        /// <summary>
        /// Comma-separated carrier codes as stored; filled in Load and read there to tick
        /// checkboxes.
        /// </summary>
        private string alELogistics = string.Empty;
        /// <summary>
        /// JSON options text; btnOK_Click imports it as the base of the new options, so keys this
        /// form does not write are kept.
        /// </summary>
        private string alELogisticsOption = string.Empty;
        private Dictionary<string, PddToken> tokens = new Dictionary<string, PddToken>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public DlgELogisticsAL()
        {
            InitializeComponent();
            // Only stores whose Platform is Ali1688 are offered, so the combo may end up empty.
            foreach (TaobaoStatus ts in AppCache.TaobaoStatusList)
            {
                if (ts.Platform == (int)PlatformType.Ali1688)
                {
                    cmbShop.Items.Add(ts.Nick);
                }
            }
            if (cmbShop.Items.Count > 0)
            {
                this.cmbShop.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// With no Ali shop the dialog shows a message and closes before reading any settings.
        /// </summary>
        private void DlgELogisticsAL_Load(object sender, EventArgs e)
        {
            if (this.cmbShop.Items.Count <= 0)
            {
                MessageBox.Show("尚未关联阿里店铺");
                Close();
                return;
            }
            this.cmbShop.SelectedIndex = 0;
            this.alELogistics = UserSetting.ALELogistics;
            this.alELogisticsOption = UserSetting.ALELogisticsOption;
            // The fallback runs only when the user-level carrier list is empty, and it then
            // replaces the options too, even if user-level options were set.
            if (string.IsNullOrEmpty(this.alELogistics))
            {
                this.alELogistics = AppCache.GetSystemSettingValue("ALELogistics", string.Empty);
                this.alELogisticsOption = AppCache.GetSystemSettingValue("ALELogisticsOption", string.Empty);
            }
            //解析配置信息
            for (int i = 0; i < this.grpCompany.Controls.Count; i++)
            {
                if (this.grpCompany.Controls[i] is CheckBox)
                {
                    CheckBox chk = this.grpCompany.Controls[i] as CheckBox;
                    // A checkbox name minus "chk" is the carrier code, e.g. chkYTO gives "YTO";
                    // saving uses the same mapping, so renaming a checkbox changes the stored
                    // code.
                    string logisticsName = chk.Name.Replace("chk", string.Empty);
                    if (Utility.ExistsString(this.alELogistics, logisticsName))
                    {
                        chk.Checked = true;
                    }
                }
            }
            if (!string.IsNullOrEmpty(this.alELogisticsOption))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(this.alELogisticsOption)));
                    // A missing UniformIdentity key unchecks the box; a present one is parsed as a
                    // boolean.
                    if (json.Contains("UniformIdentity"))
                    {
                        chkUniformIdentity.Checked = bool.Parse(json["UniformIdentity"].ToString());
                        // OtherShop is only read when sharing is on; an empty name or a name not
                        // among the listed shops falls back to the first shop.
                        if (chkUniformIdentity.Checked && json.Contains("OtherShop"))
                        {
                            string shop = json["OtherShop"].ToString();
                            if (string.IsNullOrEmpty(shop))
                            {
                                this.cmbShop.SelectedIndex = 0;
                            }
                            else
                            {
                                bool found = false;
                                for (int i = 0; i < this.cmbShop.Items.Count; i++)
                                {
                                    if (shop.Equals(this.cmbShop.Items[i]))
                                    {
                                        this.cmbShop.SelectedIndex = i;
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
                        this.chkUniformIdentity.Checked = false;
                    }
                }
                catch (Exception ext)
                {
                    // Bad JSON or a non-boolean value is only logged; carrier checkboxes ticked
                    // above stay ticked.
                    Utility.WriteLine(ext.ToString());
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.checkData())
            {
                // Output has a trailing comma, e.g. YTO and ZTO checked gives "YTO,ZTO,"; controls
                // are walked in grpCompany order.
                StringBuilder sb = new StringBuilder();
                List<string> companyList = new List<string>();
                for (int i = 0; i < this.grpCompany.Controls.Count; i++)
                {
                    if (this.grpCompany.Controls[i] is CheckBox)
                    {
                        CheckBox chk = this.grpCompany.Controls[i] as CheckBox;
                        if (chk.Checked)
                        {
                            string logisticsName = chk.Name.Replace("chk", string.Empty);
                            sb.Append(logisticsName);
                            sb.Append(",");

                            // The display text is turned into the standard company name used by
                            // the enabled-company list.
                            string companyName = AppCache.ToStdTopCompanyName(chk.Text);
                            companyList.Add(companyName);
                        }
                    }
                }
                UserSetting.ALELogistics = sb.ToString();
                UserSetting.SaveSettingValue("ALELogistics", UserSetting.ALELogistics);
                // The local save always happens; the server copy is sent only when the text is
                // shorter than 500 characters.
                if (UserSetting.ALELogistics.Length < 500)
                {
                    SetSetting("ALELogistics", UserSetting.ALELogistics);
                }

                JsonObject json = new JsonObject();
                try
                {
                    // When sharing is off, OtherShop and OwnerId from the earlier options are left
                    // in the JSON; only UniformIdentity changes.
                    if (!string.IsNullOrEmpty(this.alELogisticsOption))
                    {
                        json.Import(new JsonTextReader(new StringReader(this.alELogisticsOption)));
                    }
                    json.Put("UniformIdentity", this.chkUniformIdentity.Checked);
                    if (this.chkUniformIdentity.Checked)
                    {
                        string shop = this.cmbShop.SelectedItem.ToString();
                        json.Put("OtherShop", shop);
                        TaobaoStatus shopInfo = AppCache.FindTaobaoStatus(shop);
                        // OwnerId is the user id of the shop found by the selected nick.
                        json.Put("OwnerId", shopInfo.UserId);
                    }

                    UserSetting.ALELogisticsOption = json.ToString();
                    UserSetting.SaveSettingValue("ALELogisticsOption", UserSetting.ALELogisticsOption);
                    if (UserSetting.ALELogisticsOption.Length < 500)
                    {
                        SetSetting("ALELogisticsOption", UserSetting.ALELogisticsOption);
                    }

                    if (companyList.Count > 0)
                    {
                        foreach (string companyName in companyList)
                        {
                            if (!(UserSetting.EnableLogisticeCompany(companyName)))
                            {
                                // A comma is added only between entries, so an empty list or one
                                // already ending in a comma gets no extra separator; companies
                                // already enabled are skipped, which avoids duplicates.
                                if (UserSetting.EnableLogisticeCompanyList.Length > 0 && !UserSetting.EnableLogisticeCompanyList.EndsWith(","))
                                {
                                    UserSetting.EnableLogisticeCompanyList += ",";
                                }
                                UserSetting.EnableLogisticeCompanyList += companyName;
                            }
                        }
                        UserSetting.SaveSettingValue("EnableLogisticeCompanyList", UserSetting.EnableLogisticeCompanyList);
                    }
                }
                catch (Exception ext)
                {
                    // An error while building or saving options is only logged; the success
                    // message and DialogResult.OK still follow.
                    Utility.WriteLine(ext.ToString());
                }
                MessageBox.Show("设置成功，需重启【订单管理】窗口后生效\n\n使用说明：\n在订单管理窗口，点击【批量打单】按钮，\n将出现所钩选的物流公司电子面单");

                // Setting DialogResult closes a modal dialog, possibly before the server replies
                // arrive.
                this.DialogResult = DialogResult.OK;
            }
        }

        private bool checkData()
        {
            return true;
        }

        /// <summary>
        /// 保存至服务器
        /// </summary>
        private void SetSetting(string key, string value)
        {
            // Each call starts its own worker and wait indicator, so one OK click can send two
            // requests, one per setting key.
            Utility.ShowWait(this, null);
            BackgroundWorker requestWorker = new BackgroundWorker();
            requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            requestWorker.RunWorkerAsync(new string[] { key, value });
        }

        /// <summary>
        /// Runs on a worker thread: the key and value from RunWorkerAsync become param1 and param2
        /// of a POST, and the HTTP status is kept with the reply text.
        /// </summary>
        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            NameValueCollection postValues = new NameValueCollection();
            postValues.Add("service", "SecurityService");
            postValues.Add("action", "SetSettingValue");
            string[] args = e.Argument as string[];
            postValues.Add("param1", args[0]);
            postValues.Add("param2", args[1]);

            ResponseResult rr = new ResponseResult();
            rr.Text = wc.Post(Utility.GetHttpServerAddress(), postValues);
            rr.Status = wc.StatusCode;
            wc = null;
            e.Result = rr;
        }

        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may already be closed when a reply comes back, so nothing is touched then.
            if (this.IsDisposed)
            {
                return;
            }
            // If the worker threw, rr is null and only the wait indicator is cleared.
            ResponseResult rr = e.Error == null ? e.Result as ResponseResult : null;
            Utility.CancelWait(this);
            ResponseError re = null;
            if (rr != null && rr.Status.Equals(HttpStatusCode.OK))
            {
                // The reply is first checked for an error; only a non-error reply is parsed as a
                // setting, which replaces the cached entry with the same key.
                re = Utility.ParseError(rr.Text);
                if (re == null)
                {
                    SystemSetting ss = SystemSetting.ParseJSON(rr.Text);
                    if (ss != null)
                    {
                        AppCache.RemoveSystemSetting(ss.SettingKey);
                        AppCache.SystemSettingList.Add(ss);
                    }
                }
            }
        }

        #region event handler

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Mirrors the button's designer DialogResult, which also closes the dialog.
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the carrier provider page in the browser.
            Utility.OpenWebUrl("https://waybill.wuliu.taobao.com/myServiceProviders.htm");
        }
        #endregion

        private void cmbShop_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
    }
}
