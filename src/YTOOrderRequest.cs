/*
 * Holds one order's parties, items and money fields and turns them into the RequestOrder XML that
 * PostOrder signs and sends. Numeric fields default to 1 or 1.0 and both booking times to the
 * moment the object is created, so a caller sets only what differs. ToXml writes elements in a
 * fixed sequence, hands the sender and receiver blocks to YtoMember and each item to YtoItem, and
 * escapes the free-text fields it writes itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 普通下单(B+模式)
    /// </summary>
    public class YTOOrderRequest : YtoBaseRequest
    {
        /// <summary>
        /// 物流服务商
        /// </summary>
        public string clientID;

        /// <summary>
        /// 电商id，圆通物流服务商id
        /// </summary>
        public string logisticProviderID;

        /// <summary>
        /// 订单唯一编码，商家系统接口LP标识+商家订单号。
        /// </summary>
        public string txLogisticID;

        /// <summary>
        /// 商家订单号
        /// </summary>
        public string tradeNo;

        /// <summary>
        /// 寄件人
        /// </summary>
        public YtoMember sender;

        /// <summary>
        /// 收件人信息
        /// </summary>
        public YtoMember receiver;

        public int type = 1;

        public int orderType = 1;
        public int serviceType = 1;

        /// <summary>
        /// 预约寄件开始时间
        /// </summary>
        private DateTime sendStartTime = DateTime.Now;
        /// <summary>
        /// 预约寄件结束时间
        /// </summary>
        private DateTime sendEndTime = DateTime.Now;

        /// <summary>
        /// 托寄物信息
        /// </summary>
        public List<YtoItem> items;

        /// <summary>
        /// 货物价值
        /// </summary>
        public double goodsValue = 1.0;

        /// <summary>
        /// 订单金额
        /// </summary>
        public double totalValue = 1.0;

        /// <summary>
        /// 托寄物总价
        /// </summary>
        public double itemsValue = 1.0;

        /// <summary>
        /// 总重量
        /// </summary>
        public double itemsWeight = 1.0;

        /// <summary>
        /// 是否保价
        /// 1-不处理, 2-标准保价, 3-特殊贵重物品:不接保价
        /// </summary>
        public int special = 1;
        /// <summary>
        /// 保价金额，0-不处理，大于100000必填
        /// </summary>
        public double insuranceValue = 1.0;

        /// <summary>
        /// 商品服务费
        /// </summary>
        public double totalServiceFee = 1.0;

        /// <summary>
        /// 代收服务费
        /// </summary>
        public double codSplitFee = 1.0;

        /// <summary>
        /// 订单备注
        /// </summary>
        public string remark;

        public override string ToXml()
        {
            StringBuilder xml = new StringBuilder("<RequestOrder>");
            // clientID is written twice, as clientID and as customerId, and the provider element
            // is fixed text rather than a field value; SecurityElement.Escape turns a null field
            // into an empty element.
            xml.AppendFormat("<clientID>{0}</clientID><logisticProviderID>YTO</logisticProviderID><customerId>{1}</customerId><txLogisticID>{2}</txLogisticID><tradeNo>{3}</tradeNo>", SecurityElement.Escape(clientID), SecurityElement.Escape(clientID), SecurityElement.Escape(txLogisticID), SecurityElement.Escape(tradeNo));
            xml.AppendFormat(CultureInfo.InvariantCulture, "<totalServiceFee>{0}</totalServiceFee><codSplitFee>{1}</codSplitFee><orderType>{3}</orderType><serviceType>{4}</serviceType><flag>0</flag>", totalServiceFee, codSplitFee, 1, orderType, serviceType);
            // A null sender or receiver leaves that block out; no error is raised here.
            if (sender != null) xml.Append(sender.ToSenderXml());
            if (receiver != null) xml.Append(receiver.ToReceiverXml());
            // Both booking times are set when the object is constructed, so an order left
            // unchanged sends identical start and end times.
            xml.AppendFormat("<sendStartTime>{0}</sendStartTime>", this.sendStartTime.ToString("yyyy-MM-dd HH:mm:ss"));
            xml.AppendFormat("<sendEndTime>{0}</sendEndTime>", this.sendEndTime.ToString("yyyy-MM-dd HH:mm:ss"));
            // Doubles use the invariant culture, so 1.5 is always written as "1.5".
            xml.AppendFormat(CultureInfo.InvariantCulture, "<goodsValue>{0}</goodsValue>", this.goodsValue);
            xml.AppendFormat(CultureInfo.InvariantCulture, "<itemsValue>{0}</itemsValue>", this.itemsValue);
            xml.AppendFormat(CultureInfo.InvariantCulture, "<insuranceValue>{0}</insuranceValue>", this.insuranceValue);
            xml.AppendFormat("<special>{0}</special>", this.special);
            // A null remark is escaped to null and written as an empty remark element.
            xml.AppendFormat("<remark>{0}</remark>", SecurityElement.Escape(this.remark));
            xml.AppendFormat("<type>{0}</type>", this.type);
            xml.AppendFormat(CultureInfo.InvariantCulture, "<totalValue>{0}</totalValue>", this.totalValue);
            xml.AppendFormat(CultureInfo.InvariantCulture, "<itemsWeight>{0}</itemsWeight>", this.itemsWeight);
            // A null list drops the items element altogether, while an empty list writes an empty
            // items element.
            if (items != null)
            {
                xml.Append("<items>");
                foreach (YtoItem item in items)
                {
                    xml.Append(item.ToXml());
                }
                xml.Append("</items>");
            }
            xml.Append("</RequestOrder>");
            return xml.ToString();
        }
    }
}
