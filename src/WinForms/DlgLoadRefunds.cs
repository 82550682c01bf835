/*
 * Appends a Taobao refund's spec text to its item title so refunds list the spec the same way as
 * other platforms.
 */
using Top.Api.Domain;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 淘宝退款单下载后的处理（DlgMultiLoadRefunds 逐条调用）。
    /// </summary>
    public static class DlgLoadRefunds
    {
        /// <summary>
        /// 退款表没有规格列：把规格（sku，形如“SKU编号|颜色分类:红色;尺码:XL”）接在宝贝标题后，和其他平台的退款单一样。
        /// </summary>
        public static void PostProcessTbRefund(Refund refund)
        {
            if (string.IsNullOrEmpty(refund.Sku))
            {
                return;
            }
            // Anything up to the first '|' is dropped, so "123|颜色:红" leaves "颜色:红"; a value with
            // no '|' is used whole.
            string sku = refund.Sku.IndexOf('|') >= 0 ? refund.Sku.Substring(refund.Sku.IndexOf('|') + 1) : refund.Sku;
            string skuName = TopUtil.GetSkuName(sku, false).Trim();
            // The check on the title's ending keeps a second pass from appending the spec twice,
            // and a null title ends up as just the spec.
            if (skuName.Length > 0 && (refund.Title == null || !refund.Title.EndsWith(skuName)))
            {
                refund.Title = (refund.Title + " " + skuName).Trim();
            }
        }
    }
}
