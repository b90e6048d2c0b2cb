/*
 * Converts between System.Drawing.Color and an int that packs red, green and blue into its low
 * three bytes.
 */
namespace DPLib2
{
    using System.Drawing;

    public static class DpColorEx
    {
        public static Color FromVbColor(int vbColor)
        {
            // E.g. 0xFF8000 gives r 0, g 128, b 255; bits above the third byte are dropped, and
            // ToVbColor drops alpha on the way back.
            var r = vbColor & 255;
            var g = (vbColor & 65280) >> 8;
            var b = (vbColor & 16711680) >> 16;
            return Color.FromArgb(r, g, b);
        }

        public static int ToVbColor(this Color color)
        {
            return color.R | color.G << 8 | color.B << 16;
        }
    }
}
