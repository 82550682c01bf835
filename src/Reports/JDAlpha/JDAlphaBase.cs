/*
 * Defines the contract each JD Alpha waybill printer fills in: carrier codes, a display name, the
 * report layout choice and a hook that adjusts the form. It also provides a factory that maps a
 * carrier code to the matching printer. Each lookup returns a new printer object, on which callers
 * then use GetReportFile and ReBuildForm.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.JDAlpha
{
    /// <summary>
    /// 京东无界电子面单打印器的基类
    /// </summary>
    public abstract class JDAlphaBase
    {
        /// <summary>
        /// 京东无界的承运商编码
        /// </summary>
        public abstract string AlphaCode { get; }

        /// <summary>
        /// 物流公司编码
        /// </summary>
        public abstract string CpCode { get; }

        public abstract string Name { get; }

        public abstract string GetReportFile();

        /// <summary>
        /// Receives the form about to be printed and returns the form to print. A subclass may fill
        /// extra fields on the same object before returning it.
        /// </summary>
        public abstract ExpressMessage ReBuildForm(ExpressMessage form);

        /// <summary>
        /// 按物流公司编码取得打印器，未知编码返回 null
        /// </summary>
        public static JDAlphaBase CreateInstance(string code)
        {
            // Codes are matched exactly and case-sensitively. Any unlisted code, null included,
            // yields null, so callers must check the result before using it.
            switch (code)
            {
                case "ZTO":
                    return new JDAlphaZTO();
                case "YTO":
                    return new JDAlphaYTO();
                case "STO":
                    return new JDAlphaSTO();
                case "YUNDA":
                    return new JDAlphaYUNDA();
                case "SF":
                    return new JDAlphaSF();
                case "QFKD":
                    return new JDAlphaQFKD();
                case "DBKD":
                    return new JDAlphaDBKD();
                case "FAST":
                    return new JDAlphaFAST();
                case "GTO":
                    return new JDAlphaGTO();
                case "POSTB":
                    return new JDAlphaPOSTB();
                // Both spellings of this code select the same printer.
                case "POST_5000000007756":
                case "5000000007756":
                    return new JDAlphaPOSTK();
                case "TTKDEX":
                    return new JDAlphaTTKDEX();
                case "UC":
                    return new JDAlphaUC();
                case "ZYKD":
                    return new JDAlphaZYKD();
                default:
                    return null;
            }
        }
    }
}
