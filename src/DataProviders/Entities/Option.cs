/*
 * A value/text pair with a selected flag; the empty constructor lets Json.NET and object
 * initializers create it.
 */
namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 下拉框或选择框的一项（ValueMember "Value"，DisplayMember "Text"）
    /// </summary>
    public class Option
    {
        public Option()
        {
        }

        public Option(string value, string text)
        {
            Value = value;
            Text = text;
        }

        public string Value { get; set; }
        public string Text { get; set; }
        public bool Selected { get; set; }
    }
}
