/*
 * Holds program-wide integer constants; at present it has a single platform number.
 */
namespace Evmenia.DranoNo.Windows
{
    public class Constants
    {
        /// <summary>
        /// 拼多多店铺的平台编号
        /// </summary>
        public const int JXC_PLAT_8 = 8;
    }
}
