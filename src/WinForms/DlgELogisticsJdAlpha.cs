/*
 * Lets the user choose the couriers whose electronic waybills are printed for JD shops, and
 * whether one JD shop's waybill identity is shared. The constructor fills the shop list from
 * cached JD stores. On load the dialog closes if that list is empty; otherwise it restores the
 * ticks and the sharing choice from user settings, or from system settings when the user's courier
 * list is blank. On OK, checkData first fetches a vendor code when sharing is on. The comma-joined
 * courier codes and a JSON options string are then saved locally, and each is also posted to the
 * server in the background when shorter than 500 characters.
 */
#region using namespace import:csharp

using System;
using System.ComponentModel;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;

#endregion

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 京东无界电子面单配置
    /// </summary>
    public partial class DlgELogisticsJdAlpha : Form
    {
        /// <summary>
        /// Courier list as loaded; it is only used to tick boxes, because OK rebuilds the list from
        /// the checkboxes.
        /// </summary>
        string jdAlphaELogistics = string.Empty;
        /// <summary>
        /// Options JSON as loaded; OK imports it again so that keys it does not write survive the
        /// save.
        /// </summary>
        string jdAlphaELogisticsOption = string.Empty;


        /// <summary>
        /// 初始化
        /// </summary>
        public DlgELogisticsJdAlpha()
        {
            InitializeComponent();

            // The combo holds each JD store's Nick string, which later serves as the key for
            // FindTaobaoStatus and for matching the saved OtherShop.
            foreach (TaobaoStatus status in AppCache.TaobaoStatusList)
            {
                if (status.Platform == (int)Enumerators.SourcePlatforms.JDCOM)
                {
                    cmbShop.Items.Add(status.Nick);
                }
            }
        }


        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DlgELogisticsJdAlpha_Load(object sender, EventArgs e)
        {
            // Later code reads SelectedItem, so with no JD store there is nothing valid to select
            // and the dialog closes at once.
            if (cmbShop.Items.Count <= 0)
            {
                MessageBox.Show("尚未关联京东店铺");
                base.Close();
                return;
            }
            cmbShop.SelectedIndex = 0;
            jdAlphaELogistics = UserSetting.JdAlphaELogistics;
            jdAlphaELogisticsOption = UserSetting.JdAlphaELogisticsOption;

            // The fallback runs only when the user's courier list is empty, and then both strings
            // come from system settings, replacing any user option string.
            if (string.IsNullOrEmpty(jdAlphaELogistics))
            {
                jdAlphaELogistics = AppCache.GetSystemSettingValue("JdAlphaELogistics", string.Empty);
                jdAlphaELogisticsOption = AppCache.GetSystemSettingValue("JdAlphaELogisticsOption", string.Empty);
            }

            // A checkbox name without "chk" is its courier code, so chkPOST_5000000007756 looks
            // for POST_5000000007756 in the saved list; boxes are only ever set to true here.
            for (int i = 0; i < grpCompany.Controls.Count; i++)
            {
                if (grpCompany.Controls[i] is CheckBox)
                {
                    CheckBox chk = grpCompany.Controls[i] as CheckBox;
                    string name = chk.Name.Replace("chk", string.Empty);
                    if (Utility.ExistsString(jdAlphaELogistics, name))
                    {
                        chk.Checked = true;
                    }
                }
            }

            // With no option string, chkUniformIdentity keeps its designer default, which is
            // checked.
            if (!string.IsNullOrEmpty(jdAlphaELogisticsOption))
            {
                Jayrock.Json.JsonObject jsonObj = new Jayrock.Json.JsonObject();
                try
                {
                    jsonObj.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(jdAlphaELogisticsOption)));
                    // A missing UniformIdentity key turns sharing off; a value bool.Parse rejects
                    // throws into the catch below, leaving earlier choices as they are.
                    if (jsonObj.Contains("UniformIdentity"))
                    {
                        chkUniformIdentity.Checked = bool.Parse(jsonObj["UniformIdentity"].ToString());
                        if (chkUniformIdentity.Checked && jsonObj.Contains("OtherShop"))
                        {
                            // An empty OtherShop, or one that no longer matches any listed nick,
                            // falls back to the first shop.
                            string othershop = jsonObj["OtherShop"].ToString();
                            if (string.IsNullOrEmpty(othershop))
                            {
                                cmbShop.SelectedIndex = 0;
                            }
                            else
                            {
                                bool exists = false;
                                for (int i = 0; i < cmbShop.Items.Count; i++)
                                {
                                    if (othershop.Equals(cmbShop.Items[i]))
                                    {
                                        cmbShop.SelectedIndex = i;
                                        exists = true;
                                        break;
                                    }
                                }
                                if (!exists)
                                {
                                    cmbShop.SelectedIndex = 0;
                                }
                            }
                        }
                    }
                    else
                    {
                        chkUniformIdentity.Checked = false;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }

        }


        /// <summary>
        /// 确定按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (checkData())
            {
                // Builds text such as "STO,ZTO," with a trailing comma, in the order of
                // grpCompany.Controls rather than on-screen order.
                StringBuilder stbLogistic = new StringBuilder();
                for (int i = 0; i < grpCompany.Controls.Count; i++)
                {
                    if (grpCompany.Controls[i] is CheckBox)
                    {
                        CheckBox chk = grpCompany.Controls[i] as CheckBox;
                        if (chk.Checked)
                        {
                            string name = chk.Name.Replace("chk", string.Empty);
                            stbLogistic.Append(name);
                            stbLogistic.Append(",");
                        }
                    }
                }

                UserSetting.JdAlphaELogistics = stbLogistic.ToString();
                // The local copy is always saved; the server copy only when the text is under 500
                // characters.
                UserSetting.SaveSettingValue("JdAlphaELogistics", UserSetting.JdAlphaELogistics);
                if (UserSetting.JdAlphaELogistics.Length < 500)
                {
                    SetSetting("JdAlphaELogistics", UserSetting.JdAlphaELogistics);
                }

                Jayrock.Json.JsonObject jsonObj = new Jayrock.Json.JsonObject();
                try
                {
                    // Keys from the earlier options are kept, so when sharing is off any old
                    // OtherShop and VenderCode remain in the saved JSON.
                    if (!string.IsNullOrEmpty(jdAlphaELogisticsOption))
                    {
                        jsonObj.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(jdAlphaELogisticsOption)));
                    }
                    jsonObj.Put("UniformIdentity", chkUniformIdentity.Checked);
                    if (chkUniformIdentity.Checked)
                    {
                        jsonObj.Put("OtherShop", cmbShop.SelectedItem.ToString());
                        // Tag holds the vendor code that checkData stored just before this runs.
                        jsonObj.Put("VenderCode", chkUniformIdentity.Tag.ToString());
                    }
                    UserSetting.JdAlphaELogisticsOption = jsonObj.ToString();
                    UserSetting.SaveSettingValue("JdAlphaELogisticsOption", UserSetting.JdAlphaELogisticsOption);
                    if (UserSetting.JdAlphaELogisticsOption.Length < 500)
                    {
                        SetSetting("JdAlphaELogisticsOption", UserSetting.JdAlphaELogisticsOption);
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }

                MessageBox.Show("设置成功，需重启【订单管理】窗口后生效\n\n"
                    + "使用说明：\n在订单管理窗口，点击【批量打单】按钮，\n"
                    + "将出现所钩选的物流公司电子面单");
                // Setting DialogResult closes a modal dialog, possibly before the background saves
                // finish.
                DialogResult = DialogResult.OK;
            }
        }


        /// <summary>
        /// 数据检查
        /// </summary>
        /// <returns>true: 无误 false: 有误</returns>
        private bool checkData()
        {
            // A store with a SessionKey of 10 characters or fewer, or no store at all, leaves
            // venderCode null, so the save is refused.
            if (chkUniformIdentity.Checked)
            {
                string venderCode = null;
                string selectedShop = cmbShop.SelectedItem.ToString();
                TaobaoStatus ts = AppCache.FindTaobaoStatus(selectedShop);
                if (ts != null && ts.SessionKey.Length > 10)
                {
                    venderCode = JdUtil.RequestVenderCode(ts.SessionKey);
                }

                if (venderCode == null)
                {
                    MessageBox.Show("获取京东商家编码失败，可能是该店铺授权已过期，请重新授权！");
                    return false;
                }
                // Tag carries the code to btnOK_Click, which writes it as VenderCode.
                chkUniformIdentity.Tag = venderCode;
            }

            return true;
        }


        #region 保存电子面单设置


        /// <summary>
        /// 保存电子面单设置
        /// </summary>
        private void SetSetting(string key, string value)
        {
            // The wait indicator shown here is removed in requestWorker_RunWorkerCompleted.
            Utility.ShowWait(this, null);
            BackgroundWorker getListAgentWorker = new BackgroundWorker();
            getListAgentWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            getListAgentWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            // Key and value travel as a two-element array that DoWork reads back as param1 and
            // param2.
            getListAgentWorker.RunWorkerAsync(new string[] { key, value });
        }


        /// <summary>
        /// 请求执行线程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread; any exception here reaches the completion handler as
            // e.Error instead of being thrown.
            MyWebClient wc = new MyWebClient();
            wc.Encoding = System.Text.Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection nvc = new System.Collections.Specialized.NameValueCollection();
            nvc.Add("service", "SecurityService");
            nvc.Add("action", "SetSettingValue");
            string[] args = e.Argument as string[];
            nvc.Add("param1", args[0]);
            nvc.Add("param2", args[1]);
            ResponseResult rr = new ResponseResult();
            rr.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            rr.Status = wc.StatusCode;
            wc = null;
            e.Result = rr;
        }


        /// <summary>
        /// 请求完成线程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may already be closed by OK; returning early then also skips CancelWait.
            if (this.IsDisposed)
            {
                return;
            }
            // Result is read only when Error is null, because BackgroundWorker throws on reading
            // Result after a failure.
            ResponseResult rr = e.Error == null ? e.Result as ResponseResult : null;
            Utility.CancelWait(this);
            ResponseError re = null;
            // Only a 200 reply without a parsed error is used; it is read as the stored
            // SystemSetting and replaces the cached entry with the same key, so the fallback on
            // load sees the new value. Failures are ignored silently.
            if (rr != null && rr.Status.Equals(HttpStatusCode.OK))
            {
                re = Utility.ParseError(rr.Text);
                if (re == null)
                {
                    SystemSetting ss = SystemSetting.ParseJSON(rr.Text);
                    AppCache.RemoveSystemSetting(ss.SettingKey);
                    AppCache.SystemSettingList.Add(ss);
                }
            }
        }


        #endregion


        /// <summary>
        /// 取消按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void btnHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Passes a fixed JD seller-portal address to OpenWebUrl.
            Utility.OpenWebUrl("https://order.shop.jd.com/eps/eps_electronicSurface.action");
        }
    }
}
