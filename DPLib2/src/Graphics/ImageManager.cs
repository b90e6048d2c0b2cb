namespace DPLib2.Graphics
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;

    /// <summary>
    /// An image held in memory, to resize, crop and encode.
    /// </summary>
    public class ImageManager
    {
        /// <summary>
        /// Reads the whole file first, so the file is not left locked.
        /// </summary>
        public ImageManager(string file)
            : this(File.ReadAllBytes(file))
        {
        }

        public ImageManager(byte[] image)
        {
            using (var stream = new MemoryStream(image))
            using (var source = Image.FromStream(stream))
            {
                var bitmap = new Bitmap(source);
                bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
                InnerImage = bitmap;
            }
        }

        public Image InnerImage { get; private set; }

        /// <summary>
        /// The colour drawn under transparent parts when they are cleared.
        /// </summary>
        public Color BackColor { get; set; } = Color.White;

        public void SetResolution(float xDpi, float yDpi)
        {
            ((Bitmap)InnerImage).SetResolution(xDpi, yDpi);
        }

        /// <summary>
        /// Draws the image over BackColor, leaving no alpha channel.
        /// </summary>
        public void ClearTransparency()
        {
            Redraw(InnerImage.Width, InnerImage.Height, new Rectangle(0, 0, InnerImage.Width, InnerImage.Height), true);
        }

        /// <summary>
        /// Fits the image inside maxWidth x maxHeight, keeping its aspect ratio; with
        /// onlyResizeIfLarger, an image that already fits keeps its size.
        /// </summary>
        public void Resize(int maxWidth, int maxHeight, bool onlyResizeIfLarger, bool clearTransparency)
        {
            double ratio = Math.Min((double)maxWidth / InnerImage.Width, (double)maxHeight / InnerImage.Height);
            if (onlyResizeIfLarger && ratio >= 1)
            {
                ratio = 1;
            }

            int width = Math.Max(1, (int)Math.Round(InnerImage.Width * ratio));
            int height = Math.Max(1, (int)Math.Round(InnerImage.Height * ratio));
            Redraw(width, height, new Rectangle(0, 0, InnerImage.Width, InnerImage.Height), clearTransparency);
        }

        /// <summary>
        /// Keeps the centred width x height part (at most the whole image).
        /// </summary>
        public void CropCenter(int width, int height)
        {
            width = Math.Min(width, InnerImage.Width);
            height = Math.Min(height, InnerImage.Height);
            var part = new Rectangle((InnerImage.Width - width) / 2, (InnerImage.Height - height) / 2, width, height);
            Redraw(width, height, part, false);
        }

        public byte[] ToArray(ImageFormat format)
        {
            using (var stream = new MemoryStream())
            {
                InnerImage.Save(stream, format);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Replaces the image by the source part drawn at width x height, over BackColor when the
        /// transparency is cleared.
        /// </summary>
        private void Redraw(int width, int height, Rectangle source, bool clearTransparency)
        {
            var bitmap = new Bitmap(width, height, clearTransparency ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb);
            bitmap.SetResolution(InnerImage.HorizontalResolution, InnerImage.VerticalResolution);
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                if (clearTransparency)
                {
                    graphics.Clear(BackColor);
                }

                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                using (var attributes = new ImageAttributes())
                {
                    // Tiling the edges keeps them from fading into the background.
                    attributes.SetWrapMode(WrapMode.TileFlipXY);
                    graphics.DrawImage(InnerImage, new Rectangle(0, 0, width, height), source.X, source.Y, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
                }
            }

            InnerImage.Dispose();
            InnerImage = bitmap;
        }
    }
}
