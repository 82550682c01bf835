namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// Shared error fields of SF Express replies. On success IsError stays false, and ErrorCode and
    /// ErrorMessage stay null.
    /// </summary>
    public abstract class SfBaseResponse
    {
        public bool IsError = false;
        public string ErrorCode;
        public string ErrorMessage;
    }
}
