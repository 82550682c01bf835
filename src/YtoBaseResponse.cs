/*
 * Shared error fields; IsError starts false and both strings start null.
 */
namespace Evmenia.DranoNo.Windows
{
    public abstract class YtoBaseResponse
    {
        public bool IsError = false;
        public string ErrorCode;
        public string ErrorMessage;
    }
}
