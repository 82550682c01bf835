using Evmenia.DranoNo.Windows.Trans;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 订单
    /// </summary>
    public class YundaOrder
    {
        /// <summary>
        /// 领取模式:只有当生成月结帐号订单时才做为参数；common – 普通模式，bgpx – 韵达报关专线，默认为普通模式
        /// </summary>
        public string order_type = "common";

        /// <summary>
        /// 订单序列号或订单单号
        /// </summary>
        public string order_serial_no;
        /// <summary>
        /// 客户在韵达的结算账号
        /// </summary>
        public string khddh;
        /// <summary>
        /// 请填写宝贝详情描述中带字母及数字型的自定义商家ID（长度为20字符）。
        /// </summary>
        public string nbckh;
        /// <summary>
        /// 计费重量，单位：千克
        /// </summary>
        public double weight;
        /// <summary>
        /// 物品尺寸，以逗号隔开的长宽高（长，宽，高）（厘米）
        /// </summary>
        public string size;
        /// <summary>
        /// 物品价值（元）
        /// </summary>
        public double value;
        /// <summary>
        /// 代收金额
        /// </summary>
        public string collection_value;
        /// <summary>
        /// 特殊属性:用于展示订单是否为COD或保价：如果是COD，填写为COD; 如果是保价，填写为bj+物品价值；
        /// 如果是COD和保价，填写为CODbj+物品价值
        /// </summary>
        public string special;
        /// <summary>
        /// 注意事项
        /// </summary>
        public string remark;
        /// <summary>
        /// 自定义内容1
        /// </summary>
        public string cus_area1;
        /// <summary>
        /// 自定义内容2
        /// </summary>
        public string cus_area2;
        /// <summary>
        /// 自定义内容3
        /// </summary>
        public string cus_area3;
        public string callback_id;
        public string wave_no;
        /// <summary>
        /// 物品
        /// </summary>
        public List<YundaOrderItem> items;
        /// <summary>
        /// 寄件人
        /// </summary>
        public YundaOrderSender sender;
        /// <summary>
        /// 收件人
        /// </summary>
        public YundaOrderReceiver receiver;

        /// <summary>
        /// Builds one order element in a fixed field order. Only party fields, item fields, remark and
        /// cus_area values go through FormatXmlCDATA. The other strings are inserted as-is and must
        /// not contain XML markup characters.
        /// </summary>
        public string ToXml()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("<order><order_serial_no>{0}</order_serial_no><khddh>{1}</khddh><nbckh>{2}</nbckh>"
                , order_serial_no
                , khddh
                , nbckh);

            if (sender != null)
            {
                builder.Append(sender.ToXml());
            }
            if (receiver != null)
            {
                builder.Append(receiver.ToXml());
            }

            // weight and value are formatted with the invariant culture, so 0.5 is always "0.5".
            builder.AppendFormat(CultureInfo.InvariantCulture,
                "<weight>{0}</weight><size>{1}</size><value>{2}</value><collection_value>{3}</collection_value><special>{4}</special>"
                , weight
                , size
                , value
                , collection_value
                , special);

            // The items element is left out when the list is null. An empty list gives an empty
            // items element.
            if (items != null)
            {
                builder.Append("<items>");
                foreach (YundaOrderItem item in items)
                {
                    builder.Append(item.ToXml());
                }
                builder.Append("</items>");
            }

            builder.AppendFormat(
                "<remark>{0}</remark><callback_id>{1}</callback_id><wave_no>{2}</wave_no>"
                , Utility.FormatXmlCDATA(remark)
                , callback_id
                , wave_no);

            // order_type is sent unless it is set to null or empty. The default is "common".
            if (!string.IsNullOrEmpty(order_type))
            {
                builder.AppendFormat("<order_type>{0}</order_type>", order_type);
            }

            // When cus_area3 is set, cus_area1 and cus_area2 are not sent at all.
            if (!string.IsNullOrEmpty(cus_area3))
            {
                builder.AppendFormat("<cus_area3>{0}</cus_area3>", Utility.FormatXmlCDATA(cus_area3));
            }
            else
            {
                builder.AppendFormat(
                "<cus_area1>{0}</cus_area1><cus_area2>{1}</cus_area2>"
                , Utility.FormatXmlCDATA(cus_area1)
                , Utility.FormatXmlCDATA(cus_area2));
            }
            builder.Append("</order>");
            return builder.ToString();
        }

        /// <summary>
        /// A null list returns an empty string. An empty list returns an orders element with no
        /// children.
        /// </summary>
        public static string ArrayToXml(List<YundaOrder> orders)
        {
            StringBuilder builder = new StringBuilder();
            if (orders != null)
            {
                builder.Append("<orders>");
                foreach (YundaOrder order in orders)
                {
                    builder.Append(order.ToXml());
                }
                builder.Append("</orders>");
            }
            return builder.ToString();
        }
    }
}
