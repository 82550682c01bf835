using System;
using System.Xml.Serialization;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 顺丰的物流服务配置信息
    /// </summary>
    [Obsolete]
    public class WLBSFServiceConfing
    {
        /// <summary>
        /// 代收金额
        /// </summary>
        public double CODMoney;
        /// <summary>
        /// 代收金额是否使用订单金额
        /// </summary>
        public bool CODUseOrderMoney = true;
        /// <summary>
        /// 快件支付方式 ：现金 、卡单 、签单
        /// </summary>
        public string PaymentType;
        /// <summary>
        /// 保险金额
        /// </summary>
        public double InsureMoney;
        /// <summary>
        /// 是否重货快件
        /// </summary>
        public bool DeliveryHeavy;
        /// <summary>
        /// 是否优先快件
        /// </summary>
        public bool PriorDelivery;
        /// <summary>
        /// 是否vip客户
        /// </summary>
        public bool VIP;
        /// <summary>
        /// 是否到付
        /// </summary>
        public bool ReceiverPay;
        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public WLBSFServiceConfing Clone()
        {

           // Copies every field one by one. All of them are value types or strings, which cannot
           // be changed, so the copy shares nothing mutable with the source. Any field added to
           // the class must also be listed here, or clones get its initializer value, which for
           // CODUseOrderMoney is true.
           return new WLBSFServiceConfing() {CODMoney= this.CODMoney
           , CODUseOrderMoney = this.CODUseOrderMoney
           , PaymentType= this.PaymentType
           , InsureMoney= this.InsureMoney
                , DeliveryHeavy = this.DeliveryHeavy
                , PriorDelivery = this.PriorDelivery
                , VIP = this.VIP
                , ReceiverPay = this.ReceiverPay };
        }
     }
}
