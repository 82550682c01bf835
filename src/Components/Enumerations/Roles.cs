namespace Evmenia.DranoNo.Components.Enumerations
{
    /// <summary>
    /// 操作权限编号（Utility.CheckOperation）
    /// </summary>
    public enum Roles
    {
        /// <summary>
        /// 审核单据、刷新库存
        /// </summary>
        AddStock = 1202,
        /// <summary>
        /// 隐藏成本价
        /// </summary>
        SeeCost = 1901,
        /// <summary>
        /// 经办人不可修改
        /// </summary>
        SetMaster = 1904
    }
}
