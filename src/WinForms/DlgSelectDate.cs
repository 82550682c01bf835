/*
 * Lets the user pick a start and end day; OK rejects an end day earlier than the start day, and
 * DateEnd stretches the end to cover the whole chosen day.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 选择日期范围（报表查询条件）
    /// </summary>
    public partial class DlgSelectDate : Form
    {
        public DlgSelectDate()
        {
            InitializeComponent();
        }

        public DateTime DateBegin
        {
            get { return txtDateBegin.Value; }
            set { txtDateBegin.Value = value; }
        }

        /// <summary>
        /// 结束日期，取到当天的 23:59:59
        /// </summary>
        public DateTime DateEnd
        {
            // Moves to the last second of the picked day whatever the picker's time is; for
            // example, a day picked at 10:30 becomes that day at 23:59:59.
            get { return txtDateEnd.Value.Date.AddDays(1).AddSeconds(-1); }
            set { txtDateEnd.Value = value; }
        }

        /// <summary>
        /// 日期的显示格式，如 yyyy-MM-dd
        /// </summary>
        public string DateFormat
        {
            set
            {
                txtDateBegin.CustomFormat = value;
                txtDateEnd.CustomFormat = value;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Only the date parts are compared, so the same day with different times passes.
            if (txtDateBegin.Value.Date > txtDateEnd.Value.Date)
            {
                Utility.ShowToolTip(txtDateEnd, "结束日期不能早于开始日期", true);
                return;
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
