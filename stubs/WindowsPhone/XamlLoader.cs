// Stand-in of the phone platform: Silverlight's XAML reader, as Application.LoadComponent uses it.
// It builds the element tree onto the component, converts attribute values to the property's
// type, keeps attached properties, fills x:Name and x:Key, looks up {StaticResource} and wires
// events to the component's handlers. {Binding} stays unevaluated.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    internal class XamlLoader
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] PresentationNamespaces = { "System.Windows", "System.Windows.Controls", "System.Windows.Shapes", "System.Windows.Media" };
        // The property that an element's children go into, the first of these it has.
        private static readonly string[] ContentProperties = { "Children", "Items", "Buttons", "Series", "Setters", "Content" };

        private readonly object component;
        private readonly Dictionary<string, object> names = new Dictionary<string, object>();
        // The elements being built, innermost last: where {StaticResource} looks first.
        private readonly List<object> ancestors = new List<object>();

        private XamlLoader(object component) { this.component = component; }

        internal static void Load(object component, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString;
            path = path.Substring(path.IndexOf(";component/", StringComparison.Ordinal) + ";component/".Length);
            var loader = new XamlLoader(component);
            if (component is FrameworkElement element) element.NameScope = loader.names;
            loader.Fill(component, Read(component.GetType().Assembly, path));
        }

        internal static XElement Read(Assembly assembly, string path)
        {
            using (Stream stream = assembly.GetManifestResourceStream(path.TrimStart('/')))
            {
                if (stream == null) throw new IOException("No XAML resource " + path + " in " + assembly.GetName().Name);
                return XDocument.Load(stream).Root;
            }
        }

        private void Fill(object target, XElement element)
        {
            ancestors.Add(target);
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string name = attribute.Name.LocalName;
                if (attribute.Name.Namespace == X)
                {
                    if (name != "Name") continue;
                    // A repeated x:Name silently replaces the earlier element here, where
                    // Silverlight rejects a duplicate name in one namescope with a
                    // XamlParseException.
                    names[attribute.Value] = target;
                    ((FrameworkElement)target).Name = attribute.Value;
                }
                else if (name.Contains('.'))
                {
                    Type owner = Resolve(attribute.Name.Namespace.GetName(name.Substring(0, name.IndexOf('.'))));
                    var property = (DependencyProperty)owner.GetField(name.Substring(name.IndexOf('.') + 1) + "Property").GetValue(null);
                    ((DependencyObject)target).SetValue(property, Convert(attribute.Value, property.PropertyType));
                }
                else if (target.GetType().GetEvent(name) is EventInfo handler)
                {
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, component, attribute.Value));
                }
                else if (!attribute.Value.StartsWith("{Binding", StringComparison.Ordinal))
                {
                    PropertyInfo property = target.GetType().GetProperty(name)
                        ?? throw new InvalidOperationException(target.GetType().Name + " has no property " + name);
                    property.SetValue(target, Convert(attribute.Value, property.PropertyType));
                }
            }
            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                if (name.Contains('.'))
                {
                    PropertyInfo property = target.GetType().GetProperty(name.Substring(name.IndexOf('.') + 1));
                    foreach (XElement item in child.Elements()) Add(target, property, item);
                }
                else
                {
                    // Children go into the first property from the fixed list that the type has,
                    // whereas Silverlight picks the type's ContentProperty attribute.
                    Add(target, ContentProperties.Select(p => target.GetType().GetProperty(p)).First(p => p != null), child);
                }
            }
            ancestors.RemoveAt(ancestors.Count - 1);
        }

        private void Add(object target, PropertyInfo property, XElement element)
        {
            object value = Activator.CreateInstance(Resolve(element.Name));
            Fill(value, element);
            object current = property.GetValue(target);
            if (current is ResourceDictionary resources) resources[element.Attribute(X + "Key").Value] = value;
            else if (current is IList list) list.Add(value);
            else property.SetValue(target, value);
        }

        private Type Resolve(XName name)
        {
            string space = name.NamespaceName;
            IEnumerable<string> spaces = space.StartsWith("clr-namespace:", StringComparison.Ordinal)
                ? new[] { space.Substring("clr-namespace:".Length).Split(';')[0] } : PresentationNamespaces;
            foreach (string candidate in spaces)
            {
                Type type = typeof(XamlLoader).Assembly.GetType(candidate + "." + name.LocalName)
                    ?? component.GetType().Assembly.GetType(candidate + "." + name.LocalName);
                if (type != null) return type;
            }
            // An unknown type throws InvalidOperationException here, where Silverlight's reader
            // raises XamlParseException.
            throw new InvalidOperationException("Unknown XAML type " + name);
        }

        private object Convert(string value, Type type)
        {
            if (value.StartsWith("{StaticResource ", StringComparison.Ordinal)) return Lookup(value.Substring(16).TrimEnd('}').Trim());
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(object)) return value;
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(Uri)) return new Uri(value, UriKind.RelativeOrAbsolute);
            if (type == typeof(Brush)) return new SolidColorBrush(value);
            if (type == typeof(ImageSource)) return new BitmapImage(new Uri(value, UriKind.RelativeOrAbsolute));
            if (type == typeof(FontFamily)) return new FontFamily(value);
            if (type == typeof(Thickness))
            {
                double[] n = value.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                return n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1], n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private object Lookup(string key)
        {
            for (int i = ancestors.Count - 1; i >= 0; i--)
            {
                if (ancestors[i] is FrameworkElement element && element.Resources.TryGetValue(key, out object value)) return value;
            }
            return Application.Current.Resources.TryGetValue(key, out object resource) ? resource
                : throw new InvalidOperationException("No resource " + key);
        }
    }
}
