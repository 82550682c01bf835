/*
 * A plain data holder for a trade id, a flag, a nick, the old memo and a success result.
 */
namespace Evmenia.DranoNo.Windows.WinForms
{
    public class BatchMemoTrade
    {
        public string Tid;
        public bool IsFenxiao;
        public string Nick;
        public string OldMemo;
        public bool Success;
    }
}
