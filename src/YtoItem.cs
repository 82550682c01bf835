namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// One line item. Its values are formatted into the XML without CDATA wrapping, with the name escaped.
    /// </summary>
    public class YtoItem
    {
        public string itemName;
        public int number = 1;
        public double itemValue = 1.0;

        public string ToXml()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "<item><itemName>{0}</itemName><number>{1}</number><itemValue>{2}</itemValue></item>",System.Security.SecurityElement.Escape(itemName),number,itemValue);
        }
    }
}
