namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 上报给快手的订单操作（KuaiShouUtil.LogOrder）
    /// </summary>
    public class QMTalkAction
    {
        /// <summary>
        /// 打印面单
        /// </summary>
        public const int PRINT_LOGO = 8;
    }
}
