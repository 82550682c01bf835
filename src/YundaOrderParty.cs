/*
 * Serializes the sender and receiver of an order. Both share one set of contact fields and one
 * body builder and differ only in the name of the wrapping element.
 */
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 韵达订单交易一方
    /// </summary>
    public class YundaOrderSender
    {
        public string name;
        public string company;
        public string city;
        public string address;
        public string postcode;
        public string phone;
        public string mobile;
        public string branch;

        public string ToXml()
        {
            return (string.Format(
                "<sender>{0}</sender>"
                , ToXmlBody()));
        }

        /// <summary>
        /// Writes all eight fields in a fixed order through FormatXmlCDATA; each element is emitted
        /// even when its field is unset.
        /// </summary>
        protected string ToXmlBody()
        {
            return (string.Format(
                "<name>{0}</name><company>{1}</company><city>{2}</city><address>{3}</address><postcode>{4}</postcode><phone>{5}</phone><mobile>{6}</mobile><branch>{7}</branch>"
                , Utility.FormatXmlCDATA(name)
                , Utility.FormatXmlCDATA(company)
                , Utility.FormatXmlCDATA(city)
                , Utility.FormatXmlCDATA(address)
                , Utility.FormatXmlCDATA(postcode)
                , Utility.FormatXmlCDATA(phone)
                , Utility.FormatXmlCDATA(mobile)
                , Utility.FormatXmlCDATA(branch)));
        }
    }

    public class YundaOrderReceiver : YundaOrderSender
    {
        /// <summary>
        /// This ToXml hides the base method instead of overriding it, so a receiver referenced as
        /// YundaOrderSender would be written as a sender element.
        /// </summary>
        public string ToXml()
        {
            return (string.Format(
                "<receiver>{0}</receiver>"
                ,ToXmlBody()));
        }
    }
}
