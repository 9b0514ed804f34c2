// Stand-in for the Android host's layout inflater (Android.Views.LayoutInflater): builds real view trees from the app's layout XML files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Util
{
    // The attributes of one layout element.
    public sealed class AttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly List<(string Ns, string Prefix, string Name, string Value)> items = new List<(string, string, string, string)>();

        public AttributeSet(XElement element)
        {
            foreach (var a in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                var ns = a.Name.NamespaceName;
                items.Add((ns, ns == "" ? "" : element.GetPrefixOfNamespace(a.Name.Namespace) ?? "", a.Name.LocalName, a.Value));
            }
            Map = new AttributeMap(this);
        }
        public AttributeSet(IDictionary<string, string> values)
        {
            foreach (var kv in values)
            {
                int c = kv.Key.IndexOf(':');
                var prefix = c < 0 ? "" : kv.Key.Substring(0, c);
                items.Add((prefix == "android" ? AttributeMap.AndroidNs : prefix, prefix, c < 0 ? kv.Key : kv.Key.Substring(c + 1), kv.Value));
            }
            Map = new AttributeMap(this);
        }

        internal AttributeMap Map { get; }
        public int AttributeCount => items.Count;
        public string GetAttributeName(int index) => items[index].Prefix == "" ? items[index].Name : items[index].Prefix + ":" + items[index].Name;
        public string GetAttributeNamespace(int index) => items[index].Ns;
        public string GetAttributeValue(int index) => items[index].Value;
        public string GetAttributeValue(string namespaceUri, string name)
        {
            foreach (var i in items)
                if (i.Name == name && (namespaceUri == null || i.Ns == namespaceUri || i.Prefix == namespaceUri)) return i.Value;
            return null;
        }
        public int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue)
        {
            var v = GetAttributeValue(namespaceUri, attribute);
            var id = v == null ? 0 : Resources.Shared.ResolveReference(v);
            return id == 0 ? defaultValue : id;
        }
        public bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue)
        {
            var v = GetAttributeValue(namespaceUri, attribute);
            // Only the exact text "true" reads as true here. Android's boolean conversion also
            // accepts "1" and "TRUE".
            return v == null ? defaultValue : v == "true";
        }
        public int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue)
        {
            var v = GetAttributeValue(namespaceUri, attribute);
            // Only decimal text parses, and anything else falls back to the default. Android's
            // integer conversion also reads hexadecimal forms such as "0x1F" and "#1F".
            return int.TryParse(v, out var n) ? n : defaultValue;
        }
        public string IdAttribute => GetAttributeValue(AttributeMap.AndroidNs, "id");
        public override string ToString() => string.Join(" ", Enumerable.Range(0, items.Count).Select(i => GetAttributeName(i) + "=\"" + items[i].Value + "\""));
    }

    // Reads attribute values by local name (android: first) and resolves resource references.
    public sealed class AttributeMap
    {
        public const string AndroidNs = "http://schemas.android.com/apk/res/android";
        readonly IAttributeSet attrs;
        internal AttributeMap(IAttributeSet attrs) { this.attrs = attrs; }
        internal AttributeMap(XElement e) : this(new AttributeSet(e)) { }

        public string Value(string localName) => attrs.GetAttributeValue(AndroidNs, localName) ?? attrs.GetAttributeValue(null, localName);

        // "@+id/x", "@id/x", "@android:id/x", "@layout/x" ... to an id; ids missing from R.txt get a new one.
        public int? Reference(string localName)
        {
            var v = Value(localName);
            if (v == null || !v.StartsWith("@")) return null;
            var res = Resources.Shared;
            var id = res.ResolveReference(v);
            if (id == 0 && v.Contains("id/")) id = res.NewId(v.Substring(v.IndexOf('/') + 1));
            return id;
        }

        public string Text(string value)
        {
            if (value == null || !value.StartsWith("@") || value.StartsWith("@+")) return value;
            if (value.StartsWith("@android:string/")) return value.Substring(16) switch { "ok" => "OK", "cancel" => "Cancel", "yes" => "Yes", "no" => "No", var s => s };
            var res = Resources.Shared;
            var id = res.ResolveReference(value);
            return id == 0 ? value : res.TryGetEntry(id, out var type, out _) && type == "string" ? res.GetString(id) : res.ResolveText(value);
        }

        public Drawable Drawable(string value)
        {
            if (string.IsNullOrEmpty(value)) return null;
            if (value.StartsWith("#")) return new ColorDrawable(Color.ParseColor(value));
            var res = Resources.Shared;
            var id = res.ResolveReference(value);
            return id == 0 ? null : res.GetDrawable(id);
        }

        public Android.Graphics.Color? ColorValue(string value)
        {
            if (string.IsNullOrEmpty(value)) return null;
            if (value.StartsWith("#")) return Android.Graphics.Color.ParseColor(value);
            var res = Resources.Shared;
            var id = res.ResolveReference(value);
            if (id == 0 || !res.TryGetEntry(id, out var type, out _) || type != "color") return null;
            try { return res.GetColor(id); } catch (Resources.NotFoundException) { return null; }
        }
    }

    public static class AttributeSetExtensions
    {
        public static AttributeMap AsMap(this IAttributeSet attrs) => attrs is AttributeSet a ? a.Map : new AttributeMap(attrs ?? new AttributeSet(new Dictionary<string, string>()));
    }
}

namespace Android.Views
{
    public class InflateException : Java.Lang.RuntimeException { public InflateException(string message) : base(message) { } }

    public class LayoutInflater : Java.Lang.Object
    {
        public interface IFactory : IJavaObject { View OnCreateView(string name, Context context, IAttributeSet attrs); }

        // Called for every view the inflater creates, with its attributes (a hook for binding layers and hosts).
        public static event Action<View, IAttributeSet> ViewCreated;

        protected LayoutInflater(Context context) { Context = context; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public static LayoutInflater FromContext(Context context) => From(context);
        public virtual LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(newContext) { Factory = Factory };

        public Context Context { get; }
        public IFactory Factory { get; set; }

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var element = LoadLayout(resource);
            // As in Android, a <merge> root needs a root view group with attachToRoot true;
            // otherwise an InflateException is thrown.
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(element, root);
                return root;
            }
            var attrs = new AttributeSet(element);
            var view = CreateView(element, attrs);
            ViewGroup.LayoutParams lp = null;
            if (root != null)
            {
                lp = root.GenerateLayoutParams(attrs);
                if (!attachToRoot) view.LayoutParameters = lp;
            }
            InflateChildren(element, view as ViewGroup);
            view.FinishInflate();
            if (root != null && attachToRoot) { root.AddView(view, lp); return root; }
            return view;
        }

        // The layout's root element: the app's layout file, or a framework item layout.
        static XElement LoadLayout(int resource)
        {
            // These framework item layouts become a bare TextView with only the text1 id and
            // sizes. Android's own layouts also set text appearance, padding and similar styling.
            if (resource == Android.Resource.Layout.SimpleSpinnerItem || resource == Android.Resource.Layout.SimpleSpinnerDropDownItem || resource == Android.Resource.Layout.SimpleListItem1)
                return XElement.Parse("<TextView xmlns:android=\"" + AttributeMap.AndroidNs + "\" android:id=\"@android:id/text1\" android:layout_width=\"match_parent\" android:layout_height=\"wrap_content\" />");
            var path = Resources.Shared.GetFilePath(resource) ?? throw new Resources.NotFoundException("Resource ID #0x" + resource.ToString("x"));
            return XDocument.Load(path).Root;
        }

        void InflateChildren(XElement parentElement, ViewGroup parent)
        {
            if (parent == null) return;
            foreach (var e in parentElement.Elements())
            {
                switch (e.Name.LocalName)
                {
                    case "requestFocus": parent.RequestFocus(); continue;
                    // A <tag> element is skipped. On Android it sets a keyed tag on the parent
                    // view.
                    case "tag": continue;
                    case "include": Include(e, parent); continue;
                    case "merge": continue;
                }
                var attrs = new AttributeSet(e);
                // A <fragment> element becomes an empty FrameLayout that gets none of the
                // element's id. On Android the activity's factory builds a real fragment and its
                // view in this place.
                var view = e.Name.LocalName == "fragment" ? Placeholder(attrs, typeof(FrameLayout)) : CreateView(e, attrs);
                var lp = parent.GenerateLayoutParams(attrs);
                InflateChildren(e, view as ViewGroup);
                view.FinishInflate();
                parent.AddView(view, lp);
            }
        }

        void Include(XElement include, ViewGroup parent)
        {
            var a = new AttributeMap(include);
            var layout = a.Value("layout") ?? include.Attribute("layout")?.Value;
            var id = layout == null ? 0 : Resources.Shared.ResolveReference(layout);
            if (id == 0) throw new InflateException("You must specify a valid layout reference in <include>: " + layout);
            var element = LoadLayout(id);
            if (element.Name.LocalName == "merge") { InflateChildren(element, parent); return; }
            var attrs = new AttributeSet(element);
            var view = CreateView(element, attrs);
            if (a.Reference("id") is int includeId && includeId != 0) view.Id = includeId;
            var vis = a.Value("visibility");
            if (vis != null) view.Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            var includeAttrs = new AttributeSet(include);
            var lp = parent.GenerateLayoutParams(a.Value("layout_width") != null && a.Value("layout_height") != null ? includeAttrs : attrs);
            InflateChildren(element, view as ViewGroup);
            view.FinishInflate();
            parent.AddView(view, lp);
        }

        View CreateView(XElement element, AttributeSet attrs)
        {
            var name = element.Name.LocalName == "view" ? (string)element.Attribute("class") : element.Name.LocalName;
            View view = Factory?.OnCreateView(name, Context, attrs);
            if (view == null)
            {
                var type = ViewTypes.Resolve(name);
                if (type == null)
                {
                    ViewTypes.WarnOnce(name);
                    // An unknown view class gets a View or FrameLayout placeholder and a one-time
                    // warning. Android instead throws an InflateException, because the class
                    // cannot be found.
                    return Placeholder(attrs, element.HasElements ? typeof(FrameLayout) : typeof(View));
                }
                view = Construct(type, attrs);
            }
            if (attrs.Map.Reference("id") is int id && id != 0 && view.Id != id) view.Id = id;
            ViewCreated?.Invoke(view, attrs);
            return view;
        }

        View Placeholder(AttributeSet attrs, Type type)
        {
            var view = Construct(type, attrs);
            ViewCreated?.Invoke(view, attrs);
            return view;
        }

        View Construct(Type type, IAttributeSet attrs)
        {
            var withAttrs = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
            try
            {
                if (withAttrs != null) return (View)withAttrs.Invoke(new object[] { Context, attrs });
                // The fallback to a (Context) constructor goes beyond Android. Android requires
                // the (Context, AttributeSet) constructor and fails inflation without it.
                var plain = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context) }, null)
                    ?? throw new InflateException("Error inflating class " + type.FullName + ": no (Context, IAttributeSet) or (Context) constructor");
                return (View)plain.Invoke(new object[] { Context });
            }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }
    }

    // Maps layout tags to view types: short names to Android.Widget/Views/Webkit, others to a .NET type
    // name found case-insensitively in the loaded assemblies (Java package prefixes such as "com." may be dropped).
    internal static class ViewTypes
    {
        static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();
        static readonly HashSet<string> warned = new HashSet<string>();
        static Dictionary<string, Type> byName;
        static int assemblyCount;
        static bool loadedBeside;

        public static Type Resolve(string tag)
        {
            lock (cache)
            {
                if (cache.TryGetValue(tag, out var t)) return t;
                t = Find(tag);
                if (t == null && !loadedBeside) { LoadBeside(); t = Find(tag); }
                if (t != null) cache[tag] = t;
                return t;
            }
        }

        public static void WarnOnce(string tag)
        {
            lock (warned) if (warned.Add(tag)) Console.Error.WriteLine("[inflate] no view type for <" + tag + ">; a placeholder stands in");
        }

        static Type Find(string tag)
        {
            var names = Index();
            if (!tag.Contains('.'))
            {
                foreach (var ns in new[] { "android.widget.", "android.views.", "android.webkit." })
                    if (names.TryGetValue(ns + tag.ToLowerInvariant(), out var t)) return t;
                return null;
            }
            var parts = tag.Replace('$', '+').Split('.');
            for (int skip = 0; parts.Length - skip >= 2; skip++)
                if (names.TryGetValue(string.Join(".", parts.Skip(skip)).ToLowerInvariant(), out var t)) return t;
            return null;
        }

        static Dictionary<string, Type> Index()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (byName != null && assemblies.Length == assemblyCount) return byName;
            var map = new Dictionary<string, Type>();
            foreach (var asm in assemblies)
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); } catch { continue; }
                foreach (var type in types)
                    if (type.FullName != null && !type.IsAbstract && typeof(View).IsAssignableFrom(type))
                        map.TryAdd(type.FullName.ToLowerInvariant(), type);
            }
            assemblyCount = assemblies.Length;
            return byName = map;
        }

        static void LoadBeside()
        {
            loadedBeside = true;
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name), StringComparer.OrdinalIgnoreCase);
            foreach (var dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                var name = System.IO.Path.GetFileNameWithoutExtension(dll);
                if (loaded.Contains(name) || name.StartsWith("System.") || name.StartsWith("Microsoft.")) continue;
                try { Assembly.LoadFrom(dll); } catch { }
            }
        }
    }
}
