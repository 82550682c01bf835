/*
 * Form shared by warehouse dialogs; here OK does nothing and is virtual for derived forms, while
 * Cancel closes the form.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 仓库资料窗体基类（新增、编辑、查看共用的编号、名称、地址、电话、库存总量）
    /// </summary>
    public partial class FrmWareHouseBasic : Form
    {
        public FrmWareHouseBasic()
        {
            InitializeComponent();
        }

        protected virtual void btnOK_Click(object sender, EventArgs e)
        {
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
