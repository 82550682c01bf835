namespace Evmenia.DranoNo.Components.Enumerations
{
    /// <summary>
    /// Utility.TileSaleProps 的输出格式
    /// </summary>
    public class ModeType
    {
        /// <summary>
        /// "名称=值,名称=值"
        /// </summary>
        public const int NORMAL = 1;
        /// <summary>
        /// JSON 对象
        /// </summary>
        public const int INIT = 2;
    }
}
