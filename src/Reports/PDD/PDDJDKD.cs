/*
 * Describes one PDD waybill carrier with fixed codes and a display name, prints it with the shared
 * rptExpressPdd.xml template, and returns forms unchanged before printing.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.PDD
{
public class PDDJDKD : PDDBase
{

    public override string Code { get { return "JDKD"; } }

    public override string Name
    {
            get { return "京东快递"; }
    }

    public override string WpCode {get{return "JD"; } }

    public override string CpCode { get{return "JDKD"; } }

    public override string GetReportFile()
    {
        return "rptExpressPdd.xml";;
    }

    public override ExpressMessage ReBuildForm(ExpressMessage form)
    {
        return form;
    }
}
}
