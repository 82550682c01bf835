/*
 * Edits which logistics companies get electronic waybill printing for shops of PlatformType.WX,
 * and whether those shops share one waybill identity. The constructor fills the shop list. Load
 * reads the saved site list and JSON options from UserSetting, falling back to AppCache system
 * settings, and ticks the matching check boxes. OK saves the ticked site codes as a comma list and
 * the options as JSON, adds each company's standard name to the enabled-company list, and posts
 * short values to the server in the background. When a post succeeds, the returned setting
 * replaces the cached one in AppCache.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Collections.Generic;
using Evmenia.DranoNo.DataProviders.Entities;
using System.ComponentModel;
using Jayrock.Json;
using System.IO;
using Evmenia.DranoNo.Windows.Trans;
using System.Collections.Specialized;
using Evmenia.DranoNo.Windows.Entities;
using System.Net;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgELogisticsWX : Form
    {
        /// <summary>
        /// Comma-separated site codes, each a check box name without "chk". It is read in Load; OK
        /// rebuilds the list from the boxes rather than from this field.
        /// </summary>
        private string wxELogistics = string.Empty;
        /// <summary>
        /// JSON options text kept from Load, so that OK can import it and keep any keys this dialog
        /// does not set.
        /// </summary>
        private string wxELogisticsOption = string.Empty;

        public DlgELogisticsWX()
        {
            InitializeComponent();

            // Only shops of PlatformType.WX are listed, by Nick. OK later looks that nick up again
            // with AppCache.FindTaobaoStatus.
            foreach (TaobaoStatus taobaoStatus in AppCache.TaobaoStatusList)
            {
                if (taobaoStatus.Platform == PlatformType.WX)
                {
                    cmbShop.Items.Add(taobaoStatus.Nick);
                }
            }
            if (cmbShop.Items.Count > 0)
            {
                cmbShop.SelectedIndex = 0;
            }
        }

        private void DlgELogisticsWX_Load(object sender, EventArgs e)
        {
            // With no shop the dialog closes at once, so the option handling below and OK's use of
            // cmbShop.SelectedItem never run on an empty combo.
            if (cmbShop.Items.Count <= 0)
            {
                MessageBox.Show("尚未关联微信小店店铺");
                this.Close();
                return;
            }
            cmbShop.SelectedIndex = 0;

            // Per-user values win. Only when the user's site list is empty are both values
            // replaced by the system settings, so a user option string is dropped in that case
            // too.
            wxELogistics = UserSetting.WXELogistics;
            wxELogisticsOption= UserSetting.WXELogisticsOption;
            if (string.IsNullOrEmpty(wxELogistics))
            {
                wxELogistics = AppCache.GetSystemSettingValue("WXELogistics", string.Empty);
                wxELogisticsOption = AppCache.GetSystemSettingValue("WXELogisticsOption", string.Empty);
            }

            // A box is ticked when its name minus "chk" passes Utility.ExistsString against the
            // saved list; for example, chkSTO is tested with "STO". Unmatched boxes keep their
            // designer state.
            for (int i = 0; i < grpCompany.Controls.Count; i++)
            {
                if (grpCompany.Controls[i] is CheckBox)
                {
                    CheckBox chk = grpCompany.Controls[i] as CheckBox;
                    string siteName = chk.Name.Replace("chk", string.Empty);
                    if (Utility.ExistsString(wxELogistics, siteName))
                    {
                        chk.Checked = true;
                    }
                }
            }

            // The options JSON holds UniformIdentity, OtherShop and OwnerId. A parse failure is
            // only logged, so the boxes stay as set above.
            if (!string.IsNullOrEmpty(wxELogisticsOption))
            {
                JsonObject jsonObj = new Jayrock.Json.JsonObject();
                try
                {
                    jsonObj.Import(new JsonTextReader(new StringReader(wxELogisticsOption)));
                    if (jsonObj.Contains("UniformIdentity"))
                    {
                        // bool.Parse throws on any text other than true or false, ignoring case;
                        // the catch below logs it.
                        chkUniformIdentity.Checked = bool.Parse(jsonObj["UniformIdentity"].ToString());
                        if (chkUniformIdentity.Checked)
                        {
                            if (jsonObj.Contains("OtherShop"))
                            {
                                string otherShop = jsonObj["OtherShop"].ToString();
                                if (string.IsNullOrEmpty(otherShop))
                                {
                                    // An empty or unknown OtherShop falls back to the first shop
                                    // rather than leaving no selection.
                                    cmbShop.SelectedIndex = 0;
                                }
                                else
                                {
                                    bool isFind = false;
                                    for (int j = 0; j < cmbShop.Items.Count; j++)
                                    {
                                      // The combo items are the nick strings added in the
                                      // constructor, so this is an exact, case-sensitive string
                                      // match.
                                      if (otherShop.Equals( cmbShop.Items[j]))
                                      {
                                          cmbShop.SelectedIndex = j;
                                          isFind = true;
                                          break;
                                      }
                                    }
                                    if (!isFind)
                                    {
                                        cmbShop.SelectedIndex = 0;
                                    }
                                }
                            }

                        }
                    }
                    else
                    {
                        // A missing key turns sharing off, overriding the designer default of
                        // checked. An empty option string leaves that default in place.
                        chkUniformIdentity.Checked = false;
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
            if (checkData())
            {
                // Each code is followed by a comma, e.g. "STO,YTO,"; with nothing ticked the saved
                // value is an empty string.
                StringBuilder sbSiteNames = new StringBuilder();
                List<string> logisticsCompanies = new List<string>();

                for (int i = 0; i < grpCompany.Controls.Count; i++)
                {
                    if (grpCompany.Controls[i] is CheckBox)
                    {
                        CheckBox chk = grpCompany.Controls[i] as CheckBox;

                        if (chk.Checked)
                        {

                            string siteName = chk.Name.Replace("chk", string.Empty);
                            sbSiteNames.Append(siteName);
                            sbSiteNames.Append(",");

                            // The box's display text, not its name, is mapped to the standard
                            // company name.
                            string logisticsCompany = AppCache.ToStdTopCompanyName(chk.Text);
                            logisticsCompanies.Add(logisticsCompany);
                        }
                    }
                }
                // The value is saved locally first. It is sent to the server only when shorter
                // than 500 characters, so a longer value is saved locally only.
                UserSetting.WXELogistics = sbSiteNames.ToString();
                UserSetting.SaveSettingValue("WXELogistics", UserSetting.WXELogistics);
                if (UserSetting.WXELogistics.Length < 500)
                {
                    SetSetting("WXELogistics", UserSetting.WXELogistics);
                }


                // Importing the earlier options keeps unrelated keys. When sharing is turned off,
                // only UniformIdentity is overwritten, and any earlier OtherShop and OwnerId
                // remain.
                JsonObject jsonObj = new Jayrock.Json.JsonObject();
                try
                {
                    if (!string.IsNullOrEmpty(wxELogisticsOption))
                    {
                        jsonObj.Import(new JsonTextReader(new StringReader(wxELogisticsOption)));
                    }

                    jsonObj.Put("UniformIdentity", chkUniformIdentity.Checked);
                    if (chkUniformIdentity.Checked)
                    {
                        string otherShop = cmbShop.SelectedItem.ToString();
                        jsonObj.Put("OtherShop", otherShop);
                        TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(otherShop);
                        // OwnerId is the UserId of the shop whose nick is selected.
                        jsonObj.Put("OwnerId", taobaoStatus.UserId);
                    }

                    UserSetting.WXELogisticsOption = jsonObj.ToString();
                    UserSetting.SaveSettingValue("WXELogisticsOption", UserSetting.WXELogisticsOption);
                    if (UserSetting.WXELogisticsOption.Length < 500)
                    {
                        SetSetting("WXELogisticsOption", UserSetting.WXELogisticsOption);
                    }


                    // Each company not yet enabled is appended, with a comma inserted only when
                    // the list is non-empty and lacks a trailing one, e.g. "A" plus "B" gives
                    // "A,B". The list is saved only when at least one box is ticked.
                    if (logisticsCompanies.Count > 0)
                    {
                        foreach (string s in logisticsCompanies)
                        {
                            if (!UserSetting.EnableLogisticeCompany(s))
                            {
                                if (UserSetting.EnableLogisticeCompanyList.Length > 0 && !UserSetting.EnableLogisticeCompanyList.EndsWith(","))
                                {
                                    UserSetting.EnableLogisticeCompanyList += ",";
                                }
                                UserSetting.EnableLogisticeCompanyList += s;
                            }
                        }
                        UserSetting.SaveSettingValue("EnableLogisticeCompanyList", UserSetting.EnableLogisticeCompanyList);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the options or the enabled list is only logged; the success
                    // message and the OK result still follow.
                    Utility.WriteLine(ex.ToString());
                }

                MessageBox.Show("设置成功，需重启【订单管理】窗口后生效\n\n使用说明：\n在订单管理窗口，点击【批量打单】按钮，\n将出现所钩选的物流公司电子面单");
                // Setting DialogResult closes the modal dialog, usually while the posts started
                // above are still running.
                this.DialogResult = DialogResult.OK;
            }
        }

        private bool checkData()
        {

            return true;
        }

        /// <summary>
        /// Shows the wait indicator, then posts on a background thread. OK can start two of these,
        /// one per key, each with its own worker.
        /// </summary>
        private void SetSetting(string key, string value)
        {
            Utility.ShowWait(this, null);
            BackgroundWorker requestWorker = new BackgroundWorker();

            requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);

            requestWorker.RunWorkerAsync(new string[] { key, value });
        }

        /// <summary>
        /// Runs off the UI thread. It posts the service, action, key and value as form fields, and
        /// returns the response text and status in e.Result. An exception here reaches the
        /// completion handler as e.Error.
        /// </summary>
        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "SecurityService");
            nvc.Add("action", "SetSettingValue");

            string[] param = e.Argument as string[];
            nvc.Add("param1", param[0]);
            nvc.Add("param2", param[1]);

            ResponseResult responseResult = new ResponseResult();
            responseResult.Text = client.Post(Utility.GetHttpServerAddress(), nvc);
            responseResult.Status = client.StatusCode;
            client = null;

            e.Result = responseResult;
        }

        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may already be disposed because OK closes it right after starting the
            // post; in that case neither the wait indicator nor the cache is touched.
            if (this.IsDisposed)
            {
                return;
            }
            // A worker error gives a null result, so only the wait indicator is cancelled.
            ResponseResult responseResult = e.Error == null ? e.Result as ResponseResult : null;
            Utility.CancelWait(this);

            ResponseError error = null;
            // Only a 200 response that parses without error updates the cache. The old entry for
            // the key is removed before the new one is added, so later
            // AppCache.GetSystemSettingValue calls, such as Load's fallback, see the server's
            // value.
            if (responseResult != null && responseResult.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(responseResult.Text);
                if (error == null)
                {
                    Evmenia.DranoNo.DataProviders.Entities.SystemSetting systemSetting = Evmenia.DranoNo.DataProviders.Entities.SystemSetting.ParseJSON(responseResult.Text);
                    if (systemSetting != null)
                    {
                        AppCache.RemoveSystemSetting(systemSetting.SettingKey);
                        AppCache.SystemSettingList.Add(systemSetting);
                    }
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // btnCancel is also the form's CancelButton, so Esc gives the same result.
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
           Utility.OpenWebUrl("https://support.weixin.qq.com/cgi-bin/mmsupportacctnodeweb-bin/pages/LGSfFz0ZhVQAQMSt");
        }

        private void cmbShop_SelectedIndexChanged(object sender, EventArgs e)
        {

        }


    }
}
