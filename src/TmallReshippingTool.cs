/*
 * Declares a class with only an empty parameterless constructor and no other members.
 */
namespace Evmenia.DranoNo.Windows
{
    public class TmallReshippingTool
    {

        #region 构造函数
        public TmallReshippingTool() { }
        #endregion
    }
}
