/*
 * Purchase statistics grouped by supplier: it passes the PurchaseCompanyReport action and its
 * column and title text to the base form.
 */
namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 采购统计 - 按供应商（StockService.PurchaseCompanyReport）
    /// </summary>
    public class FrmPurchaseCompany : FrmPurchaseStats
    {
        public FrmPurchaseCompany(Main parentForm)
            : base(parentForm, "PurchaseCompanyReport", "供应商", "按供应商")
        {
        }

        /// <summary>
        /// Replaces the date handling, so the detail dialog keeps the full queried range and is
        /// narrowed by supplier only.
        /// </summary>
        protected override void SetDetail(DlgPurchaseStatsDetail dlg, string key)
        {
            dlg.Company = key;
            dlg.Title = "供应商-" + key;
        }
    }
}
