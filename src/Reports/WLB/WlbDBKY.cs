/*
 * Describes a WLB carrier like WlbAne56, but IsLogistics is overridden to true. Its template
 * follows the useTYMB180 flag, and forms pass through unchanged.
 */
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;
using ThoughtWorks.QRCode.Codec;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    public class WlbDBKY : WlbBase
    {
        public override string CpCode
        {
            get { return "CN7000001009020"; }
        }

        public override string CompanyCode
        {
            get { return "DISTRIBUTOR_13327526"; }
        }

        public override string Name
        {
            get { return "德邦快运"; }
        }

        /// <summary>
        /// useTYMB180 true returns rptExpressDBKY.cnt, and false returns rptExpressDBKY.frx.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            if (!useTYMB180)
            {
                return "rptExpressDBKY.frx";
            }
            else
            {
                return "rptExpressDBKY.cnt";
            }
        }


        /// <summary>
        /// Always true for this carrier, whatever the base class returns.
        /// </summary>
        public override bool IsLogistics
        {
            get { return true; }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
