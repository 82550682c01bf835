// Stands in for ThoughtWorks.QRCode.Codec.QRCodeEncoder. The encoding is handed on to QRCoder; Encode draws the
// symbol without a quiet zone, QRCodeScale pixels a module.
using System.Drawing;
using System.Text;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE
        {
            ALPHA_NUMERIC,
            BYTE
        }

        public enum ERROR_CORRECTION
        {
            L,
            M,
            Q,
            H
        }

        public int QRCodeVersion { get; set; } = 7;

        /// <summary>QRCoder picks the mode the text fits; a BYTE request with UTF-8 forces UTF-8 bytes.</summary>
        public ENCODE_MODE QRCodeEncodeMode { get; set; } = ENCODE_MODE.BYTE;

        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; } = ERROR_CORRECTION.M;

        public int QRCodeScale { get; set; } = 4;

        public Bitmap Encode(string content, Encoding encoding)
        {
            QRCodeGenerator.ECCLevel[] levels = { QRCodeGenerator.ECCLevel.L, QRCodeGenerator.ECCLevel.M, QRCodeGenerator.ECCLevel.Q, QRCodeGenerator.ECCLevel.H };
            QRCodeGenerator.ECCLevel level = levels[(int)QRCodeErrorCorrect];
            bool utf8 = QRCodeEncodeMode == ENCODE_MODE.BYTE && encoding is UTF8Encoding;
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(content, level, utf8, false, QRCodeGenerator.EciMode.Default, QRCodeVersion > 0 ? QRCodeVersion : -1))
            {
                // Module by module (the matrix has a quiet zone of 4): QRCoder's own drawing loses one-pixel modules
                // under libgdiplus.
                int size = data.ModuleMatrix.Count - 8;
                Bitmap bitmap = new Bitmap(size * QRCodeScale, size * QRCodeScale);
                for (int x = 0; x < bitmap.Width; x++)
                {
                    for (int y = 0; y < bitmap.Height; y++)
                    {
                        bitmap.SetPixel(x, y, data.ModuleMatrix[4 + y / QRCodeScale][4 + x / QRCodeScale] ? Color.Black : Color.White);
                    }
                }
                return bitmap;
            }
        }
    }
}
