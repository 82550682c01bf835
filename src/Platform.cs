/*
 * Named integer platform numbers, kept as constants for comparisons elsewhere.
 */
namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 店铺平台编号（TaobaoStatus.Platform）
    /// </summary>
    public class Platform
    {
        public const int PDD = 8;
        public const int XiaoHongShu = 13;
    }
}
