/*
 * Holds a printable waybill layout, which is a page size plus a list of ExpressLabel items, and
 * converts it to and from an XML string. The XML has a Content root, a LabelSet element, and one
 * Label element with a Font child for each label. ToXmlString writes the optional label attributes
 * only in some cases, and ParseXml treats those attributes as optional, so the two methods
 * round-trip. Clone(ExpressMessage) builds a per-shipment copy from cloned labels and fills each
 * label's Text from the message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Xml;
using System.Linq;
using System.Security;
using System.Text;

namespace Evmenia.DranoNo.Windows.Entities
{

    /// <summary>
    /// 快递单内容
    /// </summary>
    public class ExpressTemplateContent
    {
        public ExpressTemplateContent()
        {
        }

        /// <summary>
        /// Stays null for an instance built by the constructor until it is assigned. ParseXml and
        /// Clone(ExpressMessage) always assign a new list.
        /// </summary>
        private List<ExpressLabel> labelSet;

        /// <summary>
        /// 标签集
        /// </summary>
        public List<ExpressLabel> LabelSet
        {
            get { return labelSet; }
            set { labelSet = value; }
        }

        /// <summary>
        /// Defaults to 10, so a layout with no size set still has a 10 by 10 page. ParseXml
        /// overwrites it from the required Width attribute.
        /// </summary>
        private float width = 10;

        /// <summary>
        /// 宽度（单位：厘米）
        /// </summary>
        public float Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        /// Defaults to 10, like width. ParseXml overwrites it from the required Height attribute.
        /// </summary>
        private float height = 10;

        /// <summary>
        /// 快递单高度（单位：厘米）
        /// </summary>
        public float Height
        {
            get { return height; }
            set { height = value; }
        }

        /// <summary>
        /// 由Xml解析为ExpressTemplateContent对象
        /// </summary>
        /// <param name="xml">Xml内容</param>
        /// <returns>ExpressTemplateContent</returns>
        public static ExpressTemplateContent ParseXml(string xml)
        {
            ExpressTemplateContent ret = new ExpressTemplateContent();

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);

            // The Content root and its Width and Height attributes must be present. float.Parse
            // reads the attribute values using the current culture's number format.
            XmlNode nContent = doc.SelectSingleNode("/Content");
            ret.Width = float.Parse(nContent.Attributes["Width"].Value);
            ret.Height = float.Parse(nContent.Attributes["Height"].Value);

            // The XPath is absolute, so it searches from the document root. Labels are added to
            // LabelSet in document order.
            XmlNodeList nLabelSet = nContent.SelectNodes("/Content/LabelSet/Label");
            ret.LabelSet = new List<ExpressLabel>();
            foreach (XmlNode n in nLabelSet)
            {
                // Name, Value and Text are required on every Label element. When a layout
                // attribute below is absent, the label keeps whatever value the ExpressLabel
                // constructor gave it.
                ExpressLabel l = new ExpressLabel(n.Attributes["Name"].Value, n.Attributes["Value"].Value, n.Attributes["Text"].Value);
                if (n.Attributes["X"] != null)
                {
                    l.X = float.Parse(n.Attributes["X"].Value);
                }
                if (n.Attributes["Y"] != null)
                {
                    l.Y = float.Parse(n.Attributes["Y"].Value);
                }
                if (n.Attributes["Width"] != null)
                {
                    l.Width = float.Parse(n.Attributes["Width"].Value);
                }
                if (n.Attributes["Height"] != null)
                {
                    l.Height = float.Parse(n.Attributes["Height"].Value);
                }
                if (n.Attributes["IsCodebar"] != null)
                {
                    l.IsCodebar = bool.Parse(n.Attributes["IsCodebar"].Value);
                }
                if (n.Attributes["IsSingleLine"] != null)
                {
                    l.IsSingleLine = bool.Parse(n.Attributes["IsSingleLine"].Value);
                }

                // The first child node is read as the Font element, and its four attributes are
                // all required. ToXmlString writes Font as the only child, so its own output
                // matches this.
                XmlNode n2 = n.FirstChild;
                string familyName = n2.Attributes["FamilyName"].Value;
                float size = float.Parse(n2.Attributes["Size"].Value);
                bool isBold = bool.Parse(n2.Attributes["Bold"].Value);
                bool isItalic = bool.Parse(n2.Attributes["Italic"].Value);
                FontStyle fontStyle = FontStyle.Regular;
                // Two set flags combine as Bold|Italic. In the else branch at most one flag is
                // true; for example, Bold=true and Italic=false gives Bold.
                if (isBold && isItalic) fontStyle = FontStyle.Bold | FontStyle.Italic;
                else
                {
                    if (isBold) fontStyle = FontStyle.Bold;
                    if (isItalic) fontStyle = FontStyle.Italic;
                }

                // If the Font constructor throws ArgumentException for this family or style, the
                // label falls back to the 宋体 family with the same size and style. Both calls pass
                // 134 as gdiCharSet.
                try
                {
                    l.Font = new Font(familyName, size, fontStyle, GraphicsUnit.Point, ((byte)(134)));
                }
                catch (ArgumentException)
                {
                    l.Font = new Font("宋体", size, fontStyle, GraphicsUnit.Point, ((byte)(134)));
                }

                ret.LabelSet.Add(l);
            }

            doc = null;
            return ret;
        }

        /// <summary>
        /// 输出Xml字符串
        /// </summary>
        /// <returns>Xml字符串</returns>
        public string ToXmlString()
        {
            // Name, Value and Text go through SecurityElement.Escape, so quotes, ampersands and
            // angle brackets in them stay valid inside the attribute values. Booleans print as
            // True or False, which bool.Parse reads back.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<Content Width=\"{0}\" Height=\"{1}\">", Width, Height);
            sb.Append("<LabelSet>");
            // A null LabelSet still produces an empty LabelSet element, which ParseXml reads back
            // as an empty list.
            if (this.LabelSet != null)
            {
                foreach (ExpressLabel label in this.LabelSet)
                {
                    sb.AppendFormat("<Label Name=\"{0}\" Value=\"{1}\" Text=\"{2}\" X=\"{3}\" Y=\"{4}\"",
                        SecurityElement.Escape(label.Name), SecurityElement.Escape(label.Value), SecurityElement.Escape(label.Text), label.X, label.Y);

                    // Width and Height are written as a pair, and only when Width is positive. A
                    // label with Width 0 therefore reloads with both values left at the
                    // ExpressLabel defaults.
                    if (label.Width > 0)
                    {
                        sb.AppendFormat(" Width=\"{0}\" Height=\"{1}\"", label.Width, label.Height);
                    }

                    // A false flag is never written, so on reload it takes the ExpressLabel
                    // default.
                    if (label.IsCodebar)
                    {
                        sb.AppendFormat(" IsCodebar=\"{0}\"", label.IsCodebar);
                    }

                    if (label.IsSingleLine)
                    {
                        sb.AppendFormat(" IsSingleLine=\"{0}\"", label.IsSingleLine);
                    }

                    sb.Append(">");
                    // Every label needs a non-null Font here. Size is in the font's own unit,
                    // which is points for fonts that ParseXml created.
                    sb.AppendFormat("<Font FamilyName=\"{0}\" Size=\"{1}\" Bold=\"{2}\" Italic=\"{3}\" />",
                        label.Font.FontFamily.Name, label.Font.Size, label.Font.Bold, label.Font.Italic);
                    sb.Append("</Label>");
                }
            }
            sb.Append("</LabelSet>");
            sb.Append("</Content>");
            return sb.ToString();
        }

        /// <summary>
        /// 克隆当前实例
        /// </summary>
        /// <returns>ExpressTemplateContent</returns>
        public ExpressTemplateContent Clone()
        {
            // MemberwiseClone copies only the fields, so the copy shares this instance's LabelSet
            // list and ExpressLabel objects. Editing a label through either instance changes both.
            return this.MemberwiseClone() as ExpressTemplateContent;
        }

        /// <summary>
        /// 快递单内容第二份
        /// 此方法将实例中各项的标签的“名”的值套入快递单消息中的“值”的值，获取到“标签”的Text值 
        /// </summary>
        /// <param name="msg">快递单消息</param>
        /// <returns>ExpressTemplateContent</returns>
        public ExpressTemplateContent Clone(ExpressMessage msg)
        {
            // Copies the size and clones each label into a new list. It then replaces Text with
            // msg[Name], cast to string, on every label whose Name is non-empty, so labels with an
            // empty Name keep their template text. Name must not be null, and the indexer must
            // return a string or null, otherwise the cast throws.
            ExpressTemplateContent ret = new ExpressTemplateContent();
            ret.Width = this.Width;
            ret.Height = this.Height;
            ret.LabelSet = new List<ExpressLabel>();
            foreach (ExpressLabel label in this.LabelSet)
            {
                ret.LabelSet.Add(label.Clone());
            }
            foreach (ExpressLabel label in ret.LabelSet)
            {
                if (label.Name.Length > 0)
                {
                    label.Text = (string)msg[label.Name];
                }
            }
            return ret;
        }
    }
}
