/*
 * Describes one carrier for the DY report family: its identifying codes, its label template, a
 * fixed table of service types, and two optional value-added services offered when a waybill is
 * filled in. ReBuildForm hands the form back untouched.
 */
using System.Collections.Generic;

namespace Evmenia.DranoNo.Windows.Reports.DY
{
  using Evmenia.DranoNo;
  using Evmenia.DranoNo.DataProviders;
  using Evmenia.DranoNo.DataProviders.Entities;
  using Evmenia.DranoNo.Windows;
  using Evmenia.DranoNo.Windows.Entities;
  using System.Windows.Forms;
  using System.Data.SQLite;
  using FastReport;
  using Top.Api;
  using Top.Api.Response;
  using Top.Api.Domain;

  public class DYDBKD : DYBase
  {
    /// <summary>
    /// Built lazily by ServiceTypes and then kept for the life of the object.
    /// </summary>
    private Dictionary<string, string> types;

    public override string Code
    {
      get
      {
        return "DBKD";
      }
    }

    public override string Name
    {
      get
      {
        return "德邦快递";
      }
    }

    public override string WpCode
    {
      get
      {
        return "debangwuliu";
      }
    }

    /// <summary>
    /// Tied to Code, so changing Code's literal also changes CpCode.
    /// </summary>
    public override string CpCode {
      get {
        return Code;
      }
    }

    public override string GetReportFile()
    {
      return "rptExpressDy.xml";
    }

    public override Dictionary<string, string> ServiceTypes
    {
      get
      {
        // Filled on the first read only; later reads return the same dictionary, so any entry a
        // caller adds or removes stays for this object.
        if (types == null)
        {
          types = new Dictionary<string, string>();
          // Seventeen keys, all distinct; if a key were repeated, indexer assignment would
          // overwrite the earlier entry rather than throw.
          types["PACKAGE"] = "标准快递";
          types["DEAP"] = "特准快件";
          types["TZKJC"] = "特快专递";
          types["TKDR"] = "特快当日";
          types["HKDJC"] = "特快次日";
          types["WXJTH"] = "微小件特惠";
          types["ZYSCZD"] = "泡货特惠";
          types["DSZH"] = "重货特惠";
          types["NZBRH"] = "重包入户";
          types["YTYDS"] = "T3精准大票";
          types["RCP"] = "大件快递360";
          types["XJTK"] = "小件特快";
          types["DJTK"] = "大件特快";
          types["XJBK"] = "小件标快";
          types["DJBK"] = "大件标快";
          types["XJTH"] = "小件特惠";
          types["DJTH"] = "大件特惠";
        }
        return types;
      }
    }

    public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos {
      get {
        // A new list and new entries are built on every read, so callers may change them without
        // affecting the next read.
        List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> list = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();

        CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain info = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();

        // 保价
        info.Required = false;
        // The service itself is optional (Required is false), but once it is chosen, its value
        // attribute is required with a minimum of 0, as TypeDesc states.
        info.ServiceCode = "SVC-INSURE";
        info.ServiceName = "保价服务";
        info.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
        CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain attr1 = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
        attr1.AttributeCode = "value";
        // Amounts are in fen, as the attribute name says, so 5000 stands for 50.00 yuan.
        attr1.AttributeName = "保价金额(单位:分)";
        attr1.AttributeType = "number";
        attr1.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
        info.ServiceAttributes.Add(attr1);
        list.Add(info);

        // 代收货款
        info = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
        info.Required = false;
        info.ServiceCode = "SVC-COD";
        info.ServiceName = "代收货款";
        info.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
        CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain attr2 = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
        attr2.AttributeCode = "value";
        attr2.AttributeName = "代收金额(单位:分)";
        attr2.AttributeType = "number";
        // Same shape as the insurance entry; only the codes and labels differ.
        attr2.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
        info.ServiceAttributes.Add(attr2);
        list.Add(info);

        return list;
      }
    }

    /// <summary>
    /// Returns the same form object without changes.
    /// </summary>
    public override ExpressMessage ReBuildForm(ExpressMessage form)
    {

      return form;
    }
  }
}
