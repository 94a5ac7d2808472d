// Stand-in for the phone's XAML reader (Application.LoadComponent) and for finding the page class that
// a navigation URI names. It reads the XAML that the app embeds (build/Xaml.targets), creates each
// element by reflection, sets attributes (converted from text), property elements, attached properties
// (Owner.SetX), {StaticResource key}, x:Key and x:Name, adds children to the content property, and
// hooks each event attribute to the root object's method of that name. Only what the project's XAML uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace WindowsPhone.Xaml
{
    public static class XamlLoader
    {
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] DefaultNamespaces =
        {
            "System.Windows.Controls", "System.Windows", "System.Windows.Media", "System.Windows.Media.Animation",
            "System.Windows.Shapes", "System.Windows.Documents", "Microsoft.Phone.Controls",
        };
        /// <summary>
        /// Only these three theme resources exist here, each with one fixed value. On the phone,
        /// theme resources come from the system and follow the user's theme, so
        /// PhoneForegroundBrush is black under the light theme rather than always white.
        /// </summary>
        private static readonly Dictionary<string, object> Theme = new Dictionary<string, object>
        {
            { "PhoneFontFamilyNormal", new FontFamily("Segoe WP") },
            { "PhoneFontSizeNormal", 20.0 },
            { "PhoneForegroundBrush", new SolidColorBrush(Colors.White) },
        };

        private class Context
        {
            public object Root;
            public Assembly Local;
            public Dictionary<string, object> Names = new Dictionary<string, object>();
        }

        /// <summary>The class (x:Class) of the XAML that a navigation URI names, e.g. "/Login/Login.xaml?x=1".</summary>
        public static Type PageType(Uri uri)
        {
            Assembly app = Application.Current.GetType().Assembly;
            XElement root = Read(app, ResourcePath(uri));
            XAttribute cls = root == null ? null : root.Attribute(X + "Class");
            if (cls == null)
            {
                throw new InvalidOperationException("No XAML was found at the location '" + uri.OriginalString + "'.");
            }
            return app.GetType(cls.Value, true);
        }

        public static void LoadComponent(object component, Uri uri)
        {
            string text = uri.OriginalString;
            Assembly assembly = component.GetType().Assembly;
            int at = text.IndexOf(";component/", StringComparison.Ordinal);
            if (at > 0)
            {
                string name = text.Substring(0, at).TrimStart('/');
                assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name) ?? Assembly.Load(name);
            }
            XElement root = Read(assembly, ResourcePath(uri));
            if (root == null)
            {
                throw new IOException("No XAML resource for " + text);
            }
            Context context = new Context { Root = component, Local = component.GetType().Assembly };
            Build(root, component, context);
            FrameworkElement element = component as FrameworkElement;
            if (element != null)
            {
                element.NameScope = context.Names;
            }
        }

        private static string ResourcePath(Uri uri)
        {
            string path = uri.OriginalString;
            int cut = path.IndexOfAny(new[] { '?', '#' });
            path = cut >= 0 ? path.Substring(0, cut) : path;
            int at = path.IndexOf(";component/", StringComparison.Ordinal);
            path = at >= 0 ? path.Substring(at + ";component/".Length) : path;
            return path.TrimStart('/');
        }

        private static XElement Read(Assembly assembly, string path)
        {
            string name = assembly.GetManifestResourceNames()
                .FirstOrDefault(n => string.Equals(n.Replace('\\', '/'), path, StringComparison.OrdinalIgnoreCase));
            if (name == null)
            {
                return null;
            }
            using (Stream stream = assembly.GetManifestResourceStream(name))
            {
                return XDocument.Load(stream).Root;
            }
        }

        private static object Build(XElement element, object instance, Context context)
        {
            Type type = instance != null ? instance.GetType() : ResolveType(element.Name, context);
            if (instance == null)
            {
                if (type == typeof(DataTemplate))
                {
                    return new DataTemplate { Xaml = string.Concat(element.Nodes()) };
                }
                if (!element.HasElements && !element.Attributes().Any(a => a.Name.Namespace != X && !a.IsNamespaceDeclaration)
                    && (type.IsPrimitive || type == typeof(string)))
                {
                    return Convert(element.Value, type, context);
                }
                instance = Activator.CreateInstance(type);
            }
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.IsNamespaceDeclaration)
                {
                    continue;
                }
                if (attribute.Name.Namespace == X)
                {
                    if (attribute.Name.LocalName == "Name")
                    {
                        context.Names[attribute.Value] = instance;
                        if (Property(instance.GetType(), "Name") != null)
                        {
                            SetProperty(instance, "Name", attribute.Value, context);
                        }
                    }
                    continue;
                }
                string name = attribute.Name.LocalName;
                int dot = name.IndexOf('.');
                if (dot > 0)
                {
                    XNamespace ns = attribute.Name.Namespace == XNamespace.None ? element.GetDefaultNamespace() : attribute.Name.Namespace;
                    SetAttached(ResolveType(ns + name.Substring(0, dot), context), name.Substring(dot + 1), instance,
                        Value(attribute.Value, null, context), context);
                    continue;
                }
                EventInfo ev = type.GetEvent(name);
                if (ev != null)
                {
                    MethodInfo handler = context.Root.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    ev.AddEventHandler(instance, Delegate.CreateDelegate(ev.EventHandlerType, context.Root, handler));
                    continue;
                }
                SetProperty(instance, name, attribute.Value, context);
            }
            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                int dot = name.IndexOf('.');
                if (dot < 0)
                {
                    AddContent(instance, Build(child, null, context));
                    continue;
                }
                Type owner = ResolveType(child.Name.Namespace + name.Substring(0, dot), context);
                string propertyName = name.Substring(dot + 1);
                if (!owner.IsInstanceOfType(instance))
                {
                    SetAttached(owner, propertyName, instance, Build(child.Elements().Single(), null, context), context);
                    continue;
                }
                PropertyInfo property = Property(type, propertyName);
                object current = property.GetValue(instance, null);
                foreach (XElement item in child.Elements())
                {
                    object value = Build(item, null, context);
                    if (current is ResourceDictionary)
                    {
                        XAttribute key = item.Attribute(X + "Key") ?? item.Attribute(X + "Name");
                        ((ResourceDictionary)current).Add(key.Value, value);
                    }
                    else if (current is IList && (!property.CanWrite || !property.PropertyType.IsInstanceOfType(value)))
                    {
                        ((IList)current).Add(value);
                    }
                    else
                    {
                        property.SetValue(instance, value, null);
                    }
                }
            }
            return instance;
        }

        private static void AddContent(object instance, object value)
        {
            foreach (string name in new[] { "Children", "Items", "Setters", "Blocks", "Inlines" })
            {
                PropertyInfo list = Property(instance.GetType(), name);
                IList items = list == null ? null : list.GetValue(instance, null) as IList;
                if (items != null)
                {
                    items.Add(value);
                    return;
                }
            }
            foreach (string name in new[] { "Content", "Child" })
            {
                PropertyInfo single = Property(instance.GetType(), name);
                if (single != null)
                {
                    single.SetValue(instance, value, null);
                    return;
                }
            }
            throw new NotSupportedException(instance.GetType().Name + " takes no content");
        }

        private static PropertyInfo Property(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                {
                    return property;
                }
            }
            return null;
        }

        private static void SetProperty(object instance, string name, string text, Context context)
        {
            PropertyInfo property = Property(instance.GetType(), name);
            if (property == null)
            {
                throw new NotSupportedException(instance.GetType().Name + " has no property " + name);
            }
            property.SetValue(instance, Value(text, property.PropertyType, context), null);
        }

        private static void SetAttached(Type owner, string name, object instance, object value, Context context)
        {
            MethodInfo setter = owner.GetMethod("Set" + name, BindingFlags.Public | BindingFlags.Static);
            if (setter == null)
            {
                throw new NotSupportedException(owner.Name + " has no attached property " + name);
            }
            Type parameter = setter.GetParameters()[1].ParameterType;
            setter.Invoke(null, new[] { instance, value is string ? Convert((string)value, parameter, context) : value });
        }

        /// <summary>An attribute's value: a {StaticResource}, or the text converted to type (kept as text when type is null).</summary>
        private static object Value(string text, Type type, Context context)
        {
            if (text.StartsWith("{StaticResource ", StringComparison.Ordinal))
            {
                string key = text.Substring(16).TrimEnd('}').Trim();
                FrameworkElement root = context.Root as FrameworkElement;
                // Lookup checks only the root's Resources, then the application's, then Theme;
                // Silverlight's parser also searches the Resources of the elements that enclose
                // the one using the key.
                object value = root != null && root.Resources.Contains(key) ? root.Resources[key]
                    : Application.Current != null && Application.Current.Resources.Contains(key) ? Application.Current.Resources[key]
                    : Theme.ContainsKey(key) ? Theme[key] : null;
                if (value == null)
                {
                    // A missing key throws KeyNotFoundException here, where Silverlight's parser
                    // raises a XamlParseException with this message.
                    throw new KeyNotFoundException("Cannot find a Resource with the Name/Key " + key);
                }
                return value;
            }
            return type == null ? text : Convert(text, type, context);
        }

        private static object Convert(string text, Type type, Context context)
        {
            Type inner = Nullable.GetUnderlyingType(type);
            if (inner != null)
            {
                return Convert(text, inner, context);
            }
            text = text.Trim();
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            if (type == typeof(double) && text == "Auto")
            {
                return double.NaN;
            }
            if (type.IsPrimitive)
            {
                return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(Thickness))
            {
                double[] n = text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                return n.Length == 1 ? new Thickness(n[0]) : new Thickness(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(GridLength))
            {
                if (text == "Auto")
                {
                    return GridLength.Auto;
                }
                if (text.EndsWith("*", StringComparison.Ordinal))
                {
                    return new GridLength(text == "*" ? 1 : double.Parse(text.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star);
                }
                return new GridLength(double.Parse(text, CultureInfo.InvariantCulture), GridUnitType.Pixel);
            }
            if (type == typeof(Duration))
            {
                return new Duration(TimeSpan.Parse(text, CultureInfo.InvariantCulture));
            }
            if (type == typeof(Color))
            {
                return ToColor(text);
            }
            if (type.IsAssignableFrom(typeof(SolidColorBrush)))
            {
                return new SolidColorBrush(ToColor(text));
            }
            if (type == typeof(Uri))
            {
                return new Uri(text, UriKind.RelativeOrAbsolute);
            }
            if (type.IsAssignableFrom(typeof(BitmapImage)))
            {
                return new BitmapImage(new Uri(text, UriKind.RelativeOrAbsolute));
            }
            if (type == typeof(FontFamily))
            {
                return new FontFamily(text);
            }
            if (type == typeof(FontWeight))
            {
                return typeof(FontWeights).GetProperty(text).GetValue(null, null);
            }
            if (type == typeof(Type))
            {
                // A type name is looked up only in the default XAML namespace, so a prefixed name
                // such as local:Item is not resolved here, as it is by Silverlight.
                return ResolveType(XNamespace.Get(Presentation) + text, context);
            }
            throw new NotSupportedException("Cannot convert '" + text + "' to " + type.Name);
        }

        private static Color ToColor(string text)
        {
            if (text.StartsWith("#", StringComparison.Ordinal))
            {
                uint argb = uint.Parse(text.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                if (text.Length == 7)
                {
                    argb |= 0xFF000000;
                }
                return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
            }
            PropertyInfo named = typeof(Colors).GetProperty(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (named == null)
            {
                throw new NotSupportedException("Unknown colour " + text);
            }
            return (Color)named.GetValue(null, null);
        }

        /// <summary>The default XAML namespace is the stand-in's System.Windows.*; clr-namespace:N;assembly=A is N in
        /// the stand-in (any phone assembly), in the core library (mscorlib), or in the component's assembly (no A).</summary>
        private static Type ResolveType(XName name, Context context)
        {
            Assembly standIn = typeof(XamlLoader).Assembly;
            string ns = name.NamespaceName;
            Type type = null;
            if (ns == Presentation)
            {
                foreach (string clr in DefaultNamespaces)
                {
                    type = type ?? standIn.GetType(clr + "." + name.LocalName);
                }
            }
            else if (ns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                string[] parts = ns.Substring(14).Split(';');
                string assemblyName = parts.Length > 1 ? parts[1].Substring(parts[1].IndexOf('=') + 1) : null;
                Assembly assembly = assemblyName == null ? context.Local
                    : assemblyName == "mscorlib" ? typeof(object).Assembly : standIn;
                type = assembly.GetType(parts[0] + "." + name.LocalName);
            }
            if (type == null)
            {
                throw new NotSupportedException("Unknown XAML type " + name);
            }
            return type;
        }
    }
}
