// Stand-in for the phone platform: the XAML reader behind Application.LoadComponent.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// Creates the elements of a XAML file and fills the root component with them: attributes,
    /// property elements, content, names, resources and event handlers.
    /// </summary>
    internal class XamlLoader
    {
        const string XamlNs = "http://schemas.microsoft.com/winfx/2006/xaml";
        const string PresentationNs = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        static readonly string[] PresentationClrNs =
        {
            "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Shapes",
            "System.Windows.Media", "System.Windows.Media.Imaging", "System.Windows.Media.Animation",
        };

        readonly object component;
        readonly Dictionary<string, object> names = new Dictionary<string, object>();

        internal XamlLoader(object component) { this.component = component; }

        internal static string ClassOf(Stream xaml) => (string)XDocument.Load(xaml).Root.Attribute(XName.Get("Class", XamlNs));

        internal void Load(Stream xaml)
        {
            if (component is FrameworkElement fe)
                fe.NameScope = names;
            Fill(component, XDocument.Load(xaml).Root);
        }

        object Create(XElement el)
        {
            object obj = Activator.CreateInstance(ResolveType(el.Name.NamespaceName, el.Name.LocalName));
            Fill(obj, el);
            return obj;
        }

        void Fill(object obj, XElement el)
        {
            Type type = obj.GetType();
            foreach (XAttribute attr in el.Attributes())
            {
                if (attr.IsNamespaceDeclaration)
                    continue;
                string name = attr.Name.LocalName;
                if (attr.Name.NamespaceName == XamlNs)
                {
                    if (name == "Name")
                        SetName(obj, attr.Value);
                    continue;
                }
                if (name.Contains('.'))
                {
                    SetAttached(obj, attr.Name.NamespaceName.Length > 0 ? attr.Name.NamespaceName : el.Name.NamespaceName, name, attr.Value);
                    continue;
                }
                if (attr.Name.NamespaceName.Length > 0)
                    continue;   // designer-only attributes (d:, mc:)
                // An attribute that is not Name, an event, a writable property or a handler name
                // is dropped without error, while Silverlight's XAML parser rejects an unknown
                // member.
                if (name == "Name")
                    SetName(obj, attr.Value);
                else if (type.GetEvent(name) is EventInfo evt)
                    Hook(obj, evt, attr.Value);
                else if (type.GetProperty(name) is PropertyInfo prop && prop.CanWrite)
                    prop.SetValue(obj, Convert(attr.Value, prop.PropertyType));
                else if (HandlerMethod(attr.Value) != null)
                    throw new InvalidOperationException(type.Name + " has no event " + name + " for " + attr.Value);
                // any other attribute is a plain visual one that nothing reads
            }

            foreach (XElement child in el.Elements())
            {
                if (child.Name.LocalName.Contains('.'))
                    SetPropertyElement(obj, child);
                else
                    AddContent(obj, Create(child));
            }
        }

        void SetName(object obj, string name)
        {
            names[name] = obj;
            if (obj is FrameworkElement fe)
                fe.Name = name;
        }

        MethodInfo HandlerMethod(string name) =>
            component.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        void Hook(object obj, EventInfo evt, string handler)
        {
            MethodInfo method = HandlerMethod(handler)
                ?? throw new InvalidOperationException(component.GetType().Name + " has no method " + handler + " for " + evt.Name);
            evt.AddEventHandler(obj, Delegate.CreateDelegate(evt.EventHandlerType, component, method));
        }

        void SetAttached(object obj, string ns, string name, string value)
        {
            string[] parts = name.Split('.');
            Type owner = TryResolveType(ns, parts[0]);
            MethodInfo setter = owner?.GetMethod("Set" + parts[1], BindingFlags.Static | BindingFlags.Public);
            if (setter != null)
                setter.Invoke(null, new[] { obj, Convert(value, setter.GetParameters()[1].ParameterType) });
        }

        void SetPropertyElement(object obj, XElement propEl)
        {
            PropertyInfo prop = obj.GetType().GetProperty(propEl.Name.LocalName.Split('.')[1])
                ?? throw new InvalidOperationException(obj.GetType().Name + " has no property " + propEl.Name.LocalName);
            object current = prop.GetValue(obj);
            foreach (XElement child in propEl.Elements())
            {
                object value = Create(child);
                if (current is ResourceDictionary resources)
                    resources[(string)child.Attribute(XName.Get("Key", XamlNs))] = value;
                else if (current is IList list)
                    list.Add(value);
                else
                    prop.SetValue(obj, value);
            }
        }

        static void AddContent(object parent, object child)
        {
            switch (parent)
            {
                case Panel panel: panel.Children.Add((UIElement)child); break;
                case Popup popup: popup.Child = (UIElement)child; break;
                case ItemsControl items: items.Items.Add(child); break;
                case ContentControl content: content.Content = child; break;
                case Microsoft.Phone.Shell.ApplicationBar bar: bar.Buttons.Add(child); break;
                default: throw new InvalidOperationException(parent.GetType().Name + " takes no content");
            }
        }

        Type ResolveType(string ns, string name) =>
            TryResolveType(ns, name) ?? throw new InvalidOperationException("unknown XAML type " + name);

        Type TryResolveType(string ns, string name)
        {
            IEnumerable<string> clrNamespaces = ns == PresentationNs
                ? PresentationClrNs
                : new[] { ns.Split(';')[0].Replace("clr-namespace:", "") };
            Assembly[] assemblies = { typeof(XamlLoader).Assembly, component.GetType().Assembly };
            return clrNamespaces.SelectMany(n => assemblies.Select(a => a.GetType(n + "." + name))).FirstOrDefault(t => t != null);
        }

        object Convert(string text, Type type)
        {
            // Looks only in Application.Current.Resources, so a key held in a page's or element's
            // own Resources is not found here and the dictionary throws KeyNotFoundException;
            // Silverlight searches the element's ancestors first.
            if (text.StartsWith("{StaticResource "))
                return Application.Current.Resources[text.Substring(16).TrimEnd('}').Trim()];
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(string) || target == typeof(object))
                return text;
            if (target == typeof(double))
                return double.Parse(text, CultureInfo.InvariantCulture);
            if (target == typeof(int))
                return int.Parse(text, CultureInfo.InvariantCulture);
            if (target == typeof(bool))
                return bool.Parse(text);
            if (target.IsEnum)
                return Enum.Parse(target, text, true);
            if (target == typeof(Thickness))
            {
                double[] v = text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                return v.Length == 1 ? new Thickness(v[0]) : new Thickness(v[0], v[1], v[2], v[3]);
            }
            if (target == typeof(Brush))
                return new SolidColorBrush(ParseColor(text));
            if (target == typeof(FontWeight))
                return typeof(FontWeights).GetProperty(text).GetValue(null);
            if (target == typeof(FontFamily))
                return new FontFamily(text);
            if (target == typeof(Uri))
                return new Uri(text, UriKind.RelativeOrAbsolute);
            if (target == typeof(ImageSource))
                return new BitmapImage(new Uri(text, UriKind.RelativeOrAbsolute));
            // Text for any type not listed above throws NotSupportedException, where Silverlight's
            // type converters accept more types, such as Point or Color.
            throw new NotSupportedException("XAML value '" + text + "' for " + type.Name);
        }

        static Color ParseColor(string text)
        {
            if (!text.StartsWith("#"))
                return (Color)typeof(Colors).GetProperty(text).GetValue(null);
            uint argb = uint.Parse(text.Substring(1), NumberStyles.HexNumber);
            if (text.Length == 7)
                argb |= 0xFF000000;
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }
    }
}
