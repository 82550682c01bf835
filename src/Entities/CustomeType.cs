namespace Evmenia.DranoNo.Windows.Entities
{
    /// <summary>
    /// 往来单位列表的类型参数（CompanyService.GetList）：1 客户，2 供应商，3 全部
    /// </summary>
    public enum CustomeType
    {
        公司 = 3
    }
}
