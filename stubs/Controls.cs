// Stand-in for the phone platform: Silverlight for Windows Phone's controls (System.Windows.Controls).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class UIElementCollection : Collection<UIElement>
    {
        readonly FrameworkElement owner;
        internal UIElementCollection(FrameworkElement owner) { this.owner = owner; }

        /// <summary>
        /// Unlike Silverlight, which throws when an element that already has a parent is added,
        /// this stub just gives it the new parent, and it raises no Loaded for the added element;
        /// only Navigate raises Loaded.
        /// </summary>
        protected override void InsertItem(int index, UIElement item) { base.InsertItem(index, item); SetParent(item, owner); }
        protected override void RemoveItem(int index) { SetParent(this[index], null); base.RemoveItem(index); }
        protected override void ClearItems() { foreach (var item in this) SetParent(item, null); base.ClearItems(); }
        protected override void SetItem(int index, UIElement item) { SetParent(this[index], null); base.SetItem(index, item); SetParent(item, owner); }

        internal static void SetParent(object item, FrameworkElement parent)
        {
            if (item is FrameworkElement fe)
            {
                // An element taken out of the tree is unloaded.
                if (parent == null && fe.Parent != null)
                    fe.RaiseUnloaded();
                fe.Parent = parent;
            }
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; }
        public Brush Background { get; set; }
        internal override IEnumerable<object> LogicalChildren => Children;
    }

    public class Grid : Panel { }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = new DependencyProperty((o, v) => SetLeft((UIElement)o, v));
        public static readonly DependencyProperty TopProperty = new DependencyProperty((o, v) => SetTop((UIElement)o, v));

        public static double GetLeft(UIElement element) => element.CanvasLeft;
        public static void SetLeft(UIElement element, double length) => element.CanvasLeft = length;
        public static double GetTop(UIElement element) => element.CanvasTop;
        public static void SetTop(UIElement element, double length) => element.CanvasTop = length;
        public static void SetZIndex(UIElement element, int value) => element.ZIndex = value;
    }

    public class Control : FrameworkElement
    {
        static Control focused;

        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
        public Brush BorderBrush { get; set; }
        public double FontSize { get; set; }
        public FontFamily FontFamily { get; set; }
        public FontWeight FontWeight { get; set; }
        public bool IsEnabled { get; set; } = true;

        /// <summary>Moves the focus here: LostFocus on the control that had it, then GotFocus here.</summary>
        public bool Focus()
        {
            if (focused == this)
                return true;
            Control old = focused;
            focused = this;
            old?.RaiseLostFocus();
            RaiseGotFocus();
            return true;
        }

        internal static void ResetFocus() => focused = null;
    }

    public class ContentControl : Control
    {
        object content;
        public object Content
        {
            get => content;
            set { UIElementCollection.SetParent(content, null); content = value; UIElementCollection.SetParent(value, this); }
        }
        internal override IEnumerable<object> LogicalChildren => content is UIElement ? new[] { content } : Array.Empty<object>();
    }

    public class Button : ButtonBase { }

    public class CheckBox : ToggleButton
    {
        internal override void OnTapped() { IsChecked = IsChecked != true; RaiseClick(); }
    }

    public class RadioButton : ToggleButton
    {
        public string GroupName { get; set; }

        internal override void OnTapped() { IsChecked = true; RaiseClick(); }

        protected override void OnChecked()
        {
            // Checking one button of a group unchecks the others in the same tree.
            FrameworkElement root = this;
            while (root.Parent is FrameworkElement up)
                root = up;
            // A null group name here makes one group of every ungrouped radio button in the whole
            // tree, whereas Silverlight groups buttons without a group name by their shared
            // parent.
            foreach (var other in Descendants(root).OfType<RadioButton>())
                if (other != this && other.GroupName == GroupName)
                    other.IsChecked = false;
        }

        static IEnumerable<object> Descendants(FrameworkElement fe)
        {
            foreach (var child in fe.LogicalChildren)
            {
                yield return child;
                if (child is FrameworkElement c)
                    foreach (var d in Descendants(c))
                        yield return d;
            }
        }
    }

    public class TextChangedEventArgs : RoutedEventArgs { }
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextBox : Control
    {
        string text = "";

        public event TextChangedEventHandler TextChanged;

        public string Text
        {
            get => text;
            set
            {
                if (text == (value ?? ""))
                    return;
                text = value ?? "";
                Pending.Post(() => TextChanged?.Invoke(this, new TextChangedEventArgs()));
            }
        }
        public TextAlignment TextAlignment { get; set; }
        public bool IsReadOnly { get; set; }
        public Brush SelectionBackground { get; set; } = new SolidColorBrush(Color.FromArgb(255, 27, 161, 226));
        public Brush SelectionForeground { get; set; }
        /// <summary>
        /// SelectAll selects nothing in this stub, unlike Silverlight, where it selects the box's
        /// whole text.
        /// </summary>
        public void SelectAll() { }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
        public TextAlignment TextAlignment { get; set; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
        public FontFamily FontFamily { get; set; }
        public FontWeight FontWeight { get; set; }
        public FontStretch FontStretch { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class ItemCollection : Collection<object>
    {
        readonly ItemsControl owner;
        internal ItemCollection(ItemsControl owner) { this.owner = owner; }
        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); UIElementCollection.SetParent(item, owner); }
        protected override void ClearItems()
        {
            foreach (var item in this) UIElementCollection.SetParent(item, null);
            base.ClearItems();
            if (owner is ListBox list)
                list.SelectedIndex = -1;
        }
    }

    public class ItemsControl : Control
    {
        public ItemsControl() { Items = new ItemCollection(this); }
        public ItemCollection Items { get; }
        internal override IEnumerable<object> LogicalChildren => Items;
    }

    public class HeaderedItemsControl : ItemsControl { }

    public class ListBox : ItemsControl
    {
        /// <summary>
        /// Setting SelectedIndex raises no SelectionChanged in this stub, which has no such event,
        /// unlike Silverlight's ListBox.
        /// </summary>
        public int SelectedIndex { get; set; } = -1;
        public object SelectedItem => SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex] : null;
    }

    public class ListBoxItem : ContentControl { }

    public class ScrollViewer : ContentControl
    {
        /// <summary>
        /// Both scroll methods do nothing here, unlike Silverlight, which moves the view to the
        /// left or top edge of the content.
        /// </summary>
        public void ScrollToLeft() { }
        public void ScrollToTop() { }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;
        internal void RaiseClick() => Click?.Invoke(this, new RoutedEventArgs());
        internal virtual void OnTapped() => RaiseClick();
    }

    public class ToggleButton : ButtonBase
    {
        bool? isChecked = false;

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        public bool? IsChecked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                if (value == true)
                {
                    OnChecked();
                    Checked?.Invoke(this, new RoutedEventArgs());
                }
                else
                    Unchecked?.Invoke(this, new RoutedEventArgs());
            }
        }

        protected virtual void OnChecked() { }
    }

    public class Popup : FrameworkElement
    {
        bool isOpen;
        UIElement child;

        public event EventHandler Opened;

        /// <summary>Opening the popup raises Opened.</summary>
        public bool IsOpen
        {
            get => isOpen;
            set
            {
                bool opening = value && !isOpen;
                isOpen = value;
                if (opening)
                    Opened?.Invoke(this, EventArgs.Empty);
            }
        }

        public UIElement Child
        {
            get => child;
            set { UIElementCollection.SetParent(child, null); child = value; UIElementCollection.SetParent(value, this); }
        }

        internal override IEnumerable<object> LogicalChildren => child != null ? new object[] { child } : Array.Empty<object>();
    }
}
