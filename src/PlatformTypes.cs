/*
 * Single platform number; Weixin has value 14, equal to PlatformType.WX.
 */
namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 店铺平台编号（TaobaoStatus.Platform）
    /// </summary>
    public class PlatformTypes
    {
        public const int Weixin = 14;
    }
}
