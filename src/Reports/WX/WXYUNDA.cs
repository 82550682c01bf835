/*
 * Describes a WX waybill carrier with fixed codes, a display name and the shared rptExpressWx.xml
 * template. It offers no service types, pay methods or service options, and forms pass through
 * unchanged.
 */
using System.Collections.Generic;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WX
{

public class WXYUNDA : WXBase
{
    private Dictionary<string, string> types;

    /// <summary>
    /// PayMethods creates this lazily and caches it, so repeated reads return the same empty
    /// dictionary.
    /// </summary>
    private Dictionary<string, string> payMethods;

    public override string Code { get { return "YUNDA"; } }

    public override string Name
    {
            get { return "韵达快递"; }
    }

    public override string WpCode { get { return "YUNDA"; } }

    /// <summary>
    /// Returns Code, so the two values stay equal if Code changes.
    /// </summary>
    public override string CpCode { get { return Code; } }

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
    /// A fresh empty list on every read; nothing added to it survives to the next call.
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
