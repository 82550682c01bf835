/*
 * Provides GZip compression at three levels: strings are encoded to bytes, compressed and returned
 * as Base64 text; byte arrays pass through a GZipStream over a MemoryStream; files are streamed
 * from disk to disk. The string overloads call the byte-array overloads, so Decompress(string)
 * reverses Compress(string) only when both sides use the same encoding. The one-argument overloads
 * use Encoding.Default, whose value depends on the runtime and the system, so text compressed on
 * one machine can decode differently on another. The file methods overwrite the destination and
 * throw FileNotFoundException when the source does not exist.
 */
using System;
using System.IO;
using System.Text;

using System.IO.Compression;

namespace Evmenia.DranoNo.Windows
{
    public class GZipWrapper
    {
        //方法一
        public static string Compress(string str)
        {
            byte[] encodedBytes = Encoding.Default.GetBytes(str);
            byte[] bytes = Convert.FromBase64String(Convert.ToBase64String(encodedBytes));
            byte[] bts = Compress(bytes);       //压缩
            // Base64 output lets the binary GZip data be stored or sent as plain text.
            return Convert.ToBase64String(bts); //返回String
        }

        /// <summary>
        /// GZip压缩string(可使用指定的encoding格式)
        /// </summary>
        /// <param name="str">待压缩的字符串</param>
        /// <param name="encoding">去压缩所用的 encoding(比如 Unicode,Ascii) </param>
        /// <returns>压缩后的字符串</returns>
        public static string Compress(string str, Encoding encoding)
        {
            // A null str or encoding makes this line throw before any compression happens.
            byte[] bytes = encoding.GetBytes(str);
            bytes = Convert.FromBase64String(Convert.ToBase64String(bytes));
            return Convert.ToBase64String(Compress(bytes));   //返回String
        }

        //方法二
        /// <summary>
        /// 解压缩string
        /// </summary>
        /// <param name="str">待解压的字符串</param>
        public static string Decompress(string str)
        {
            // Input must be Base64 text; invalid Base64 throws FormatException, and valid Base64
            // that is not GZip data throws InvalidDataException when GZipStream reads it.
            byte[] bts = Decompress(Convert.FromBase64String(str));     //解压
            return Encoding.Default.GetString(bts);
        }

        /// <summary>
        /// GZip解压缩string(指定使用的字符编码encoding格式)
        /// </summary>
        /// <param name="str">待解压的字符串</param>
        /// <param name="encoding">编码格式</param>
        public static string Decompress(string str, Encoding encoding)
        {
            byte[] bts = Decompress(Convert.FromBase64String(str));
            return encoding.GetString(bts);
        }

        //方法三
        /// <summary>
        /// Compress a byte[] data with GZip.
        /// </summary>
        /// <param name="bytes">byte array to compress</param>
        /// <returns>The byte[] compressed using GZip </returns>
        public static byte[] Compress(byte[] bytes)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // GZipStream writes its last block and the footer only when closed, so it must be
                // closed before ms.ToArray; closing it also closes ms, and MemoryStream.ToArray
                // still works on a closed stream.
                GZipStream zip = new GZipStream(ms, CompressionMode.Compress);
                zip.Write(bytes, 0, bytes.Length);
                zip.Close();
                zip.Dispose();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 解压缩byte[] 数组
        /// </summary>
        /// <param name="bytes">待解压缩的byte[]数组</param>
        /// <returns>解压后的byte[]</returns>
        public static byte[] Decompress(byte[] bytes)
        {
            using (MemoryStream outStream = new MemoryStream())
            {
                MemoryStream ms = new MemoryStream(bytes);
                GZipStream zip = new GZipStream(ms, CompressionMode.Decompress);
                // Output is copied in 4096-byte chunks until Read returns 0; n is used because a
                // read can return fewer bytes than the buffer holds, so 10000 decompressed bytes
                // might arrive as 4096, 4096 and 1808.
                byte[] t_bytes = new byte[4096];
                int n;
                while ((n = zip.Read(t_bytes, 0, t_bytes.Length)) != 0)
                {
                    outStream.Write(t_bytes, 0, n);
                }
                ms.Close();
                zip.Close();
                zip.Dispose();
                return outStream.ToArray();
            }
        }

        //方法四
        /// <summary>
        /// 压缩文件，使用1M缓冲
        /// </summary>
        /// <param name="sourceFile">源文件名(全路径)</param>
        /// <param name="destinationFile">目标文件</param>
        public static void CompressFile(string sourceFile, string destinationFile)
        {
            // The exception carries no file name.
            if (!File.Exists(sourceFile))
                throw new FileNotFoundException();
            // FileShare.Read lets other processes read the source during compression but not write
            // to it.
            using (FileStream inputStream = new FileStream(sourceFile,FileMode.Open,FileAccess.Read,FileShare.Read))//文件流方式读取源文件，文件句柄中设定共享读取
            {
                // FileMode.Create truncates an existing destination.
                using (FileStream outputStream = new FileStream(destinationFile, FileMode.Create, FileAccess.Write))//创建目标文件的FileStream对象，存在则覆盖
                {
                    // Disposing the GZipStream writes the GZip footer and also closes
                    // outputStream, before the outer using disposes it again.
                    using (GZipStream Compress = new GZipStream(outputStream, CompressionMode.Compress))//用目标文件流创建GZipStream对象
                    {
                        Byte[] data = new Byte[1048576];    //缓冲 1M
                        int bytesWritten = 0;
                        // Full 1048576-byte buffers are written inside the loop, and the first
                        // shorter read ends it; a 2.5 MB file read as 1048576, 1048576 and 524288
                        // bytes gives two writes here and one of 524288 bytes at the next write.
                        // An empty file reads 0, writes 0 bytes and still produces a valid empty
                        // GZip file.
                        while ((bytesWritten = inputStream.Read(data, 0, data.Length)) >= data.Length)   //从源文件流读取缓冲大小的数据块到data
                        {
                            Compress.Write(data, 0, data.Length);//写入到压缩文件流中
                        }
                        Compress.Write(data, 0, bytesWritten);//剩余不足一块缓冲大小的数据
                    }
                }
            }
        }

        //方法五
        /// <summary>
        /// 解压文件 方法和压缩的方法差不多 只是压缩方式不一样
        /// </summary>
        /// <param name="sourceFile">已压缩的文件</param>
        /// <param name="destinationFile">解压后的文件</param>
        public static void DeCompressFile(string sourceFile, string destinationFile)
        {
            if (!File.Exists(sourceFile))
                throw new FileNotFoundException();
            using (FileStream fileStreamIn = new FileStream(sourceFile, FileMode.Open))     //打开压缩文件
            {

                // A 10 MB buffer is allocated on each call.
                Byte[] data = new Byte[10485760];    //缓冲10MB
                // leaveOpen is true, so closing the decompression stream leaves fileStreamIn open
                // for its own using block to close.
                using (GZipStream decompressionStream = new GZipStream(fileStreamIn, CompressionMode.Decompress, true))
                {
                    using (FileStream fileStreamOut = new FileStream(destinationFile, FileMode.Create))//如果存在则覆盖
                    {
                        int bytesWritten = 0;
                        // Reads with a 10 MB buffer until Read returns 0, writing each read's bytes.
                        while ((bytesWritten = decompressionStream.Read(data, 0, data.Length)) > 0)   //和压缩相反，先读取缓冲大小
                        {
                            fileStreamOut.Write(data, 0, bytesWritten);    //把数据写入到未压缩文件流中
                        }
                        // Flush and Close run before the using block disposes the stream, which
                        // then does nothing further.
                        fileStreamOut.Flush();
                        fileStreamOut.Close();
                    }
                    decompressionStream.Close();
                }
            }
        }
    }
}
