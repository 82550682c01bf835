/*
 * Describes a WX waybill carrier with fixed codes, a display name and the shared rptExpressWx.xml
 * template. Its service-type, pay-method and service-option collections are all empty, so no extra
 * options are offered, and forms pass through unchanged.
 */
using System.Collections.Generic;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WX
{

public class WXXFWL : WXBase
{
    /// <summary>
    /// Stays null until ServiceTypes is first read; after that every read returns this same
    /// dictionary instance.
    /// </summary>
    private Dictionary<string, string> types;

    private Dictionary<string, string> payMethods;

    public override string Code { get { return "XFWL"; } }

    public override string Name
    {
            get { return "信丰物流"; }
    }

    public override string WpCode { get { return "XFEX"; } }

    public override string CpCode { get { return "XFWL"; } }

    public override string GetReportFile()
    {
        return "rptExpressWx.xml";;
    }

    public override Dictionary<string, string> ServiceTypes
    {
        get {
            if (types == null)
            {
                types = new Dictionary<string, string>();
            }
            return types;
        }
    }

    public override Dictionary<string, string> PayMethods
    {
        get
        {
            if (payMethods == null)
            {
                payMethods = new Dictionary<string, string>();
            }
            return payMethods;
        }
    }

    /// <summary>
    /// Builds a new empty list on each read, so anything a caller adds to it is gone on the next
    /// read.
    /// </summary>
    public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
    {
        get {
            List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> dList = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
       
            return dList;
        }
    }


    public override ExpressMessage ReBuildForm(ExpressMessage form)
    {
        return form;
    }
}
}
