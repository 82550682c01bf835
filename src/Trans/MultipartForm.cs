namespace Evmenia.DranoNo.Windows.Trans
{
    /// <summary>
    /// A ready-made multipart/form-data body and its content type (with the boundary).
    /// </summary>
    public class MultipartForm
    {
        public string ContentType;
        public byte[] FormData;
    }
}
