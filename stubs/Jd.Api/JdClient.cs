// Stands in for the JD open-platform SDK (Jd.Api): DefaultJdClient signs a request as JD's router API documents
// (method, app_key, access_token, timestamp, v, 360buy_param_json, sign) and posts it as form fields to the URL
// it is given; the JSON answer fills the response's error fields and, by name, its text members.
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Jd.Api.Request;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Jd.Api
{
    public interface IJdClient
    {
        T Execute<T>(IJdRequest<T> request, string session) where T : JdResponse;
    }

    public class DefaultJdClient : IJdClient
    {
        private readonly string serverUrl;
        private readonly string appKey;
        private readonly string appSecret;
        private readonly string format;

        public DefaultJdClient(string serverUrl, string appKey, string appSecret, string format)
        {
            this.serverUrl = serverUrl;
            this.appKey = appKey;
            this.appSecret = appSecret;
            this.format = format;
        }

        public T Execute<T>(IJdRequest<T> request, string session) where T : JdResponse
        {
            SortedDictionary<string, string> form = new SortedDictionary<string, string>(StringComparer.Ordinal);
            form["method"] = request.ApiName;
            form["app_key"] = appKey;
            form["timestamp"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            form["v"] = "2.0";
            form["format"] = format;
            form["360buy_param_json"] = request.GetParamJson();
            if (!string.IsNullOrEmpty(session))
            {
                form["access_token"] = session;
            }
            StringBuilder signed = new StringBuilder(appSecret);
            StringBuilder body = new StringBuilder();
            foreach (KeyValuePair<string, string> p in form)
            {
                signed.Append(p.Key).Append(p.Value);
                body.Append(p.Key).Append('=').Append(HttpUtility.UrlEncode(p.Value, Encoding.UTF8)).Append('&');
            }
            signed.Append(appSecret);
            using (MD5 md5 = MD5.Create())
            {
                body.Append("sign=").Append(BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(signed.ToString()))).Replace("-", ""));
            }
            string text;
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded; charset=UTF-8";
                text = client.UploadString(serverUrl, body.ToString());
            }
            T response = (T)Activator.CreateInstance(typeof(T));
            response.Parse(text);
            return response;
        }
    }

    public abstract class JdResponse
    {
        public string Body { get; private set; }
        public string ErrCode { get; private set; }
        public string ErrMsg { get; private set; }
        public string SubErrCode { get; private set; }
        public string SubErrMsg { get; private set; }
        public bool IsError => ErrCode != null && ErrCode != "0";

        /// <summary>
        /// Reads {"error_response": {code, en_desc, zh_desc}} or {"..._responce": {code, member: value ...}};
        /// a member whose name matches a key (case and underscores aside) gets the value, objects as JSON text.
        /// </summary>
        internal void Parse(string body)
        {
            Body = body;
            JObject root = JObject.Parse(body);
            JObject result = null;
            foreach (JProperty p in root.Properties())
            {
                result = p.Value as JObject;
                break;
            }
            if (result == null)
            {
                return;
            }
            ErrCode = (string)result["code"];
            ErrMsg = (string)(result["en_desc"] ?? result["msg"]);
            SubErrCode = (string)result["sub_code"];
            SubErrMsg = (string)(result["zh_desc"] ?? result["sub_msg"]);
            Dictionary<string, JToken> values = new Dictionary<string, JToken>();
            foreach (JProperty p in result.Properties())
            {
                values[Key(p.Name)] = p.Value;
            }
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                JToken value;
                if (property.DeclaringType != typeof(JdResponse) && values.TryGetValue(Key(property.Name), out value))
                {
                    property.SetValue(this, value.Type == JTokenType.String ? (string)value : value.ToString(Formatting.None));
                }
            }
        }

        private static string Key(string name)
        {
            return name.Replace("_", "").ToLowerInvariant();
        }
    }
}

namespace Jd.Api.Request
{
    public interface IJdRequest<T> where T : JdResponse
    {
        string ApiName { get; }

        string GetParamJson();
    }

    /// <summary>
    /// The parameters are the request's properties that are set, by their names; times as "yyyy-MM-dd HH:mm:ss".
    /// </summary>
    public abstract class JdRequest<T> : IJdRequest<T> where T : JdResponse
    {
        public abstract string ApiName { get; }

        public string GetParamJson()
        {
            JObject json = new JObject();
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                object value = property.Name == "ApiName" ? null : property.GetValue(this);
                if (value is DateTime)
                {
                    value = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
                }
                if (value != null)
                {
                    json[property.Name] = JToken.FromObject(value);
                }
            }
            return json.ToString(Formatting.None);
        }
    }
}
