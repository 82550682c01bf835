/*
 * A modal text editor whose Title is the window caption and whose Content is the multiline box.
 * The designer binds OK and Cancel to DialogResult, so callers read Content after OK.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 编辑一段文字（如面单自定义内容）。
    /// </summary>
    public partial class DlgEditText : Form
    {
        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public string Content
        {
            get { return txtContent.Text; }
            set { txtContent.Text = value; }
        }

        public DlgEditText()
        {
            InitializeComponent();
        }
    }
}
