/*
 * Wraps an ImageManager for COM clients that load, resize, crop and re-encode images. Load or
 * FromBytes must run first: until then the single _image field is null and every other member
 * throws NullReferenceException. Each load replaces the previous image, and later calls all act on
 * that one instance, so encoding calls return its current state. Colors cross the COM boundary as
 * packed ints converted by DpColorEx.
 */
namespace DPLib2
{
    using System;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.InteropServices;

    using DPLib2.Graphics;

    [Guid("DC66F48B-27ED-4D2F-A8D7-4C2464D8F754")]
    [ProgId("DPLib2.DpImage")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]

    public class DpImage : IDpImage
    {
        private ImageManager _image;

        public int Width => _image.InnerImage.Width;

        public int Height => _image.InnerImage.Height;

        public float HorizontalResolution => _image.InnerImage.HorizontalResolution;

        public float VerticalResolution => _image.InnerImage.VerticalResolution;

        public int BackColor
        {
            get => _image.BackColor.ToVbColor();
            // The resulting color is always opaque, since FromArgb(r, g, b) sets alpha to 255.
            set => _image.BackColor = DpColorEx.FromVbColor(value);
        }

        public void Load(string file)
        {
            _image = new ImageManager(file);
        }

        public void FromBytes(ref byte[] image)
        {
            // Checked before assignment, so a null array leaves any currently loaded image in
            // place.
            if (image == null)
            {
                throw new ArgumentNullException(nameof(image));
            }

            _image = new ImageManager(image);
        }

        public void SetResolution(float xDpi, float yDpi)
        {
            _image.SetResolution(xDpi, yDpi);
        }

        public void ClearTransparency()
        {
            _image.ClearTransparency();
        }

        public void Resize(int maxWidth, int maxHeight, bool onlyResizeIfLarger)
        {
            // Same as ResizeEx with clearTransparency false, kept under DispId 4 for callers of
            // the shorter signature.
            _image.Resize(maxWidth, maxHeight, onlyResizeIfLarger, false);
        }

        public void ResizeEx(int maxWidth, int maxHeight, bool onlyResizeIfLarger, bool clearTransparency)
        {
            _image.Resize(maxWidth, maxHeight, onlyResizeIfLarger, clearTransparency);
        }

        public void CropCenter(int width, int height)
        {
            _image.CropCenter(width, height);
        }

        public byte[] ToJpgArray()
        {
            return _image.ToArray(ImageFormat.Jpeg);
        }

        public byte[] ToBmpArray()
        {
            return _image.ToArray(ImageFormat.Bmp);
        }

        public byte[] ToPngArray()
        {
            return _image.ToArray(ImageFormat.Png);
        }

        public void SaveToJpg(string file)
        {
            // Encodes fully before writing; File.WriteAllBytes creates or overwrites the target
            // file.
            File.WriteAllBytes(file, this.ToJpgArray());
        }

        public void SaveToPng(string file)
        {
            File.WriteAllBytes(file, this.ToPngArray());
        }

        public void SaveToBmp(string file)
        {
            File.WriteAllBytes(file, this.ToBmpArray());
        }
    }
}
