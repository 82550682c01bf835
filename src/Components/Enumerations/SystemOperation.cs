namespace Evmenia.DranoNo.Components.Enumerations
{
    /// <summary>
    /// 操作权限编号（Utility.CheckOperation）
    /// </summary>
    public class SystemOperation
    {
        /// <summary>
        /// 隐藏成本价
        /// </summary>
        public const int CostPriceView = 1901;
    }
}
