/*
 * Uses public fields rather than properties, so reflection-based code must read fields to see
 * them.
 */
namespace Evmenia.DranoNo.Windows.Entities
{
    /// <summary>
    /// 顺丰增值服务（名称如 INSURE、COD，值，附加值如代收卡号）
    /// </summary>
    public class SFAddedService
    {
        public string name;
        public string value;
        public string value1;
    }
}
