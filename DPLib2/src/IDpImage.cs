/*
 * Declares the dual COM interface DpImage implements; the DispId values and member order are fixed
 * for compiled and late-bound clients. ResizeEx and the PNG methods take ids 16 to 18 at the end,
 * after their counterparts.
 */
namespace DPLib2
{
    using System.Runtime.InteropServices;

    [Guid("5C2D5E59-86E3-4E0D-85D3-342CD48E6245")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]

    public interface IDpImage
    {
        [DispId(1)]
        int Width { get; }

        [DispId(2)]
        int Height { get; }

        [DispId(3)]
        void Load(string file);

        [DispId(4)]
        void Resize(int maxWidth, int maxHeight, bool onlyResizeIfLarger);

        [DispId(5)]
        void CropCenter(int width, int height);

        [DispId(6)]
        byte[] ToJpgArray();

        [DispId(7)]
        void SaveToJpg(string file);

        [DispId(8)]
        float HorizontalResolution { get; }

        [DispId(9)]
        float VerticalResolution { get; }

        [DispId(10)]
        void SetResolution(float xDpi, float yDpi);

        [DispId(11)]
        byte[] ToBmpArray();

        [DispId(12)]
        void SaveToBmp(string file);

        /// <summary>
        /// A packed int with red in the low byte, green next and blue above, as DpColorEx converts
        /// it.
        /// </summary>
        [DispId(13)]
        int BackColor { get; set; }

        /// <summary>
        /// Passed by reference; the implementation only reads the array.
        /// </summary>
        [DispId(14)]
        void FromBytes(ref byte[] image);

        [DispId(15)]
        void ClearTransparency();

        [DispId(16)]
        void ResizeEx(int maxWidth, int maxHeight, bool onlyResizeIfLarger, bool clearTransparency);

        [DispId(17)]
        byte[] ToPngArray();

        [DispId(18)]
        void SaveToPng(string file);
    }
}
