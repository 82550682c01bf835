/*
 * Shows one AdShow notice, applying its title, size, text and link in Load rather than in the
 * constructor.
 */
using System;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 显示一条通知（标题、内容、详情链接，大小由通知给出）。
    /// </summary>
    public partial class DlgAdShow : Form
    {
        private AdShow adShow;

        public DlgAdShow(AdShow adShow)
        {
            InitializeComponent();
            this.adShow = adShow;
        }

        private string DetailUrl
        {
            // Detail is preferred and Url is the fallback; the same value decides both the link's
            // visibility and what it opens.
            get { return string.IsNullOrEmpty(adShow.Detail) ? adShow.Url : adShow.Detail; }
        }

        private void DlgAdShow_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(adShow.Title))
            {
                Text = adShow.Title;
            }
            // Both dimensions must be positive, or the designer's 435×211 client size stays.
            if (adShow.Width > 0 && adShow.Height > 0)
            {
                ClientSize = new System.Drawing.Size(adShow.Width, adShow.Height);
            }
            txtContent.Text = string.IsNullOrEmpty(adShow.Content) ? adShow.Url : adShow.Content;
            // Placed after the resize because btnClose is anchored bottom-right, so the link
            // follows the button to its new row.
            lnkDetail.Top = btnClose.Top + 5;
            lnkDetail.Visible = !string.IsNullOrEmpty(DetailUrl);
        }

        private void lnkDetail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Utility.OpenWebUrl(DetailUrl);
        }
    }
}
