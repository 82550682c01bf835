/*
 * Holds a freight template, made of the carriers and destination areas it covers and a
 * start-plus-additional charge, and moves templates to and from JSON via Json.NET.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 运费模板
    /// </summary>
    public class DeliveryTemplate
    {
        /// <summary>
        /// 0 及以下为新模板
        /// </summary>
        public int TemplateId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// 物流公司 "编码:名称;..."
        /// </summary>
        public string Companies { get; set; }
        /// <summary>
        /// 目的地区 "名称,..."
        /// </summary>
        public string DestAreas { get; set; }
        /// <summary>
        /// 计价方式，0 按件数
        /// </summary>
        public int Valuation { get; set; }
        public double StartStandards { get; set; }
        public double StartFees { get; set; }
        public double AddStandards { get; set; }
        public double AddFees { get; set; }
        /// <summary>
        /// CreateDate is a non-nullable DateTime, so JSON that omits it leaves DateTime.MinValue.
        /// </summary>
        public DateTime CreateDate { get; set; }

        public string ToJSONString()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Expects a JSON array; other shapes or malformed text throw a Json.NET exception.
        /// </summary>
        public static List<DeliveryTemplate> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<DeliveryTemplate>>(json);
        }
    }
}
