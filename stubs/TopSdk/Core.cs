// Stands in for the core of the Taobao open platform (TOP) SDK: the request and response bases, the
// client that signs and posts a call, and the JSON parser that maps an answer onto a response.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Top.Api
{
    public abstract class TopResponse
    {
        [JsonProperty("code")]
        public string ErrCode { get; set; }

        [JsonProperty("msg")]
        public string ErrMsg { get; set; }

        [JsonProperty("sub_code")]
        public string SubErrCode { get; set; }

        [JsonProperty("sub_msg")]
        public string SubErrMsg { get; set; }

        /// <summary>The whole answer as received.</summary>
        [JsonIgnore]
        public string Body { get; set; }

        [JsonIgnore]
        public bool IsError
        {
            get { return !string.IsNullOrEmpty(ErrCode) || !string.IsNullOrEmpty(SubErrCode); }
        }
    }

    /// <summary>
    /// Base of every request. The API method follows the class name (TradesSoldGetRequest is
    /// taobao.trades.sold.get, CainiaoWaybillIiGetRequest is cainiao.waybill.ii.get), and every
    /// property that was set becomes a call parameter under its snake_case name; domain values
    /// (properties ending in "_") go as JSON.
    /// </summary>
    public abstract class BaseTopRequest<T> where T : TopResponse
    {
        private static readonly string[] OwnPrefixes = { "cainiao", "alibaba", "qianniu" };

        /// <summary>
        /// The method name is worked out here from the class name by dropping "Request",
        /// snake-casing the rest and putting "taobao." in front unless it already starts with an
        /// OwnPrefixes entry. In the TOP SDK, each request class returns its own fixed name.
        /// </summary>
        internal string GetApiName()
        {
            string name = GetType().Name;
            name = name.Substring(0, name.Length - "Request".Length);
            string method = TopJson.Snake(name).Replace('_', '.');
            return OwnPrefixes.Any(p => method.StartsWith(p + ".")) ? method : "taobao." + method;
        }

        /// <summary>
        /// Parameters are gathered here by reflection over every public property, and only null
        /// values are skipped. In the TOP SDK, each request class fills its own parameter
        /// dictionary.
        /// </summary>
        internal IDictionary<string, string> GetParameters()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach (PropertyInfo p in GetType().GetProperties())
            {
                object value = p.GetValue(this, null);
                if (value != null)
                {
                    parameters[TopJson.Name(p.Name)] = TopJson.ToParameter(value);
                }
            }
            return parameters;
        }
    }

    public class DefaultTopClient
    {
        private readonly string serverUrl;
        private readonly string appKey;
        private readonly string appSecret;
        private readonly string format;
        private int timeout = 20000;

        public DefaultTopClient(string serverUrl, string appKey, string appSecret, string format)
        {
            this.serverUrl = serverUrl;
            this.appKey = appKey;
            this.appSecret = appSecret;
            this.format = format;
        }

        public void SetTimeout(int timeout)
        {
            this.timeout = timeout;
        }

        /// <summary>Posts the call and parses the answer; a failed connection throws.</summary>
        public T Execute<T>(BaseTopRequest<T> request, string session) where T : TopResponse
        {
            SortedDictionary<string, string> parameters = new SortedDictionary<string, string>(request.GetParameters(), StringComparer.Ordinal);
            parameters["method"] = request.GetApiName();
            parameters["app_key"] = appKey;
            parameters["timestamp"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            parameters["format"] = format;
            parameters["v"] = "2.0";
            parameters["sign_method"] = "md5";
            if (!string.IsNullOrEmpty(session))
            {
                parameters["session"] = session;
            }
            parameters["sign"] = Sign(parameters, appSecret);

            string form = string.Join("&", parameters.Select(kv => kv.Key + "=" + Uri.EscapeDataString(kv.Value)));
            HttpWebRequest http = (HttpWebRequest)WebRequest.Create(serverUrl);
            http.Method = "POST";
            http.ContentType = "application/x-www-form-urlencoded;charset=utf-8";
            http.Timeout = timeout;
            http.ReadWriteTimeout = timeout;
            byte[] data = Encoding.UTF8.GetBytes(form);
            using (Stream stream = http.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            using (HttpWebResponse answer = (HttpWebResponse)http.GetResponse())
            using (StreamReader reader = new StreamReader(answer.GetResponseStream(), Encoding.UTF8))
            {
                return new Parser.TopJsonParser<T>().Parse(reader.ReadToEnd());
            }
        }

        /// <summary>TOP's md5 signature: secret + name1value1name2value2... (sorted) + secret, upper-case hex.</summary>
        private static string Sign(IDictionary<string, string> parameters, string secret)
        {
            StringBuilder text = new StringBuilder(secret);
            foreach (KeyValuePair<string, string> kv in parameters.OrderBy(kv => kv.Key, StringComparer.Ordinal))
            {
                if (!string.IsNullOrEmpty(kv.Key) && !string.IsNullOrEmpty(kv.Value))
                {
                    text.Append(kv.Key).Append(kv.Value);
                }
            }
            text.Append(secret);
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text.ToString()));
                return string.Concat(hash.Select(b => b.ToString("X2")));
            }
        }
    }

    /// <summary>JSON conventions of TOP: snake_case names, lists wrapped in an object, plain date text.</summary>
    internal static class TopJson
    {
        private static readonly SnakeCaseNamingStrategy SnakeCase = new SnakeCaseNamingStrategy();

        public static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new Resolver(),
            NullValueHandling = NullValueHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            DateFormatString = "yyyy-MM-dd HH:mm:ss",
            Converters = { new ListConverter(), new TextConverter() },
        });

        public static string Snake(string name)
        {
            return SnakeCase.GetPropertyName(name, false);
        }

        /// <summary>ParamList_ is param_list: the trailing "_" marks a domain value in the SDK's naming.</summary>
        public static string Name(string property)
        {
            return Snake(property.TrimEnd('_'));
        }

        public static string ToParameter(object value)
        {
            if (value is string text)
            {
                return text;
            }
            if (value is bool flag)
            {
                return flag ? "true" : "false";
            }
            if (value is DateTime time)
            {
                return time.ToString("yyyy-MM-dd HH:mm:ss");
            }
            if (value is IFormattable number)
            {
                return number.ToString(null, CultureInfo.InvariantCulture);
            }
            StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
            Serializer.Serialize(writer, value);
            return writer.ToString();
        }

        /// <summary>Maps only the members the SDK types declare (a program's subclass adds none) by their snake_case names.</summary>
        private class Resolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                return base.CreateProperties(type, memberSerialization)
                    .Where(p => p.DeclaringType.Assembly == typeof(TopResponse).Assembly).ToList();
            }

            protected override string ResolvePropertyName(string propertyName)
            {
                return Name(propertyName);
            }
        }

        /// <summary>Reads a list given as an array or, as TOP sends them, wrapped: {"trades":{"trade":[...]}}.</summary>
        private class ListConverter : JsonConverter
        {
            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(List<>);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                if (token.Type == JTokenType.Object)
                {
                    JProperty inner = ((JObject)token).Properties().FirstOrDefault();
                    token = inner == null ? new JArray() : inner.Value;
                }
                if (token.Type == JTokenType.Null)
                {
                    return null;
                }
                IList list = (IList)Activator.CreateInstance(objectType);
                Type itemType = objectType.GetGenericArguments()[0];
                foreach (JToken item in token.Type == JTokenType.Array ? (IEnumerable<JToken>)token.Children() : new[] { token })
                {
                    list.Add(item.ToObject(itemType, serializer));
                }
                return list;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>Keeps JSON true/false as "true"/"false" where a string is expected.</summary>
        private class TextConverter : JsonConverter
        {
            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(string);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.Null:
                        return null;
                    case JsonToken.Boolean:
                        return (bool)reader.Value ? "true" : "false";
                    default:
                        return Convert.ToString(reader.Value, CultureInfo.InvariantCulture);
                }
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}

namespace Top.Api.Parser
{
    public class TopJsonParser<T> where T : TopResponse
    {
        /// <summary>
        /// Fills a T from {"error_response":{code,msg,sub_code,sub_msg}} or from the
        /// "..._response" object of a successful call.
        /// </summary>
        public T Parse(string body)
        {
            JObject root;
            using (JsonTextReader reader = new JsonTextReader(new StringReader(body)) { DateParseHandling = DateParseHandling.None })
            {
                root = JObject.Load(reader);
            }
            JToken content = root["error_response"] ?? root.Properties().Select(p => p.Value).FirstOrDefault(v => v.Type == JTokenType.Object) ?? new JObject();
            T response = (T)content.ToObject(typeof(T), TopJson.Serializer);
            response.Body = body;
            return response;
        }
    }
}

namespace Top.Api.Util
{
    public static class TopUtils
    {
        /// <summary>Parses one saved TOP answer, such as a line of a downloaded order file.</summary>
        public static T ParseResponse<T>(string body) where T : TopResponse
        {
            return new Parser.TopJsonParser<T>().Parse(body);
        }
    }
}

namespace Top.Api.Security
{
    public static class SecurityClient
    {
        /// <summary>
        /// Tells a TOP ciphertext from plain text: "phone" values keep the number's first three
        /// digits ("1xx"), other ("simple") values start with "2:"; both end with "==".
        /// </summary>
        public static bool IsEncryptData(string data, string type)
        {
            if (string.IsNullOrEmpty(data) || data.Length < 6 || !data.EndsWith("=="))
            {
                return false;
            }
            if ("phone".Equals(type))
            {
                return data[0] == '1' && char.IsDigit(data[1]) && char.IsDigit(data[2]);
            }
            return data.StartsWith("2:");
        }
    }
}
