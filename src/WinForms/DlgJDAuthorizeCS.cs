/*
 * Runs a two-step shop authorization dialog. The first button opens the OAuth authorize page in
 * the browser, the user pastes back the code, and a background worker exchanges it for tokens
 * through CheckAuthCode. Back on the UI thread, ParseResult either reports the error or checks
 * that the token belongs to the shop named in TbStatus. On a match the tokens and expiry go into
 * TbStatus and to the application server through UpdateJDSessionKey, and the dialog closes with
 * OK. UserName must be set before the form loads, and TbStatus before an exchange succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Collections.Specialized;

using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.DataProviders.Entities;
using Newtonsoft.Json.Linq;

namespace Evmenia.DranoNo.Windows.WinForms
{
	public class DlgJDAuthorizeCS : Form
	{
		TaobaoStatus tbStatus;
		public TaobaoStatus TbStatus
		{
			get { return this.tbStatus; }
			set { this.tbStatus = value; }
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnBegin;
		private System.Windows.Forms.Label labMessage;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Label label1;
		private FormatTextBox txtAuthCode;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btnCopy;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label label2;

		private string userName = string.Empty;
		public string UserName
		{
			get { return userName; }
			set { userName = value; }
		}

		public DlgJDAuthorizeCS()
		{
			InitializeComponent();
		}

		private void DlgJDAuthorizeCS_Load(object sender, EventArgs e)
		{
			// The label text holds a {0} placeholder that the user name fills with its "JD:"
			// prefix removed, so "JD:abc" shows as "abc".
			labMessage.Text = string.Format(labMessage.Text, UserName.Replace("JD:", string.Empty));

			// Stays disabled until txtAuthCode_TextChanged sees at least six characters.
			btnOK.Enabled = false;
		}

		private void button1_Click(object sender, EventArgs e)
		{
		}

		private void btnBegin_Click(object sender, EventArgs e)
		{
			// Requests an authorization code flow; the user types or pastes the code in
			// afterwards, and nothing here reads the redirect address.
			string url = string.Format("https://oauth.jd.com/oauth/authorize?response_type=code&client_id={0}&state=auth&redirect_uri={1}", "YOUR_JD_APP_KEY", "http://www.shop-tools.example/jd/");

			Utility.OpenWebUrl(url);

			txtAuthCode.Enabled = true;
			btnCopy.Enabled = true;

			this.ActiveControl = txtAuthCode;
		}

		private void PostAuthCode(string authCode)
		{
			// The wait indicator shown here is removed in requestWorker_RunWorkerCompleted, and
			// the HTTP request runs on the worker thread meanwhile.
			Utility.ShowWait(this, null);

			System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();

			bw.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
			bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
			bw.RunWorkerAsync(authCode);
		}

		private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// Runs on a worker thread, so it touches no controls; the ResponseResult reaches the
			// completed handler through e.Result.
			e.Result = CheckAuthCode((string)e.Argument);
		}

		/// <summary>
		/// Exchanges the code for tokens by posting an authorization_code grant to the URL from the
		/// JdOAuthUrl system setting, or to the built-in address when the setting is absent. It
		/// returns the raw status and body without interpreting them.
		/// </summary>
		public static Evmenia.DranoNo.Windows.Entities.ResponseResult CheckAuthCode(string authCode)
		{
			NameValueCollection param = new NameValueCollection();

			param.Add("grant_type", "authorization_code");
			param.Add("app_key", "YOUR_JD_APP_KEY");
			param.Add("app_secret", JdClient.APPSECRET);
			param.Add("code", authCode);

			var client = new MyWebClient();
			var result = new ResponseResult();
			result.Text = client.Post(AppCache.GetSystemSettingValue("JdOAuthUrl", "https://open-oauth.jd.com/oauth2/access_token"), param);
			result.Status = client.StatusCode;
			client = null;

			Utility.WriteLine(result.Status);

			return result;
		}

		private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// The dialog may have been closed while the request ran, and touching its controls
			// then would fail.
			if (this.IsDisposed) return;

			Utility.CancelWait(this);

			ResponseResult result = e.Result as ResponseResult;
			if (result.Status.Equals(HttpStatusCode.OK))
			{
				if (result.Text.Length > 0)
				{
					this.ParseResult(result);
				}
			}
			else
			{
				MessageBox.Show("授权码无效，请重新获取授权码");
			}
			// Cleared on every outcome so the same code is not submitted again.
			txtAuthCode.Text = string.Empty;
		}

		private void ParseResult(Evmenia.DranoNo.Windows.Entities.ResponseResult result)
		{
			if (result.Status.Equals(HttpStatusCode.OK))
			{
				if (result.Text.Length > 0)
				{
					// A trimmed JSON body starts with "{", so a key can never sit at index 0. Any
					// positive index marks an error body; anything else is read as a token
					// response.
					if (result.Text.Trim().IndexOf("\"error_description\":") > 0)
					{
						TBOauthError error = null;
						try
						{
							error = ParseErrorJson(result.Text.Trim());
						}
						catch (Exception ex)
						{
							Utility.WriteLine(ex);
						}
						if (error != null)
						{
							// ParseErrorJson stores the numeric code as text, so a body like
							// {"code":405,...} matches here and leads to the purchase prompt
							// instead of a plain error.
							if (error.error.Equals("405"))
							{
								this.txtAuthCode.Clear();
								if (Utility.ShowQuestionDialog("会员“" + this.UserName.Replace("JD:", string.Empty) + "”尚未订购《银狐库存管家-京东分店版》，是否前往订购？"))
									Utility.OpenWebUrl("https://fw.jd.com/16207.html");
							}
							else {
								MessageBox.Show("授权失败：" + error.error_description);
							}
						}
						else
						{
							MessageBox.Show("授权失败：" + result.Text.Trim());
						}
					}
					else
					{
						TBOauthResult jo = ParseJson(result.Text.Trim());
						if (jo != null)
						{
							// The nick arrives URL-encoded and is decoded before the shop lookup.
							string nick = UrlDecoder.UrlDecode(jo.taobao_user_nick.Trim(), Encoding.UTF8);
							Top.Api.Domain.Shop shop = JdUtil.RequestJdShopInfo(nick, jo.access_token, true);
							if (shop != null)
							{
								// The token must belong to the shop this dialog was opened for: a
								// Nick of "JD:abc" matches only a shop titled "abc".
								if (TbStatus.Nick.Replace("JD:", string.Empty).Equals(shop.Title))
								{
									TbStatus.SessionKey = jo.access_token;
									TbStatus.RefreshToken = jo.refresh_token;
									// expires_in is in seconds, so 86400 puts the expiry one day
									// after the application's system time.
									TbStatus.R2Expires = AppCache.SystemTime.AddSeconds(jo.expires_in);
									UpdateJDSessionKey(TbStatus.Nick, jo.access_token, jo.refresh_token, TbStatus.R2Expires);
									// Setting DialogResult on the modal form closes it and reports
									// success to the caller.
									this.DialogResult = DialogResult.OK;
								}
								else
								{
									MessageBox.Show("授权失败，你刚刚授权店铺是“" + shop.Title + "”。\n请使用店铺“" + TbStatus.Nick.Replace("JD:", string.Empty) + "”对应的账号登录京东！");
								}
							}
							else
							{
								MessageBox.Show("授权失败，无法验证店铺：" + TbStatus.Nick.Replace("JD:", string.Empty));
							}
						}
						else
						{
							MessageBox.Show("授权失败：" + result.Text.Trim());
						}
					}
				}
			}
			else
			{
				MessageBox.Show("授权码无效，请重新获取授权码");
			}
		}

		/// <summary>
		/// 解析返回授权结果
		/// </summary>
		/// <param name="response"></param>
		/// <returns></returns>
		public static TBOauthResult ParseJson(string response)
		{
			// Returns null only when the body is not JSON. Missing fields keep their defaults, and
			// if expires_in fails to parse, the object comes back holding only access_token.
			TBOauthResult tbOauthResult = null;
			try
			{
				JObject jsonObject = JObject.Parse(response);
				tbOauthResult = new TBOauthResult();

				if (jsonObject.Property("access_token") != null)
				{
					tbOauthResult.access_token = jsonObject["access_token"].ToString();
				}

				if (jsonObject.Property("expires_in") != null)
				{
					tbOauthResult.expires_in = int.Parse(jsonObject["expires_in"].ToString());
				}

				if (jsonObject.Property("refresh_token") != null)
				{
					tbOauthResult.refresh_token = jsonObject["refresh_token"].ToString();
				}

				if (jsonObject.Property("uid") != null)
				{
					tbOauthResult.taobao_user_id = jsonObject["uid"].ToString();
				}

				if (jsonObject.Property("user_nick") != null)
				{
					tbOauthResult.taobao_user_nick = jsonObject["user_nick"].ToString();
				}

			}
			catch (Exception e)
			{
				Utility.WriteLine(e.ToString());
			}
			return tbOauthResult;
		}

		/// <summary>
		/// 解析返回的错误信息
		/// </summary>
		/// <param name="response"></param>
		/// <returns></returns>
		public static TBOauthError ParseErrorJson(string response)
		{
			// Returns null when the body is not JSON, has no code, or has a code of zero or less.
			// The message comes from msg first, then error_description.
			TBOauthError tbOauthError = null;

			try
			{
				JObject jsonObject = JObject.Parse(response);

				if (jsonObject.Property("code") != null)
				{
					int errorCode = int.Parse(jsonObject["code"].ToString());
					if (errorCode <= 0) return null;

					tbOauthError = new TBOauthError();
					tbOauthError.error = errorCode.ToString();

					if (jsonObject.Property("msg") != null)
					{
						tbOauthError.error_description = jsonObject["msg"].ToString();
					}
					else if (jsonObject.Property("error_description") != null)
					{
						tbOauthError.error_description = jsonObject["error_description"].ToString();
					}
				}
			}
			catch (Exception e)
			{
				Utility.WriteLine(e.ToString());
			}

			return tbOauthError;
		}

		/// <summary>
		/// 解析返回参数
		/// </summary>
		/// <param name="paras"></param>
		/// <returns></returns>
		private static Dictionary<string, string> ParseParamsToMap(string paras)
		{
			// The first value for a duplicate key wins and pairs with an empty value never match,
			// so "a=1&b=&a=3" gives only a=1.
			Dictionary<string, string> dic = new Dictionary<string, string>();
			System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(@"([^&=]+)=([^&]+)");
			System.Text.RegularExpressions.Match m = re.Match(paras);
			while (m.Success)
			{
				string key = m.Groups[1].Value;
				string value = m.Groups[2].Value;
				if (!dic.ContainsKey(key))
				{
					dic.Add(key, value);
					Utility.WriteLine(string.Format("key={0},value={1}", key, value));
				}
				m = m.NextMatch();
			}
			return dic;
		}

		public static bool UpdateJDSessionKey(string userNick, string session, string refreshToken, DateTime r2Expires)
		{
			// param5 and param6 both carry the expiry as yyyy-MM-dd HH:mm:ss. Up to three attempts
			// are made, retrying only on a non-OK status; an OK reply returns at once, true unless
			// its body parses as an error.
			var client = new MyWebClient() { Encoding = Encoding.UTF8 };
			NameValueCollection param = new NameValueCollection();
			param.Add("service", "SecurityService");
			param.Add("action", "UpdateJDSession");
			param.Add("param1", string.Empty);
			param.Add("param2", userNick);
			param.Add("param3", session);
			param.Add("param4", refreshToken);
			param.Add("param5", r2Expires.ToString("yyyy-MM-dd HH:mm:ss"));
			param.Add("param6", r2Expires.ToString("yyyy-MM-dd HH:mm:ss"));
			var result = new ResponseResult();
			int retry = 0;
			do
			{
				result.Text = client.Post(Utility.GetHttpServerAddress(), param);
				result.Status = client.StatusCode;

				Utility.WriteLine("UpdateTopAppSessionKey:" + result.Text);

				if (result.Status.Equals(HttpStatusCode.OK))
				{
					ResponseError errObj = Utility.ParseError(result.Text);
					if (errObj != null)
						return false;
					else
						return true;
				}
				retry++;
			} while (retry < 3);
			client = null;
			return false;
		}

		private void txtAuthCode_TextChanged(object sender, EventArgs e)
		{
			if (txtAuthCode.Text.Length < 6)
				btnOK.Enabled = false;
			else
				btnOK.Enabled = true;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			PostAuthCode(txtAuthCode.Text.Trim());
		}

		private void btnCopy_Click(object sender, EventArgs e)
		{
			// Replacing the text fires TextChanged, which re-evaluates btnOK.
			txtAuthCode.Text = Clipboard.GetText();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnBegin = new System.Windows.Forms.Button();
			this.labMessage = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnCopy = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.txtAuthCode = new FormatTextBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnBegin
			// 
			this.btnBegin.Location = new System.Drawing.Point(59, 43);
			this.btnBegin.Name = "btnBegin";
			this.btnBegin.Size = new System.Drawing.Size(158, 37);
			this.btnBegin.TabIndex = 0;
			this.btnBegin.Text = "登录京东，获取授权码(&G)";
			this.btnBegin.UseVisualStyleBackColor = true;
			this.btnBegin.Click += new System.EventHandler(this.btnBegin_Click);
			// 
			// labMessage
			// 
			this.labMessage.AutoSize = true;
			this.labMessage.Font = new System.Drawing.Font("宋体", 10F);
			this.labMessage.ForeColor = System.Drawing.Color.DarkRed;
			this.labMessage.Location = new System.Drawing.Point(14, 18);
			this.labMessage.Name = "labMessage";
			this.labMessage.Size = new System.Drawing.Size(280, 14);
			this.labMessage.TabIndex = 10;
			this.labMessage.Text = "请用登录京东店铺\"{0}\"，对应用进行授权！";
			// 
			// timer1
			// 
			this.timer1.Interval = 1500;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(18, 89);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(173, 12);
			this.label1.TabIndex = 11;
			this.label1.Text = "第二步：输入所得到的授权码：";
			// 
			// btnOK
			// 
			this.btnOK.Enabled = false;
			this.btnOK.Location = new System.Drawing.Point(35, 168);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(130, 37);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "确定授权(&A)";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btnBegin);
			this.groupBox1.Controls.Add(this.btnCopy);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Location = new System.Drawing.Point(6, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(345, 162);
			this.groupBox1.TabIndex = 14;
			this.groupBox1.TabStop = false;
			// 
			// btnCopy
			// 
			this.btnCopy.Location = new System.Drawing.Point(284, 107);
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.Size = new System.Drawing.Size(52, 42);
			this.btnCopy.TabIndex = 0;
			this.btnCopy.Text = "粘贴";
			this.btnCopy.UseVisualStyleBackColor = true;
			this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 57);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(53, 12);
			this.label2.TabIndex = 11;
			this.label2.Text = "第一步：";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(182, 168);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(130, 37);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "取 消(&C)";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// txtAuthCode
			// 
			this.txtAuthCode.Location = new System.Drawing.Point(19, 107);
			this.txtAuthCode.Match = "";
			this.txtAuthCode.MatchMessage = "格式错误，请重输";
			this.txtAuthCode.Multiline = true;
			this.txtAuthCode.MustInput = false;
			this.txtAuthCode.Name = "txtAuthCode";
			this.txtAuthCode.NoInputMessage = "请输入";
			this.txtAuthCode.Size = new System.Drawing.Size(269, 43);
			this.txtAuthCode.TabIndex = 1;
			this.txtAuthCode.TextChanged += new System.EventHandler(this.txtAuthCode_TextChanged);
			// 
			// DlgJDAuthorizeCS
			// 
			this.AcceptButton = this.btnBegin;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(361, 215);
			this.Controls.Add(this.txtAuthCode);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.labMessage);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.groupBox1);
			this.Icon = Evmenia.DranoNo.Windows.Properties.Resources.app;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgJDAuthorizeCS";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "银狐库存管家 - 请您授权";
			this.Load += new System.EventHandler(this.DlgJDAuthorizeCS_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
