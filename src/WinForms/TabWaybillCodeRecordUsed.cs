/*
 * Shows waybill codes recorded locally, filtered by the time the code was taken between two picked
 * dates, and offers BindCodes as a shared routine for filling any grid with such records.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 面单记录 ▸ 使用的单号：本机从别人分享的网点取的面单号（按取号时间查询）
    /// </summary>
    public partial class TabWaybillCodeRecordUsed : UserControl
    {
        public TabWaybillCodeRecordUsed(bool loadNow)
        {
            InitializeComponent();
            // The default query window is the last seven days up to today.
            dtpBegin.Value = DateTime.Today.AddDays(-7);
            dtpEnd.Value = DateTime.Today;
            if (loadNow)
            {
                // Runs the first query at once; the handler ignores its null sender and event
                // arguments.
                btnQuery_Click(null, null);
            }
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            // The end bound is the day after the end date, so the whole end day is included: begin
            // 1st and end 7th query from the 1st 00:00 up to the 8th 00:00.
            BindCodes(grdCodes, WlbWaybillCodeV2Manager.FindCodesByApplyId(0, SqliteHelper.ParseTimeStamp(dtpBegin.Value.Date), SqliteHelper.ParseTimeStamp(dtpEnd.Value.Date.AddDays(1))));
        }

        /// <summary>
        /// 把面单记录列到表格里（快递、单号、订单、收件人、网点、状态、取号时间）
        /// </summary>
        public static void BindCodes(DataGridView grid, List<WlbWaybillCodeV2> codes)
        {
            // Existing rows are cleared first, so an empty list leaves an empty grid.
            grid.Rows.Clear();
            foreach (WlbWaybillCodeV2 code in codes)
            {
                // Status 2 shows as cancelled, 1 as printed and any other value as not printed;
                // the time is shown to the minute.
                grid.Rows.Add(code.CP, code.WaybillCode, code.OrderId, code.Name, code.Branch,
                    code.Status == 2 ? "已取消" : code.Status == 1 ? "已打印" : "未打印", code.Created.ToString("yyyy-MM-dd HH:mm"));
            }
        }
    }
}
