// The ZTO (中通) signing helper ZTOApi calls: the content goes Base64-encoded, and the
// verify field is the MD5 of the signed text in hex.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Evmenia.DranoNo.Windows
{
    static class PostDateFunc
    {
        public static string Strtobase(string content)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(content));
        }

        public static string GetMd5(string text, string charset)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.GetEncoding(charset).GetBytes(text))).Replace("-", "").ToLower();
            }
        }
    }
}
