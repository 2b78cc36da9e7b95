/*
 * Turns a bound file path into a WPF BitmapImage for display, and also builds framed thumbnails
 * with System.Drawing. Convert returns a packaged default picture for an empty value; otherwise it
 * reads the file fully into a 300 px wide frozen bitmap, or logs through the shared system object
 * on failure. GetThumbNail draws the picture into a 100 by 100 canvas, BitmapToBytes encodes that
 * canvas to BMP bytes, and BytesToBitmapImage decodes them. Conversion runs one way only.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Drawing.Imaging;
using System.Drawing;
using System.Windows;
using System.Windows.Data;
using System.IO;
using System.Globalization;
using WSBSystem;
using WSBUtility;

namespace GarvoVio
{
    public class ImageConverter : IValueConverter
    {

        /// <summary>
        /// An empty path returns the packaged default picture; any other value is opened as a file
        /// path, decoded 300 px wide and frozen; a file that cannot be read gives null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            BitmapImage bitmap = new BitmapImage();

            string noBizcardImageUri = "pack://application:,,,/GarvoVio;component/Images/無名片圖354x217.png";
            if (value.ToString().Length == 0)
            {
                return new BitmapImage(new Uri(noBizcardImageUri, UriKind.Absolute));

            }

            FileStream imageSource = null;
            try
            {
                imageSource = new FileStream(value.ToString(), FileMode.Open, FileAccess.Read);
                bitmap.BeginInit();
                bitmap.StreamSource = imageSource;
                bitmap.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                // OnLoad reads the whole stream during EndInit, which is why the file can be
                // closed right after without losing the picture.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                // 解析度設定
                bitmap.DecodePixelWidth = 300;
                bitmap.EndInit();

                // These values are set before Freeze because a frozen object rejects further
                // property changes.
                RenderOptions.SetCachingHint(bitmap, CachingHint.Cache);
                RenderOptions.SetCacheInvalidationThresholdMinimum(bitmap, 0.5);
                RenderOptions.SetCacheInvalidationThresholdMaximum(bitmap, 2.0);

                //使用完成後關閉檔案，以免檔案被鎖住而無法刪除
                imageSource.Close();
                bitmap.Freeze();

            }
            catch (Exception ex)
            {
                GetSystem().WriteLog("FunctionName:loadPic", LOG_LEVEL.ERROR, "Error Message:" + ex.ToString());
                // A bitmap left between BeginInit and EndInit cannot be shown, so the binding gets none.
                bitmap = null;
            }
            finally
            {
                // Closes the file even when decoding throws; a second Close after the one in the
                // try block does no harm.
                if (imageSource != null)
                    imageSource.Close();
            }




            return bitmap;
        }

        /// <summary>
        /// Scales the picture so its longer side becomes 100 px and centres it; smaller pictures
        /// keep their size and are only centred. For a 400 by 200 image, w is 100, h is 200*100/400
        /// = 50 and h_Off is 25. A 60 by 40 image gets offsets 20 and 30. Integer division
        /// truncates, so a 300 by 200 image gives h 66 and offset 17.
        /// </summary>
        public static BitmapImage GetThumbNail(string fileName, int imgWidth, int imgHeight, System.Drawing.Color penColor)
        {

            Bitmap sourcePic = new System.Drawing.Bitmap(fileName);
            Bitmap newPic = new Bitmap(100, 100);
            Graphics g = Graphics.FromImage(newPic);
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black);

            int w = 0;
            int h = 0;
            int w_Off = 0;
            int h_Off = 0;

            if (sourcePic.Width > 100 || sourcePic.Height > 100)
            {
                if (sourcePic.Width > sourcePic.Height)//如果圖片寛 > 高
                {
                    w = 100;
                    h = sourcePic.Height * w / sourcePic.Width;
                    h_Off = (100 - h) / 2;//高偏移量
                }
                else//如果圖片高 >= 寬
                {
                    // Always true when reached, since the outer branch already excludes width
                    // greater than height.
                    if (sourcePic.Width <= sourcePic.Height)
                    {
                        h = 100;
                        w = sourcePic.Width * h / sourcePic.Height;
                        w_Off = (100 - w) / 2;//寛偏移量
                    }

                }
            }
            else
            {
                w = sourcePic.Width;
                h = sourcePic.Height;
                w_Off = (100 - w) / 2;
                h_Off = (100 - h) / 2;
            }

            //畫原圖

            g.DrawImage(sourcePic, w_Off, h_Off, w, h);

            //畫背景框            

            g.DrawRectangle(pen, 0, 0, 99, 99);

            g.Dispose();
            sourcePic.Dispose();
            pen.Dispose();

            byte[] bytes = BitmapToBytes(newPic);
            newPic.Dispose();
            return BytesToBitmapImage(bytes);

        }

        public static BitmapImage BytesToBitmapImage(byte[] bytes)
        {
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // The stream is left open because the image may still read from it after EndInit, and
            // the image is not frozen.
            image.StreamSource = new MemoryStream(bytes);
            image.EndInit();
            return image;
        }

        public static byte[] BitmapToBytes(Bitmap bmp)
        {
            MemoryStream ms = new MemoryStream();
            bmp.Save(ms, ImageFormat.Bmp);
            // ToArray still returns the contents after Close, so the bytes survive closing the
            // stream.
            ms.Close();
            return ms.ToArray();
        }

        /// <summary>
        /// 取得系統資訊
        /// </summary>
        public WSSystem GetSystem()
        {
            if (WSSystem.GetSystem() != null)
                return WSSystem.GetSystem();
            return null;
        }

        /// <summary>
        /// Throws, so bindings using this converter can only carry values from source to target.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
