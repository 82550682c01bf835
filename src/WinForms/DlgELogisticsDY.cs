/*
 * Lets the user choose which carriers get electronic waybill printing for the listed shops, and
 * whether to share the waybill account of one chosen shop. The constructor fills the shop list.
 * Load restores the checked carriers and the JSON option text from the user setting, or from the
 * system setting as a fallback. OK saves both values locally and sends each to the server through
 * SetSetting when it is short enough. It also adds the carriers' standard names to the enabled
 * carrier list. A carrier's stored key is its checkbox name without the chk prefix, so renaming a
 * checkbox changes what is saved and matched.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.DataProviders;
using System.ComponentModel;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgELogisticsDY : Form
    {
        /// <summary>
        /// Comma-separated carrier keys as read in Load. OK rebuilds the list from the checkboxes
        /// instead of reading this field.
        /// </summary>
        string dyELogistics = string.Empty;
        /// <summary>
        /// JSON option text read in Load. OK imports it again as its starting point, so keys this
        /// dialog does not write keep their stored values.
        /// </summary>
        string dyELogisticsOption = string.Empty;
        Dictionary<string, PddToken> tokens = new Dictionary<string, PddToken>();

        public DlgELogisticsDY()
        {
            InitializeComponent();
            // Only statuses whose Platform equals 11 are listed, by nick. The first is
            // preselected, so SelectedItem is set before Load runs.
            foreach (TaobaoStatus status in AppCache.TaobaoStatusList)
            {
                if (status.Platform == 11)
                {
                    cmbShop.Items.Add(status.Nick);
                }
            }
            if (cmbShop.Items.Count > 0)
            {
                cmbShop.SelectedIndex = 0;
            }
        }

        #region DlgELogisticsDY_Load
        private void DlgELogisticsDY_Load(object sender, EventArgs e)
        {
            // With no listed shop the dialog shows a message and closes before any setting is
            // read.
            if (cmbShop.Items.Count <= 0)
            {
                MessageBox.Show("尚未关联抖店店铺");
                Close();
                return;
            }
            cmbShop.SelectedIndex = 0;


            dyELogistics = UserSetting.DYELogistics;
            dyELogisticsOption = UserSetting.DYELogisticsOption;
            // The system values are used only when the user has no carrier list of their own. Both
            // keys are then taken from the system setting, replacing any user option text.
            if (string.IsNullOrEmpty(dyELogistics))
            {
                dyELogistics = AppCache.GetSystemSettingValue("DYELogistics", string.Empty);
                dyELogisticsOption = AppCache.GetSystemSettingValue("DYELogisticsOption", string.Empty);
            }

            for (int i = 0; i < grpCompany.Controls.Count; i++)
            {
                if (grpCompany.Controls[i] is CheckBox)
                {
                    CheckBox chk = grpCompany.Controls[i] as CheckBox;
                    // For example, chkYTO gives YTO, and the box is checked when
                    // Utility.ExistsString finds that key in the stored list. Boxes are never
                    // unchecked here, so designer defaults remain.
                    string logistics = chk.Name.Replace("chk", string.Empty);
                    if (Utility.ExistsString(dyELogistics, logistics))
                    {
                        chk.Checked = true;
                    }
                }
            }
            if (!string.IsNullOrEmpty(dyELogisticsOption))
            {
                Jayrock.Json.JsonObject json = new Jayrock.Json.JsonObject();
                // A parse failure or a UniformIdentity value that Boolean.Parse rejects is logged,
                // and the controls keep whatever state was set before the failure.
                try
                {
                    json.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(dyELogisticsOption)));
                    if (json.Contains("UniformIdentity"))
                    {
                        chkUniformIdentity.Checked = Boolean.Parse(json["UniformIdentity"].ToString());
                        if (chkUniformIdentity.Checked && json.Contains("OtherShop"))
                        {
                            // The saved shop nick is matched against the listed items. If it is
                            // empty or no longer listed, the first shop is selected instead.
                            string otherShop = json["OtherShop"].ToString();
                            if (string.IsNullOrEmpty(otherShop))
                            {
                                cmbShop.SelectedIndex = 0;
                            }
                            else
                            {
                                bool isFound = false;
                                for (int ii = 0; ii < cmbShop.Items.Count; ii++)
                                {
                                    if (otherShop.Equals(cmbShop.Items[ii]))
                                    {
                                        cmbShop.SelectedIndex = ii;
                                        isFound = true;
                                        break;
                                    }
                                }
                                if (!isFound)
                                {
                                    cmbShop.SelectedIndex = 0;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Option text without a UniformIdentity key turns sharing off, overriding
                        // the designer's checked default.
                        chkUniformIdentity.Checked = false;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
        }
        #endregion

        #region btnOK_Click
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (checkData())
            {
                StringBuilder sb = new StringBuilder();
                List<string> logisticCompanyList = new List<string>();
                for (int i = 0; i < grpCompany.Controls.Count; i++)
                {
                    if (grpCompany.Controls[i] is CheckBox)
                    {
                        CheckBox chk = grpCompany.Controls[i] as CheckBox;
                        if (chk.Checked)
                        {
                            // Keys are appended in grpCompany.Controls order, each followed by a
                            // comma, so checking chkSTO and chkZTO stores "STO,ZTO,".
                            string logistics = chk.Name.Replace("chk", string.Empty);
                            sb.Append(logistics);
                            sb.Append(",");
                            
                            //关联 物流公司
                            string logisticCompany = AppCache.ToStdTopCompanyName(chk.Text);
                            logisticCompanyList.Add(logisticCompany);
                        }
                    }
                }
                UserSetting.DYELogistics = sb.ToString();
                UserSetting.SaveSettingValue("DYELogistics", UserSetting.DYELogistics);
                // The list is always saved locally, but it is sent to the server only when shorter
                // than 500 characters.
                if (UserSetting.DYELogistics.Length < 500)
                {
                    SetSetting("DYELogistics", UserSetting.DYELogistics);
                }

                Jayrock.Json.JsonObject json = new Jayrock.Json.JsonObject();
                try
                {
                    if (!string.IsNullOrEmpty(dyELogisticsOption))
                    {
                        // The stored options are imported first, so turning sharing off leaves any
                        // earlier OtherShop and OwnerId values in place. Only the keys written
                        // below are set.
                        json.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(dyELogisticsOption)));
                    }
                    json.Put("UniformIdentity", chkUniformIdentity.Checked);
                    if (chkUniformIdentity.Checked)
                    {
                        // OwnerId is the UserId of the cached status found for the chosen shop
                        // nick.
                        string otherShop = cmbShop.SelectedItem.ToString();
                        json.Put("OtherShop", otherShop);
                        TaobaoStatus status = AppCache.FindTaobaoStatus(otherShop);
                        json.Put("OwnerId", status.UserId);
                    }
                    UserSetting.DYELogisticsOption = json.ToString();
                    UserSetting.SaveSettingValue("DYELogisticsOption", UserSetting.DYELogisticsOption);
                    if (UserSetting.DYELogisticsOption.Length < 500)
                    {
                        SetSetting("DYELogisticsOption", UserSetting.DYELogisticsOption);
                    }

                    if (logisticCompanyList.Count > 0)
                    {
                        //保存 至可用的物流公司列表
                        foreach (string logisticCompany in logisticCompanyList)
                        {
                            // A standard name is appended only when
                            // UserSetting.EnableLogisticeCompany reports it missing. A comma is
                            // inserted first when the list is non-empty and lacks a trailing one,
                            // so "A" plus "B" becomes "A,B".
                            if (!UserSetting.EnableLogisticeCompany(logisticCompany))
                            {
                                if (UserSetting.EnableLogisticeCompanyList.Length > 0 && !UserSetting.EnableLogisticeCompanyList.EndsWith(","))
                                {
                                    UserSetting.EnableLogisticeCompanyList += ",";
                                }
                                UserSetting.EnableLogisticeCompanyList += logisticCompany;
                            }
                        }
                        UserSetting.SaveSettingValue("EnableLogisticeCompanyList", UserSetting.EnableLogisticeCompanyList);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in this block is only logged. The success message and the OK
                    // result below still follow.
                    Utility.WriteLine(ex.ToString());
                }
                MessageBox.Show("设置成功，需重启【订单管理】窗口后生效\n\n使用说明：\n在订单管理窗口，点击【批量打单】按钮，\n将出现所钩选的物流公司电子面单");
                // Setting DialogResult closes the modal dialog while the server requests started
                // above may still be running.
                this.DialogResult = DialogResult.OK;
            }
        }
        #endregion

        #region checkData
        private bool checkData()
        {
            return true;
        }
        #endregion

        #region SettingRequester
        private void SetSetting(string key, string value)
        {
            // Each call shows its own wait indicator and starts its own worker, so OK can have two
            // requests in flight, one per key.
            Utility.ShowWait(this, null);

            BackgroundWorker requestWorker = new BackgroundWorker();
            requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            requestWorker.RunWorkerAsync(new string[] { key, value });
        }

        /// <summary>
        /// Runs on a worker thread and touches no controls. It posts the key and value as param1
        /// and param2 of the SecurityService SetSettingValue action, then returns the response body
        /// and status code.
        /// </summary>
        void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Evmenia.DranoNo.Windows.Trans.MyWebClient client = new Evmenia.DranoNo.Windows.Trans.MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;

            System.Collections.Specialized.NameValueCollection inValues = new System.Collections.Specialized.NameValueCollection();
            inValues.Add("service", "SecurityService");
            inValues.Add("action", "SetSettingValue");

            string[] param = e.Argument as string[];
            inValues.Add("param1", param[0]);
            inValues.Add("param2", param[1]);

            Evmenia.DranoNo.Windows.Entities.ResponseResult result = new Evmenia.DranoNo.Windows.Entities.ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), inValues);
            result.Status = client.StatusCode;
            client = null;

            e.Result = result;
        }

        void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may be closed before the request finishes, so nothing on the disposed
            // form is touched.
            if (this.IsDisposed)
            {
                return;
            }

            // A request that threw yields a null result, so only the wait indicator is cleared.
            Evmenia.DranoNo.Windows.Entities.ResponseResult result = e.Error == null ? e.Result as Evmenia.DranoNo.Windows.Entities.ResponseResult : null;
            Utility.CancelWait(this);

            Evmenia.DranoNo.Windows.Entities.ResponseError error = null;
            if (result != null && result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // On HTTP 200 with no parsed error, the returned setting replaces any cached
                    // entry with the same key, so later AppCache reads see the new value.
                    SystemSetting setting = SystemSetting.ParseJSON(result.Text);
                    if (setting != null)
                    {
                        AppCache.RemoveSystemSetting(setting.SettingKey);
                        AppCache.SystemSettingList.Add(setting);
                    }
                }
            }
            
        }
        #endregion

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without saving anything. The designer also sets this result on btnCancel and
            // makes it the form's CancelButton, so Esc behaves the same.
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the carrier activation help article in the browser.
            Evmenia.DranoNo.Windows.Utility.OpenWebUrl("https://school.jinritemai.com/doudian/web/article/101756");
        }

        private void cmbShop_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
    }
}
