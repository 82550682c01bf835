/*
 * Modal dialog that asks for a package number and an apply-to-all flag, exposed through PackageId
 * and ApplyAll once it closes with OK.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 自定义包裹号（面单打印表格的"自定义"包裹），可应用到全部订单
    /// </summary>
    public partial class DlgPackageDefine : Form
    {
        public DlgPackageDefine()
        {
            InitializeComponent();
        }

        public string PackageId
        {
            // Trimmed, so input made only of whitespace counts as empty.
            get { return txtPackageId.Text.Trim(); }
        }

        public bool ApplyAll
        {
            get { return chkApplyAll.Checked; }
            set { chkApplyAll.Checked = value; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (PackageId.Length == 0)
            {
                MessageBox.Show("请输入包裹号");
                txtPackageId.Focus();
                return;
            }
            // Setting DialogResult closes the modal dialog; empty input returned earlier, so the
            // dialog stays open.
            DialogResult = DialogResult.OK;
        }
    }
}
