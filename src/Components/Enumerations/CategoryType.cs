/*
 * Lists the category trees; each member's Description attribute holds the tree's display name.
 */
using System.ComponentModel;

namespace Evmenia.DranoNo.Components.Enumerations
{
    /// <summary>
    /// 类别树；数值为根节点编号（一级类别的 ParentId）
    /// </summary>
    public enum CategoryType
    {
        [Description("产品类别")]
        Category = 1
    }
}
