namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 机构（AppCache.Organ）
    /// </summary>
    public class Organ
    {
    }
}
