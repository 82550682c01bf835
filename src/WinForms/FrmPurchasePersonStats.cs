/*
 * Purchase statistics grouped by handler: it passes the PurchasePersonReport action and its column
 * and title text to the base form.
 */
namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 采购统计 - 按经手人（StockService.PurchasePersonReport）
    /// </summary>
    public class FrmPurchasePersonStats : FrmPurchaseStats
    {
        public FrmPurchasePersonStats(Main parentForm)
            : base(parentForm, "PurchasePersonReport", "经手人", "按人员")
        {
        }

        /// <summary>
        /// Replaces the date handling, so the detail dialog keeps the full queried range and is
        /// narrowed by handler only.
        /// </summary>
        protected override void SetDetail(DlgPurchaseStatsDetail dlg, string key)
        {
            dlg.Master = key;
            dlg.Title = "经手人-" + key;
        }
    }
}
