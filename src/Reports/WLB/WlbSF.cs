/*
 * Describes one carrier for the waybill reports as a WlbBase subclass. It returns fixed codes and
 * a display name, picks the report template from the flag passed to GetReportFile, allows
 * multi-package shipments and returns forms from ReBuildForm unchanged.
 */
using System;
using System.Management;

using Top.Api.Util;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    public class WlbSF : WlbBase
    {
        public override string CpCode { get { return "SF"; } }

        public override String Name
        {
            get { return "顺丰速运"; }
        }

        public override String BrandCode
        {
            get { return "SF"; }
        }

        public override string GetReportFile(bool useTYMB180)
        {
            // False selects the .frx template and true selects the .cnt one.
            if (!useTYMB180)
                return "rptExpressSf.frx";
            else
                return "rptExpressSf.cnt";
        }

        public override bool MultiPackagesShipment
        {
            get { return true; }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
