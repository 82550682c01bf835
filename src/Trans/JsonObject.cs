/*
 * Parses JSON object text into a case-insensitive dictionary of JsonProperty values and writes it
 * back out as text. The string constructor runs Parse, which walks the characters between the
 * outer braces. It collects a name up to a top-level colon and registers an empty JsonProperty
 * under that name through the indexer. It then collects the raw value text up to a top-level comma
 * and hands that text to JsonProperty.Parse. Nested objects, arrays and quoted strings inside a
 * value stay raw text for JsonProperty to handle. The dictionary is created on the first property
 * set, so IsNull stays true until then.
 */
using System;
using System.Collections.Generic;
using System.Text;

// Outside the Trans namespace, so files that import both Trans and Jayrock.Json bind JsonObject to Jayrock's.
namespace Evmenia.DranoNo.Windows.Trans.Json
{
    /// <summary>
    /// Json对象。
    /// </summary>
    public class JsonObject
    {
        private Dictionary<string, JsonProperty> _property;

        /// <summary>
        /// 实例化一个空白的Json对象。
        /// </summary>
        public JsonObject()
        {
            this._property = null;
        }
        /// <summary>
        /// 实例化一个Json对象并尝试加载传入文本
        /// </summary>
        /// <param name="jsonString">表示一个Json对象的文本</param>
        public JsonObject(string jsonString)
        {
            Parse(ref jsonString);
        }
        /// <summary>
        /// 使用代理实例化一个Json对象
        /// </summary>
        public JsonObject(SetProperties callback)
        {
            // A null callback leaves the object blank, the same as the parameterless constructor.
            if(callback != null)
            {
                callback(this);
            }
        }

        private void Parse(ref string jsonString)
        {
            int l = jsonString.Length;
            // The text must start with '{' and end with '}' exactly; a leading space such as " {}"
            // fails, and the thrown message includes the text.
            if (String.IsNullOrEmpty(jsonString) || jsonString.Substring(0, 1) != "{" || jsonString.Substring(jsonString.Length - 1, 1) != "}")
                throw new ArgumentException("传入文本不符合Json格式!" + jsonString);
            //当前是否在字符串中
            Stack<char> inString = new Stack<char>();
            //当前是否在数组或对象中
            Stack<char> inObjectOrArray = new Stack<char>();
            //当前的文本
            StringBuilder currentString = new StringBuilder();
            //用于当前属性引用
            char currentChar;
            bool inattr = false, foundcolon = false;
            JsonProperty currentProperty = null;
            // Starts at 1 and stops at l-2 so the outer braces are skipped; for "{}" the loop
            // never runs and the object stays blank.
            for (int i = 1; i <= l - 2; i++)
            {
                currentChar = jsonString[i];
                // A string in a value (nested ones too) is kept whole, its quotes and escapes with it.
                if (foundcolon && inString.Count > 0 && currentChar == '\\')
                {
                    currentString.Append(currentChar).Append(jsonString[++i]);
                    continue;
                }
                // Only the same quote kind closes a value string, so in "it's" the apostrophe is
                // plain text and the string stays open.
                if ((currentChar == '\'' || currentChar == '\"') && foundcolon && (inString.Count == 0 || inString.Peek() == currentChar))
                { //值中的字符串开始或结束
                    if (inString.Count == 0)
                        inString.Push(currentChar);
                    else
                        inString.Pop();
                    currentString.Append(currentChar);
                    continue;
                }
                // Only the space character is dropped outside quotes; spaces inside a quoted name
                // or value are kept.
                if (currentChar == ' ' && inString.Count == 0)
                    continue;
                // An opening quote in a name clears the collected text, and the quotes themselves
                // are not kept, so "a" yields the name a.
                if ((currentChar == '\'' || currentChar == '\"') && !inattr && inString.Count == 0 && !foundcolon)
                { //字符串开始
                    currentString.Length = 0;
                    inString.Push(currentChar);
                    continue;
                }
                if ((currentChar == '\'' || currentChar == '\"') && !inattr && inString.Count > 0 && inString.Peek() == currentChar && !foundcolon)
                { //字符串结束
                    inString.Pop();
                    continue;
                }
                // Pushes the expected closer, so for [{...}] the '}' must close before the ']'
                // can, and colons or commas inside stay in the value.
                if ((currentChar == '[' || currentChar == '{') && inString.Count == 0)
                {
                    inObjectOrArray.Push(currentChar == '[' ? ']' : '}');
                    currentString.Append(currentChar);
                    continue;
                }
                if ((currentChar == ']' || currentChar == '}') && inString.Count == 0 && inObjectOrArray.Count > 0 && inObjectOrArray.Peek() == currentChar)
                { //对象或数组结束
                    inObjectOrArray.Pop();
                    currentString.Append(currentChar);
                    continue;
                }
                // A colon counts only at depth 0, outside strings and before the value starts; a
                // later colon, as in "t":12:30, becomes part of the value text.
                if (currentChar == ':' && inString.Count == 0 && inObjectOrArray.Count == 0 && !foundcolon)
                { //属性名称结束
                    currentProperty = new JsonProperty();
                    // Goes through the indexer, so a repeated name such as A after a replaces the
                    // earlier property, because names compare case-insensitively.
                    this[currentString.ToString()] = currentProperty;
                    foundcolon = true;
                    currentString.Length = 0;
                }
                else if (currentChar == ',' && inString.Count == 0 && inObjectOrArray.Count == 0)
                { //当前属性值结束
                    //给当前属性赋值
                    if (currentProperty != null)
                    {
                        string pstr = currentString.ToString();
                        // For {"a":1,"b":2}, the text "1" is parsed here into property a when the
                        // comma is reached.
                        currentProperty.Parse(ref pstr);
                    }
                    // Clearing the flag lets the next quote or character begin a new name; a comma
                    // seen before any name only resets the buffer.
                    foundcolon = false;
                    currentString.Length = 0;
                }
                else
                {
                    currentString.Append(currentChar);
                }
            }
            //最后一个属性
            if (currentString.Length > 0 && currentProperty != null && currentProperty.Type == JsonPropertyType.Null)
            {
                string s = currentString.ToString();
                currentProperty.Parse(ref s);
            }
        }
        /// <param name="PropertyName">属性名称</param>
        public JsonProperty this[string PropertyName]
        {
            get
            {
                JsonProperty p = null;
                if (this._property != null && this._property.ContainsKey(PropertyName))
                {
                    p = this._property[PropertyName];
                }
                return p;
            }
            set
            {
                if(this._property == null)
                {
                    // Created lazily with OrdinalIgnoreCase, so until the first set IsNull returns
                    // true and the getter returns null.
                    this._property = new Dictionary<string, JsonProperty>(StringComparer.OrdinalIgnoreCase);
                }
                if(this._property.ContainsKey(PropertyName))
                {
                    this._property[PropertyName] = value;
                }
                else
                {
                    this._property.Add(PropertyName, value);
                }
            }
        }

        /// <summary>
        /// 获取属性值。
        /// </summary>
        /// <typeparam name="T">属性类型</typeparam>
        /// <param name="PropertyName">属性名</param>
        public virtual T Properties<T>(string PropertyName) where T : class
        {
            // An absent name returns null without calling GetValue.
            JsonProperty p = this[PropertyName];
            if (p != null)
                return p.GetValue<T>();
            return null;
        }

        /// <summary>
        /// 获取当前对象属性名称。
        /// </summary>
        public string[] GetPropertyNames()
        {
            if (this._property == null)
                return null;
            string[] names = null;
            // A dictionary left empty by RemoveProperty also yields null, not an empty array.
            if (this._property.Count > 0)
            {
                names = new string[this._property.Count];
                this._property.Keys.CopyTo(names, 0);
            }
            return names;
        }

        /// <summary>
        /// 删除指定属性，如果存在指定属性的话。
        /// </summary>
        public JsonProperty RemoveProperty(string PropertyName)
        {
            if (this._property != null && this._property.ContainsKey(PropertyName))
            {
                JsonProperty p = this._property[PropertyName];
                // The dictionary is kept even when it becomes empty, so IsNull stays false
                // afterwards and ToString returns "{}" through the count check.
                this._property.Remove(PropertyName);
                return p;
            }
            return null;
        }

        /// <summary>
        /// 判断当前对象是否为空白。
        /// </summary>
        public bool IsNull()
        {
            return this._property == null;
        }

        public override string ToString()
        {
            return ToString("");
        }
        public virtual string ToString(string format)
        {
            if (IsNull())
                return "{}";
            StringBuilder sb = new StringBuilder();
            // Names are written unquoted, in the dictionary's enumeration order, and each value
            // comes from JsonProperty.ToString(format).
            foreach (string key in this._property.Keys)
            {
                sb.Append(",");
                sb.Append(key).Append(": ");
                sb.Append(this._property[key].ToString(format));
            }
            // Every entry was prefixed with a comma, so the first one is stripped; keys a and b
            // give ",a: 1,b: 2", which becomes "{a: 1,b: 2}".
            if (this._property.Count > 0)
                sb.Remove(0, 1);
            sb.Insert(0, "{");
            sb.Append("}");
            return sb.ToString();
        }
    }
}
