using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
<<<<<<< HEAD
    /// 两个选项的提问框：第一个按钮返回 Yes，第二个返回 No，关闭返回 Cancel
=======
    /// 两个选择的提问框：第一个按钮返回 Yes，第二个返回 No，关闭窗口返回 Cancel
>>>>>>> main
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
<<<<<<< HEAD
=======
            get { return btnOne.Text; }
>>>>>>> main
            set { btnOne.Text = value; }
        }

        public string BtnTowText
        {
<<<<<<< HEAD
=======
            get { return btnTow.Text; }
>>>>>>> main
            set { btnTow.Text = value; }
        }
    }
}
