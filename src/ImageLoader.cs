/*
 * Loads images for display on thread-pool threads and reports each result through the static
 * OnImageLoaded event. A request is looked up first in an in-memory dictionary, then in a file
 * under the application's Cache folder, then fetched over the network with a 15 second timeout,
 * resized or cropped to the target size, and saved to that file. The MD5 of the URL names both the
 * dictionary entry and the file. One static lock serializes file saves, local loads and every
 * event call across worker threads. Callers subscribe to OnImageLoaded, then call LoadImageAsync,
 * and receive an AsyncImage with either an image or an exception.
 */
using Evmenia.DranoNo.Windows;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Services;

namespace Evmenia.DranoNo.Windows
{
    public class ImageLoader
    {
        public static Dictionary<string, AsyncImage> cache = new Dictionary<string, AsyncImage>();
        /// <summary>
        /// This lock is shared by the file save in LoadImage, by LoadLocalImage and by
        /// HappenImageLoaded, so none of these overlap across threads.
        /// </summary>
        private static object locker = new object();

        public delegate void ImageLoaded(AsyncImage image, Exception ex);

        /// <summary>
        /// cn is the multicast delegate behind OnImageLoaded; the custom add and remove accessors
        /// only combine or remove handlers on it.
        /// </summary>
        private static ImageLoaded cn;

        public static event ImageLoaded OnImageLoaded
        {
            add
            {
                cn += value;
            }

            remove
            {
                cn -= value;
            }
        }

        /// <summary>
        /// Returns at once, and the result arrives later on a pool thread, so a WinForms handler
        /// must marshal to the UI thread before it touches controls. Tag comes back unchanged so a
        /// handler can tell requests apart. Because size is a non-nullable Size, TargetSize always
        /// has a value for requests made here, so every download is passed through CutForCustom.
        /// </summary>
        public static void LoadImageAsync(string url, string tag, Size size)
        {
            AsyncImage data = new AsyncImage();
            data.ImageUrl = url;
            data.Tag = tag;
            data.TargetSize = size;
            ThreadPool.QueueUserWorkItem(LoadImage, data);
        }

        /// <summary>
        /// Tries the memory cache, then the disk file, then the network, and stops at the first
        /// hit; each successful path raises the event with a null exception.
        /// </summary>
        private static void LoadImage(object data)
        {
            AsyncImage asyncImage = data as AsyncImage;

            try
            {
                //当前应用程序的启动路径 + 缓存目录
                var folder = System.Windows.Forms.Application.StartupPath + "\\Cache";
                if (!Directory.Exists(folder)) { Directory.CreateDirectory(folder); }

                //图片链接 MD5编码	
                var key = Utility.MD5Encode(asyncImage.ImageUrl, Encoding.UTF8);

                //缓存中存在该图片
                if (cache.ContainsKey(key) && cache[key].Image != null)
                {
                    asyncImage.Image = cache[key].Image;
                    asyncImage.Modified = DateTime.Now.Ticks;
                    HappenImageLoaded(asyncImage, null);
                    return;
                }

                //缓存文件路径
                var file = folder + "\\" + key;

                //判断文件是否存在
                if (File.Exists(file))
                {
                    //设置图片、将图片存入缓存、触发事件

                    //加载本地图片
                    asyncImage.Image = LoadLocalImage(file);
                    PutImageInCache(asyncImage);
                    HappenImageLoaded(asyncImage, null);
                    return;
                }

                //请求网络图片数据
                WebRequest webreq = WebRequest.Create(asyncImage.ImageUrl);
                // Timeout is in milliseconds; a slow server makes GetResponse throw, and the outer
                // catch reports that through the event.
                webreq.Timeout = 15000; //15秒超时
                using (Stream stream = webreq.GetResponse().GetResponseStream())
                {
                    //获取图片
                    Image image = Image.FromStream(stream);

                    //图片是否需要处理
                    if (asyncImage.TargetSize.HasValue)
                    {
                        //处理图片
                        asyncImage.Image = CutForCustom(image, asyncImage.TargetSize.Value.Width, asyncImage.TargetSize.Value.Height, 80);
                        // CutForCustom returns the same object when the image already fits, and in
                        // that case it is the image being kept, so it must not be disposed.
                        if (!ReferenceEquals(asyncImage.Image, image)) { image.Dispose(); }
                    }
                    else
                    {
                        //直接设置图片
                        asyncImage.Image = image;
                    }

                    //保存图片到本地化
                    try
                    {
                        // A failed save is only logged; the image is still kept in memory and the
                        // event still fires.
                        lock (locker)
                        {
                            asyncImage.Image.Save(file);
                        }
                    }
                    catch (Exception ex) { Utility.WriteLine(ex.ToString()); }
                    ;

                    //将图片存入缓存、触发事件
                    PutImageInCache(asyncImage);
                    HappenImageLoaded(asyncImage, null);
                }
            }
            catch (Exception ex)
            {
                // Any failure above, from creating the folder to downloading, decoding or
                // resizing, is reported here with its exception, and only when a handler is
                // attached; asyncImage may then have no image.
                if (cn != null)
                {
                    HappenImageLoaded(asyncImage, ex);
                }
            }
        }

        private static void HappenImageLoaded(AsyncImage image, Exception ex)
        {
            // Because of the lock, handlers run one at a time and never while another thread is
            // saving or reading a cache file.
            lock (locker)
            {
                cn(image, ex);
            }
        }

        private static void PutImageInCache(AsyncImage img)
        {
        }

        /// <summary>
        /// Scales an image down to exactly maxWidth by maxHeight on a white background,
        /// center-cropping first when the aspect ratios differ, and disposes initImage whenever it
        /// returns a new image.
        /// </summary>
        public static Image CutForCustom(Image initImage, int maxWidth, int maxHeight, int quality)
        {
            Image resultImage = initImage;

            // An image is skipped only if it fits in both dimensions, so nothing is ever scaled
            // up: 80x40 into 100x50 comes back as is, while 120x30 goes on to be cropped.
            if (initImage.Width <= maxWidth && initImage.Height <= maxHeight)
            {
                //直接返回原始图片
                return initImage;
            }

            // mHeight holds the target width-to-height ratio and iHeight the source's; only exact
            // double equality takes the plain resize branch.
            double mHeight = (double)maxWidth / (double)maxHeight;
            double iHeight = (double)initImage.Width / (double)initImage.Height;

            if (mHeight == iHeight)
            {
                //原始图片比率和缩略图比率相等，直接缩放
                //新建一个bmp图片
                System.Drawing.Image outImage = new Bitmap(maxWidth, maxHeight);

                //新建一个画板
                Graphics gs = Graphics.FromImage(outImage);

                //设置质量
                gs.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                gs.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                //置背景色
                gs.Clear(Color.White);

                //画图
                gs.DrawImage(initImage, new Rectangle(0, 0, maxWidth, maxHeight), new Rectangle(0, 0, initImage.Width, initImage.Height), GraphicsUnit.Pixel);

                resultImage = outImage;
            }
            else
            {
                Image midImage = null;
                Graphics midGraphics = null;
                // initRection is the crop area in the source and midRection is the same size at
                // midImage's origin, so midImage receives the crop without scaling.
                Rectangle initRection = new Rectangle(0, 0, 0, 0);
                Rectangle midRection = new Rectangle(0, 0, 0, 0);

                //原始图片比率和缩略图比率不等,切图
                if (iHeight < mHeight)
                {
                    //高小，按高切
                    //初始化中图片图片
                    midImage = new Bitmap(initImage.Width, (int)Math.Floor((double)initImage.Width / mHeight));
                    // Here the source is relatively taller, so it keeps its full width and loses
                    // equal strips at top and bottom; for 400x300 into 100x50 the ratio is 2.0 and
                    // the band is floor(400/2) = 200 rows from Y = floor((300-200)/2) = 50.
                    midGraphics = Graphics.FromImage(midImage);

                    //计算初始切图坐标和大小
                    initRection.X = 0;
                    initRection.Y = (int)Math.Floor(((double)initImage.Height - (double)initImage.Width / mHeight) / 2);
                    initRection.Width = initImage.Width;
                    initRection.Height = (int)Math.Floor((double)initImage.Width / mHeight);

                    //计算中间图切图坐标和大小
                    midRection.X = 0;
                    midRection.Y = 0;
                    midRection.Width = initImage.Width;
                    midRection.Height = (int)Math.Floor((double)initImage.Width / mHeight);
                }
                else
                {
                    //宽小,按宽切
                    //初始化中图片图片
                    midImage = new Bitmap((int)Math.Floor((double)initImage.Height * mHeight), initImage.Height);
                    // Here the source is relatively wider, so it keeps its full height and loses
                    // equal strips at left and right; for 600x200 into 100x50 the band is
                    // floor(200*2) = 400 columns from X = floor((600-400)/2) = 100.
                    midGraphics = Graphics.FromImage(midImage);

                    //计算初始切图坐标和大小
                    initRection.X = (int)Math.Floor(((double)initImage.Width - (double)initImage.Height * mHeight) / 2);
                    initRection.Y = 0;
                    initRection.Width = (int)Math.Floor((double)initImage.Height * mHeight);
                    initRection.Height = initImage.Height;

                    //计算中间图切图坐标和大小
                    midRection.X = 0;
                    midRection.Y = 0;
                    midRection.Width = (int)Math.Floor((double)initImage.Height * mHeight);
                    midRection.Height = initImage.Height;
                }

                //设置质量
                midGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                midGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                //画图
                midGraphics.DrawImage(initImage, midRection, initRection, GraphicsUnit.Pixel);

                //新建一个bmp图片
                System.Drawing.Image outImage = new Bitmap(maxWidth, maxHeight);

                //新建一个画板
                Graphics gs = Graphics.FromImage(outImage);

                //设置质量
                gs.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                gs.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                //置背景色
                gs.Clear(Color.White);

                //画图
                gs.DrawImage(midImage, new Rectangle(0, 0, maxWidth, maxHeight), new Rectangle(0, 0, midImage.Width, midImage.Height), GraphicsUnit.Pixel);

                ImageCodecInfo[] CodecInfo = ImageCodecInfo.GetImageEncoders();
                foreach (var ici in CodecInfo)
                {
                    if (ici.MimeType == "image/jpeg" || ici.MimeType == "image/bmp" || ici.MimeType == "image/png" || ici.MimeType == "image/gif")
                    {
                    }
                }

                EncoderParameters EncoderParams = new EncoderParameters(1);

                //设置图片质量
                EncoderParams.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);

                //设置返回的结果图片
                resultImage = outImage;
                // Only the drawing surfaces and the intermediate bitmap are freed here; outImage
                // is the returned image and stays alive.
                gs.Dispose();
                midGraphics.Dispose();
                midImage.Dispose();
            }

            // Both resizing branches reach this line, so the caller's initImage is unusable after
            // any call that returns a new image.
            initImage.Dispose();

            return resultImage;
        }

        /// <summary>
        /// Copies the decoded file into a new Bitmap, so the result no longer depends on the
        /// FileStream that is closed before returning. Returns null when the file is missing or
        /// cannot be decoded, and a decode error is logged. The lock keeps this read from
        /// overlapping a save on another thread.
        /// </summary>
        public static Image LoadLocalImage(string path)
        {
            lock (locker)
            {
                Image rtn = null;
                if (File.Exists(path))
                {
                    using (FileStream fs = new FileStream(path, FileMode.Open))
                    {
                        try
                        {
                            using (Image loaded = Image.FromStream(fs))
                            {
                                rtn = new Bitmap(loaded);
                            }
                        }
                        catch (Exception ex) { Utility.WriteLine(ex.ToString()); }
                        ;
                        fs.Close();
                    }
                }
                return rtn;
            }
        }

        /// <summary>
        /// Disposes each cached AsyncImage, empties the dictionary and leaves the cache field set
        /// to null.
        /// </summary>
        public static void Dispose()
        {
            foreach (string key in cache.Keys)
            {
                cache[key].Dispose();
            }
            cache.Clear();
            cache = null;
        }
    }

    /// <summary>
    /// Carries one request and its result from LoadImageAsync through the worker to the event
    /// handler; Dispose frees the image if one is set.
    /// </summary>
    public class AsyncImage : IDisposable
    {
        public string ImageUrl;

        public void Dispose()
        {
            if (Image != null)
            {
                Image.Dispose();
            }
        }

        /// <summary>
        /// A null value means no resizing; requests made through LoadImageAsync always set it.
        /// </summary>
        public Size? TargetSize = new Size?();

        private Image image;

        public Image Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
                // Every assignment, including null, stamps Modified with the current tick count.
                Modified = DateTime.Now.Ticks;
            }
        }

        public string Tag;

        public long Modified;
    }


}
