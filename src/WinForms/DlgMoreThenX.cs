/*
 * Asks for the lower bound of an "at least n" column filter. The caller sets Title and Unit before
 * showing the dialog and reads MoreThenX after OK.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 表头筛选“≥n件/≥n行”：输入下限。
    /// </summary>
    public partial class DlgMoreThenX : Form
    {
        public string Title { get; set; }

        public string Unit { get; set; }

        public int MoreThenX
        {
            // The designer limits the value to 1 through 9999 and starts it at 2.
            get { return (int)txtNum.Value; }
        }

        public DlgMoreThenX()
        {
            InitializeComponent();
        }

        private void DlgMoreThenX_Load(object sender, EventArgs e)
        {
            // With Title "数量" and Unit "件" the row reads "数量 ≥ [n] 件".
            labTitle.Text = Title + " ≥";
            labUnit.Text = Unit;
        }
    }
}
