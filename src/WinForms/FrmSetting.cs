/*
 * Shows the settings dialog, loads the current values into its controls, and saves each change as
 * soon as it is made. Per-user preferences are written locally through UserSetting. System
 * settings go through SetSetting, which posts a key/value pair to the HTTP server on a
 * BackgroundWorker and, on success, replaces the matching entry in AppCache. Changes to Taobao
 * stock sync and the virtual base number go through UpdateSync instead, using the worker method of
 * FrmMultiShop on the first TaobaoStatusList entry. Most change handlers are attached only at the
 * end of BindData, so loading values does not post them back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using System.Net;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.DataProviders.Entities;
using System.Text.RegularExpressions;
using System.Diagnostics;
using Microsoft.Win32;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmSetting : Form
    {
        /// <summary>
        /// Name of the tab page that BindData selects, tabSystem by default.
        /// </summary>
        private string currentTabName = "tabSystem";
        public string CurrentTabName
        {
            get { return currentTabName; }
            set { currentTabName = value; }
        }

        /// <summary>
        /// The tab name is stored before InitializeComponent, and BindData selects it later in
        /// Load. A null argument falls back to the system tab.
        /// </summary>
        public FrmSetting(string defaultTabName)
        {
            this.CurrentTabName = defaultTabName;
            if (this.CurrentTabName == null)
                this.CurrentTabName = "tabSystem";

            InitializeComponent();
        }

        private void FrmSetting_Load(object sender, EventArgs e)
        {
            BindData();

            // BindData has already filled and wired the system tab before this check runs, so when
            // the check fails only the page is removed, not its handlers.
            if (!Utility.CheckOperation(1001)) tabHolder.TabPages.Remove(this.tabSystem);

        }

        public void BindData()
        {
            // If the requested tab differs from the current one, this raises SelectedIndexChanged,
            // which copies the tab caption into the form title.
            tabHolder.SelectTab(this.CurrentTabName);

            //导航
            chkTabKey.Checked = UserSetting.UseEnterForTab;
            chkAutoLoadTrade.Checked = UserSetting.AutoLoadTrade;
            chkTradeIncludeGift.Checked = UserSetting.TradeIncludeGift;
            chkAlwayOnlineLogistics.Checked = UserSetting.AlwayOnlineLogistics;
            chkMinimizeToNotifyIcon.Checked = UserSetting.MinimizeToNotifyIcon;

            chkShowWangWang.Checked = UserSetting.ShowWangWangStatus;
            chkAlertNotpay.Checked = UserSetting.AlertNotpay;

            chkAutoBoot.Checked = UserSetting.AutoRoot;

            //系统
            chkAutoAudit.Checked = Utility.AutoAudit;

            //增值税
            txtTaxRate.Text = AppCache.GetSystemSettingValue("VATRate", "0");
            
            // Any stored rate above 0.000001 counts as VAT enabled. For example, "0" leaves the
            // box unchecked and the rate read-only, and "13" checks it. txtTaxRate.Text is set
            // before this line while chkVAT is still unchecked, so its designer-wired TextChanged
            // handler does not post the loaded value.
            chkVAT.Checked = (Utility.ParseDouble(txtTaxRate.Text) > 0.000001);
            txtTaxRate.ReadOnly = !chkVAT.Checked;

            //分销
            chkEnableFenXiao.Checked = Utility.EnableFenXiao;
            chkTBOfflineSend.Checked = Utility.ApplyTBOfflineSend;

            //单据打印
            chkPrintComponentList.Checked = Utility.PrintComponentList;
            // The name combo box is shown only while split printing is on, the same rule
            // chkPrintComponentList_CheckedChanged applies.
            cmbPrintComponentName.Visible = chkPrintComponentList.Checked;
            // True maps to item 0 and false to item 1. cmbPrintComponentName_SelectedIndexChanged
            // maps them back to "1" and "0".
            cmbPrintComponentName.SelectedIndex = Utility.PrintComponentName ? 0 : 1;

            //淘宝
            chkAutoPublish.Checked = Utility.TBAutoPublish;

            //库存
            chkWeightedAverageCost.Checked = Utility.WeightedAverageCost;

            chkSkuMode.Checked = Utility.EnableSkuMode;

            // An empty value means the oversold limit is off. Otherwise the stored value, either
            // an integer or the lower-limit item, is shown in the combo box.
            string refrain = AppCache.GetSystemSettingValue("RefrainOversold", string.Empty);
            if (string.IsNullOrEmpty(refrain))
            {
                chkRefrainOversold.Checked = false;
            }
            else
            {
                chkRefrainOversold.Checked = true;
                cmbRefrainOversold.Text = refrain;
            }

            // Only the exact string "1" counts as enabled. A missing setting defaults to "0".
            chkDeniedNegativeStock.Checked = "1".Equals(AppCache.GetSystemSettingValue("DeniedNegativeStock", "0"));


            // Handlers are attached after all values are assigned, so the assignments above do not
            // trigger saves or server posts. Each call adds another subscription, so BindData is
            // meant to run once per form.
            chkSyncStockToTaobao.CheckedChanged += new EventHandler(chkSyncStockToTaobao_CheckedChanged);

            chkAutoAudit.CheckedChanged += new EventHandler(chkAutoAudit_CheckedChanged);

            chkEnableFenXiao.CheckedChanged += new EventHandler(chkEnableFenXiao_CheckedChanged);

            chkAutoPublish.CheckedChanged += new EventHandler(chkAutoPublish_CheckedChanged);
            chkTBOfflineSend.CheckedChanged += new EventHandler(chkTBOfflineSend_CheckedChanged);

            chkPrintComponentList.CheckedChanged += new EventHandler(chkPrintComponentList_CheckedChanged);
            cmbPrintComponentName.SelectedIndexChanged += new EventHandler(cmbPrintComponentName_SelectedIndexChanged);


            chkVAT.CheckedChanged += new EventHandler(chkVAT_CheckedChanged);

            chkMinimizeToNotifyIcon.CheckedChanged +=new EventHandler(chkMinimizeToNotifyIcon_CheckedChanged);
            chkAutoBoot.CheckedChanged += new EventHandler(chkAutoBoot_CheckedChanged);

            chkTabKey.CheckedChanged += new EventHandler(chkTabKey_CheckedChanged);
            chkAutoLoadTrade.CheckedChanged += new EventHandler(AutoLoadTrade_CheckedChanged);
            chkTradeIncludeGift.CheckedChanged += new EventHandler(TradeIncludeGift_CheckedChanged);
            chkAlwayOnlineLogistics.CheckedChanged += new EventHandler(chkAlwayOnlineLogistics_CheckedChanged);
            txtTBVirtualNum.TextChanged += new EventHandler(txtTBVirtualNum_TextChanged);

            chkSkuMode.CheckedChanged += new EventHandler(chkSkuMode_CheckedChanged);
            chkRefrainOversold.CheckedChanged += new EventHandler(chkRefrainOversold_CheckedChanged);

            chkWeightedAverageCost.CheckedChanged += new EventHandler(chkWeightedAverageCost_CheckedChanged);

            chkShowWangWang.CheckedChanged += new EventHandler(chkShowWangWang_CheckedChanged);
            chkAlertNotpay.CheckedChanged += new EventHandler(chkAlertNotpay_CheckedChanged);

            chkDeniedNegativeStock.CheckedChanged += new EventHandler(chkDeniedNegativeStock_CheckedChanged);
        }

        /// <summary>
        /// Keeps the window title in step with the selected tab.
        /// </summary>
        private void tabHolder_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Text = tabHolder.SelectedTab.Text;
        }

        private void chkTabKey_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.UseEnterForTab = chkTabKey.Checked;
            UserSetting.Save();
        }

        private void AutoLoadTrade_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.AutoLoadTrade = chkAutoLoadTrade.Checked;
            UserSetting.Save();
        }

        private void TradeIncludeGift_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.TradeIncludeGift = chkTradeIncludeGift.Checked;
            UserSetting.Save();
        }

        private void chkMinimizeToNotifyIcon_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.MinimizeToNotifyIcon = chkMinimizeToNotifyIcon.Checked;
            UserSetting.Save();
        }


        /// <summary>
        /// Saves the preference first, then writes or rewrites the startup registry entry for the
        /// path of the running executable.
        /// </summary>
        private void chkAutoBoot_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.AutoRoot = chkAutoBoot.Checked;
            UserSetting.Save();
            SetAutoRun(Process.GetCurrentProcess().MainModule.FileName, chkAutoBoot.Checked);
        }

        /// <summary>
        /// Writes under HKLM Run, using the value name taken from application settings. Any
        /// failure, including a missing file or lacking registry rights, is logged and shown in a
        /// message box rather than rethrown.
        /// </summary>
        public static void SetAutoRun(string fileUrl, bool isAutoRun)
        {
            RegistryKey key = null;
            try
            {
                // Throwing here routes a missing file through the same catch that reports registry
                // failures.
                if (!System.IO.File.Exists(fileUrl))
                {
                    throw new Exception("该文件不存在!");
                }
                string strFileName = Properties.Settings.Default.AppNames;//获取程序的名称 
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                if (key == null)//若该键不存在则创建它 
                {
                    key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                }
                if (isAutoRun)
                {
                    key.SetValue(strFileName, fileUrl);
                }
                else
                {
                    key.SetValue(strFileName, false);
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                MessageBox.Show("操作失败，无法将设置写入注册表");
            }
            finally
            {
                // The key is closed in every case, including after a failure.
                if (key != null)
                    key.Close();
            }
        }

        #region "分销"
        /// <summary>
        /// System toggles are posted as "1" or "0", the same encoding BindData and Utility read
        /// back.
        /// </summary>
        private void chkAutoAudit_CheckedChanged(object sender, EventArgs e)
        {
            SetSetting("AutoAudit", chkAutoAudit.Checked ? "1" : "0");
        }
        private void chkDeniedNegativeStock_CheckedChanged(object sender, EventArgs e)
        {
            SetSetting("DeniedNegativeStock", chkDeniedNegativeStock.Checked ? "1" : "0");
        }
        
        /// <summary>
        /// Turning distribution orders on first clears the stored list of excluded nicks, so no
        /// shop stays excluded.
        /// </summary>
        private void chkEnableFenXiao_CheckedChanged(object sender, EventArgs e)
        {
            if (chkEnableFenXiao.Checked)
            {
                UserSetting.UnfenxiaoNicks = String.Empty;
                UserSetting.SaveSettingValue("UnfenxiaoNicks", UserSetting.UnfenxiaoNicks);
            }

            SetSetting("EnableFenXiao", chkEnableFenXiao.Checked ? "1" : "0");
        }

        private void chkTBOfflineSend_CheckedChanged(object sender, EventArgs e)
        {
            SetSetting("TBOfflineSend", chkTBOfflineSend.Checked ? "1" : "0");
        }
        private void chkPrintComponentList_CheckedChanged(object sender, EventArgs e)
        {
            SetSetting("PrintComponentList", chkPrintComponentList.Checked ? "1" : "0");
            cmbPrintComponentName.Visible = chkPrintComponentList.Checked;
        }
        private void cmbPrintComponentName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Item 0 is stored as "1" and item 1 as "0", the reverse of the mapping in BindData.
            SetSetting("PrintComponentName", cmbPrintComponentName.SelectedIndex==0?"1":"0");
        }

        private void chkSkuMode_CheckedChanged(object sender, EventArgs e)
        {
            // SKU mode can change only while the product list is empty. Otherwise the tick is
            // reverted. The handler is detached during the revert so that setting Checked does not
            // re-enter it, show the message again or post anything.
            if (AppCache.ProductList.Count > 0)
            {
                chkSkuMode.CheckedChanged-=new EventHandler(chkSkuMode_CheckedChanged);
                chkSkuMode.Checked = !chkSkuMode.Checked;
                MessageBox.Show("抱歉，修改SKU模式前，必须先清空产品资料;\n(不希望清除产品，请在产品资料管理中切换SKU模式)");
                chkSkuMode.CheckedChanged += new EventHandler(chkSkuMode_CheckedChanged);
                return;
            }
            
            SetSetting("SkuMode", chkSkuMode.Checked ? "1" : "0");
        }

        /// <summary>
        /// Before posting, the combo text is normalised. Empty text, or text that is neither a
        /// signed integer nor the lower-limit item, becomes "0". For example, "abc" becomes "0" and
        /// "-2" is kept. Unticking posts an empty string, which BindData reads as off.
        /// </summary>
        private void chkRefrainOversold_CheckedChanged(object sender, EventArgs e)
        {
            if (chkRefrainOversold.Checked)
            {
                if (cmbRefrainOversold.Text.Trim().Length <= 0)
                {
                    cmbRefrainOversold.Text = "0";
                }
                else if (!cmbRefrainOversold.Text.Trim().Equals("库存下限"))
                {
                    Regex regex = new Regex("^([+-]?)[0-9]+$");
                    if (!regex.IsMatch(cmbRefrainOversold.Text.Trim()))
                    {
                        cmbRefrainOversold.Text = "0";
                    }
                }
                SetSetting("RefrainOversold", cmbRefrainOversold.Text.Trim()); 
            }
            else
            {
                SetSetting("RefrainOversold", string.Empty);
            }
        }

        /// <summary>
        /// Posts on each text change while the limit is on, but only for the lower-limit item or a
        /// full signed integer. Partial input such as "+" is not sent. Focus() moves input focus to
        /// the combo box and returns whether that worked, and nothing is posted when it returns
        /// false.
        /// </summary>
        private void cmbRefrainOversold_TextChanged(object sender, EventArgs e)
        {
            if (chkRefrainOversold.Checked)
            {
                if (cmbRefrainOversold.Focus() && cmbRefrainOversold.Text.Trim().Length > 0)
                {
                    if (cmbRefrainOversold.Text.Trim().Equals("库存下限"))
                    {
                        SetSetting("RefrainOversold", cmbRefrainOversold.Text.Trim());
                    }
                    else
                    {
                        Regex regex = new Regex("^([+-]?)[0-9]+$");
                        if (regex.IsMatch(cmbRefrainOversold.Text.Trim()))
                        {
                            SetSetting("RefrainOversold", cmbRefrainOversold.Text.Trim());
                        }
                    }
                }
            }
        }

        private void chkWeightedAverageCost_CheckedChanged(object sender, EventArgs e)
        {
            SetSetting("WeightedAverageCost", chkWeightedAverageCost.Checked ? "1" : "0");
        }

        private void chkAutoPublish_CheckedChanged(object sender, EventArgs e)
        {
            SetSetting("TBAutoPublish", chkAutoPublish.Checked ? "1" : "0");
        }

        /// <summary>
        /// Enabling VAT makes the rate editable, focuses it and posts the current rate unless it
        /// ends in "." (for example "13." while still typing) or fails validation. Disabling posts
        /// "0", so on the next load BindData shows the box unchecked.
        /// </summary>
        private void chkVAT_CheckedChanged(object sender, EventArgs e)
        {
            if (chkVAT.Checked)
            {
                txtTaxRate.ReadOnly = false;
                this.ActiveControl = txtTaxRate;

                if (!txtTaxRate.Text.EndsWith(".") && txtTaxRate.Validate())
                {
                    SetSetting("VATRate", txtTaxRate.Text);
                }
            }
            else
            {
                txtTaxRate.ReadOnly = true;
                SetSetting("VATRate", "0");
            }
        }

        private void chkSyncStockToTaobao_CheckedChanged(object sender, EventArgs e)
        {
            if (chkSyncStockToTaobao.Checked)
            {
                // Sync is switched on only after the user confirms and a valid session key is
                // obtained.
                if (Utility.ShowConfirmDialog("开启库存同步后将实现：\n  1)实体店售出商品后，将淘宝对应的宝贝也扣减数量.\n  2)采购或退货完成后，店铺相应宝贝增加数量.\n  如要多店库存联动，请在【多店铺管理】中设置。\n\n  确定要开启同步吗？"))
                {
                    if (Utility.CheckTopAppSessionKey(this))
                    {
                        UpdateSync("1",null);

                        labTaobaoNick.Text = "(已获" + Utility.TaobaoMainNick + "授权)";
                    }
                    else
                    {
                        // Unticking here raises this handler again, and its else branch posts "0"
                        // to turn sync off.
                        chkSyncStockToTaobao.Checked = false;
                        labTaobaoNick.Text = "(授权失败，无法同步)";
                    }
                    // Brings the settings form back to the front after the dialogs above.
                    this.Activate();
                }
            }
            else
            {
                UpdateSync("0", null);
            }
        }

        /// <summary>
        /// Each call shows the wait indicator and starts its own worker. Several settings can
        /// therefore be in flight at once, and each completion cancels the wait once.
        /// </summary>
        private void SetSetting(string key, string value)
        {
            Utility.ShowWait(this);

            BackgroundWorker requestWorker = new BackgroundWorker();
            requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            requestWorker.RunWorkerAsync(new string[] { key, value });
        }

        /// <summary>
        /// Runs on a worker thread and does not touch the UI. It posts the service, action and the
        /// two parameters as form fields, then returns the body and HTTP status as a
        /// ResponseResult.
        /// </summary>
        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
            values.Add("service", "SecurityService");
            values.Add("action", "SetSettingValue");
            string[] args = e.Argument as string[];
            values.Add("param1", args[0]);
            values.Add("param2", args[1]);

            ResponseResult response = new ResponseResult();
            response.Text = client.Post(Utility.GetHttpServerAddress(), values);
            response.Status = client.StatusCode;

            client = null;

            e.Result = response;
        }

        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have closed while the request was running. In that case the result is
            // dropped, and CancelWait is skipped as well.
            if (this.IsDisposed)
                return;

            ResponseResult response = e.Result as ResponseResult;

            Utility.CancelWait(this);
            ResponseError error = null;
            if (response.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(response.Text);
                if (error == null)
                {
                    SystemSetting setting = SystemSetting.ParseJSON(response.Text);
                    // Removing by key before adding keeps at most one cached entry per setting
                    // key.
                    AppCache.RemoveSystemSetting(setting.SettingKey);
                    AppCache.SystemSettingList.Add(setting);

                    // A non-empty TaobaoAuthorize value ticks the sync box, which runs
                    // chkSyncStockToTaobao_CheckedChanged.
                    if (setting.SettingKey.Equals("TaobaoAuthorize"))
                    {
                        if (setting.SettingValue.Length > 0)
                        {
                            chkSyncStockToTaobao.Checked = true;
                        }
                    }
                    
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(response.Status));
            }
        }

        /// <summary>
        /// Exactly one of the last two worker arguments is non-empty: the sync flag when isSync is
        /// given, otherwise the base number. The request always targets the first entry in
        /// TaobaoStatusList.
        /// </summary>
        private void UpdateSync(string isSync, string baseNum)
        {
            Utility.ShowWait(this);

            BackgroundWorker requestWorker = new BackgroundWorker();
            requestWorker.DoWork += new DoWorkEventHandler(FrmMultiShop.requestUpdateSyncWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateSyncWorker_RunWorkerCompleted);

            long shopId = AppCache.TaobaoStatusList[0].UserId;
            if(isSync!=null)
                requestWorker.RunWorkerAsync(new string[] { shopId.ToString(), isSync,"" });
            else
                requestWorker.RunWorkerAsync(new string[] { shopId.ToString(),"", baseNum });

        }

        private void requestUpdateSyncWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;
            
            Utility.CancelWait(this);

            // Element 0 of the result is read as the response, element 2 as the sync flag and
            // element 3 as the base number.
            object[] results = e.Result as object[];

            TaobaoStatus status = AppCache.TaobaoStatusList[0];

            ResponseResult response = results[0] as ResponseResult;

            ResponseError error = null;
            if (response.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(response.Text);
                if (error == null)
                {
                    // On success, non-empty values are copied into the cached shop status and the
                    // handler returns early.
                    if (results[2].ToString().Length > 0)
                    {
                        status.SyncStock = results[2].ToString();
                    }

                    if (results[3].ToString().Length > 0)
                    {
                        status.SyncBaseNum = int.Parse(results[3].ToString());
                    }
                    return;
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(response.Status));
            }

            // After a failed base-number update, the text box is reset to the cached value so it
            // shows what is actually stored.
            if (results[3].ToString().Length > 0)
            {
                txtTBVirtualNum.Text = status.SyncBaseNum.ToString();
            }
        }

        private void txtTBVirtualNum_TextChanged(object sender, EventArgs e)
        {
            // Validate uses the int match, so it is checked before int.Parse. A post is made only
            // when the number differs from Utility.VirtualNumForTaobao.
            if (txtTBVirtualNum.Validate() && int.Parse(txtTBVirtualNum.Text)!=Utility.VirtualNumForTaobao)
            {
                UpdateSync(null, txtTBVirtualNum.Text);
            }
        }

        /// <summary>
        /// Wired in the designer. The rate is posted only while VAT is ticked and the text
        /// validates.
        /// </summary>
        private void txtTaxRate_TextChanged(object sender, EventArgs e)
        {
            if (chkVAT.Checked && txtTaxRate.Validate())
            {
                SetSetting("VATRate", txtTaxRate.Text);
            }
        }
        #endregion

        private void chkAlwayOnlineLogistics_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.AlwayOnlineLogistics = chkAlwayOnlineLogistics.Checked;
            UserSetting.Save();
        }

        private void chkShowWangWang_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.ShowWangWangStatus = chkShowWangWang.Checked;
            // Saves just this key through SaveSettingValue, rather than through UserSetting.Save
            // as the other preferences do.
            UserSetting.SaveSettingValue("ShowWangWangStatus", UserSetting.ShowWangWangStatus);
        }

        private void chkAlertNotpay_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.AlertNotpay = chkAlertNotpay.Checked;
            UserSetting.SaveSettingValue("AlertNotpay", UserSetting.AlertNotpay);
        }

        private void txtCreditCardRate_TextChanged(object sender, EventArgs e)
        {
            // Wired in the designer. Every valid edit posts the rate immediately.
            if (txtCreditCardRate.Validate())
            {
                SetSetting("CreditCardRate", txtCreditCardRate.Text);
            }
        }
    }
}
