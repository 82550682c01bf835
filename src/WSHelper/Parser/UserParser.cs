using System;
using System.Text.RegularExpressions;
using Evmenia.DranoNo.Windows.Entities;

namespace WSHelper.Parser
{
    /// <summary>
    /// 买家旺旺解析器: a chat record heads each message with "nick (yyyy-MM-dd HH:mm:ss):". The first
    /// nick that is neither the seller nor a sub-account ("shop:staff") is the buyer and goes to
    /// OrderNick when that is empty. The head lines are removed so later parsers don't read the
    /// times as phone numbers.
    /// </summary>
    internal class UserParser : BaseParser
    {
        private static readonly Regex HeadRegex = new Regex(@"^[ \t]*(\S[^\r\n]*?)[ \t]*\(?\d{4}-\d{1,2}-\d{1,2} \d{1,2}:\d{2}:\d{2}\)?[:：]?[ \t]*\r?$\n?", RegexOptions.Multiline);

        public UserParser(BaseParser parser)
        {
            Form = parser.Form;
            Content = parser.Content;
        }

        public UserParser(ExpressMessage form, string content)
        {
            Form = form;
            Content = content;
        }

        public override void Do()
        {
            foreach (Match m in HeadRegex.Matches(Content))
            {
                string nick = m.Groups[1].Value;
                if (String.IsNullOrEmpty(Form.OrderNick) && nick.IndexOf(':') < 0 && !nick.Equals(Form.SellerNick))
                {
                    Form.OrderNick = nick;
                }
            }
            Content = HeadRegex.Replace(Content, String.Empty);
        }
    }
}
