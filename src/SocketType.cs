/*
 * Twelve string constants, each equal to its own name, for comparing or building shop nicknames
 * without literal codes.
 */
namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 添加店铺时的平台代码，也是店铺昵称的前缀
    /// </summary>
    public class SocketType
    {
        public const string TB = "TB";
        public const string JD = "JD";
        public const string AL = "AL";
        public const string AS = "AS";
        public const string WD = "WD";
        public const string YZ = "YZ";
        public const string ZH = "ZH";
        public const string PD = "PD";
        public const string DY = "DY";
        public const string KS = "KS";
        public const string HS = "HS";
        /// <summary>
        /// WXUtil recognizes its shops by a nickname that starts with this code and a colon.
        /// </summary>
        public const string WX = "WX";
    }
}
