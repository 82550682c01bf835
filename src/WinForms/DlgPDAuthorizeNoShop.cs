/*
 * Runs a PinDuoDuo authorization flow that needs no shop. The first button opens the platform's
 * authorization page in a browser. The user then types or pastes the code it shows, and the OK
 * button sends that code to PinDuoDuoUtil on a BackgroundWorker. The completion handler checks the
 * HTTP response and shows any error text; otherwise it parses a PddToken into the token field and
 * ends the dialog with DialogResult.OK. Callers should read Token only after that OK result, and
 * the code box is cleared after every attempt.
 */
using System;
using System.Net;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgPDAuthorizeNoShop : Form
    {
        private System.ComponentModel.IContainer components;
        private Button btnBegin;
        private Label labMessage;
        private Timer timer1;
        private Label label1;
        private FormatTextBox txtAuthCode;
        private Button btnOK;
        private GroupBox groupBox1;
        private Button btnCopy;
        private Button btnCancel;
        private Label label2;

        /// <summary>
        /// Overwritten by each parse attempt in ParseResult, so it can hold a failed attempt's
        /// value; trust it only after DialogResult.OK.
        /// </summary>
        private PddToken token;

        public PddToken Token
        {
            get { return token; }
            set { token = value; }
        }

        public DlgPDAuthorizeNoShop()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            btnBegin = new Button();
            labMessage = new Label();
            timer1 = new Timer(components);
            label1 = new Label();
            btnOK = new Button();
            groupBox1 = new GroupBox();
            btnCopy = new Button();
            label2 = new Label();
            btnCancel = new Button();
            txtAuthCode = new FormatTextBox();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // btnBegin
            // 
            btnBegin.Location = new System.Drawing.Point(118, 86);
            btnBegin.Margin = new Padding(6, 6, 6, 6);
            btnBegin.Name = "btnBegin";
            btnBegin.Size = new System.Drawing.Size(358, 74);
            btnBegin.TabIndex = 0;
            btnBegin.Text = "点击前往授权，获取授权码(&G)";
            btnBegin.UseVisualStyleBackColor = true;
            btnBegin.Click += new EventHandler(btnBegin_Click);
            // 
            // labMessage
            // 
            labMessage.AutoSize = true;
            labMessage.Font = new System.Drawing.Font("宋体", 10F);
            labMessage.ForeColor = System.Drawing.Color.DarkRed;
            labMessage.Location = new System.Drawing.Point(28, 36);
            labMessage.Margin = new Padding(6, 0, 6, 0);
            labMessage.Name = "labMessage";
            labMessage.Size = new System.Drawing.Size(579, 27);
            labMessage.TabIndex = 10;
            labMessage.Text = "请登录拼多多电子面单平台，对应用进行授权！";
            // 
            // timer1
            // 
            timer1.Interval = 1500;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(36, 178);
            label1.Margin = new Padding(6, 0, 6, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(346, 24);
            label1.TabIndex = 11;
            label1.Text = "第二步：输入所得到的授权码：";
            // 
            // btnOK
            // 
            btnOK.Enabled = false;
            btnOK.Location = new System.Drawing.Point(70, 336);
            btnOK.Margin = new Padding(6, 6, 6, 6);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(260, 74);
            btnOK.TabIndex = 2;
            btnOK.Text = "确定授权(&A)";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new EventHandler(btnOK_Click);
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(btnBegin);
            groupBox1.Controls.Add(btnCopy);
            groupBox1.Controls.Add(label2);
            groupBox1.Location = new System.Drawing.Point(12, 0);
            groupBox1.Margin = new Padding(6, 6, 6, 6);
            groupBox1.Name = "groupBox1";
            groupBox1.Padding = new Padding(6, 6, 6, 6);
            groupBox1.Size = new System.Drawing.Size(690, 324);
            groupBox1.TabIndex = 14;
            groupBox1.TabStop = false;
            // 
            // btnCopy
            // 
            btnCopy.Location = new System.Drawing.Point(568, 214);
            btnCopy.Margin = new Padding(6, 6, 6, 6);
            btnCopy.Name = "btnCopy";
            btnCopy.Size = new System.Drawing.Size(104, 84);
            btnCopy.TabIndex = 0;
            btnCopy.Text = "粘贴";
            btnCopy.UseVisualStyleBackColor = true;
            btnCopy.Click += new EventHandler(btnCopy_Click);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(24, 114);
            label2.Margin = new Padding(6, 0, 6, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(106, 24);
            label2.TabIndex = 11;
            label2.Text = "第一步：";
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(364, 336);
            btnCancel.Margin = new Padding(6, 6, 6, 6);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(260, 74);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "取 消(&C)";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // txtAuthCode
            // 
            txtAuthCode.Location = new System.Drawing.Point(38, 214);
            txtAuthCode.Margin = new Padding(6);
            txtAuthCode.Match = "";
            txtAuthCode.MatchMessage = "格式错误，请重输";
            txtAuthCode.Multiline = true;
            txtAuthCode.MustInput = false;
            txtAuthCode.Name = "txtAuthCode";
            txtAuthCode.NoInputMessage = "请输入";
            txtAuthCode.Size = new System.Drawing.Size(534, 82);
            txtAuthCode.TabIndex = 1;
            txtAuthCode.TextChanged += new EventHandler(txtAuthCode_TextChanged);
            // 
            // DlgPDAuthorizeNoShop
            // 
            AcceptButton = btnBegin;
            AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(722, 430);
            Controls.Add(txtAuthCode);
            Controls.Add(label1);
            Controls.Add(labMessage);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(groupBox1);
            Icon = Resources.app;
            Margin = new Padding(6, 6, 6, 6);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DlgPDAuthorizeNoShop";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "银狐库存管家 - 请您授权";
            Load += new EventHandler(DlgPDAuthorizeNoShop_Load);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private void DlgPDAuthorizeNoShop_Load(object sender, EventArgs e)
        {
            // Keeps OK disabled until txtAuthCode_TextChanged sees at least six characters.
            btnOK.Enabled = false;
        }

        //使用默认 直接取默认应用对应客户的授权。
        private void btnBegin_Click(object sender, EventArgs e)
        {
            string url = string.Format(@"http://wb.pinduoduo.com/logistics/auth?client_id={0}&redirect_uri={1}&state=code",
                                         "YOUR_PDD_CLIENT_ID", PinDuoDuoUtil.NOSHOP_REDIRECT_URL);
            Utility.OpenWebUrl(url);
            // Enables the input controls and moves focus to the code box so a pasted code goes
            // straight in.
            txtAuthCode.Enabled = true;
            btnCopy.Enabled = true;
            ActiveControl = txtAuthCode;
        }

        private void PostAuthCode(string authCode)
        {
            // The wait indicator shown here is removed by CancelWait in
            // requestWorker_RunWorkerCompleted, and the request runs off the UI thread so the form
            // stays responsive.
            Utility.ShowWait(this, null);
            System.ComponentModel.BackgroundWorker requestWorker = new System.ComponentModel.BackgroundWorker();
            requestWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            requestWorker.RunWorkerAsync(authCode);
        }

        private void requestWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Runs on a worker thread, so only the code string goes in and the ResponseResult
            // comes back through e.Result; no controls are touched here.
            e.Result = CheckAuthCode((string)e.Argument);
        }

        /// <summary>
        /// 检查授权码是否有效
        /// </summary>
        /// <param name="authCode"></param>
        /// <returns></returns>
        public static ResponseResult CheckAuthCode(string authCode)
        {
            // Static and free of form state, so it can run on the worker thread; an exception
            // thrown here reaches the completion handler as e.Error.
            ResponseResult result = PinDuoDuoUtil.RequestTokenCSNoShop(authCode);
            Utility.WriteLine(result.Status);
            return result;
        }

        private void requestWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the request ran, and touching its controls then
            // would fail, so the handler stops.
            if (IsDisposed)
                return;
            Utility.CancelWait(this);

            // A worker exception and a result of another type both become null here and lead to
            // the invalid-code message below.
            ResponseResult result = e.Error == null ? e.Result as ResponseResult : null;
            if (result != null && result.Status.Equals(HttpStatusCode.OK))
            {
                // An OK status with an empty body shows nothing and only clears the box.
                if (result.Text.Length > 0)
                {
                    ParseResult(result);
                }
            }
            else
            {
                MessageBox.Show("授权码无效，请重新获取授权码");
            }
            // Clearing the code raises TextChanged with length 0, which disables OK until a new
            // code is entered.
            txtAuthCode.Text = string.Empty;
        }

        private void ParseResult(ResponseResult result)
        {
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                if (result.Text.Length > 0)
                {
                    string error = null;
                    // The body is first checked for an error payload; a non-null ResponseError
                    // means the platform rejected the code even though the HTTP status was OK.
                    ResponseError respErr = PinDuoDuoUtil.ParseError(result.Text);
                    if (respErr != null)
                    {
                        // An expired-code message is replaced with the same invalid-code prompt
                        // used elsewhere.
                        if (respErr.Message.Contains("code已过期"))
                        {
                            respErr.Message = "授权码无效，请重新获取授权码";
                        }
                        MessageBox.Show(respErr.Message);
                        return;
                    }
                    // Success needs both a non-null token and empty error text; setting
                    // DialogResult then closes the dialog when it is shown modally.
                    token = PddToken.Parse(result.Text.Trim(), out error);
                    if (token != null && string.IsNullOrEmpty(error))
                    {
                        DialogResult = DialogResult.OK;//"授权码有效";
                    }
                    else
                    {
                        MessageBox.Show(error);
                    }
                }
            }
            else
            {
                MessageBox.Show("授权码无效，请重新获取授权码");
            }
        }

        private void txtAuthCode_TextChanged(object sender, EventArgs e)
        {
            // Length is measured before trimming, e.g. "12345" keeps OK off while "123456" turns
            // it on; btnOK_Click trims before posting.
            if (txtAuthCode.Text.Length < 6)
            {
                btnOK.Enabled = false;
                return;
            }
            btnOK.Enabled = true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            PostAuthCode(txtAuthCode.Text.Trim());
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            // Assigning Text raises TextChanged, so pasting a code of six or more characters
            // enables OK at once.
            txtAuthCode.Text = Clipboard.GetText();
        }


    }
}
