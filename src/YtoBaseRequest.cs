/*
 * Base for requests that serialise themselves to XML before signing.
 */
namespace Evmenia.DranoNo.Windows
{
    public abstract class YtoBaseRequest
    {

        public abstract string ToXml();
    }
}
