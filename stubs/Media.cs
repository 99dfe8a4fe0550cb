// Stand-in for the phone platform: Silverlight for Windows Phone's brushes, images, animation and
// shapes (System.Windows.Media, .Imaging, .Animation, System.Windows.Shapes). It draws nothing.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    /// <summary>The colours that the app and its XAML name.</summary>
    public static class Colors
    {
        public static Color Black => Color.FromArgb(255, 0, 0, 0);
        public static Color White => Color.FromArgb(255, 255, 255, 255);
        public static Color Red => Color.FromArgb(255, 255, 0, 0);
        public static Color Blue => Color.FromArgb(255, 0, 0, 255);
        public static Color DarkGray => Color.FromArgb(255, 169, 169, 169);
        public static Color Gray => Color.FromArgb(255, 128, 128, 128);
        public static Color Gainsboro => Color.FromArgb(255, 220, 220, 220);
        public static Color Transparent => Color.FromArgb(0, 255, 255, 255);
        public static Color Purple => Color.FromArgb(255, 128, 0, 128);
        public static Color Pink => Color.FromArgb(255, 255, 192, 203);
        public static Color DodgerBlue => Color.FromArgb(255, 30, 144, 255);
        public static Color Yellow => Color.FromArgb(255, 255, 255, 0);
        public static Color Gold => Color.FromArgb(255, 255, 215, 0);
        public static Color LawnGreen => Color.FromArgb(255, 124, 252, 0);
        public static Color Green => Color.FromArgb(255, 0, 128, 0);
    }

    public abstract class Brush : DependencyObject { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
        public override string ToString() => Color.ToString();
    }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
        public override string ToString() => "image " + ImageSource;
    }

    public class FontFamily
    {
        /// <summary>
        /// The family name is dropped in this stub, unlike Silverlight, which keeps it as the
        /// font's Source.
        /// </summary>
        public FontFamily(string familyName) { }
    }

    public abstract class ImageSource : DependencyObject { }

    public class Transform { }

    public class PointCollection : List<Point> { }
}

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }
        public int PixelHeight { get; protected set; }
    }

    public class BitmapImage : BitmapSource
    {
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }
        public Uri UriSource { get; }
        public override string ToString() => UriSource.OriginalString;
    }

    /// <summary>A bitmap of an element: its size only, since the stand-in is no renderer.</summary>
    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(UIElement element, Transform transform)
        {
            var fe = (FrameworkElement)element;
            // An element with no explicit Width or Height gives 0 here, where Silverlight sizes
            // the bitmap from the element as rendered.
            PixelWidth = double.IsNaN(fe.Width) ? 0 : (int)fe.Width;
            PixelHeight = double.IsNaN(fe.Height) ? 0 : (int)fe.Height;
        }
    }

    public static class Extensions
    {
        /// <summary>Writes a blank white JPEG of the given size.</summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            // Unlike the phone's SaveJpeg, this one uses neither the bitmap's pixels nor the
            // orientation argument; only the size and quality are used.
            using (var image = new Image<Rgb24>(Math.Max(1, targetWidth), Math.Max(1, targetHeight), new Rgb24(255, 255, 255)))
                image.SaveAsJpeg(targetStream, new SixLabors.ImageSharp.Formats.Jpeg.JpegEncoder { Quality = quality });
        }
    }
}

namespace System.Windows.Media.Animation
{
    public abstract class Timeline : DependencyObject
    {
        internal DependencyObject Target;
        internal PropertyPath TargetProperty;
        public Duration Duration { get; set; }
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
    }

    /// <summary>
    /// Begin() does not finish at once: its completion waits in the host's queue, which runs
    /// between two inputs, as time passes on a phone. Completion sets each target to its To, then
    /// raises Completed; Stop() before that cancels it.
    /// </summary>
    public class Storyboard : Timeline
    {
        bool running;
        int generation;

        public List<Timeline> Children { get; } = new List<Timeline>();
        public event EventHandler Completed;

        public static void SetTarget(Timeline timeline, DependencyObject target) => timeline.Target = target;
        public static void SetTargetProperty(Timeline timeline, PropertyPath path) => timeline.TargetProperty = path;

        public void Begin()
        {
            if (running)
                return;
            running = true;
            int begun = ++generation;
            Pending.Post(() =>
            {
                if (!running || begun != generation)
                    return;
                running = false;
                foreach (var anim in Children.OfType<DoubleAnimation>().ToList())
                    if (anim.To.HasValue)
                        anim.TargetProperty.Property.Set(anim.Target, anim.To.Value);
                Completed?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Stop only cancels a pending completion here, while Silverlight's Stop also returns the
        /// animated properties to the values they had before the animation.
        /// </summary>
        public void Stop() => running = false;
        /// <summary>
        /// Pause does nothing in this stub, unlike Silverlight, which holds the animation where it
        /// is.
        /// </summary>
        public void Pause() { }
    }
}

namespace System.Windows.Shapes
{
    using System.Windows.Media;

    public abstract class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
    }

    public class Rectangle : Shape { }
    public class Ellipse : Shape { }
    public class Polygon : Shape { public PointCollection Points { get; set; } }

    public class Line : Shape
    {
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
    }
}
