/*
 * Describes a waybill print template: its background image, the layout XML in Content, the
 * carriers it applies to, and an owning organ. Clone gives a field-by-field copy, and
 * ParseJSONArray reads a list from JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 快递单（套打）模板
    /// </summary>
    public class ExpressTemplate
    {
        public int TemplateId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// 空为系统模板
        /// </summary>
        public string OrganId { get; set; }
        /// <summary>
        /// 背景图地址
        /// </summary>
        public string Background { get; set; } = string.Empty;
        /// <summary>
        /// ExpressTemplateContent 的 XML
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// Note and Background start as empty strings, but JSON that sends null for them still sets
        /// null.
        /// </summary>
        public string Note { get; set; } = string.Empty;
        /// <summary>
        /// 适用的物流公司，逗号分隔
        /// </summary>
        public string ApplyTo { get; set; }
        public DateTime CreateDate { get; set; }

        public ExpressTemplate Clone()
        {
            // Every field is a string, an int or a DateTime, so the copy shares no mutable state
            // with the original.
            return (ExpressTemplate)MemberwiseClone();
        }

        public static List<ExpressTemplate> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<ExpressTemplate>>(json);
        }
    }
}
