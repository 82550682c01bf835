/*
 * More platform numbers; Pinduoduo holds the same value 8 as Platform.PDD.
 */
namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 店铺平台编号（TaobaoStatus.Platform）
    /// </summary>
    public class PlatformType
    {
        public const int Ali1688 = 3;
        public const int Pinduoduo = 8;
        public const int WX = 14;
    }
}
