/*
 * Models one JSON value as a type tag plus either text, a JsonObject or a list of child values.
 * Parse looks at the first character of the trimmed text to classify it. Objects go to the
 * JsonObject constructor. Arrays are cut into item texts by SplitItems, and each item is parsed by
 * a new JsonProperty. Quoted strings lose their quotes and go through Unescape. ToString(format)
 * walks the same shape back: strings are re-escaped by Quote and array items are joined with
 * commas, so a parsed value can be written out again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Evmenia.DranoNo.Windows.Trans.Json
{
    /// <summary>
    /// 在构造时设置Json对象的属性。
    /// </summary>
    public delegate void SetProperties(JsonObject obj);

    /// <summary>
    /// Json属性值的类型。
    /// </summary>
    public enum JsonPropertyType
    {
        Null,
        String,
        Number,
        Bool,
        Object,
        Array
    }

    /// <summary>
    /// Json属性值：字符串、数字、布尔、null、对象或数组。
    /// </summary>
    public class JsonProperty
    {
        /// <summary>
        /// An instance that was never parsed reports Null, and ToString then gives "null".
        /// </summary>
        private JsonPropertyType _type = JsonPropertyType.Null;
        // The text of a string (unescaped), number or bool.
        private string _value;
        private JsonObject _object;
        private List<JsonProperty> _list;

        public JsonPropertyType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// 字符串、数字或布尔值的文本；null、对象和数组为null。
        /// </summary>
        public string Value
        {
            get { return _value; }
        }

        /// <summary>
        /// 对象属性；不是对象或没有该属性时为null。
        /// </summary>
        public JsonProperty this[string PropertyName]
        {
            get { return _object == null ? null : _object[PropertyName]; }
        }

        /// <summary>
        /// 解析一个Json值的文本。
        /// </summary>
        public void Parse(ref string jsonString)
        {
            string text = jsonString.Trim();
            // All three holders are cleared first, so parsing into a used instance keeps no value,
            // object or list from the earlier text.
            _value = null;
            _object = null;
            _list = null;
            // Empty or whitespace-only text counts as Null rather than as an error.
            if (text.Length == 0 || text == "null")
            {
                _type = JsonPropertyType.Null;
            }
            else if (text[0] == '{')
            {
                _type = JsonPropertyType.Object;
                _object = new JsonObject(text);
            }
            else if (text[0] == '[')
            {
                _type = JsonPropertyType.Array;
                _list = new List<JsonProperty>();
                // Each item text is parsed on its own, so nested arrays recurse: "[1,[2,3]]" gives
                // two items, the second an Array of two Numbers.
                foreach (string item in SplitItems(text))
                {
                    string s = item;
                    JsonProperty p = new JsonProperty();
                    p.Parse(ref s);
                    _list.Add(p);
                }
            }
            else if (text[0] == '"' || text[0] == '\'')
            {
                _type = JsonPropertyType.String;
                // The first and last characters are taken as the quotes, whichever kind opened, so
                // 'ab' and "ab" both give ab.
                _value = Unescape(text.Substring(1, text.Length - 2));
            }
            else if (text == "true" || text == "false")
            {
                _type = JsonPropertyType.Bool;
                _value = text;
            }
            else
            {
                // Any other text, such as 12.5 or -3, is kept verbatim as the Number text.
                _type = JsonPropertyType.Number;
                _value = text;
            }
        }

        /// <summary>
        /// 按类型取值：字符串、数字和布尔为string，对象为JsonObject，数组为List&lt;JsonProperty&gt;。
        /// </summary>
        public T GetValue<T>() where T : class
        {
            // A T that doesn't fit the type yields null through as, e.g. GetValue<string>() on an
            // Array.
            if (_type == JsonPropertyType.Object)
                return _object as T;
            if (_type == JsonPropertyType.Array)
                return _list as T;
            return _value as T;
        }

        public string ToString(string format)
        {
            switch (_type)
            {
                case JsonPropertyType.String:
                    // Strings are written with double quotes even when they were parsed from
                    // single quotes.
                    return Quote(_value);
                case JsonPropertyType.Number:
                case JsonPropertyType.Bool:
                    return _value;
                case JsonPropertyType.Object:
                    return _object.ToString(format);
                case JsonPropertyType.Array:
                    StringBuilder sb = new StringBuilder("[");
                    for (int i = 0; i < _list.Count; i++)
                    {
                        if (i > 0)
                            sb.Append(",");
                        sb.Append(_list[i].ToString(format));
                    }
                    return sb.Append("]").ToString();
                default:
                    return "null";
            }
        }

        // The items of "[a,b,...]", split at the commas outside strings and nested objects or arrays.
        private static List<string> SplitItems(string text)
        {
            List<string> items = new List<string>();
            StringBuilder current = new StringBuilder();
            int depth = 0;
            char quote = '\0';
            // The loop runs from index 1 to Length-2, skipping the outer brackets.
            for (int i = 1; i < text.Length - 1; i++)
            {
                char c = text[i];
                // Inside a string, a backslash and the character after it are copied together, so
                // an escaped quote doesn't end the string; commas or brackets inside a string
                // never split items.
                if (quote != '\0')
                {
                    if (c == '\\')
                        current.Append(c).Append(text[++i]);
                    else
                    {
                        if (c == quote)
                            quote = '\0';
                        current.Append(c);
                    }
                    continue;
                }
                // Quotes and brackets only change state here; the character itself still falls
                // through and is appended below.
                if (c == '"' || c == '\'')
                    quote = c;
                else if (c == '{' || c == '[')
                    depth++;
                else if (c == '}' || c == ']')
                    depth--;
                else if (c == ',' && depth == 0)
                {
                    // A comma at depth 0 closes the item and is kept in neither item.
                    items.Add(current.ToString());
                    current.Length = 0;
                    continue;
                }
                current.Append(c);
            }
            // Both "[]" and "[ ]" give no items, while "[1,]" gives "1" and an empty item, which
            // Parse turns into Null.
            if (current.ToString().Trim().Length > 0 || items.Count > 0)
                items.Add(current.ToString());
            return items;
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                // A lone backslash as the last character is kept as it is.
                if (c != '\\' || i == s.Length - 1)
                {
                    sb.Append(c);
                    continue;
                }
                c = s[++i];
                switch (c)
                {
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        sb.Append((char)int.Parse(s.Substring(i + 1, 4), NumberStyles.HexNumber));
                        i += 4;
                        break;
                    // Any other escaped character stands for itself, so \", \\ and \/ give ", \
                    // and /.
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        private static string Quote(string s)
        {
            StringBuilder sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.Append("\"").ToString();
        }
    }
}
