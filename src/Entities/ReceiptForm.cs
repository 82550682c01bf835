using System;
using System.Collections.Generic;

namespace Evmenia.DranoNo.Windows.Entities
{
    /// <summary>
    /// 销售明细小票
    /// </summary>
    public class ReceiptForm
    {
        /// <summary>
        /// 单据类别
        /// </summary>
        private string type;
        /// <summary>
        /// 单据类别
        /// </summary>
        public string Type
        {
            // All properties are plain pass-throughs with no validation. CreateTime, PayTime,
            // SendedTime and PrintTime are strings whose format is set by whoever fills the
            // receipt.
            get { return type; }
            set { type = value; }
        }
        /// <summary>
        /// 单据标题
        /// </summary>
        private string title;
        /// <summary>
        /// 单据标题
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }
        /// <summary>
        /// 流水号
        /// </summary>
        private string tradeId;
        /// <summary>
        /// 流水号
        /// </summary>
        public string TradeId
        {
            get { return tradeId; }
            set { tradeId = value; }
        }
        /// <summary>
        /// 物流单号
        /// </summary>
        private string expressCode = string.Empty;
        /// <summary>
        /// 物流单号
        /// </summary>
        public string ExpressCode
        {
            // Starts as an empty string rather than null, unlike the other string fields.
            get { return expressCode; }
            set { expressCode = value; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        private string createTime;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime
        {
            get { return createTime; }
            set { createTime = value; }
        }
        /// <summary>
        /// 付款时间
        /// </summary>
        private string payTime;
        /// <summary>
        /// 付款时间
        /// </summary>
        public string PayTime
        {
            get { return payTime; }
            set { payTime = value; }
        }
        /// <summary>
        /// 发货时间
        /// </summary>
        private string sendedTime;
        /// <summary>
        /// 发货时间
        /// </summary>
        public string SendedTime
        {
            get { return sendedTime; }
            set { sendedTime = value; }
        }
        /// <summary>
        /// 总数量
        /// </summary>
        private double totalNum;
        /// <summary>
        /// 总数量
        /// </summary>
        public double TotalNum
        {
            // TotalNum and TotalMoney are stored as given. Nothing here derives them from Items,
            // or Payment from TotalMoney, PostFee and the discounts.
            get { return totalNum; }
            set { totalNum = value; }
        }
        /// <summary>
        /// 总金额
        /// </summary>
        private double totalMoney;
        /// <summary>
        /// 总金额
        /// </summary>
        public double TotalMoney
        {
            get { return totalMoney; }
            set { totalMoney = value; }
        }
        /// <summary>
        /// 优惠折扣
        /// </summary>
        private double totalDiscountMoney;
        /// <summary>
        /// 优惠折扣
        /// </summary>
        public double TotalDiscountMoney
        {
            // TotalDiscountMoney and Discount carry the same label but are separate values;
            // neither is computed from the other.
            get { return totalDiscountMoney; }
            set { totalDiscountMoney = value; }
        }
        /// <summary>
        /// 邮费
        /// </summary>
        private double postFee;
        /// <summary>
        /// 邮费
        /// </summary>
        public double PostFee
        {
            // PostFee is stored independently of Payment; changing it does not adjust any total.
            get { return postFee; }
            set { postFee = value; }
        }
        /// <summary>
        /// 优惠折扣
        /// </summary>
        private double discount;
        /// <summary>
        /// 优惠折扣
        /// </summary>
        public double Discount
        {
            get { return discount; }
            set { discount = value; }
        }
        /// <summary>
        /// 付款金额
        /// </summary>
        private double payment;
        /// <summary>
        /// 付款金额
        /// </summary>
        public double Payment
        {
            get { return payment; }
            set { payment = value; }
        }
        /// <summary>
        /// 重量
        /// </summary>
        private double weight;
        /// <summary>
        /// 重量
        /// </summary>
        public double Weight
        {
            get { return weight; }
            set { weight = value; }
        }
        /// <summary>
        /// 打印时间
        /// </summary>
        private string printTime;
        /// <summary>
        /// 打印时间
        /// </summary>
        public string PrintTime
        {
            get { return printTime; }
            set { printTime = value; }
        }
        /// <summary>
        /// 买家真实姓名
        /// </summary>
        private string buyerRealName;
        /// <summary>
        /// 买家真实姓名
        /// </summary>
        public string BuyerRealName
        {
            get { return buyerRealName; }
            set { buyerRealName = value; }
        }
        /// <summary>
        /// 买家昵称
        /// </summary>
        private string buyerNickName;
        /// <summary>
        /// 买家昵称
        /// </summary>
        public string BuyerNickName
        {
            get { return buyerNickName; }
            set { buyerNickName = value; }
        }
        /// <summary>
        /// 买家电话
        /// </summary>
        private string buyerPhone;
        /// <summary>
        /// 买家电话
        /// </summary>
        public string BuyerPhone
        {
            get { return buyerPhone; }
            set { buyerPhone = value; }
        }
        /// <summary>
        /// 买家手机
        /// </summary>
        private string buyerMobile;
        /// <summary>
        /// 买家手机
        /// </summary>
        public string BuyerMobile
        {
            get { return buyerMobile; }
            set { buyerMobile = value; }
        }
        /// <summary>
        /// 买家地址
        /// </summary>
        private string buyerAddress;
        /// <summary>
        /// 买家地址
        /// </summary>
        public string BuyerAddress
        {
            get { return buyerAddress; }
            set { buyerAddress = value; }
        }
        /// <summary>
        /// 买家邮政编码
        /// </summary>
        private string buyerZipcode;
        /// <summary>
        /// 买家邮政编码
        /// </summary>
        public string BuyerZipcode
        {
            get { return buyerZipcode; }
            set { buyerZipcode = value; }
        }
        /// <summary>
        /// 买家留言
        /// </summary>
        private string buyerMessage;
        /// <summary>
        /// 买家留言
        /// </summary>
        public string BuyerMessage
        {
            get { return buyerMessage; }
            set { buyerMessage = value; }
        }
        /// <summary>
        /// 卖家单位名称
        /// </summary>
        private string sellerOrgan;
        /// <summary>
        /// 卖家单位名称
        /// </summary>
        public string SellerOrgan
        {
            get { return sellerOrgan; }
            set { sellerOrgan = value; }
        }
        /// <summary>
        /// 卖家所属门店
        /// </summary>
        private string sellerShop;
        /// <summary>
        /// 卖家所属门店
        /// </summary>
        public string SellerShop
        {
            get { return sellerShop; }
            set { sellerShop = value; }
        }
        /// <summary>
        /// 卖家真实姓名
        /// </summary>
        private string sellerRealName;
        /// <summary>
        /// 卖家真实姓名
        /// </summary>
        public string SellerRealName
        {
            get { return sellerRealName; }
            set { sellerRealName = value; }
        }
        /// <summary>
        /// 卖家昵称
        /// </summary>
        private string sellerNickName;
        /// <summary>
        /// 卖家昵称
        /// </summary>
        public string SellerNickName
        {
            get { return sellerNickName; }
            set { sellerNickName = value; }
        }
        /// <summary>
        /// 卖家电话
        /// </summary>
        private string sellerPhone;
        /// <summary>
        /// 卖家电话
        /// </summary>
        public string SellerPhone
        {
            get { return sellerPhone; }
            set { sellerPhone = value; }
        }
        /// <summary>
        /// 卖家手机
        /// </summary>
        private string sellerMobile;
        /// <summary>
        /// 卖家手机
        /// </summary>
        public string SellerMobile
        {
            get { return sellerMobile; }
            set { sellerMobile = value; }
        }
        /// <summary>
        /// 卖家地址
        /// </summary>
        private string sellerAddress;
        /// <summary>
        /// 卖家地址
        /// </summary>
        public string SellerAddress
        {
            get { return sellerAddress; }
            set { sellerAddress = value; }
        }
        /// <summary>
        /// 卖家邮政编码
        /// </summary>
        private string sellerZipcode;
        /// <summary>
        /// 卖家邮政编码
        /// </summary>
        public string SellerZipcode
        {
            get { return sellerZipcode; }
            set { sellerZipcode = value; }
        }
        /// <summary>
        /// 卖家备注
        /// </summary>
        private string sellerNote;
        /// <summary>
        /// 卖家备注
        /// </summary>
        public string SellerNote
        {
            get { return sellerNote; }
            set { sellerNote = value; }
        }
        /// <summary>
        /// 发票抬头
        /// </summary>
        private string invoiceName;
        /// <summary>
        /// 发票抬头
        /// </summary>
        public string InvoiceName
        {
            get { return invoiceName; }
            set { invoiceName = value; }
        }
        /// <summary>
        /// 条码数据
        /// </summary>
        private byte[] qrCode;
        /// <summary>
        /// 条码数据
        /// </summary>
        public byte[] QRCode
        {
            // Holds the array reference as given, not a copy. Changing the array afterwards
            // changes what this receipt holds.
            get { return qrCode; }
            set { qrCode = value; }
        }
        /// <summary>
        /// 经营户名称
        /// </summary>
        private string master;
        /// <summary>
        /// 经营户名称
        /// </summary>
        public string Master
        {
            get { return master; }
            set { master = value; }
        }
        /// <summary>
        /// 明细表
        /// </summary>
        private List<ReceiptFormDetail> items = new List<ReceiptFormDetail>();
        /// <summary>
        /// 明细表
        /// </summary>
        public List<ReceiptFormDetail> Items
        {
            // Starts as an empty list, so callers can add rows without a null check. Assigning
            // null replaces it.
            get { return items; }
            set { items = value; }
        }
    }
}
