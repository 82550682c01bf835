using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 两个选项的提问框：第一个按钮返回 Yes，第二个返回 No，关闭返回 Cancel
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
            set { btnOne.Text = value; }
        }

        public string BtnTowText
        {
            set { btnTow.Text = value; }
        }
    }
}
