/*
 * Holds one platform number as an int constant, the same 8 used by ELogisticsPlatform.PINDUODUO.
 */
namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 店铺平台编号（TaobaoStatus.Platform）
    /// </summary>
    public class InvoiceProvider
    {
        public const int PinDuoDuo = 8;
    }
}
