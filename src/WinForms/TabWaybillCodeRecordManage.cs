/*
 * Tab whose one button opens DlgRecycleWaybill; the button is enabled only when the tab is
 * constructed with isOwner set to true.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 面单记录 ▸ 派发的单号：分享网点的主人回收别人没用掉的面单号（DlgRecycleWaybill）
    /// </summary>
    public partial class TabWaybillCodeRecordManage : UserControl
    {
        public TabWaybillCodeRecordManage(bool isOwner)
        {
            InitializeComponent();
            btnRecycle.Enabled = isOwner;
        }

        private void btnRecycle_Click(object sender, EventArgs e)
        {
            new DlgRecycleWaybill().ShowDialog(this);
        }
    }
}
