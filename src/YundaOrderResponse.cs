using System.Collections.Generic;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 订单提交，撤销返回的响应
    /// </summary>
    public class YundaOrderResponse
    {
        public string OrderSerialNo;
        public string MailNo;

        /// <summary>
        /// 订单状态值	订单状态描述
        ///       0	下单成功
        ///       1	等待揽件
        ///       2	正在揽件
        ///       3	已揽件
        ///       4	问题件
        ///       5	正在派件
        ///       6	退件出仓
        ///       7	单号取消
        ///       8	上门件
        ///       9	已签收
        ///       10	已退件
        ///       11	疑难件
        ///       12	退件签收
        ///       13	代签收
        ///       15	定点派件
        ///       16	改约重收
        ///       51	海外件已到达国际转运仓 
        ///       57	下单异常,在韵达没有找到下单信息或者没有及时收到下单错误的推送
        ///       60	申请揽件订单取消
        ///       63	Erp订单重发送
        ///       65	已撤销订单未知原因没有退回，百世云单退件
        ///       67	改约已通知客人
        /// </summary>
        public int Status;
        /// <summary>
        /// 如果Status="0"时message为"下单成功"否则为错误提示：
        /// 包括cus_area3字段格式错误时：“order格式有误”、“打单的json_data格式不符合规则”等提示
        /// </summary>
        public string Message;

        /// <summary>
        /// 抓取的pdf信息，打印时需使用
        /// </summary>
        public string PdfInfo;

        /// <summary>
        /// 打印状态，默认为0，未打印，1为已打印
        /// </summary>
        public int PrintStatus;

        /// <summary>
        /// Status starts at 0, the same value as the first code listed above. An entry the reply
        /// never touched can be told apart only by Message and MailNo.
        /// </summary>
        public YundaOrderResponse(string orderSerialNo)
        {
            OrderSerialNo = orderSerialNo;
        }

        /// <summary>
        /// Errors also set Status to 0, so failures are recognized by Message. MailNo and PdfInfo
        /// already set on an entry are left unchanged.
        /// </summary>
        public static void SetErrorResponse(Dictionary<string,YundaOrderResponse> result,string error)
        {
            foreach (string key in result.Keys)
            {
                result[key].Status = 0;
                result[key].Message = error;
            }
        }
    }
}
