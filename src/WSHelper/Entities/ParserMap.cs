/*
 * Holds named lists of regular-expression rules that map capture groups to field names, and
 * converts them to and from JSON with the Jayrock library. ParserMap keys each list by a parser
 * name, ParserMatch pairs one pattern with its group mappings, and ParserMatchGroup records a
 * field, a group index and two flags. DefaultParserMap builds the built-in rule set in code.
 * ToJson and ToString walk the three levels down to produce JSON, and Parse walks the same levels
 * to rebuild them, so each ToJson writes the property names its Parse reads.
 */
using System;
using System.Collections.Generic;
using Jayrock.Json;
using System.IO;

namespace WSHelper.Entities {
    sealed class ParserMap {
        /// <summary>
        /// 默认的解析类
        /// </summary>
        public static ParserMap DefaultParserMap {
            // Builds a new map with six keyed rule lists on every read, so a caller may change the
            // result without affecting later reads. Rules keep the order in which they are added
            // here. Dictionary.Add throws on a repeated key, so each parser name is added only
            // once.
            get {
                ParserMap map = new ParserMap();
                map.Maps.Add("AddressParser", new List<ParserMatch>());
                // Skips leading whitespace and captures the first run of characters that has no
                // whitespace or listed punctuation; for "  Abc Road" group 1 is "Abc".
                ParserMatch match = new ParserMatch("\\s*([^\\s。，；,;?？]+)",
                    new ParserMatchGroup[] { 
                        new ParserMatchGroup("ReceiverAddress", 1)
                        });
                map.Maps["AddressParser"].Add(match);
                map.Maps.Add("SenderParser", new List<ParserMatch>());
                // Matches a sender label, an optional 人 or 方 and separators, then a name of 1 to
                // 10 non-digit, non-separator characters (group 3) and a number (group 4). The
                // number is 7 to 12 digits or hyphens plus an optional bracketed 4 or 5 digits, so
                // it needs at least 11 characters. For 12345678901 the first part backtracks to
                // 1234567 and \d{4,5} takes 8901, yet group 4 still holds all eleven digits.
                match = new ParserMatch("(发件|发货|寄件)(人|方)?[:：，,。 ]*([^:：，,。 \\d]{1,10})[:：，,。 ]*?([\\d-]{7,12}\\[?\\d{4,5}\\]?)",
                    new ParserMatchGroup[] { 
                        new ParserMatchGroup("SenderName", 3),
                        new ParserMatchGroup("SenderMobile", 4)
                        });
                map.Maps["SenderParser"].Add(match);
                // Uses the same labels with the number first: group 3 is the number and group 4
                // the name, which may be empty because it uses *.
                match = new ParserMatch("(发件|发货|寄件)(人|方)?[:：，,。；; ]*?([\\d-]{7,12}\\[?\\d{4,5}\\]?)[:：，,。；; ]*([^\\s\\d:：，,。；;]*)",
                    new ParserMatchGroup[] { 
                        new ParserMatchGroup("SenderName", 4),
                        new ParserMatchGroup("SenderMobile", 3)
                        });
                map.Maps["SenderParser"].Add(match);
                // Matches a name, then a phone keyword such as 电话 or Phone, then the number in
                // group 6; group 5 captures only the separators before the number.
                match = new ParserMatch("(发件|发货|寄件)(人|方)?[:：，,。；; ]*([^:：，,。 \\d]{1,10})[\\s，,。；;]*(电话|手机|电话号码|电话号|手机号|手机号码|座机|联系电话|固定电话|号码|TEL|Tel|tel|Phone|phone)([\\s。，；,; ：:]*)([\\d-]{7,12}\\[?\\d{4,5}\\]?)",
                    new ParserMatchGroup[] { 
                        new ParserMatchGroup("SenderName", 3),
                        new ParserMatchGroup("SenderMobile", 6)
                        });
                map.Maps["SenderParser"].Add(match);
                map.Maps.Add("ReceiverFirstParser", new List<ParserMatch>());
                // In the receiver rules, an index of -1 marks a field the pattern does not
                // capture. This rule needs at least one colon or space after the label and takes
                // only the name.
                match = new ParserMatch("(收件|收货|姓名)(人|方)?[: ：]+([^:：，,。 \\d]{1,10})",
                    new ParserMatchGroup[] { 
                        new ParserMatchGroup("ReceiverName", 3),
                        new ParserMatchGroup("ReceiverMobile", -1)
                        });
                map.Maps["ReceiverFirstParser"].Add(match);
                // Receiver numbers allow up to 15 characters before the bracketed suffix, against
                // 12 for senders.
                match = new ParserMatch("(电话|手机|电话号码|电话号|手机号|手机号码|座机|联系电话|固定电话|号码|TEL|Tel|tel|Phone|phone)[: ：]+([\\d-]{7,15}\\[?\\d{4,5}\\]?)",
                    new ParserMatchGroup[] { 
                        new ParserMatchGroup("ReceiverMobile", 2),
                        new ParserMatchGroup("ReceiverName", -1)
                        });
                map.Maps["ReceiverFirstParser"].Add(match);
                // Matches a name followed by 收, -收 or (收), then a separator or the end of the
                // text. For "Abc收," the greedy name first takes "Abc收", fails on ",", and
                // backtracks so that group 1 is "Abc".
                match = new ParserMatch("([^:：，,。\\d ]{1,10})(收|-收|\\(收\\))([:：，,。；; ]+|$)",
                    new ParserMatchGroup[] { 
                        new ParserMatchGroup("ReceiverName", 1),
                        new ParserMatchGroup("ReceiverMobile", -1)
                        });
                map.Maps["ReceiverFirstParser"].Add(match);
                match = new ParserMatch("(收件|收货|姓名)(人|方)?[:：，,。；; ]*([^\\s\\d:：，,。；;]*)[\\s:：，,。；;]*?([\\d-]{7,15}\\[?\\d{4,5}\\]?)",
                    new ParserMatchGroup[] {
                        new ParserMatchGroup("ReceiverName", 3),
                        new ParserMatchGroup("ReceiverMobile", 4)
                    });
                map.Maps["ReceiverFirstParser"].Add(match);
                match = new ParserMatch("(收件|收货|姓名)(人|方)?[:：，,。；; ]*([\\d-]{7,15}\\[?\\d{4,5}\\]?)[\\s:：，,。；;]*?([^\\s\\d:：，,。；;]*)",
                    new ParserMatchGroup[] {
                        new ParserMatchGroup("ReceiverName", 4),
                        new ParserMatchGroup("ReceiverMobile", 3),
                    });
                map.Maps["ReceiverFirstParser"].Add(match);
                map.Maps.Add("ReceiverLastParser", new List<ParserMatch>());
                // These patterns hold the literal token {Mobile}, which this file never expands.
                // Each rule names only ReceiverName, taken from before the token or, in the last
                // rule, from after it.
                match = new ParserMatch("([^\\s。，；,;：:]+)([\\s。，；,; ：:【】]*)(电话|手机|电话号码|电话号|手机号|手机号码|座机|联系电话|固定电话|号码|TEL|Tel|tel|Phone|phone)([\\s。，；,; ：:]*){Mobile}",
                    new ParserMatchGroup[] {
                        new ParserMatchGroup("ReceiverName", 1)
                    });
                map.Maps["ReceiverLastParser"].Add(match);
                match = new ParserMatch("([^\\s。，；,;：:]+)([\\s。，；,; ：:【】]*){Mobile}", new ParserMatchGroup[] {
                        new ParserMatchGroup("ReceiverName", 1)
                    });
                map.Maps["ReceiverLastParser"].Add(match);
                match = new ParserMatch("{Mobile}([\\s。，；,; ：:【】]*)([^\\s。，；,;：:]+)", new ParserMatchGroup[] {
                        new ParserMatchGroup("ReceiverName", 2)
                    });
                map.Maps["ReceiverLastParser"].Add(match);
                map.Maps.Add("WareParser", new List<ParserMatch>());
                // Matches an address label such as 收件地址 plus trailing separators. It uses index -1
                // with NotNull false and Multiple true, whereas the two-argument rules keep
                // NotNull true and Multiple false.
                match = new ParserMatch("(收件|收件人|收货|收货人|发到|寄到)地址[\\s。，；,; ：:]*", new ParserMatchGroup[] {
							new ParserMatchGroup("ReceiverAddress", -1, false, true)
						});
                map.Maps["WareParser"].Add(match);
                // Group 0 is the whole match: a run of CJK, Latin, digit, hyphen or plus
                // characters, the {Keyword} token, and the rest of the line.
                match = new ParserMatch("[\\u4e00-\\u9fa5a-zA-Z0-9-+]*{Keyword}.*$", new ParserMatchGroup[] {
							new ParserMatchGroup("OrderWareExplain", 0, false, true)
						});
                map.Maps["WareParser"].Add(match);
                map.Maps.Add("ReceiverNameParser", new List<ParserMatch>());
                match = new ParserMatch("[:：，,。 ]*?({Surname}[\\u4e00-\\u9fa5]{1,3})", new ParserMatchGroup[]{
                        new ParserMatchGroup("ReceiverName", 1, false, true)
                    });
                map.Maps["ReceiverNameParser"].Add(match);
                return map;
            }
        }

        /// <summary>
        /// 转字符串
        /// </summary>
        /// <returns>JSON字符串</returns>
        public override string ToString() {
            // Serialises through ToJson, so the text has one property per parser name, each
            // holding an array of rule objects.
            return this.ToJson().ToString();
        }

        /// <summary>
        /// 转JSON对象
        /// </summary>
        /// <returns>JSON对象</returns>
        public JsonObject ToJson() {
            // Key order in the output follows the dictionary's enumeration order; an empty map
            // yields an empty object.
            JsonObject result = new JsonObject();
            foreach (String key in Maps.Keys) {
                JsonArray maps = new JsonArray();
                List<ParserMatch> matchs = Maps[key];
                foreach (ParserMatch match in matchs) {
                    maps.Add(match.ToJson());
                }
                result.Put(key, maps);
            }
            return result;
        }

        /// <summary>
        /// 解析解析地图
        /// </summary>
        /// <param name="text">解析文本</param>
        /// <returns>解析地图</returns>
        public static ParserMap Parse(string text) {
            // Any exception while reading or converting is written to the console and swallowed,
            // whether from malformed JSON, null text or a value that is not an array. A key is
            // stored only after all its rules convert, so the result holds only the keys completed
            // before the failure and may be empty, but Maps is never null.
            Dictionary<string, List<ParserMatch>> maps = new Dictionary<string, List<ParserMatch>>();
            JsonObject jsonObj = new JsonObject();
            try {
                jsonObj.Import(new JsonTextReader(new StringReader(text)));
                foreach (string key in jsonObj.Names) {
                    List<ParserMatch> match = new List<ParserMatch>();
                    JsonArray jsonArr = jsonObj[key] as JsonArray;
                    for (int i = 0; i < jsonArr.Count; i++) {
                        JsonObject matchJson = jsonArr.GetObject(i);
                        match.Add(ParserMatch.Parse(matchJson));
                    }
                    maps[key] = match;
                }
            }
            catch (Exception ex) {
                Console.WriteLine(ex.ToString());
            }
            return new ParserMap { Maps = maps };
        }
        /// <summary>
        /// 解析匹配数据
        /// </summary>
        public Dictionary<string, List<ParserMatch>> Maps = new Dictionary<string, List<ParserMatch>>();
    }

    sealed class ParserMatch {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ParserMatch() {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="regex">匹配正则表达式</param>
        /// <param name="groups">匹配组</param>
        public ParserMatch(string regex, ParserMatchGroup[] groups) {
            // Copies the groups array into a new list, so later changes to the array do not reach
            // this rule; a null array makes the List constructor throw.
            Regex = regex;
            Groups = new List<ParserMatchGroup>(groups);
        }
        /// <summary>
        /// 匹配组
        /// </summary>
        public List<ParserMatchGroup> Groups = new List<ParserMatchGroup>();
        /// <summary>
        /// 匹配正则表达式
        /// </summary>
        public string Regex;

        /// <summary>
        /// 转字符串
        /// </summary>
        /// <returns>JSON字符串</returns>
        public override string ToString() {
            return this.ToJson().ToString();
        }

        /// <summary>
        /// 转JSON对象
        /// </summary>
        /// <returns>JSON对象</returns>
        public JsonObject ToJson() {
            // Writes the pattern under "Regex" and the groups under "Groups", the two names Parse
            // looks for.
            JsonObject result = new JsonObject();
            result.Put("Regex", Regex);
            JsonArray groups = new JsonArray();
            foreach (ParserMatchGroup group in Groups) {
                groups.Add(group.ToJson());
            }
            result.Put("Groups", groups);
            return result;
        }

        /// <summary>
        /// 解析解析匹配
        /// </summary>
        /// <param name="json">JSON对象</param>
        /// <returns>解析匹配</returns>
        public static ParserMatch Parse(JsonObject json) {
            // Missing properties leave Regex null and Groups empty instead of failing.
            ParserMatch match = new ParserMatch();
            if (json.Contains("Regex")) {
                match.Regex = json["Regex"].ToString();
            }
            if (json.Contains("Groups")) {
                JsonArray jsonArr = json["Groups"] as JsonArray;
                for (int i = 0; i < jsonArr.Count; i++) {
                    JsonObject jo = jsonArr.GetObject(i);
                    match.Groups.Add(ParserMatchGroup.Parse(jo));
                }
            }
            return match;
        }
    }

    sealed class ParserMatchGroup {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ParserMatchGroup() {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="index">索引</param>
        public ParserMatchGroup(string name, int index) {
            this.FieldName = name;
            this.GroupIndex = index;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="index">索引</param>
        /// <param name="notNull">不能为空</param>
        public ParserMatchGroup(string name, int index, bool notNull) {
            this.FieldName = name;
            this.GroupIndex = index;
            this.NotNull = notNull;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="index">索引</param>
        /// <param name="notNull">不能为空</param>
        /// <param name="multiple">多项</param>
        public ParserMatchGroup(string name, int index, bool notNull, bool multiple) {
            this.FieldName = name;
            this.GroupIndex = index;
            this.NotNull = notNull;
            this.Multiple = multiple;
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string FieldName;
        /// <summary>
        /// 索引
        /// </summary>
        public int GroupIndex;
        /// <summary>
        /// 不能为空
        /// </summary>
        public bool NotNull = true;
        /// <summary>
        /// 多项
        /// </summary>
        public bool Multiple;

        /// <summary>
        /// 转字符串
        /// </summary>
        /// <returns>JSON字符串</returns>
        public override string ToString() {
            return this.ToJson().ToString();
        }

        /// <summary>
        /// 转JSON对象
        /// </summary>
        /// <returns>JSON对象</returns>
        public JsonObject ToJson() {
            JsonObject result = new JsonObject();
            // The JSON names Name and Index differ from the field names FieldName and GroupIndex,
            // and Parse reads these same JSON names.
            result.Put("Name", FieldName);
            result.Put("Index", this.GroupIndex);
            result.Put("NotNull", this.NotNull);
            result.Put("Multiple", this.Multiple);
            return result;
        }

        /// <summary>
        /// 解析解析匹配
        /// </summary>
        /// <param name="json">JSON对象</param>
        /// <returns>解析匹配</returns>
        public static ParserMatchGroup Parse(JsonObject json) {
            // Each value goes through its string form, so a non-numeric Index or a flag that
            // Boolean.Parse rejects throws a FormatException, which ParserMap.Parse catches. A
            // missing NotNull keeps its default of true.
            ParserMatchGroup group = new ParserMatchGroup();
            if (json.Contains("Name")) {
                group.FieldName = json["Name"].ToString();
            }
            if (json.Contains("Index")) {
                group.GroupIndex = Int32.Parse(json["Index"].ToString());
            }
            if (json.Contains("NotNull")) {
                group.NotNull = Boolean.Parse(json["NotNull"].ToString());
            }
            if (json.Contains("Multiple")) {
                group.Multiple = Boolean.Parse(json["Multiple"].ToString());
            }
            return group;
        }
    }
}
