/*
 * Renewal notice that shows Message and the pay URL. The URL is both the link text and the target
 * of the link and the pay button. IsTimeout switches the title and the close button's caption to
 * the expired wording.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 续费提醒：显示到期信息和续费页面的链接。到期（IsTimeout）时关闭后程序退出，这里不放行。
    /// </summary>
    public partial class DlgToPay : Form
    {
        public string Message { get; set; }

        public bool IsTimeout { get; set; }

        public bool IsOnlineApp { get; set; }

        public DlgToPay()
        {
            InitializeComponent();
        }

        private string PayUrl
        {
            get
            {
                // Online installs use a fixed service page. Otherwise "do.aspx" in the server
                // address becomes "pay.aspx", and "?UserID=" is appended only when a Ticket
                // exists, so with no Ticket there is no query string.
                if (IsOnlineApp)
                {
                    return "http://fuwu.taobao.com/ser/detail.html?service_code=ts-13773";
                }
                return Utility.GetHttpServerAddress().Replace("do.aspx", "pay.aspx") + (Utility.Ticket == null ? string.Empty : "?UserID=" + Utility.Ticket.UserId);
            }
        }

        private void DlgToPay_Load(object sender, EventArgs e)
        {
            Text = IsTimeout ? "账号已到期" : "续费提醒";
            labMessage.Text = Message;
            lnkPay.Text = PayUrl;
            btnClose.Text = IsTimeout ? "退出(&X)" : "关闭(&C)";
        }

        private void btnPay_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl(PayUrl);
        }

        private void lnkPay_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Utility.OpenWebUrl(PayUrl);
        }
    }
}
