/*
 * Lists the document types, each with a Chinese display name in its DescriptionAttribute that code
 * can read by reflection. The numbers run from 1 to 10 without gaps.
 */
using System.ComponentModel;

namespace LORLARA.MMS.Components.Enumerations
{
    /// <summary>
    /// 单据类型：数值即 StockForm.SBCID（见 EnumCollection.GetFormTypeName），
    /// 名称即单据编号的前缀和出入库窗口“业务类型”的取值
    /// </summary>
    public enum FormType
    {
        [Description("采购入库")]
        PI = 1,
        [Description("退货返厂")]
        PR = 2,
        [Description("销售出库")]
        SO = 3,
        [Description("退货入库")]
        SR = 4,
        [Description("库存调拨")]
        AllocateForm = 5,
        [Description("库存盘点")]
        IA = 6,
        [Description("库存报废")]
        IU = 7,
        [Description("其他入库")]
        II = 8,
        [Description("其他出库")]
        IO = 9,
        [Description("换货出库")]
        RE = 10
    }
}
