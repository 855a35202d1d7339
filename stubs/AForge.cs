// Stand-in for AForge.Imaging, AForge.Imaging.Filters, AForge.Math and AForge.Math.Geometry, which
// are not served here. It holds only the members that src/VSA/MarTextureAnalyzer.cs calls, written
// from those calls on System.Drawing.
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace AForge.Math
{
    /// <summary>
    /// Pixel counts per grey level.
    /// </summary>
    public class Histogram
    {
        public int[] Values { get; }

        public Histogram(int[] values)
        {
            Values = values;
        }
    }
}

namespace AForge.Math.Geometry
{
}

namespace AForge.Imaging
{
    /// <summary>
    /// An image held apart from the caller's bitmap, so drawing on it leaves the source untouched.
    /// </summary>
    public class UnmanagedImage : System.IDisposable
    {
        internal Bitmap Image;

        public void Dispose()
        {
            Image.Dispose();
        }

        public static UnmanagedImage FromManagedImage(Bitmap image)
        {
            return new UnmanagedImage { Image = image.Clone(new Rectangle(0, 0, image.Width, image.Height), image.PixelFormat) };
        }

        public Bitmap ToManagedImage()
        {
            return new Bitmap(Image);
        }
    }

    /// <summary>
    /// Statistics of a grey image.
    /// </summary>
    public class ImageStatistics
    {
        public Math.Histogram Gray { get; }

        public ImageStatistics(UnmanagedImage image)
        {
            int[] values = new int[256];
            for (int y = 0; y < image.Image.Height; y++)
            {
                for (int x = 0; x < image.Image.Width; x++)
                {
                    values[image.Image.GetPixel(x, y).R]++;
                }
            }
            Gray = new Math.Histogram(values);
        }
    }

    /// <summary>
    /// Outlines and filled rectangles drawn on an image.
    /// </summary>
    public static class Drawing
    {
        public static void Rectangle(UnmanagedImage image, Rectangle rectangle, Color color)
        {
            using (Graphics g = Graphics.FromImage(image.Image))
            using (Pen pen = new Pen(color))
            {
                g.DrawRectangle(pen, rectangle.X, rectangle.Y, rectangle.Width - 1, rectangle.Height - 1);
            }
        }

        public static void FillRectangle(UnmanagedImage image, Rectangle rectangle, Color color)
        {
            using (Graphics g = Graphics.FromImage(image.Image))
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.FillRectangle(brush, rectangle);
            }
        }
    }
}

namespace AForge.Imaging.Filters
{
    /// <summary>
    /// Weighted sum of red, green and blue into an 8 bpp image with a grey palette.
    /// </summary>
    public class Grayscale
    {
        private readonly double red, green, blue;

        public Grayscale(double cr, double cg, double cb)
        {
            red = cr;
            green = cg;
            blue = cb;
        }

        public Bitmap Apply(Bitmap image)
        {
            int width = image.Width, height = image.Height;
            BitmapData source = image.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            byte[] rgb = new byte[source.Stride * height];
            Marshal.Copy(source.Scan0, rgb, 0, rgb.Length);
            image.UnlockBits(source);

            Bitmap result = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            ColorPalette palette = result.Palette;
            for (int i = 0; i < 256; i++)
            {
                palette.Entries[i] = Color.FromArgb(i, i, i);
            }
            result.Palette = palette;

            BitmapData target = result.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            byte[] gray = new byte[target.Stride * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int p = y * source.Stride + x * 3;
                    gray[y * target.Stride + x] = (byte)(red * rgb[p + 2] + green * rgb[p + 1] + blue * rgb[p]);
                }
            }
            Marshal.Copy(gray, 0, target.Scan0, gray.Length);
            result.UnlockBits(target);
            return result;
        }
    }
}
