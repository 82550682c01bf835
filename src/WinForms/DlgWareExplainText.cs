/*
 * A multiline text dialog: callers set Title and Content, show it, and read Content back after the
 * OK or Cancel button sets the dialog result.
 */
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 编辑一张面单的商品清单（多行文字）
    /// </summary>
    public partial class DlgWareExplainText : Form
    {
        public DlgWareExplainText()
        {
            InitializeComponent();
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public string Content
        {
            // The text comes back as typed, untrimmed and with its line breaks.
            get { return txtContent.Text; }
            set { txtContent.Text = value; }
        }
    }
}
