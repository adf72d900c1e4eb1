/*
 * Builds WPF ImageSource objects from a string that is a file path, a pack URI or another URI.
 * ToImageSource sends "pack:" strings to the URI loader and all others to the file loader, which
 * falls back to the URI loader when the file cannot be read. Both loaders cache pixels at load
 * time.
 */
using System;
using System.IO;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ALVIVIK.Converter
{
    internal class Params
    {
        public Params()
        {

        }

        public static string UnsetValue = "{DependencyProperty.UnsetValue}";
    }

    /// <summary>
    /// 图片格式转换
    /// 参考：
    /// https://stackoverflow.com/questions/8367157/should-i-call-bitmapimage-freeze
    /// </summary>
    public class ImageConverter
    {
        /// <summary>
        /// System.Windows.Media.Imaging.BitmapImage ： WPF中的Bitmap类型
        /// System.Windows.Controls.Image ： WPF中的窗口图片类
        /// System.Windows.Media.Imaging.BitmapSource ： 位图类，可以实现 ImageSource ，是WPF位图的基类
        /// System.Windows.Media.ImageSource ： 图片类
        /// </summary>
        public static ImageSource ToImageSource(string source)
        {
            // The prefix test ignores case; a null source goes to StringToImageSource, which
            // returns null.
            string header = @"pack:";
            if (source != null && source.ToLower().IndexOf(header) == 0)
            {
                //应改为资源图片，此时先转为URI图片试试
                return UriToImageSource(new Uri(source));
            }
            else
            {
                return StringToImageSource(source);
            }
        }

        public static ImageSource StringToImageSource(string source)
        {
            if (source == null || source.Trim().Length == 0) return null;
            var bitmap = new BitmapImage();
            try
            {
                using (var stream = System.IO.File.OpenRead(source))
                {
                    bitmap.BeginInit();
                    bitmap.StreamSource = stream;
                    // OnLoad reads the whole stream during EndInit, so the using block can close
                    // the file afterwards without breaking the image.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.EndInit();
                }
            }
            catch
            {
                //尝试URI
                return UriToImageSource(new Uri(source, UriKind.RelativeOrAbsolute));
            }

            return bitmap;
        }

        /// <summary>
        /// "pack://application:,,,/LocalRes;component/ResAssets/Icons/top_bar/minimize.png"
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static ImageSource UriToImageSource(Uri source)
        {
            if (source == null) return null;

            var bitmap = new BitmapImage();
            try
            {
                // Building this BitmapImage from the URI throws when the image cannot be reached,
                // stopping before the returned bitmap is started; the probe object is then
                // dropped.
                BitmapImage myBitmapImage = new BitmapImage(source);
                //以此试探是否能访问到
                myBitmapImage = null;

                bitmap.BeginInit();
                bitmap.UriSource = source;
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.EndInit();
            }
            catch { }
            return bitmap;
        }
    }
}
