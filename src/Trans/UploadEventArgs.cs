/*
 * Carries upload progress as settable counts of the bytes sent so far and the total bytes to send.
 */
using System;

namespace Evmenia.DranoNo.Windows.Trans
{
    public class UploadEventArgs : EventArgs
    {
        private int bytesSent;

        public int BytesSent
        {
            get { return bytesSent; }
            set { bytesSent = value; }
        }

        private int totalBytes;

        public int TotalBytes
        {
            get { return totalBytes; }
            set { totalBytes = value; }
        }
    }
}
