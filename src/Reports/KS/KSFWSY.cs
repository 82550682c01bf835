/*
 * Describes one carrier for the KS report family: its fixed codes and name, a single report file,
 * two service type and pay method dictionaries that are created empty, and a list of three
 * optional value-added services that each take an amount. ServiceTypes and PayMethods return the
 * same cached dictionary on every read. ServiceInfos builds a new list on every read, so a caller
 * that changes the result does not affect later reads. ReBuildForm passes the form through
 * unchanged.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Top.Api.Request;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.WinForms;
namespace Evmenia.DranoNo.Windows.Reports.KS
{
    public class KSFWSY:KSBase
    {
        /// <summary>
        /// Created on the first read of ServiceTypes and never filled here, so it stays empty
        /// unless a caller adds entries to the returned instance.
        /// </summary>
        private Dictionary<string,string> types;
        private Dictionary<string,string> payMethods;
        public override string Code
        {
            get
            {
                return "FWSY";
            }
        }
        public override string Name
        {
            get
            {
                return "丰网速运";
            }
        }
        public override string WpCode
        {
            get
            {
                return "FENGWANG";
            }
        }
        public override string CpCode
        {
            get
            {
                // CpCode mirrors Code, so both return "FWSY".
                return Code;
            }
        }
        public override string GetReportFile()
        {
            return "rptExpressKs.xml";
        }

        public override Dictionary<string,string> ServiceTypes
        {
            get
            {
                // Lazy creation means the first read allocates the dictionary and every later read
                // returns that same object, so entries a caller adds persist on this instance.
                if (types==null)
                {
                    types=new Dictionary<string, string>();
                }
                return types;
            }
        }
        public override Dictionary<string,string> PayMethods
        {
            get
            {
                if (payMethods==null)
                {
                    payMethods=new Dictionary<string, string>();
                }
                return payMethods;
            }
        }
        public override List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                // Every read builds three entries in this order: COD, toPayment and SVC-INSURE.
                // None is required, and each carries one attribute coded "value".
                var list=new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ();
                var info=new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain ();
                info.Required=false;
                info.ServiceCode="COD";
                info.ServiceName="代收货款";
                info.ServiceAttributes=new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain> ();
                var sAttibute=new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain ();
                sAttibute.AttributeCode="value";
                sAttibute.AttributeName="代收金额(单位:分)";
                sAttibute.AttributeType="number";
                // TypeDesc declares the amount as a required number with a minimum of 0, and the
                // attribute name gives the unit as fen, so an entry of 1000 means 10.00 yuan.
                sAttibute.TypeDesc="{\"min\":0,\"required\":true,\"type\":\"number\"}";
                info.ServiceAttributes.Add(sAttibute);
                list.Add(info);
                // info and sAttibute are replaced with new instances rather than modified, so each
                // service owns its own objects; reusing them would make all three list entries the
                // same object.
                info=new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain ();
                info.Required=false;
                info.ServiceCode="toPayment";
                info.ServiceName="运费到付";
                info.ServiceAttributes=new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain> ();
                sAttibute=new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain ();
                sAttibute.AttributeCode="value";
                sAttibute.AttributeName="运费金额(单位:分)";
                sAttibute.AttributeType="number";
                sAttibute.TypeDesc="{\"min\":0,\"required\":true,\"type\":\"number\"}";
                info.ServiceAttributes.Add(sAttibute);
                list.Add(info);
                info=new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain ();
                info.Required=false;
                info.ServiceCode="SVC-INSURE";
                info.ServiceName="保价";
                info.ServiceAttributes=new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain> ();
                sAttibute=new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain ();
                sAttibute.AttributeCode="value";
                sAttibute.AttributeName="保价金额(单位:分)";
                sAttibute.AttributeType="number";
                sAttibute.TypeDesc="{\"min\":0,\"required\":true,\"type\":\"number\"}";
                info.ServiceAttributes.Add(sAttibute);
                list.Add(info);
                return list;
            }
        }
        public override ExpressMessage ReBuildForm(Entities.ExpressMessage form)
        {
            // No field is filled for this carrier; the form goes back as it came in.
            return form;
        }
    }
}
