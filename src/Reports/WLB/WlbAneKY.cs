/*
 * Describes a WLB waybill carrier with fixed codes, a display name and the logistics flag, lets
 * the caller's template switch pick the report file, and returns forms unchanged.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
public class WlbAneKY : WlbBase
{

    public override string CpCode { get { return "CN7000001000869"; } }

    public override string CompanyCode { get { return "DISTRIBUTOR_12017865"; } }

    public override string Name
    {
            get { return "安能快运"; }
    }

    /// <summary>
    /// False selects the .frx template and true the .cnt one; for example, GetReportFile(true)
    /// returns rptExpressAneKY.cnt.
    /// </summary>
    public override string GetReportFile(bool useTYMB180)
    {
            if (!useTYMB180)
            {
                return "rptExpressAneKY.frx";
            }
            else 
            {
                return "rptExpressAneKY.cnt";
            }
    }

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
