/*
 * The members are fixed numeric codes, so they compare and cast by these exact numbers.
 */
namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 电子面单平台编号（GetELogisticsPlatform）
    /// </summary>
    public enum ELogisticsPlatform
    {
        CAINIAO = 1,
        PINDUODUO = 8,
        DOUYIN = 11
    }
}
