/*
 * Holds one party's name, contact and address fields and writes them as a sender or receiver XML
 * block, both built from the same inner body.
 */
namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 发件人
    /// </summary>
    public class YtoMember
    {
        /// <summary>
        /// 姓名
        /// </summary>
        public string name;

        /// <summary>
        /// 邮编
        /// </summary>
        public string postCode;

        /// <summary>
        /// 电话
        /// </summary>
        public string phone;

        /// <summary>
        /// 手机
        /// </summary>
        public string mobile;

        /// <summary>
        /// 所在省份名称
        /// </summary>
        public string prov;

        /// <summary>
        /// 所在城市名称
        /// </summary>
        public string city;

        /// <summary>
        /// 所在地区名称
        /// </summary>
        public string district;

        /// <summary>
        /// 详细地址
        /// </summary>
        public string address;

        public string ToSenderXml()
        {
            // ToSenderXml and ToReceiverXml differ only in the name of the wrapping element.
            return string.Format("<sender>{0}</sender>", this.ToXmlBody());
        }

        public string ToReceiverXml()
        {
            return string.Format("<receiver>{0}</receiver>", this.ToXmlBody());
        }

        protected string ToXmlBody()
        {
            // Each value goes through Utility.FormatXmlCDATA. District has no element of its own
            // and is joined to city with a comma, so city X and district Y are sent as "X,Y", and
            // a null district still leaves the trailing comma.
            return string.Format("<name>{0}</name><postCode>{1}</postCode><phone>{2}</phone><mobile>{3}</mobile><prov>{4}</prov><city>{5}</city><address>{6}</address>", Utility.FormatXmlCDATA(name), Utility.FormatXmlCDATA(postCode), Utility.FormatXmlCDATA(phone), Utility.FormatXmlCDATA(mobile), Utility.FormatXmlCDATA(prov), Utility.FormatXmlCDATA(city + "," + district), Utility.FormatXmlCDATA(address));
        }
    }
}
