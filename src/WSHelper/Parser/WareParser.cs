/*
 * Fills the goods description of the form from the chat text, keyword by keyword. For each
 * configured keyword, every rule in ParserMatchs is built by replacing {Keyword} in its pattern
 * and matched against Content. Its groups are written to form fields, appending for Multiple
 * groups. Matched text is removed from Content, so later keywords and rules see only what remains.
 */
using System;
using System.Text.RegularExpressions;

namespace WSHelper.Parser
{
    using Evmenia.DranoNo.Windows.Entities;
    using WSHelper.Entities;

    /// <summary>
    /// 商品说明信息解析器，在进行本解析之前一定要确保购买信息和收货信息已经解析完成
    /// </summary>
    internal class WareParser : BaseParser
    {
        /// <summary>
        /// Split once, when the class is first used, so later changes to UserSetting.WareKeywords
        /// do not reach this array. An empty setting gives one empty keyword.
        /// </summary>
        public static string[] Keywords = UserSetting.WareKeywords.Split(',');

        public WareParser(BaseParser parser)
            : base()
        {
            Form = parser.Form;
            Content = parser.Content;
        }

        public WareParser(ExpressMessage form, string content)
            : base()
        {
            Form = form;
            Content = content;
        }

        public override void Do()
        {
            //优先使用预设关键词
            foreach (string keyword in WareParser.Keywords)
            {
                foreach (ParserMatch parserMatch in ParserMatchs)
                {
                    // The keyword is inserted as regex text, so any regex characters in it keep
                    // their regex meaning.
                    string regexStr = parserMatch.Regex.Replace("{Keyword}", keyword);

                    Regex regex = new Regex(regexStr);
                    Match match = regex.Match(Content);
                    if (match.Success)
                    {
                        #region 解析成功，给表单的对应列赋值
                        foreach (ParserMatchGroup group in parserMatch.Groups)
                        {
                            if (group.GroupIndex >= 0)
                            {
                                string str = match.Groups[group.GroupIndex].Value.Trim();
                                if (!String.IsNullOrEmpty(str))
                                {
                                    if (String.IsNullOrEmpty((string)Form[group.FieldName]) || group.Multiple)
                                    {
                                        // Multiple fields collect every match, joined by a
                                        // full-width semicolon: a field holding A that gains B
                                        // becomes A；B.
                                        if (group.Multiple)
                                        {
                                            if (Form[group.FieldName] != null && ((string)Form[group.FieldName]).Length > 0)
                                                Form[group.FieldName] = Form[group.FieldName] + "；";
                                            Form[group.FieldName] = Form[group.FieldName] + str;
                                        }
                                        else
                                        {
                                            // Non-Multiple fields are written only while they are
                                            // still empty.
                                            Form[group.FieldName] = str;
                                        }
                                    }
                                }
                            }

                            // 匹配成功并且有需要填充的表单项都已经填写了，才跳出循环，
                            // 避免出现的匹配“计算比较复杂，我随便匹配几个字母，比如：iWPhone5s有现货吗？”的问题
                            // 当然了，还有其他方案可以解决这个问题，比如：前后无空格
                        }
                        #endregion
                        // This is the same stop test as in ReceiverLastParser: any Multiple group,
                        // or any empty NotNull field, keeps later rules running.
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
                                if (Form[group.FieldName] == null || String.IsNullOrEmpty(Form[group.FieldName].ToString()))
                                {
                                    isSinglNotNuleOk = false;
                                }
                            }
                        }
                        // Text is removed only when every captured NotNull field ended up filled;
                        // otherwise it stays for later rules.
                        if (isSinglNotNuleOk)
                        {
                            Content = Content.Remove(match.Index, match.Groups[0].Value.Length);
                        }
                        if (isMultipleOk)
                        {
                            // This leaves only the rule loop for the current keyword; the next
                            // keyword is still processed.
                            break;
                        }
                    }
                }
            }
        }
    }
}
