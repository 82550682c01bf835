using System.Text;
using System.Web;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// URL-encodes UTF-8 text: a space becomes "+", other reserved bytes %xx.
    /// </summary>
    public static class UrlEncoder
    {
        public static string Encode(string text)
        {
            return HttpUtility.UrlEncode(text, Encoding.UTF8);
        }
    }
}
