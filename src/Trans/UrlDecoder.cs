using System.Text;
using System.Web;

namespace Evmenia.DranoNo.Windows.Trans
{
    /// <summary>
    /// Decodes URL-encoded text: %XX sequences in the given encoding, and "+" as a space.
    /// </summary>
    public static class UrlDecoder
    {
        public static string UrlDecode(string text, Encoding encoding)
        {
            return HttpUtility.UrlDecode(text, encoding);
        }
    }
}
