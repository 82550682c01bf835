/*
 * Describes one carrier for the XHS report family with only identifiers and a template. Its
 * service-type and payment-method tables stay empty, and it offers no value-added services.
 * ReBuildForm returns the form untouched.
 */
using System.Collections.Generic;

namespace Evmenia.DranoNo.Windows.Reports.XHS
{
    using Evmenia.DranoNo;
    using Evmenia.DranoNo.DataProviders;
    using Evmenia.DranoNo.DataProviders.Entities;
    using Evmenia.DranoNo.Windows;
    using Evmenia.DranoNo.Windows.Entities;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using FastReport;
    using Top.Api;
    using Top.Api.Response;
    using Top.Api.Domain;

    public class XHSYTO : XHSBase
    {
      /// <summary>
      /// Created empty on first read and reused, so both properties always return a non-null
      /// dictionary.
      /// </summary>
      private Dictionary<string, string> types;
        private Dictionary<string, string> payMethods;

        public override string Code
        {
            get
            {
                return "YTO";
            }
        }

        public override string Name
        {
            get
            {
                return "圆通快递";
            }
        }

        public override string WpCode
        {
            get
            {
                // Lowercase and separate from Code, while CpCode follows Code and reads YTO.
                return "yuantong";
            }
        }

        public override string CpCode {
            get {
                return Code;
            }
        }

        public override string GetReportFile()
        {
          // Same XHS template as XHSDBKD.
          return "rptExpressXhs.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
              // Nothing is ever added here, so unless a caller inserts entries the table stays
              // empty.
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

        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos {
            get {
                // A new empty list on each read, so a caller that adds to it does not affect later
                // reads.
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> list = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();

                return list;
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {

            // Returns the form unchanged.
            return form;
        }
    }
}
