using System.ComponentModel;
using System.Drawing;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// One thumbnail loaded in the background: where it comes from, the grid row it belongs to,
    /// the worker that loads it and, once loaded, the image.
    /// </summary>
    public class ItemAsyncImage
    {
        public string ImgUrl;
        public long ItemId;
        public object ItemTag;
        public BackgroundWorker Thread;
        public Image Image;
    }
}
