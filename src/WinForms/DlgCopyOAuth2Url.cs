/*
 * Shows a read-only link with a copy button. Title and OauthUrl forward to the form caption and
 * the text box.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 显示一个链接供复制到浏览器打开（授权链接、模板设计链接）。
    /// </summary>
    public partial class DlgCopyOAuth2Url : Form
    {
        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public string OauthUrl
        {
            get { return txtUrl.Text; }
            set { txtUrl.Text = value; }
        }

        public DlgCopyOAuth2Url()
        {
            InitializeComponent();
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            try
            {
                // Clipboard access throws ExternalException when another process holds the
                // clipboard; the label then tells the user to copy by hand.
                Clipboard.SetText(OauthUrl);
                labMessage.Text = "已复制，请粘贴到浏览器的地址栏中打开";
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                labMessage.Text = "复制失败，请选中上面的链接后按 Ctrl+C 复制";
            }
        }
    }
}
