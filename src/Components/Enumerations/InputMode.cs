namespace Evmenia.DranoNo.Components.Enumerations
{
    /// <summary>
    /// 自定义属性的输入方式（销售属性 XML 的 InputMode 属性）
    /// </summary>
    public enum InputMode
    {
        文本输入 = 0,
        下拉列表 = 1,
        选择框组 = 2
    }
}
