/*
 * Holds an error code and message, both starting as empty strings rather than null.
 */
namespace Evmenia.DranoNo.Windows.Entities
{
    public class ResponseError
    {
        public string Error { get { return error; } set { error = value; } }
        public string Message { get { return message; } set { message = value; } }

        private string error = string.Empty;
        private string message = string.Empty;
    }
}
