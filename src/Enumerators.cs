/*
 * Nests the platform-number enum in a class, so code refers to it as Enumerators.SourcePlatforms.
 */
namespace Evmenia.DranoNo.Windows
{
    public class Enumerators
    {
        /// <summary>
        /// 店铺平台编号（TaobaoStatus.Platform）
        /// </summary>
        public enum SourcePlatforms
        {
            JDCOM = 2
        }
    }
}
