/*
 * Describes one distributor carrier for the PDD report family. It has a fixed name, three separate
 * code values (Code, WpCode and CpCode) that are not derived from each other, the shared PDD
 * report file, a pass-through form rewrite, and IsLogistics set to true.
 */
namespace Evmenia.DranoNo.Windows.Reports.PDD
{
    public class PDDSXJD:PDDBase
    {
        public override string Code
        {
            get
            {
                return "DISTRIBUTOR_13484485";
            }
        }
        public override string Name
        {
            get
            {
                return "顺心捷达";
            }
        }
        /// <summary>
        /// 代理商名
        /// </summary>
        public override string WpCode
        {
            get
            {
                return "SXJD";
            }
        }
        public override string CpCode
        {
            get
            {
                return "CP471906";
            }
        }
        public override string GetReportFile()
        {
            return "rptExpressPdd.xml";
        }

        public override Entities.ExpressMessage ReBuildForm(Entities.ExpressMessage form)
        {
            // The form needs no changes for this carrier and is returned as received.
            return form;
        }

        public override bool IsLogistics
        {
            get
            {
                return true;
            }
        }
    }
}
