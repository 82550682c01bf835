/*
 * Describes an XHS waybill carrier with fixed codes, a display name and the rptExpressXhs.xml
 * template. Its service-type and pay-method dictionaries are empty and cached, ServiceInfos offers
 * one optional insured-value service, and forms pass through unchanged.
 */
using System.Collections.Generic;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.XHS
{

public class XHSDN : XHSBase
{
    /// <summary>
    /// Stays empty until ServiceTypes first creates it; later reads return the same instance.
    /// </summary>
    private Dictionary<string, string> types;

    private Dictionary<string, string> payMethods;

    public override string Code { get { return "DISTRIBUTOR_13503931"; } }

    public override string Name
    {
            get { return "菜鸟速递"; }
    }

    public override string WpCode { get { return "danniao"; } }

    public override string CpCode { get { return "CP570969"; } }

    public override string GetReportFile()
    {
        return "rptExpressXhs.xml";;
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
    /// Rebuilds the whole list on every read, so callers get new objects each time and changes to
    /// them do not persist.
    /// </summary>
    public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
    {
        get {
            List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> dList = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                
            CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain d = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
            CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain v = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
            //价值保险
            d = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
            // The service itself is not required, but the TypeDesc below still marks its single
            // attribute as required.
            d.Required = false;
            d.ServiceCode = "VALUE_INSURED";
            d.ServiceName = "保价";
            d.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
            v = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
            v.AttributeCode = "value";
            v.AttributeName = "保价金额(单位:元)";
            v.AttributeType = "number";
            // JSON rule describing the amount as a required number with a minimum of 0.
            v.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
            d.ServiceAttributes.Add(v);
            // The returned list holds exactly this one service.
            dList.Add(d);
            return dList;
        }
    }


    public override ExpressMessage ReBuildForm(ExpressMessage form)
    {
        return form;
    }
}
}
