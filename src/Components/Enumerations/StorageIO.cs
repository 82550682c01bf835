namespace Evmenia.DranoNo.Components.Enumerations
{
    /// <summary>
    /// 出入库方向；In、Out 的数值即 StockForm.IOType（1 入库，2 出库）
    /// </summary>
    public enum StorageIO
    {
        Unkown = 0,
        In = 1,
        Out = 2,
        /// <summary>
        /// 只查看库存
        /// </summary>
        OutStock = 3,
        /// <summary>
        /// 盘点录入
        /// </summary>
        STORAGE_IN = 4,
        盘点 = 5
    }
}
