/*
 * Describes one logistics-company entry for the WLB report family. Its carrier and company codes
 * are separate fixed values. It picks its report file from the caller's flag, reports IsLogistics
 * as true, and passes forms through unchanged.
 */
using Top.Api.Domain;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Top.Api.Request;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.WinForms;
namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 申通快运
    /// </summary>
    public class WlbSTOKY:WlbBase
    {
        public override string CpCode
        {
            get
            {
                // CpCode and CompanyCode differ here, unlike entries that reuse one code for both.
                return "CN7000001017817";
            }
        }
        public override string CompanyCode
        {
            get
            {
                return "DISTRIBUTOR_13422944";
            }
        }

        public override string Name
        {
            get
            {
                return "申通快运";
            }
        }

        /// <summary>
        /// The flag selects the layout: false gives the .frx file and true gives the .cnt file.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            if (!useTYMB180)
            {
                return "rptExpressSTOKY.frx";
            }
            return "rptExpressSTOKY.cnt";
        }

        /// <summary>
        /// 是否物流公司，非快递公司
        /// </summary>
        public override bool IsLogistics
        {
            get
            {
                return true;
            }
        }
        public override ExpressMessage ReBuildForm(Entities.ExpressMessage form)
        {
            // The form needs no changes for this carrier.
            return form;
        }
    }
}
