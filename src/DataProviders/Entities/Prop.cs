/*
 * Converts between a list of name/value sale properties and the SaleProps XML text stored in
 * SpecProps. ToXml escapes each pair and writes the pairs in list order, and ParseXml reads back
 * every Prop element. Stock matches on the exact text, so the spacing and order that ToXml writes
 * must stay unchanged.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 一个销售属性及其取值，如 颜色=黄色。一组属性存为
    /// &lt;SaleProps&gt;&lt;Prop Name="颜色" Value="黄色" /&gt;...&lt;/SaleProps&gt;，
    /// 与导入时写下的 SpecProps 逐字相同，库存按此文本比对。
    /// </summary>
    public class Prop
    {
        /// <param name="id">属性编号（调用方都传 null，不保存）</param>
        public Prop(string id, string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// 空文本得 null
        /// </summary>
        public static List<Prop> ParseXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            // With no resolver set, the parser does not fetch external DTDs or entities.
            doc.XmlResolver = null;
            // Malformed XML throws XmlException.
            doc.LoadXml(xml);
            List<Prop> list = new List<Prop>();
            // The //Prop path finds Prop elements at any depth, not only directly under SaleProps.
            foreach (XmlNode node in doc.SelectNodes("//Prop"))
            {
                XmlAttribute name = node.Attributes["Name"];
                XmlAttribute value = node.Attributes["Value"];
                // A missing attribute gives a null Name or Value instead of throwing.
                list.Add(new Prop(null, name == null ? null : name.Value, value == null ? null : value.Value));
            }
            return list;
        }

        /// <summary>
        /// null 或空列表得 null
        /// </summary>
        public static string ToXml(List<Prop> props)
        {
            if (props == null || props.Count == 0)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder("<SaleProps>");
            foreach (Prop prop in props)
            {
                sb.AppendFormat("<Prop Name=\"{0}\" Value=\"{1}\" />", Escape(prop.Name), Escape(prop.Value));
            }
            sb.Append("</SaleProps>");
            return sb.ToString();
        }

        private static string Escape(string s)
        {
            // The & is replaced first so that entities added later are not escaped again. For
            // example, "<" becomes "&lt;" and not "&amp;lt;".
            return s == null ? null : s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("'", "&apos;").Replace("\"", "&quot;");
        }
    }
}
