/*
 * Builds the request body for the delivery-reach query and holds its per-order results. ReachOrder
 * lists become the orders element that RequestReach sends. ReachOrderResponse entries, keyed by
 * id, are filled from the reply or all overwritten with one message by SetErrorResponse.
 */
using Evmenia.DranoNo.Windows.Trans;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 订单时效请求
    /// </summary>
    public class ReachOrder
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public string id;
        /// <summary>
        /// 收件地址要是精确到街道的详细地址：城市名+区+街道+详细地址 例如：上海市,上海市,青浦区
        /// 城市名称不要出现这些字符：,|，
        /// </summary>
        public string address;

        /// <summary>
        /// The id is inserted without CDATA or escaping and must not contain XML markup characters;
        /// only the address is wrapped.
        /// </summary>
        public string ToXml()
        {
            return (string.Format(
                "<order><id>{0}</id><address>{1}</address></order>"
                , id
                , Utility.FormatXmlCDATA(address)));
        }

        /// <summary>
        /// Concatenates each order's element, in list order, inside a single orders element.
        /// </summary>
        public static string ArrayToXml(List<ReachOrder> orders)
        {
            // A null list yields an empty string rather than an empty orders element.
            StringBuilder builder = new StringBuilder();
            if (orders != null)
            {
                builder.Append("<orders>");
                foreach (ReachOrder order in orders)
                {
                    builder.Append(order.ToXml());
                }
                builder.Append("</orders>");
            }
            return builder.ToString();
        }
    }

    public class ReachOrderResponse
    {
        public string id;
        /// <summary>
        /// 状态 0 → 不成功。1 → 成功
        /// </summary>
        public int status;
        /// <summary>
        /// 0不可达，1可达
        /// </summary>
        public int reach;

        /// <summary>
        /// 返回失败时的提示信息
        /// </summary>
        public string msg;

        public ReachOrderResponse(string id)
        {
            this.id = id;
        }

        /// <summary>
        /// Marks every entry as unsuccessful with the same message, while reach keeps whatever
        /// value it already had.
        /// </summary>
        public static void SetErrorResponse(Dictionary<string, ReachOrderResponse> result, string error)
        {
            foreach (string key in result.Keys)
            {
                result[key].status = 0;
                result[key].msg = error;
            }
        }
    }
}
