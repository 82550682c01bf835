/*
 * Lets an edit form hand a saved Product back to the list tab showing it.
 */
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 产品列表页（产品、组合产品），编辑窗体保存后用它刷新列表中的一行
    /// </summary>
    public interface ITabProductList
    {
        void UpdateProduct(Product product);
    }
}
