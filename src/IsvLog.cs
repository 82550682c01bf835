/*
 * Holds one log entry: user name, IP, action, URL, trade IDs and fields, with LogTime set to
 * construction time.
 */
using System;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 京东通用日志方便查询
    /// </summary>
    public class IsvLog
    {
        public String UserName;
        
        public String IP;

        public String Action;

        public String Url;

        public String Tids;

        public String Fields;

        public DateTime LogTime = DateTime.Now;

    }
}
