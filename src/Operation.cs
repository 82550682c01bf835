namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 操作权限编号（Utility.CheckOperation）
    /// </summary>
    public class Operation
    {
        public const int 审核出库单 = 1202;
        public const int 删除出库单 = 1203;
        public const int 编辑出库单 = 1207;
        /// <summary>
        /// 隐藏成本价
        /// </summary>
        public const int HideProductPrice = 1901;
        /// <summary>
        /// 不可查看出入记录
        /// </summary>
        public const int ViewStockLog = 1902;
        /// <summary>
        /// 只能编辑、删除自己经手的单据
        /// </summary>
        public const int 出库入库编辑删除自己经手的 = 1903;
        /// <summary>
        /// 他人经手的单据不显示金额
        /// </summary>
        public const int 查看出库入库记录 = 1903;
        /// <summary>
        /// 经办人不可修改
        /// </summary>
        public const int 销售出库编辑经办人 = 1904;
    }
}
