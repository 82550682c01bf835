/*
 * Describes one carrier for the WLB report family. It has fixed carrier and company codes, a
 * parent carrier code, a numeric carrier type and a brand code. It picks its report file from the
 * caller's flag and passes forms through unchanged.
 */
using Top.Api.Domain;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Top.Api.Request;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.WinForms;
namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    public class WlbFWSY:WlbBase
    {
        public override string CpCode
        {
            get
            {
                // CpCode and CompanyCode carry the same value here.
                return "FWSY";
            }
        }
        public override string CompanyCode
        {
            get
            {
                return "FWSY";
            }
        }
        public override string ParentCpCode
        {
            get
            {
                return "SF";
            }
        }
        public override int CpType
        {
            get
            {
                // The type number is fixed for this carrier and is passed through as it stands.
                return 2;
            }
        }
        public override string Name
        {
            get
            {
                return "丰网速运";
            }
        }
        public override string BrandCode
        {
            get
            {
                return "FW";
            }
        }

        public override string GetReportFile(bool useTYMB180)
        {
            // When the flag is false the .frx layout is used; when it is true the .cnt layout is
            // used.
            if (!useTYMB180)
            {
                return "rptExpressFWSY.frx";
            }
            return "rptExpressFWSY.cnt";
        }


        public override ExpressMessage ReBuildForm(Entities.ExpressMessage form)
        {
            return form;
        }
    }
}
