/*
 * Finds a phone number in the chat text, stores it as the receiver's mobile, and then uses it to
 * locate the receiver's other details. Each rule pattern from ParserMatchs gets the escaped number
 * in place of {Mobile} and is tried in order against Content, filling only empty form fields.
 * Matched text is cut out of Content so later parsers do not read it again.
 */
using System;
using System.Text.RegularExpressions;

namespace WSHelper.Parser
{
    using Evmenia.DranoNo.Windows.Entities;
    using WSHelper.Entities;

    /// <summary>
    /// 收货人姓名、电话、地址解析器
    /// </summary>
    /// <remarks>
    /// 姓名、电话、地址
    /// </remarks>
    internal class ReceiverLastParser : BaseParser
    {
        public ReceiverLastParser(BaseParser parser)
            : base()
        {
            Form = parser.Form;
            Content = parser.Content;
        }

        public ReceiverLastParser(ExpressMessage form, string content)
            : base()
        {
            Form = form;
            Content = content;
        }

        public override void Do()
        {
            //联系方式（可能有错别字，只能容错规则正则式判断，无法按关键词功能）
            Regex regex = new Regex(@"[01]?[\d-]{7,12}\[?\d{4,5}\]?");
            // Example: 13812345678 matches in full, because the optional leading digit backtracks
            // to empty and then 7 digits plus 4 match. 1-2-3-4-5678 also matches, but it is only 8
            // digits once the hyphens go.
            Match match = regex.Match(Content);
            if (match.Success)
            {
                // Hyphens are dropped only for the length test, and ReceiverMobile below keeps the
                // trimmed match with its hyphens. A match with both brackets needs 16 characters
                // and any other needs 10, otherwise the number is ignored and the parser returns.
                string phone = match.Groups[0].Value.Trim().Replace("-", String.Empty);

                //号码位数不足时视为无效
                if (phone.Contains("[") && phone.Contains("]"))
                {
                    if (phone.Length < 16)
                        return;
                }
                else
                {
                    if (phone.Length < 10)
                        return;
                }

                Form.ReceiverMobile = match.Groups[0].Value.Trim();

                //若收货人姓名和手机号都已有值则直接判定收货人已知，否则根据手机号推测收货人
                if (!String.IsNullOrEmpty(Form.ReceiverName) && !String.IsNullOrEmpty(Form.ReceiverMobile))
                {
                    // Only the phone text is removed here, since no rule runs on this path.
                    Content = Content.Remove(match.Index, match.Groups[0].Value.Length);
                    return;
                }

                //根据手机号推测用户信息
                foreach (ParserMatch parserMatch in ParserMatchs)
                {
                    // Escaping keeps characters of the stored number, such as - or [, literal
                    // inside the rule pattern.
                    string regexStr = parserMatch.Regex.Replace("{Mobile}", Regex.Escape(Form.ReceiverMobile));

                    regex = new Regex(regexStr);
                    match = regex.Match(Content);
                    if (match.Success)
                    {
                        #region 解析成功，给表单的对应列赋值
                        foreach (ParserMatchGroup group in parserMatch.Groups)
                        {
                            if (group.GroupIndex >= 0)
                            {
                                string str = match.Groups[group.GroupIndex].Value.Trim();
                                // A field that is already filled, by an earlier rule or another
                                // parser, is never overwritten.
                                if (!String.IsNullOrEmpty(str) && String.IsNullOrEmpty((string)Form[group.FieldName]))
                                {
                                    Form[group.FieldName] = str;
                                }
                            }

                            // 匹配成功并且有需要填充的表单项都已经填写了，才跳出循环，
                            // 避免出现的匹配“计算比较复杂，我随便匹配几个字母，比如：iWPhone5s有现货吗？”的问题
                            // 当然了，还有其他方案可以解决这个问题，比如：前后无空格
                        }
                        #endregion
                        // isMultipleOk stays true only when no group is Multiple and every
                        // non-Multiple NotNull field is filled. Only then does the loop stop;
                        // otherwise the next rule runs on the possibly shortened Content.
                        bool isMultipleOk = true;
                        bool isSinglNotNuleOk = true;
                        foreach (ParserMatchGroup group in parserMatch.Groups)
                        {
                            if (group.Multiple)
                            {
                                isMultipleOk = false;
                            }
                            else if (group.NotNull)
                            {
                                if (Form[group.FieldName] == null || String.IsNullOrEmpty(Form[group.FieldName].ToString()))
                                {
                                    isMultipleOk = false;
                                }
                            }

                            //必须捕获的组没有赋上值，则本次匹配无效
                            if (group.GroupIndex >= 0 && group.NotNull)
                            {
                                // isSinglNotNuleOk goes false when a captured NotNull group left
                                // its field empty, and the matched text then stays in Content.
                                if (Form[group.FieldName] == null || String.IsNullOrEmpty(Form[group.FieldName].ToString()))
                                {
                                    isSinglNotNuleOk = false;
                                }
                            }
                        }
                        if (isSinglNotNuleOk)
                        {
                            Content = Content.Remove(match.Index, match.Groups[0].Value.Length);
                        }
                        if (isMultipleOk)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 判断一个收货人姓名是否合法
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private bool IsValidName(string name)
        {
            return name.Length > 0;
        }
    }
}
