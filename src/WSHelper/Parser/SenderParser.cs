/*
 * Applies the ParserMatchs regex patterns to Content in order, copying trimmed captures into empty
 * fields of the ExpressMessage form. A matched span is cut from Content when every captured
 * NotNull field is filled. The pattern loop ends once a match has no Multiple group and no empty
 * NotNull field.
 */
using System;
using System.Text.RegularExpressions;
using Evmenia.DranoNo.Windows.Entities;
using WSHelper.Entities;

namespace WSHelper.Parser {
    class SenderParser : BaseParser {
        /// <summary>
        /// Continues from another parser, using its form and the text it has left.
        /// </summary>
        public SenderParser(BaseParser parser) {
            this.Form = parser.Form;
            this.Content = parser.Content;
        }

        public SenderParser(ExpressMessage form, string content) {
            this.Form = form;
            this.Content = content;
        }

        public override void Do() {
            foreach (ParserMatch pm in ParserMatchs) {
                Regex regex = new Regex(pm.Regex);
                Match m = regex.Match(Content);
                if (m.Success) {
                    foreach (ParserMatchGroup group in pm.Groups) {
                        if (group.GroupIndex >= 0) {
                            String str = m.Groups[group.GroupIndex].Value.Trim();
                            // Non-empty values are never overwritten, so earlier patterns take
                            // priority over later ones.
                            if (!String.IsNullOrEmpty(str) && String.IsNullOrEmpty((String)Form[group.FieldName])) {
                                Form[group.FieldName] = str;
                            }
                        }
                    }
                    bool multipleSuccess = true;

                    bool removeSuccess = true;

                    // The two flags differ. Removal checks only captured NotNull groups, while
                    // stopping also needs no Multiple group and every NotNull field, captured or
                    // not, to be filled.
                    foreach (ParserMatchGroup group in pm.Groups) {
                        //必须为非Multiple匹配
                        if (group.Multiple) {
                            multipleSuccess = false;
                        } else if (group.NotNull) {
                            if(Form[group.FieldName] == null || String.IsNullOrEmpty(Form[group.FieldName].ToString())) {
                                //表单字段不能为空
                                multipleSuccess = false;
                            }
                        }

                        if (group.GroupIndex >= 0 && group.NotNull) {
                            if (Form[group.FieldName] == null || String.IsNullOrEmpty(Form[group.FieldName].ToString())) {
                                //表单字段不能为空
                                removeSuccess = false;
                            }
                        }
                    }
                    if (removeSuccess) {
                        Content = Content.Remove(m.Index, m.Groups[0].Value.Length);
                    }

                    if (multipleSuccess) {
                        break;
                    }
                }
            }
        }
    }
}
