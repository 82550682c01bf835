namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// One line item. Its values are formatted straight into the XML without CDATA wrapping.
    /// </summary>
    public class YtoItem
    {
        public string itemName;
        public int number = 1;
        public double itemValue = 1.0;

        public string ToXml()
        {
            return string.Format("<item><itemName>{0}</itemName><number>{1}</number><itemValue>{2}</itemValue></item>",itemName,number,itemValue);
        }
    }
}
