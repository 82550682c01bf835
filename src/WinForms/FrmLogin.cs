/*
 * Login dialog. On load it fills the account combo box from per-account files in the Data folder,
 * adds two demo entries and the default name, and submits a login at once when a stored password
 * was passed in. SubmitLogin checks the inputs, shows a wait indicator and posts the account name
 * and password value on a BackgroundWorker. The completion handler splits a newline-separated
 * response into the ticket, user settings and the AppCache lists, then closes with
 * DialogResult.OK, or on 400/404 switches to another server address and retries. The password
 * box's Tag holds a stored password value, and the eight-asterisk mask in its text marks that the
 * Tag, not the typed text, is sent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Entities;
using System.Collections.Specialized;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmLogin : Form
    {
        public FrmLogin()
        {
            InitializeComponent();
            // Seeds the shared server address from settings before any attempt; the completion
            // handler may later replace it with a fallback address, and that address is saved
            // after a successful login.
            Utility.HttpServerAddress = Properties.Settings.Default.HttpServerAddress;
        }

        /// <summary>
        /// Name to preselect; when the caller leaves it null, load falls back to the last logged-in
        /// name kept in settings.
        /// </summary>
        private String defaultUserName;
        public String DefaultUserName
        {
            get { return defaultUserName; }
            set { this.defaultUserName = value; }
        }

        /// <summary>
        /// Stored password value from the caller; when set, load puts it in the password Tag and
        /// logs in at once. It is sent as is, so it must already be in the form EncryptString
        /// produces, not plain text.
        /// </summary>
        private String defaultPassword;
        public String DefaultPassword
        {
            get { return defaultPassword; }
            set { this.defaultPassword = value; }
        }

        //窗口初始化加载
        private void FrmLogin_Load(object sender, EventArgs e)
        {
            this.Activate();
            // Focus starts on the account box and moves to the password box once a known name is
            // selected.
            this.ActiveControl = txtUserName;

            // Must run before the folder scan below, because DirectoryInfo.GetFiles throws
            // DirectoryNotFoundException when the Data folder is missing.
            Utility.CheckDataDir();

            //加载本机所有旧账号用户名//
            DirectoryInfo dir = new DirectoryInfo(Application.StartupPath + "\\Data");
            // Account names are taken from file names of the form name.user.confing, searched in
            // the top folder only.
            FileInfo[] files = dir.GetFiles("*.user.confing", SearchOption.TopDirectoryOnly);
            if (this.DefaultUserName == null)
            {
                this.DefaultUserName = Properties.Settings.Default.LastUserName;
            }
            // Example: "AS_shop1.user.confing" becomes the entry "AS:shop1", since each listed
            // two-letter prefix has its underscore replaced by a colon; a file named just
            // ".user.confing" gives an empty name and is skipped.
            for (int i = 0; i != files.Length; ++i)
            {
                String strName = files[i].Name.Replace(".user.confing", string.Empty);
                if (!String.IsNullOrEmpty(strName))
                {
                    if (strName.StartsWith("AL_"))
                    {
                        strName = "AL:" +strName.Substring(3);
                    }if (strName.StartsWith("AS_"))
                    {
                        strName = "AS:" + strName.Substring(3);
                    }
                    else if (strName.StartsWith("JD_"))
                    {
                        strName = "JD:" + strName.Substring(3);
                    }
                    else if (strName.StartsWith("WD_"))
                    {
                        strName = "WD:" + strName.Substring(3);
                    }
                    else if (strName.StartsWith("YZ_"))
                    {
                        strName = "YZ:" + strName.Substring(3);
                    }
                    else if (strName.StartsWith("ZH_"))
                    {
                        strName = "ZH:" + strName.Substring(3);
                    }
                    else if (strName.StartsWith("PD_"))
                    {
                        strName = "PD:" + strName.Substring(3);
                    }
                    else if (strName.StartsWith("DY_"))
                    {
                        strName = "DY:" + strName.Substring(3);
                    }
                    // Setting SelectedIndex for the entry that equals the default name raises
                    // SelectedIndexChanged, which may fill a remembered password, and focus then
                    // moves to the password box.
                    txtUserName.Items.Add(strName);
                    if (strName.Equals(this.DefaultUserName))
                    {
                        txtUserName.SelectedIndex = txtUserName.Items.Count - 1;
                        this.ActiveControl = txtPassword;
                    }
                }
            }

            // The two demo entries come after the saved accounts and are added only if not already
            // present.
            if (!txtUserName.Items.Contains("演示用户(仓管)"))
            {
                txtUserName.Items.Add("演示用户(仓管)");
            }

            if (!txtUserName.Items.Contains("演示用户(客服)"))
            {
                txtUserName.Items.Add("演示用户(客服)");
            }

            this.btnRegister.Visible = false;
            //创建新账号
            if (txtUserName.SelectedIndex <= 0)
            {
                txtUserName.Items.Add(this.DefaultUserName);
                Utility.SelectedComboBoxItem(txtUserName, this.DefaultUserName);

                this.ActiveControl = txtPassword;
            }
            // A supplied password skips manual entry: the input panel and OK button are hidden and
            // the login is submitted straight from load.
            if (this.DefaultPassword != null)
            {
                // Text is set before Tag; the TextChanged handler clears the Tag unless the text
                // is exactly the eight-asterisk mask, so this order keeps the stored value.
                txtPassword.Text = "********";
                txtPassword.Tag = this.DefaultPassword;
                chkRemenber.Checked = true;

                this.panel2.Visible = false;
                btnOK.Visible = false;
                SubmitLogin();
            }

            // Remember-password is unchecked whenever its checkbox reports itself as not visible,
            // so the completion handler then saves an empty password value.
            if (!chkRemenber.Visible)
            {
                chkRemenber.Checked = false;
            }
        }

        /// <summary>
        /// btnLogin is a PictureBox used as a button; its click and the OK button share one submit
        /// path.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            SubmitLogin();
        }

        /// <summary>
        /// OK is the form's AcceptButton, so pressing Enter also lands here.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            SubmitLogin();
        }

        /// <summary>
        /// Each attempt, including every retry started from the completion handler, creates its own
        /// BackgroundWorker, so an earlier worker is never reused.
        /// </summary>
        private void SubmitLogin()
        {
            // Hides any tooltip still showing on the register link before a new attempt starts.
            toolTip1.Hide(this.btnRegister);
            if (CheckData())
            {
                //显示等待提示信息
                Utility.ShowWait(this, null);

                BackgroundWorker requestLoginWorker = new BackgroundWorker();
                requestLoginWorker.DoWork += new DoWorkEventHandler(requestLoginWorker_DoWork);
                requestLoginWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestLoginWorker_RunWorkerCompleted);

                String[] arguments = new String[2];
                // arguments[0] is the trimmed account name. arguments[1] is the Tag value when
                // present, otherwise the typed text passed through EncryptString with "MD5", so a
                // stored value is sent unchanged and never encoded twice.
                arguments[0] = txtUserName.Text.Trim();
                if (txtPassword.Tag != null)
                {
                    arguments[1] = (String)txtPassword.Tag;
                }
                else
                {
                    arguments[1] = Utility.EncryptString(txtPassword.Text, "MD5");
                }

                requestLoginWorker.RunWorkerAsync(arguments);
            }
        }

        /// <summary>
        /// Returns false with a tooltip on the first empty field, account before password; the
        /// account is trimmed for this check but the password is not, so a password of spaces
        /// passes.
        /// </summary>
        private bool CheckData()
        {
            if (txtUserName.Text.Trim().Length <= 0)
            {
                Utility.ShowToolTip(this.txtUserName, "请输入账号", true);
                return false;
            }
            else if (txtPassword.Text.Length <= 0)
            {
                Utility.ShowToolTip(this.txtPassword, "请输入密码", true);
                return false;
            }

            try
            {
                // Trial call with a fixed string: if EncryptString fails with
                // TargetInvocationException, a help dialog is shown and login stops here instead
                // of failing later on the worker.
                Utility.EncryptString("test", "MD5");
            }
            catch (System.Reflection.TargetInvocationException)
            {
                AdShow info = new AdShow();
                info.Title = "运行失败";
                info.Content = "运行失败，发现注册表被篡改了，请按下面方法解决：\r\n\r\n打开Window的“运行”窗口，输入regedit,回车打开注册器。然后依次进入如下路径中\r\nHKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Control\\Lsa\\FipsAlgorithmPolicy\r\n将Enable设置为0后，重启银狐即可。";
                info.Width = 435;
                info.Height = 211;
                info.Detail = "http://www.inventory-site.example/help/FIPSError.htm";
                DlgAdShow dlg = new DlgAdShow(info);
                dlg.ShowDialog(this);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs on a worker thread and touches no controls; it posts the service and action names
        /// with both arguments as form fields, then hands back the body text and status code in a
        /// ResponseResult.
        /// </summary>
        void requestLoginWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            String[] arguments = e.Argument as String[];

            MyWebClient wc = new MyWebClient();
            wc.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection reqparm = new NameValueCollection();
            reqparm.Add("service", "SecurityService");
            reqparm.Add("action", "Login");
            reqparm.Add("param1", arguments[0]);
            reqparm.Add("param2", arguments[1]);

            ResponseResult rr = new ResponseResult();
            rr.Text = wc.Post(Utility.GetHttpServerAddress(), reqparm);
            rr.Status = wc.StatusCode;
            wc = null;

            e.Result = rr;
        }

        void requestLoginWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread; if the form was closed while the request was in flight,
            // nothing is touched.
            if (this.IsDisposed)
                return;//窗口已关闭

            //关闭等待窗口
            Utility.CancelWait(this);

            ResponseResult rr = e.Result as ResponseResult;
            //判断请求是否成功
            ResponseError eo = null;
            // A 200 reply whose body does not begin with '{' is handled like a 400; otherwise
            // ParseError reads the JSON, and null from it means success.
            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                if (!rr.Text.Trim().StartsWith("{"))
                {
                    eo = Utility.ParseError(System.Net.HttpStatusCode.BadRequest);
                }
                else
                {
                    eo = Utility.ParseError(rr.Text);
                }

                if (eo == null)
                {
                    //验证成功
                    String tmpPwd = String.Empty;
                    // The value kept for remember-password mirrors what was sent: the Tag when
                    // present, else the encoded typed text. It stays empty when the box is
                    // unchecked, and the save below then overwrites any earlier value.
                    if (chkRemenber.Checked)
                    {
                        if (txtPassword.Tag == null)
                        {
                            tmpPwd = Utility.EncryptString(txtPassword.Text, "MD5");
                        }
                        else
                        {
                            tmpPwd = (String)txtPassword.Tag;
                        }
                    }
                    
                    // A successful body holds one JSON document per line, read by fixed index
                    // below; a body with fewer than twelve lines throws IndexOutOfRangeException.
                    String[] responseText = rr.Text.Split(new char[] { '\n' });

                    #region 登录用户
                    Utility.Ticket = Users.ParseJSON(responseText[0]);
                    if (Utility.Ticket == null)
                    {
                        MessageBox.Show("无法连接服务器，请与客服人员联系");
                    }
                    else
                    {
                        // The trimmed name from the ticket, and not the typed text, becomes the
                        // next default; the server address that worked is saved with it.
                        Properties.Settings.Default.LastUserName = Utility.Ticket.UserName.Trim();
                        Properties.Settings.Default.CustomHttpServerAddress = Utility.HttpServerAddress;
                        Properties.Settings.Default.Save();
                        //赋值
                        UserSetting.Load();
                        UserSetting.UserPWD = tmpPwd;
                        UserSetting.SaveSettingValue("UserPWD", tmpPwd);
                        #endregion

                        #region 产品模板
                        AppCache.ProductTemplateList = ProductTemplate.ParseJSONArray(responseText[1]);
                        #endregion

                        #region 产品列表
                        ProductListResult productListResult = Newtonsoft.Json.JsonConvert.DeserializeObject(responseText[2], typeof(ProductListResult)) as ProductListResult;
                        AppCache.ProductList = productListResult.Data;
                        #endregion

                        #region 产品类别
                        AppCache.ProductBrandList = ProductCategory.ParseJSONArray(responseText[3]);
                        #endregion

                        #region 仓库
                        AppCache.WareHouseList = WareHouse.ParseJSONArray(responseText[4]);
                        #endregion

                        #region 用户列表
                        AppCache.UserList = Users.ParseJSONArray(responseText[6]);
                        #endregion

                        #region 模块列表
                        AppCache.ModuleList = Module.ParseJSONArray(responseText[7]);
                        #endregion

                        #region 操作权限
                        // Permitted operation ids are attached to the ticket itself and not to
                        // AppCache.
                        Utility.Ticket.OperationIds = Newtonsoft.Json.JsonConvert.DeserializeObject(responseText[8], typeof(List<Int32>)) as List<Int32>;
                        #endregion

                        #region 产品类别
                        AppCache.ProductCategoryList = ProductCategory.ParseJSONArray(responseText[9]);
                        #endregion

                        #region 系统设置
                        AppCache.SystemSettingList = SystemSetting.ParseJSONArray(responseText[10]);
                        #endregion

                        AppCache.TaobaoStatusList = TaobaoStatus.ParseJSONArray(responseText[11]);

                        // Setting DialogResult closes the modal form and reports success to
                        // whoever showed it.
                        this.DialogResult = DialogResult.OK;
                    }
                }
                else
                {
                    // Error "16" carries a message of the form "url,userId" for DlgTaobaoVerify;
                    // on OK the login is resubmitted. A message without a comma throws at mg[1].
                    if (eo.Error.Equals("16") && !String.IsNullOrEmpty(eo.Message))
                    {
                        String[] mg = eo.Message.Split(new Char[] { ',' });
                        String verifyUrl = mg[0];
                        String userId = mg[1];
                        DlgTaobaoVerify frmlog = new DlgTaobaoVerify();
                        frmlog.VerifyUrl = verifyUrl;
                        frmlog.UserId = userId;
                        DialogResult dr = frmlog.ShowDialog(this);
                        if (DialogResult.OK.Equals(dr))
                        {
                            SubmitLogin();
                            return;
                        }
                    }
                    else
                    {
                        Utility.ShowError(eo);
                    }
                }
            }
            else
            {
                // Only 400 and 404 switch servers: from the first address it retries on the
                // second, from any address other than the last it retries on the last, and on the
                // last it shows the error. Starting on the first address this allows two retries
                // before giving up.
                if (rr.Status.Equals(System.Net.HttpStatusCode.BadRequest) || rr.Status.Equals(System.Net.HttpStatusCode.NotFound))
                {
                    if (Utility.HttpServerAddress.Equals("https://www.service-main.example/do.aspx"))
                    {
                        Utility.HttpServerAddress = "http://203.0.113.10/do.aspx";
                        SubmitLogin();
                    }
                    else if (!Utility.HttpServerAddress.Equals("http://www.inventory-site.example/do.aspx"))
                    {
                        Utility.HttpServerAddress = "http://www.inventory-site.example/do.aspx";
                        SubmitLogin();
                    }
                    else
                    {
                        Utility.ShowError(Utility.ParseError(rr.Status));
                    }
                    return;
                }
                else
                {
                    Utility.ShowError(Utility.ParseError(rr.Status));
                }
            }
        }

        /// <summary>
        /// MouseDown swaps in the pressed image and MouseLeave puts the normal image back; the help
        /// button works the same way.
        /// </summary>
        private void btnLogin_MouseLeave(object sender, EventArgs e)
        {
            btnLogin.Image = Evmenia.DranoNo.Windows.Properties.Resources.btn_login;
        }

        private void txtUserName_Enter(object sender, EventArgs e)
        {
            if (txtUserName.Text.Equals("用户账号"))
            {
                txtUserName.Text = "";
            }
            txtUserName.SelectAll();
        }

        /// <summary>
        /// Puts the placeholder account text back when the box is left empty; that change raises
        /// TextChanged, which clears the password.
        /// </summary>
        private void txtUserName_Leave(object sender, EventArgs e)
        {
            if (txtUserName.Text.Length <= 0)
            {
                txtUserName.Text = "用户账号";
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Utility.OpenWebUrl("http://www.inventory-site.example/help/");
        }

        /// <summary>
        /// Any edit that leaves the text different from the mask drops the stored value, so the
        /// typed text is encoded and sent instead.
        /// </summary>
        private void txtPassword_TextChanged(object sender, EventArgs e)
        {
            if (!txtPassword.Text.Equals("********"))
            {
                txtPassword.Tag = null;
            }
        }

        private void btnLogin_MouseDown(object sender, MouseEventArgs e)
        {
            btnLogin.Image = Evmenia.DranoNo.Windows.Properties.Resources.btn_login1;
        }

        /// <summary>
        /// Loads settings for the picked account: demo entries get a fixed stored value, other
        /// accounts get their saved value when one exists and the checkbox is visible, and accounts
        /// without one get an empty password.
        /// </summary>
        private void txtUserName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.txtUserName.SelectedItem == null) return;

            // A temporary Ticket holding only the name is set first, so the UserSetting.Load call
            // after it runs for the picked account.
            Utility.Ticket = new Users();
            Utility.Ticket.UserName = this.txtUserName.SelectedItem.ToString();
            UserSetting.Load();

            if (this.txtUserName.SelectedItem.ToString().Equals("演示用户(仓管)") || this.txtUserName.SelectedItem.ToString().Equals("演示用户(客服)"))
            {
                txtPassword.Text = "********";
                txtPassword.Tag = Utility.EncryptString("123", "MD5");
                chkRemenber.Checked = true;
            }
            else
            {
                if (UserSetting.UserPWD.Length > 0)
                {
                    if (chkRemenber.Visible)
                    {
                        //赋值
                        txtPassword.Text = "********";
                        txtPassword.Tag = UserSetting.UserPWD;
                        chkRemenber.Checked = true;
                    }
                }
                else
                {
                    //赋值
                    txtPassword.Text = "";
                    txtPassword.Tag = null;
                    chkRemenber.Checked = false;
                }
            }
        }

        /// <summary>
        /// Opens registration modally; on OK the new name goes into the account box, which also
        /// clears the password through TextChanged, and focus moves to the password.
        /// </summary>
        private void btnRegister_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            toolTip1.Hide(this.btnRegister);
            FrmRegister frmRegister = new FrmRegister();
            DialogResult dr = frmRegister.ShowDialog();
            if (DialogResult.OK.Equals(dr))
            {
                this.txtUserName.Text = frmRegister.UserName;
                txtPassword.Text = String.Empty;
                this.ActiveControl = txtPassword;
            }
        }

        /// <summary>
        /// With TopOnlineApp set it only explains in a message box how to sign in without a
        /// password; otherwise it opens the password recovery help page.
        /// </summary>
        private void btnForget_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (Properties.Settings.Default.TopOnlineApp)
            {
                MessageBox.Show("请登录店铺后台【服务市场】-【我购买的服务】中启动银狐，将会免密码登录；\n\n登录成功后，请马上在银狐里设置新密码，如有问题请联系我们客服人员.");
            }
            else
            {
                Utility.OpenWebUrl("http://www.inventory-site.example/help/GetPwd.aspx");
            }
        }

        private void txtUserName_Enter_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Any change to the account text clears both the password text and its stored value, so a
        /// remembered value is not sent under a different name.
        /// </summary>
        private void txtUserName_TextChanged(object sender, EventArgs e)
        {
            txtPassword.Text = String.Empty;
            txtPassword.Tag = null;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.inventory-site.example/help/");
        }

        /// <summary>
        /// Shows the pressed image until the pointer leaves the button.
        /// </summary>
        private void btnHelp_MouseDown(object sender, MouseEventArgs e)
        {
            btnHelp.Image = Evmenia.DranoNo.Windows.Properties.Resources.btn_help1;
        }

        private void btnHelp_MouseLeave(object sender, EventArgs e)
        {
            btnHelp.Image = Evmenia.DranoNo.Windows.Properties.Resources.btn_help;
        }
    }
}
