using System;

namespace Evmenia.DranoNo.Windows.Trans
{
    /// <summary>
    /// Download progress: the total to receive, the bytes received so far and the last chunk read.
    /// </summary>
    public class DownloadEventArgs : EventArgs
    {
        private int totalBytes;

        public int TotalBytes
        {
            get { return totalBytes; }
            set { totalBytes = value; }
        }

        private int bytesReceived;

        public int BytesReceived
        {
            get { return bytesReceived; }
            set { bytesReceived = value; }
        }

        private byte[] receivedData;

        public byte[] ReceivedData
        {
            get { return receivedData; }
            set { receivedData = value; }
        }
    }
}
