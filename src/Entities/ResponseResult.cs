/*
 * Serializable holder for one HTTP response: the body as text and as raw bytes, the status code,
 * and a Bundle slot for any extra object a caller attaches. Each property reads and writes its
 * backing field directly, with no checks.
 */
using System;
using System.Data.SqlClient;
using System.Net;
using System.Web;

using Evmenia.DranoNo.Windows.Dbase;


namespace Evmenia.DranoNo.Windows.Entities
{
    /// <summary>
    /// Http响应结果。
    /// </summary>
    [Serializable]
    public class ResponseResult
    {
        /// <summary>
        /// Bundle。
        /// </summary>
        private object bundle;

        /// <summary>
        /// 响应的文本。
        /// </summary>
        private String text = string.Empty;

        /// <summary>
        /// 响应的原始数据。
        /// </summary>
        private Byte[] data;

        /// <summary>
        /// Http响应状态码。
        /// </summary>
        private HttpStatusCode status = HttpStatusCode.OK;

        /// <summary>
        /// 响应的文本。
        /// </summary>
        public String Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        /// <summary>
        /// 响应的原始数据。
        /// </summary>
        public Byte[] Data
        {
            get
            {
                // Stays null until assigned, unlike Text, which starts as an empty string.
                return data;
            }
            set
            {
                data = value;
            }
        }

        /// <summary>
        /// Http响应状态码。
        /// </summary>
        public HttpStatusCode Status
        {
            get
            {
                // Reports OK when no status has been assigned.
                return status;
            }
            set
            {
                status = value;
            }
        }

        /// <summary>
        /// Bundle。
        /// </summary>
        public object Bundle
        {
            get
            {
                // Typed as object, so readers must cast back to whatever was stored.
                return bundle;
            }
            set
            {
                bundle = value;
            }
        }
    }
}
