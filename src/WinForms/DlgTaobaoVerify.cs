/*
 * Prompts for a login security check, filling UserId into the label's {0} placeholder. "Done"
 * stays disabled until the verify button has opened VerifyUrl in the browser. After that, "Done"
 * closes the dialog with OK.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 登录时淘宝要求安全验证（错误16）：在浏览器里打开验证页面，完成后返回 OK 重新登录。
    /// </summary>
    public partial class DlgTaobaoVerify : Form
    {
        public string VerifyUrl { get; set; }

        public string UserId { get; set; }

        public DlgTaobaoVerify()
        {
            InitializeComponent();
        }

        private void DlgTaobaoVerify_Load(object sender, EventArgs e)
        {
            labMessage.Text = string.Format(labMessage.Text, UserId);
            btnDone.Enabled = false;
        }

        private void btnVerify_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl(VerifyUrl);
            btnDone.Enabled = true;
        }
    }
}
