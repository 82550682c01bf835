using System;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 京东 订单敏感信息类
    /// </summary>
    public class JDOrderSensitiveInfo
    {

        /// <summary>
        /// 订单唯一编号【必填】
        /// </summary>
        public String orders_no;

        /// <summary>
        /// 省份（直辖市）【必填】
        /// </summary>
        public String receiver_province;

        /// <summary>
        /// 买家京东账户
        /// </summary>
        public String pin;

        /// <summary>
        /// 市【必填】
        /// </summary>
        public String receiver_city;
        /// <summary>
        /// 区【必填】
        /// </summary>
        public String receiver_district;

        /// <summary>
        /// 地址【必填】
        /// </summary>
        public String receiver_address;

        /// <summary>
        /// 收件人【必填】
        /// </summary>
        public String receiver_name;

        /// <summary>
        /// 固定电话
        /// 座机电话和手机二选一，必填
        /// </summary>
        public String receiver_telephone;

        /// <summary>
        /// 手机
        /// 座机电话和手机二选一，必填
        /// </summary>
        public String receiver_mobile;
    }
}
