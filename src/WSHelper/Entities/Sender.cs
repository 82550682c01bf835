/*
 * Holds a sender's company, address and contact fields as strings that default to empty, and
 * converts them to and from a flat JSON object whose keys match the field names.
 */
using System;
using WSHelper;

using Jayrock.Json;
using Jayrock.Json.Conversion;

namespace WSHelper.Entities
{
    public class Sender
    {
        #region 字段声明

        /// <summary>
        /// 寄件人公司名称
        /// </summary>
        public string Company = string.Empty;

        /// <summary>
        /// 发货方省份
        /// </summary>
        public string Province = string.Empty;

        /// <summary>
        /// 发货方城市
        /// </summary>
        public string City = string.Empty;

        /// <summary>
        /// 发货方区县
        /// </summary>
        public string Town = string.Empty;

        /// <summary>
        /// 发货方详细地址
        /// </summary>
        public string Address = string.Empty;

        /// <summary>
        /// 寄件人姓名
        /// </summary>
        public string Name = string.Empty;

        /// <summary>
        /// 邮编
        /// </summary>
        public string PostCode = string.Empty;

        /// <summary>
        /// 寄件人手机
        /// </summary>
        public string Mobile = string.Empty;

        /// <summary>
        /// 寄件人电话
        /// </summary>
        public string Tel = string.Empty;
        #endregion
        #region 构造方法
        #endregion
        #region 方法
        #region ToString (重写) +string ToString() 返回当前的字符串表现方式
        /// <summary>
        /// 返回当前的字符串表现方式
        /// </summary>
        /// <returns>返回当前的字符串表现方式</returns>
        public override string ToString()
        {
            return this.ToJson().ToString();
        }
        #endregion

        /// <summary>
        /// 解析数据
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static Sender Parse(string text)
        {
            // Starts from a Sender whose fields are all empty. A parse failure is written to the
            // console and returns this object holding only the fields read before the failure, so
            // the caller never gets null from here.
            Sender s = new Sender();
            Jayrock.Json.JsonObject json = new Jayrock.Json.JsonObject();
            try
            {
                json.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(text)));
                // Missing keys keep their empty default. Each present value is taken through
                // ToString on the JSON value.
                if (json.Contains("Company"))
                {
                    s.Company = json["Company"].ToString();
                }
                if (json.Contains("Province"))
                {
                    s.Province = json["Province"].ToString();
                }
                if (json.Contains("Town"))
                {
                    s.Town = json["Town"].ToString();
                }
                if (json.Contains("City"))
                {
                    s.City = json["City"].ToString();
                }
                if (json.Contains("Address"))
                {
                    s.Address = json["Address"].ToString();
                }
                if (json.Contains("Name"))
                {
                    s.Name = json["Name"].ToString();
                }
                if (json.Contains("PostCode"))
                {
                    s.PostCode = json["PostCode"].ToString();
                }
                if (json.Contains("Mobile"))
                {
                    s.Mobile = json["Mobile"].ToString();
                }
                if (json.Contains("Tel"))
                {
                    s.Tel = json["Tel"].ToString();
                }
            }
            catch (Exception e)
            {
                // A malformed or null text ends up here, so callers cannot tell a failed parse
                // from an empty sender except through IsEmpty.
                System.Console.WriteLine(e.ToString());
            }
            return s;
        }

        /// <summary>
        /// True when name, province, city, town, address and mobile are all null or empty. Company,
        /// PostCode and Tel are not checked, so a sender with only a phone counts as empty.
        /// </summary>
        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(Name) && string.IsNullOrEmpty(Province)
                && string.IsNullOrEmpty(City) && string.IsNullOrEmpty(Town)
                && string.IsNullOrEmpty(Address) && string.IsNullOrEmpty(Mobile);
        }

        #region ToJson () 把当前实体转化为Json
        /// <summary>
        /// 把当前实体转化为Json
        /// </summary>
        /// <returns></returns>
        public JsonObject ToJson()
        {
            // Writes all nine fields, even empty ones, using the same keys that Parse reads, so
            // ToJson output parses back into an equal set of fields.
            JsonObject json = new JsonObject();

            json.Put("Company", Company);
            json.Put("Province", Province);
            json.Put("City", City);
            json.Put("Town", Town);

            json.Put("Address", Address);
            json.Put("Name", Name);
            json.Put("PostCode", PostCode);
            json.Put("Mobile", Mobile);
            json.Put("Tel", Tel);

            return json;
        }
        #endregion
        #endregion
    }
}
