/*
 * Dialog that collects three credential strings. The caller may preset AppKey and AppSecret before
 * showing it. On OK, each box is validated in order and its trimmed text is stored in its
 * property, and the dialog closes with OK only when all three pass.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgJDApp : Form
    {

        private String appKey = String.Empty;
        private String appSecret = String.Empty;
        private String sessionKey = String.Empty;

        public String AppKey
        {
            get { return appKey; }
            set { appKey = value; }
        }

        public String AppSecret
        {
            get { return appSecret; }
            set { appSecret = value; }
        }

        public String SessionKey
        {
            get { return sessionKey; }
            set { sessionKey = value; }

        }

        public DlgJDApp()
		{
			InitializeComponent();
			// With the setting on, KeyPreview lets the form see key presses before the focused
			// box, so Utility.Form_KeyPress can act on them.
			if (UserSetting.UseEnterForTab)
			{
				this.KeyPreview = true;
				this.KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
			}
		}	

		private void DlgJDApp_Load( object sender, EventArgs e )
		{
			if (!String.IsNullOrEmpty(AppKey)) {
				txtAppKey.Text = AppKey;
			}

			if (!String.IsNullOrEmpty(AppSecret)) {
				txtAppSecret.Text = AppSecret;
				// When the secret is already filled in, focus starts in the third box.
				this.ActiveControl = txtSessionKey;
			}

        }

		private void btnOK_Click( object sender, EventArgs e )
		{
			// Stops at the first box that fails and focuses it without setting DialogResult, so
			// the dialog stays open; properties assigned before the failure keep their new values.
			if( txtAppKey.Validate() )
				AppKey = txtAppKey.Text.Trim();
			else
			{
				txtAppKey.Focus();
				return;
			}
			if( txtAppSecret.Validate() )
				AppSecret = txtAppSecret.Text.Trim();
			else
			{
				txtAppSecret.Focus();
				return;
			}
			if( txtSessionKey.Validate() )
				SessionKey = txtSessionKey.Text.Trim();
			else
			{
				txtSessionKey.Focus();
				return;
			}

			DialogResult = DialogResult.OK;
		}

		private void btnCancel_Click( object sender, EventArgs e )
		{
			DialogResult = DialogResult.Cancel;
		}

        private void btnHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Utility.OpenWebUrl("https://jos.jd.com/doc/channel.htm?id=68");
        }
    }
}
