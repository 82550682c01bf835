/*
 * Two-choice prompt whose constructor sets the message text. The two properties rename the
 * buttons, while their DialogResult values stay Yes and No.
 */
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 两个选择的提问框：第一个按钮返回 Yes，第二个返回 No，关闭窗口返回 Cancel
    /// </summary>
    public partial class DlgQuestionS1 : Form
    {
        public DlgQuestionS1(string message)
        {
            InitializeComponent();
            labMessage.Text = message;
        }

        public string BtnOneText
        {
            get { return btnOne.Text; }
            // Changes only the caption, so this button still returns Yes.
            set { btnOne.Text = value; }
        }

        public string BtnTowText
        {
            get { return btnTow.Text; }
            set { btnTow.Text = value; }
        }
    }
}
