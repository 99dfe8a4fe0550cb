// Stand-in for the phone platform: the core types of Silverlight for Windows Phone (System.Windows).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
    public enum TextAlignment { Center, Left, Right, Justify }
    public enum MessageBoxButton { OK, OKCancel }
    /// <summary>
    /// Only OK and Cancel exist here, so default(MessageBoxResult) is OK; Silverlight's enum starts
    /// with None and also has Yes and No.
    /// </summary>
    public enum MessageBoxResult { OK, Cancel }

    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
        public static bool operator ==(Point a, Point b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Point a, Point b) => !(a == b);
        public override bool Equals(object o) => o is Point p && p == this;
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public override string ToString() => X + "," + Y;
    }

    public struct Thickness
    {
        public Thickness(double uniform) : this(uniform, uniform, uniform, uniform) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) { TimeSpan = timeSpan; }
        public TimeSpan TimeSpan { get; }
    }

    public struct FontWeight { internal string Name; public override string ToString() => Name; }
    public static class FontWeights
    {
        public static FontWeight Bold => new FontWeight { Name = "Bold" };
    }

    public struct FontStretch { internal string Name; public override string ToString() => Name; }
    public static class FontStretches
    {
        public static FontStretch Condensed => new FontStretch { Name = "Condensed" };
        public static FontStretch ExtraCondensed => new FontStretch { Name = "ExtraCondensed" };
    }

    public class DependencyObject { }

    /// <summary>
    /// What the phone does later, between two inputs: animations finishing and TextChanged
    /// events, which Silverlight raises asynchronously. The host runs it after each input.
    /// </summary>
    internal static class Pending
    {
        static readonly Queue<Action> queue = new Queue<Action>();

        internal static void Post(Action action) => queue.Enqueue(action);

        internal static void RunAll()
        {
            for (int guard = 0; queue.Count > 0 && guard < 100000; guard++)
                queue.Dequeue()();
        }

        internal static void Reset() => queue.Clear();
    }

    /// <summary>An animatable property: only what Storyboard needs to set it.</summary>
    public class DependencyProperty
    {
        internal readonly Action<DependencyObject, double> Set;
        internal DependencyProperty(Action<DependencyObject, double> set) { Set = set; }
    }

    public class PropertyPath
    {
        public PropertyPath(object parameter) { Property = (DependencyProperty)parameter; }
        internal DependencyProperty Property { get; }
    }

    public class RoutedEventArgs : EventArgs { }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement : DependencyObject
    {
        public static readonly DependencyProperty OpacityProperty = new DependencyProperty((o, v) => ((UIElement)o).Opacity = v);

        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        internal double CanvasLeft, CanvasTop;
        internal int ZIndex;

        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event EventHandler<ManipulationDeltaEventArgs> ManipulationDelta;
        public event EventHandler<ManipulationCompletedEventArgs> ManipulationCompleted;
        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;
        public event KeyEventHandler KeyUp;

        /// <summary>
        /// Always reports success and captures nothing, whereas Silverlight's CaptureMouse can
        /// return false, for example when another element already holds capture.
        /// </summary>
        public bool CaptureMouse() => true;
        public void ReleaseMouseCapture() { }

        protected virtual void OnMouseLeftButtonDown(MouseButtonEventArgs e) { }
        protected virtual void OnMouseLeftButtonUp(MouseButtonEventArgs e) { }
        protected virtual void OnMouseMove(MouseEventArgs e) { }

        // The host's finger: each input goes to this element, then bubbles up its parents.
        internal void RaiseMouseLeftButtonDown(MouseButtonEventArgs e) { OnMouseLeftButtonDown(e); Bubble(el => el.MouseLeftButtonDown?.Invoke(el, e), e); }
        internal void RaiseMouseLeftButtonUp(MouseButtonEventArgs e) { OnMouseLeftButtonUp(e); Bubble(el => el.MouseLeftButtonUp?.Invoke(el, e), e); }
        internal void RaiseMouseMove(MouseEventArgs e) => OnMouseMove(e);
        internal void RaiseManipulationDelta(ManipulationDeltaEventArgs e) => Bubble(el => el.ManipulationDelta?.Invoke(el, e), e);
        internal void RaiseManipulationCompleted(ManipulationCompletedEventArgs e) => Bubble(el => el.ManipulationCompleted?.Invoke(el, e), e);
        internal void RaiseKeyUp(KeyEventArgs e) => Bubble(el => el.KeyUp?.Invoke(el, e), e);
        internal void RaiseGotFocus() => GotFocus?.Invoke(this, new RoutedEventArgs());
        internal void RaiseLostFocus() => LostFocus?.Invoke(this, new RoutedEventArgs());

        void Bubble(Action<UIElement> raise, RoutedEventArgs e)
        {
            // Only a handled KeyEventArgs stops the walk, so mouse and manipulation handlers up
            // the parent chain still run after one sets Handled; in Silverlight a handled routed
            // event skips the later ordinary handlers.
            for (DependencyObject el = this; el is UIElement u; el = (u as FrameworkElement)?.Parent)
            {
                raise(u);
                if (e is KeyEventArgs { Handled: true })
                    return;
            }
        }
    }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> NameScope;

        public string Name { get; set; }
        public DependencyObject Parent { get; internal set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public Style Style { get; set; }

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;

        public object FindName(string name)
        {
            for (DependencyObject el = this; el is FrameworkElement fe; el = fe.Parent)
                if (fe.NameScope != null)
                    return fe.NameScope.TryGetValue(name, out object found) ? found : null;
            return null;
        }

        internal void RaiseLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());
        internal void RaiseUnloaded() => Unloaded?.Invoke(this, new RoutedEventArgs());

        /// <summary>The elements this one holds, for the host's walk of the tree.</summary>
        internal virtual IEnumerable<object> LogicalChildren => Array.Empty<object>();
    }

    public class Style { }

    public class ResourceDictionary : Dictionary<object, object> { }

    public class Application
    {
        public static Application Current { get; private set; }

        public Application()
        {
            Current = this;
            // The phone's theme resources that the app looks up: the dark theme.
            Resources["PhoneLightThemeVisibility"] = Visibility.Collapsed;
            Resources["PhoneForegroundBrush"] = new SolidColorBrush(Colors.White);
            Resources["PhoneFontFamilyNormal"] = new FontFamily("Segoe WP");
            Resources["PhoneFontSizeNormal"] = 20.0;
        }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public UIElement RootVisual { get; set; }

        /// <summary>Reads the XAML at uri ("/Assembly;component/Path.xaml") into component.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            Assembly assembly = Assembly.Load(parts[0]);
            using (var stream = assembly.GetManifestResourceStream(parts[1]))
                new XamlLoader(component).Load(stream);
        }
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) => Show(messageBoxText, "", MessageBoxButton.OK);

        /// <summary>Prints the box; an OK/Cancel box takes the next input line as its answer.</summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("[message] " + (caption.Length > 0 ? caption + ": " : "") + messageBoxText.Replace("\r\n", " / "));
            if (button == MessageBoxButton.OK)
                return MessageBoxResult.OK;
            // Any reply except "cancel" (in any case) counts as OK, and so does end of input,
            // which gives null.
            string answer = Console.In.ReadLine();
            Console.WriteLine("[answer] " + (answer ?? ""));
            return answer != null && answer.Trim().Equals("cancel", StringComparison.OrdinalIgnoreCase) ? MessageBoxResult.Cancel : MessageBoxResult.OK;
        }
    }
}
