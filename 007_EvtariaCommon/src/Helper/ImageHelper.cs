/*
 * Converts GDI+ images to and from Base64 PNG text, prefixes that text as a data URI, and makes
 * resized, center-cropped square or aspect-preserving scaled copies. String overloads decode
 * through FromBase64 and then reuse the Image overloads, so empty or undecodable input usually
 * ends as null instead of an exception. ToBase64 always encodes PNG, which matches the png
 * data-URI prefix. Resize and crop draw onto a new Bitmap with high-quality bicubic settings and
 * return it; the input image is left undisposed.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace Evtaria.Common.Helper
{
    public static class ImageHelper
    {
        /// <summary>
        /// GetBase64PngSource joins this to the payload with a comma, giving
        /// "data:image/png;base64,&lt;payload&gt;".
        /// </summary>
        public const string WEB_SOURCE_PNG_BASE64 = "data:image/png;base64";

        #region public methods

        public static string GetBase64PngSource(Image image)
        {
            return GetBase64PngSource(image, null);
        }

        /// <summary>
        /// Resizing happens before encoding and always yields a size x size square, so non-square
        /// images are stretched; if encoding fails, the string overload sees null and returns null
        /// too.
        /// </summary>
        public static string GetBase64PngSource(Image image, int? size)
        {
            if (image == null)
                return null;

            if (size.HasValue)
                image = ResizeImage(image, size.Value);

            return GetBase64PngSource(ToBase64(image));
        }

        public static string GetBase64PngSource(string base64Image)
        {
            return GetBase64PngSource(base64Image, null);
        }

        public static string GetBase64PngSource(string base64Image, int? size)
        {
            if (string.IsNullOrEmpty(base64Image))
                return null;

            if (size.HasValue)
                base64Image = ToBase64(ResizeImage(base64Image, size.Value));

            return string.Format("{0},{1}", WEB_SOURCE_PNG_BASE64, base64Image);
        }

        /// <summary>
        /// Takes an image and returns a Base64 string, or null if the image cannot be converted.
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static string ToBase64(Image image)
        {
            if (image == null)
                return null;

            // Any failure while saving is swallowed and reported as null, so every caller must
            // null-check the result.
            try
            {
                byte[] imageBytes;
                using (MemoryStream m = new MemoryStream())
                {
                    image.Save(m, ImageFormat.Png);
                    imageBytes = m.ToArray();
                }

                return Convert.ToBase64String(imageBytes);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Takes a Base64 string and returns an Image, or null if it cannot be read.
        /// </summary>
        /// <param name="strBase64"></param>
        /// <returns></returns>
        public static Image FromBase64(string strBase64)
        {
            if (string.IsNullOrEmpty(strBase64))
                return null;

            Image imageHolder = null;

            try
            {
                // Invalid Base64 makes FromBase64String throw, which the outer catch turns into
                // null; a valid string that is not an image is caught inside and leaves
                // imageHolder null.
                MemoryStream m = new MemoryStream(Convert.FromBase64String(strBase64));
                    try
                    {
                        // The stream is left open, because GDI+ images loaded from a stream
                        // can depend on that stream staying open.
                        imageHolder = Image.FromStream(m, true);
                    }
                    catch
                    { }

                return imageHolder;
            }
            catch
            {
                return null;
            }
        }

        public static System.Drawing.Image CropImage(System.Drawing.Image image)
        {
            return CropImage(image, null);
        }

        public static System.Drawing.Image CropImage(string base64String, int? maxSize)
        {
            if (string.IsNullOrEmpty(base64String))
                return null;

            return CropImage(FromBase64(base64String), maxSize);
        }

        public static Image CropImage(Image image, int? maxSize)
        {
            if (image == null)
                return null;

            var width = image.Width;
            var height = image.Height;
            var size = Math.Min(width, height);
            var x_offset = 0;
            var y_offset = 0;

            // Centers the square on the longer side, e.g. 300x200 gives size 200 and x_offset
            // floor(100 / 2) = 50, keeping columns 50 to 249.
            if (width > height)
                x_offset = (int)Math.Floor((decimal)(width - height) / 2);
            else if (height > width)
                y_offset = (int)Math.Floor((decimal)(height - width) / 2);

            var dest = new Bitmap(size, size);
            dest.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            using (Graphics g = Graphics.FromImage(dest))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.CompositingMode = CompositingMode.SourceOver;

                var attributes = new ImageAttributes();
                attributes.SetWrapMode(WrapMode.TileFlipXY);
                // Source and destination rectangles share the full dimensions, so nothing is
                // scaled; the source is only shifted by the offset, and whatever lies beyond size
                // x size is clipped by the bitmap.
                g.DrawImage(image, new Rectangle(0, 0, width, height),
                                x_offset, y_offset, width, height,
                                GraphicsUnit.Pixel, attributes);
            }

            // Only shrinks: a 200-pixel crop with maxSize 120 becomes 120x120, while maxSize 250
            // returns the 200-pixel crop unchanged.
            if (maxSize.HasValue && (size > maxSize.Value))
                return ResizeImage(dest, maxSize.Value);

            return dest;
        }

        public static Image ResizeImage(string imageBase64, int size)
        {
            if (string.IsNullOrEmpty(imageBase64))
                return null;

            // Width and height are both set to size, so the aspect ratio is not kept.
            return ResizeImage(FromBase64(imageBase64), size, size);
        }

        public static Image ResizeImage(string imageBase64, int width, int height)
        {
            if (string.IsNullOrEmpty(imageBase64))
                return null;

            return ResizeImage(FromBase64(imageBase64), width, height);
        }

        public static Image ResizeImage(Image image, int size)
        {
            return ResizeImage(image, size, size);
        }

        public static Image ResizeImage(Image image, int width, int height)
        {
            if (image == null)
                return null;

            // Negative sizes are mirrored, so -50 becomes 50; zero passes through unchanged to new
            // Bitmap.
            if (width < 0)
                width = -width;

            if (height < 0)
                height = -height;

            var dest = new Bitmap(width, height);
            dest.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            using (Graphics g = Graphics.FromImage(dest))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.CompositingMode = CompositingMode.SourceOver;

                var attributes = new ImageAttributes();
                // Mirroring pixels beyond the source edge keeps bicubic sampling from blending a
                // transparent fringe into the borders.
                attributes.SetWrapMode(WrapMode.TileFlipXY);
                g.DrawImage(image, new Rectangle(0, 0, width, height),
                                0, 0, image.Width, image.Height,
                                GraphicsUnit.Pixel, attributes);
            }

            return dest;
        }

        public static Image ScaleImage(string base64String, int maxWidth, int maxHeight)
        {
            if (string.IsNullOrEmpty(base64String))
                return null;

            var image = FromBase64(base64String);
            if (image == null)
                return null;

            return ScaleImage(image, maxWidth, maxHeight);
        }

        public static Image ScaleImage(Image image, int maxWidth, int maxHeight)
        {
            // The smaller ratio keeps the whole image inside the box, e.g. 800x600 into 400x400
            // gives ratios 0.5 and 0.667, so 400x300; a ratio above 1 enlarges, and the int cast
            // truncates fractions.
            var ratioX = (double)maxWidth / image.Width;
            var ratioY = (double)maxHeight / image.Height;
            var ratio = Math.Min(ratioX, ratioY);

            var newWidth = (int)(image.Width * ratio);
            var newHeight = (int)(image.Height * ratio);

            // Drawn with default Graphics settings, unlike the high-quality bicubic settings used
            // in ResizeImage and CropImage.
            var newImage = new Bitmap(newWidth, newHeight);

            using (var graphics = Graphics.FromImage(newImage))
                graphics.DrawImage(image, 0, 0, newWidth, newHeight);

            return newImage;
        }

        #endregion
    }
}
