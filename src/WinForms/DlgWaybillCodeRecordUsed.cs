/*
 * Lists the waybill codes recorded for one apply id in a read-only grid, querying
 * WlbWaybillCodeV2Manager when the form loads.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 我申请的一个分享网点在本机用过的面单号
    /// </summary>
    public partial class DlgWaybillCodeRecordUsed : Form
    {
        /// <summary>
        /// Kept from the constructor so that the Load handler can run the query with it.
        /// </summary>
        private readonly long applyId;

        public DlgWaybillCodeRecordUsed(long applyId, int platform, string branchName)
        {
            InitializeComponent();
            this.applyId = applyId;
            // The branch name appears only in the window title.
            Text = "面单使用记录 - " + branchName;
        }

        private void DlgWaybillCodeRecordUsed_Load(object sender, EventArgs e)
        {
            TabWaybillCodeRecordUsed.BindCodes(grdCodes, WlbWaybillCodeV2Manager.FindCodesByApplyId(applyId, 0, long.MaxValue));
        }
    }
}
