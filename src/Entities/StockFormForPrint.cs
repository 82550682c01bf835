using System.Collections.Generic;

namespace Evmenia.DranoNo.Windows.Entities
{
    /// <summary>
    /// 出库入库单
    /// </summary>
    public class StockFormForPrint
    {
        /// <summary>
        /// 单据名称
        /// </summary>
        private string title;
        /// <summary>
        /// 单据名称
        /// </summary>
        public string Title
        {
            // All properties are plain pass-throughs with no validation; null and empty are stored
            // as given. CreateDate is a string, so its format is set by whoever fills the form.
            get { return title; }
            set { title = value; }
        }
        /// <summary>
        /// 出入库日期时间
        /// </summary>
        private string createDate;
        /// <summary>
        /// 出入库日期时间
        /// </summary>
        public string CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }
        /// <summary>
        /// 仓库名称
        /// </summary>
        private string targetHouseWare;
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string TargetHouseWare
        {
            get { return targetHouseWare; }
            set { targetHouseWare = value; }
        }
        /// <summary>
        /// 调入仓库名称
        /// </summary>
        private string oldHouseWare;
        /// <summary>
        /// 调入仓库名称
        /// </summary>
        public string OldHouseWare
        {
            get { return oldHouseWare; }
            set { oldHouseWare = value; }
        }
        /// <summary>
        /// 公司名称
        /// </summary>
        private string company;
        /// <summary>
        /// 公司名称
        /// </summary>
        public string Company
        {
            get { return company; }
            set { company = value; }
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
        /// 总数量
        /// </summary>
        private double num;
        /// <summary>
        /// 总数量
        /// </summary>
        public double Num
        {
            // Num and Money are stored as given. Nothing here recomputes them from Items, so the
            // caller keeps them consistent with the detail rows.
            get { return num; }
            set { num = value; }
        }
        /// <summary>
        /// 总金额
        /// </summary>
        private double money;
        /// <summary>
        /// 总金额
        /// </summary>
        public double Money
        {
            get { return money; }
            set { money = value; }
        }
        /// <summary>
        /// 进出类型
        /// </summary>
        private int ioType = 1;
        /// <summary>
        /// 进出类型
        /// </summary>
        public int IOType
        {
            // Defaults to 1 when never set; no other value is checked.
            get { return ioType; }
            set { ioType = value; }
        }
        /// <summary>
        /// 经办人
        /// </summary>
        private string operator_;
        /// <summary>
        /// 经办人
        /// </summary>
        public string Operator
        {
            get { return operator_; }
            set { operator_ = value; }
        }
        /// <summary>
        /// 单据号
        /// </summary>
        private string code;
        /// <summary>
        /// 单据号
        /// </summary>
        public string Code
        {
            get { return code; }
            set { code = value; }
        }
        /// <summary>
        /// 单据备注
        /// </summary>
        private string note;
        /// <summary>
        /// 单据备注
        /// </summary>
        public string Note
        {
            get { return note; }
            set { note = value; }
        }
        /// <summary>
        /// 出库类型
        /// </summary>
        private int formType;
        /// <summary>
        /// 出库类型
        /// </summary>
        public int FormType
        {
            get { return formType; }
            set { formType = value; }
        }
        /// <summary>
        /// 税率
        /// </summary>
        private double taxRate;
        /// <summary>
        /// 税率
        /// </summary>
        public double TaxRate
        {
            // TaxRate and TaxMoney are independent; setting one does not update the other.
            get { return taxRate; }
            set { taxRate = value; }
        }
        /// <summary>
        /// 税额
        /// </summary>
        private double taxMoney;
        /// <summary>
        /// 税额
        /// </summary>
        public double TaxMoney
        {
            get { return taxMoney; }
            set { taxMoney = value; }
        }
        /// <summary>
        /// 运费
        /// </summary>
        private double freight;
        /// <summary>
        /// 运费
        /// </summary>
        public double Freight
        {
            // Freight and Discount are stored without any sign or range check.
            get { return freight; }
            set { freight = value; }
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
        /// 物流公司
        /// </summary>
        private string logisticsCompany;
        /// <summary>
        /// 物流公司
        /// </summary>
        public string LogisticsCompany
        {
            get { return logisticsCompany; }
            set { logisticsCompany = value; }
        }
        /// <summary>
        /// 订单来源编号
        /// </summary>
        private string orderSourceId;
        /// <summary>
        /// 订单来源编号
        /// </summary>
        public string OrderSourceId
        {
            get { return orderSourceId; }
            set { orderSourceId = value; }
        }
        /// <summary>
        /// 订单来源
        /// </summary>
        private string orderSource;
        /// <summary>
        /// 订单来源
        /// </summary>
        public string OrderSource
        {
            get { return orderSource; }
            set { orderSource = value; }
        }
        /// <summary>
        /// 明细表
        /// </summary>
        private List<StockFormDetailPlus> items;
        /// <summary>
        /// 明细表
        /// </summary>
        public List<StockFormDetailPlus> Items
        {
            // Not initialized, so Items is null until assigned, unlike ReceiptForm.Items.
            get { return items; }
            set { items = value; }
        }
    }
}
