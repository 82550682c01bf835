/*
 * Describes a PDD waybill carrier with fixed codes and a display name, prints it with the shared
 * rptExpressPdd.xml template, marks it as logistics, and returns forms unchanged.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.PDD
{
public class PDDZTOKY : PDDBase
{

    public override string Code { get { return "DISTRIBUTOR_13222803"; } }

    public override string Name
    {
            get { return "中通快运"; }
    }

    public override string WpCode { get { return "ZTOKY"; } }

    public override string CpCode { get { return "3108002701_1011"; } }

    public override string GetReportFile()
    {
        return "rptExpressPdd.xml";;
    }

    public override ExpressMessage ReBuildForm(ExpressMessage form)
    {
        return form;
    }

    /// <summary>
    /// Set to true here; carrier classes that do not override this keep whatever PDDBase returns.
    /// </summary>
    public override bool IsLogistics
    {
        get { return true; }
    }

}
}
