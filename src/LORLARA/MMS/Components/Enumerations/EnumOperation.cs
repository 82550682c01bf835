namespace LORLARA.MMS.Components.Enumerations
{
    /// <summary>
    /// 操作权限编号（Utility.CheckOperation）
    /// </summary>
    public enum EnumOperation
    {
        /// <summary>
        /// 隐藏成本价
        /// </summary>
        STOCKFROM_PRICE = 1901
    }
}
