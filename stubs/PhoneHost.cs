// Stand-in for the phone platform: the phone's part, input and display. It drives the page the way
// a user's finger does and shows the screen as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhoneStubs
{
    public class PhoneHost
    {
        const string FieldName = "BallField";

        PhoneHost(PhoneApplicationPage page) { Page = page; }

        public PhoneApplicationPage Page { get; }

        /// <summary>True once the back key has left the app.</summary>
        public bool Closed { get; private set; }

        /// <summary>Starts the app as the phone does: creates it, then navigates its root frame to the first page.</summary>
        public static PhoneHost Start(Func<Application> createApp, string firstPage = "/MainPage.xaml")
        {
            Pending.Reset();
            Control.ResetFocus();
            var frame = (PhoneApplicationFrame)createApp().RootVisual;
            frame.Navigate(new Uri(firstPage, UriKind.Relative));
            Pending.RunAll();
            return new PhoneHost((PhoneApplicationPage)frame.Content);
        }

        public void Tap(string name)
        {
            var button = Reach<ButtonBase>(name);
            button.Focus();
            button.OnTapped();
            Pending.RunAll();
        }

        /// <summary>Taps an application bar button or menu item by its text.</summary>
        public void Bar(string text)
        {
            IApplicationBar bar = Page.ApplicationBar;
            if (!bar.IsVisible)
                throw new InvalidOperationException("the application bar is hidden");
            var item = bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>()).FirstOrDefault(i => i.Text == text)
                ?? throw new InvalidOperationException("no application bar item '" + text + "'");
            if (!item.IsEnabled)
                throw new InvalidOperationException("'" + text + "' is disabled");
            item.RaiseClick();
            Pending.RunAll();
        }

        public void Type(string name, string text)
        {
            var box = Reach<TextBox>(name);
            box.Focus();
            // The text arrives in one assignment, with no key events for its characters, where
            // typing on the phone's keyboard raises KeyDown and KeyUp for each key.
            box.Text = text;
            Pending.RunAll();
        }

        public void Key(string name, int platformKeyCode)
        {
            var box = Reach<TextBox>(name);
            box.Focus();
            box.RaiseKeyUp(new KeyEventArgs { PlatformKeyCode = platformKeyCode });
            Pending.RunAll();
        }

        public void Select(string name, int index)
        {
            // The index is not checked, so one outside the items is kept and SelectedItem then
            // gives null.
            Reach<ListBox>(name).SelectedIndex = index;
            Pending.RunAll();
        }

        /// <summary>Drags the runner at a base (batting, first, second, third, limbo) over base points (first, second, third, home, out).</summary>
        public void Drag(string from, params string[] to)
        {
            var field = Reach<Canvas>(FieldName);
            if (Popups(Page).Any(p => p.IsOpen))
                throw new InvalidOperationException("the field is covered by a popup");
            Point start = from == "limbo"
                ? Limbo().FirstOrDefault(p => RunnerAt(field, p) != null)
                : BasePoint(from == "batting" ? "home" : from);
            UIElement runner = RunnerAt(field, start) ?? throw new InvalidOperationException("no runner at " + from);
            runner.RaiseMouseLeftButtonDown(new MouseButtonEventArgs { Position = start });
            Point at = start;
            // The finger jumps straight to each base point with one move event, where a real drag
            // raises many moves along the way.
            foreach (string target in to)
                runner.RaiseMouseMove(new MouseEventArgs { Position = at = BasePoint(target) });
            runner.RaiseMouseLeftButtonUp(new MouseButtonEventArgs { Position = at });
            Pending.RunAll();
        }

        /// <summary>Touches the named element at x, y: mouse down, then up.</summary>
        public void Touch(string name, double x, double y)
        {
            var element = Reach<FrameworkElement>(name);
            element.RaiseMouseLeftButtonDown(new MouseButtonEventArgs { Position = new Point(x, y) });
            element.RaiseMouseLeftButtonUp(new MouseButtonEventArgs { Position = new Point(x, y) });
            Pending.RunAll();
        }

        /// <summary>Drags a finger dy pixels over the named element, a delta each 10 pixels, and flicks, or lifts it still when slow.</summary>
        public void Swipe(string name, double dy, bool slow = false)
        {
            var element = Reach<FrameworkElement>(name);
            int moves = Math.Max(1, (int)Math.Ceiling(Math.Abs(dy) / 10));
            for (int i = 1; i <= moves; i++)
                element.RaiseManipulationDelta(new ManipulationDeltaEventArgs { CumulativeManipulation = new ManipulationDelta { Translation = new Point(0, dy * i / moves) } });
            element.RaiseManipulationCompleted(new ManipulationCompletedEventArgs { IsInertial = !slow, FinalVelocities = new ManipulationVelocities { LinearVelocity = new Point(0, slow ? 0 : dy) } });
            Pending.RunAll();
        }

        public void Back()
        {
            // Any back key that the first page does not cancel leaves the app, since Navigate
            // keeps no page history and only that page gets the key; a phone would go back to an
            // earlier page first.
            Closed = !Page.RaiseBackKeyPress();
            Pending.RunAll();
        }

        /// <summary>Finds a named element that a finger can reach: visible up the tree, enabled, and in an open popup if in one.</summary>
        T Reach<T>(string name) where T : FrameworkElement
        {
            var element = Page.FindName(name) as T ?? throw new InvalidOperationException("no " + typeof(T).Name + " named " + name);
            for (DependencyObject el = element; el is FrameworkElement fe; el = fe.Parent)
            {
                if (fe.Visibility != Visibility.Visible)
                    throw new InvalidOperationException(name + " is hidden");
                if (fe is Popup popup && !popup.IsOpen)
                    throw new InvalidOperationException(name + " is in a closed popup");
                if (fe is Control control && !control.IsEnabled)
                    throw new InvalidOperationException(name + " is disabled");
            }
            return element;
        }

        static IEnumerable<Popup> Popups(FrameworkElement el) =>
            el.LogicalChildren.OfType<FrameworkElement>().SelectMany(c => c is Popup p ? new[] { p } : Popups(c));

        Point BasePoint(string name) => (Point)(Page.GetType().GetField("pt" + char.ToUpper(name[0]) + name.Substring(1))?.GetValue(null)
            ?? throw new InvalidOperationException("no base " + name));
        Point[] Limbo() => (Point[])Page.GetType().GetField("ptLimbo").GetValue(null);

        static UIElement RunnerAt(Canvas field, Point p) =>
            field.Children.FirstOrDefault(r => r.Opacity > 0 && Canvas.GetLeft(r) == p.X && Canvas.GetTop(r) == p.Y);

        /// <summary>The screen as text: every visible named element of the page and of each open popup, the runners and the application bar.</summary>
        public string Show()
        {
            var screen = new StringBuilder();
            ShowTree(Page, "", screen);
            IApplicationBar bar = Page.ApplicationBar;
            screen.AppendLine(bar.IsVisible
                ? "bar: " + string.Join(", ", bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>())
                    .Select(i => i.Text + (i.IsEnabled ? "" : " (disabled)")))
                : "bar: hidden");
            return screen.ToString();
        }

        void ShowTree(FrameworkElement el, string indent, StringBuilder screen)
        {
            if (el.Visibility != Visibility.Visible || el is Popup { IsOpen: false } || el.Width == 0 || el.Height == 0)
                return;
            if (el is Popup)
            {
                screen.AppendLine(indent + "[popup " + el.Name + "]");
                indent += "  ";
            }
            else if (!string.IsNullOrEmpty(el.Name) && el.Name != FieldName && Describe(el) is string text)
                screen.AppendLine(indent + el.Name + ": " + text.Replace("\r\n", " / "));
            if (el.Name == FieldName)
                foreach (string runner in ((Canvas)el).Children.OfType<TextBox>().Select(r => "  runner #" + r.Text + " " + Where(r)).OrderBy(r => r))
                    screen.AppendLine(indent + runner);
            else if (!(el is ListBox))
                foreach (var child in el.LogicalChildren.OfType<FrameworkElement>())
                    ShowTree(child, indent, screen);
        }

        static string Describe(FrameworkElement el)
        {
            string state = el is Control { IsEnabled: false } ? " (disabled)" : "";
            switch (el)
            {
                case TextBlock block: return block.Text;
                case TextBox box: return "[" + box.Text + "]" + state;
                case ToggleButton toggle: return (toggle.IsChecked == true ? "[x] " : "[ ] ") + toggle.Content + state;
                case ButtonBase button: return (button.Content is Image image ? "image " + image.Source : button.Content ?? "") + state;
                case ListBox list: return string.Join(", ", list.Items.Select((item, i) => (i == list.SelectedIndex ? "*" : "") + ((ContentControl)item).Content));
                case Shape shape: return "fill " + shape.Fill;
                case Canvas canvas when canvas.Children.Count == 0:
                    return canvas.Background?.ToString();
                case Canvas canvas:
                    int shapes = canvas.Children.OfType<Shape>().Count();
                    return string.Join(" | ", canvas.Children.OfType<TextBlock>().Select(t => t.Text)) + " (" + shapes + " shapes)";
                default: return null;
            }
        }

        string Where(UIElement runner)
        {
            Point at = new Point(Canvas.GetLeft(runner), Canvas.GetTop(runner));
            if (Limbo().Contains(at))
                return "in limbo";
            foreach (string name in new[] { "home", "first", "second", "third", "out" })
                if (BasePoint(name) == at)
                    return name == "out" ? "out" : name != "home" ? "on " + name : runner.Opacity == 0 ? "scored" : "batting";
            return "at " + at;
        }
    }
}
