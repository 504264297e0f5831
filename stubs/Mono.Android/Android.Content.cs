// Stand-in for Android.Content (+ .PM, .Res): contexts, intents, the package manager read from the app's manifest,
// and the app's resources read from its Resources folder through the registry AppResources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Uri = Android.Net.Uri;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { ClearTask = 0x8000, ClearTop = 0x4000000, NewTask = 0x10000000, SingleTop = 0x20000000 }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string NotificationService = "notification";
        protected Context() { }
        protected Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public Context ApplicationContext => Application.Context;
        public Resources Resources => Resources.App;
        public AssetManager Assets => AssetManager.App;
        public ContentResolver ContentResolver => ContentResolver.App;
        public PackageManager PackageManager => PackageManager.App;
        public string PackageName => AppResources.Manifest?.Attribute("package")?.Value;
        public Java.Lang.Object GetSystemService(string name) => Device.SystemService(name);
        // No receiver on the device listens for the app's broadcasts.
        public void SendBroadcast(Intent intent) { }
        // From a context that is not an activity, Android insists on NewTask.
        public virtual void StartActivity(Intent intent) => Device.StartActivity(intent, this as Activity, -1);
    }

    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver App = new ContentResolver();
        // The media store of the stand-in: a file or content uri resolves to its path (column "_data").
        public ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
            => new ListCursor(projection, projection.Select(c => c == "_data" ? uri.Path : null).ToArray());
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionInstallPackage = "android.intent.action.INSTALL_PACKAGE";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string ActionView = "android.intent.action.VIEW";
        internal const string ActionChooser = "android.intent.action.CHOOSER";
        Bundle _extras;

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(Context packageContext, System.Type type) { Component = type; }
        public Intent(Intent o)
        {
            Action = o.Action; Data = o.Data; Type = o.Type; Component = o.Component; Flags = o.Flags; Target = o.Target;
            if (o._extras != null) _extras = new Bundle(o._extras);
        }
        public string Action { get; private set; }
        public Uri Data { get; private set; }
        public string Type { get; private set; }
        public System.Type Component { get; private set; }
        public ActivityFlags Flags { get; private set; }
        internal Intent Target { get; private set; }
        // A copy, as on Android: changing it leaves the intent's own extras alone.
        public Bundle Extras => _extras == null ? null : new Bundle(_extras);
        Bundle E => _extras ??= new Bundle();

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Uri data) { Data = data; Type = null; return this; }
        public Intent SetType(string type) { Type = type; Data = null; return this; }
        public Intent SetDataAndType(Uri data, string type) { Data = data; Type = type; return this; }
        public Intent PutExtra(string name, string value) { E.PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { E.PutInt(name, value); return this; }
        public Intent PutExtra(string name, bool value) { E.PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { E.PutBundle(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { E.PutParcelable(name, value); return this; }
        public bool HasExtra(string name) => _extras != null && _extras.ContainsKey(name);
        public string GetStringExtra(string name) => _extras?.GetString(name);
        public Bundle GetBundleExtra(string name) => _extras?.GetBundle(name);
        public void RemoveExtra(string name) => _extras?.Remove(name);
        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser) { Target = new Intent(target) };

        public override string ToString() => "Intent {" + (Action != null ? " act=" + Action : "") + (Data != null ? " dat=" + Data : "")
            + (Type != null ? " typ=" + Type : "") + (Component != null ? " cmp=" + Component.Name : "") + (_extras != null ? " (has extras)" : "") + " }";
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum PackageInfoFlags { MatchDefaultOnly = 0x10000 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, ReverseLandscape = 8, ReversePortrait = 9 }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public int VersionCode { get; set; }
        public string VersionName { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object { }

    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager App = new PackageManager();

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        // Version name and code come from the app's AndroidManifest.xml.
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var m = AppResources.Manifest;
            if (m == null || m.Attribute("package")?.Value != packageName) throw new NameNotFoundException(packageName);
            XNamespace a = AppResources.AndroidNs;
            return new PackageInfo { PackageName = packageName, VersionCode = int.Parse(m.Attribute(a + "versionCode")?.Value ?? "0"), VersionName = m.Attribute(a + "versionName")?.Value };
        }

        /// <summary>
        /// Returns at most one ResolveInfo with nothing filled in and ignores the flags, whereas
        /// Android returns a filled-in entry for every matching activity.
        /// </summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
            => Device.Resolve(intent) == null ? new List<ResolveInfo>() : new List<ResolveInfo> { new ResolveInfo() };
    }
}

namespace Android.Content.Res
{
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

    public class Configuration : Java.Lang.Object
    {
        /// <summary>
        /// Fixed defaults, a portrait screen of 360 by 640 dp, that change only when the host sets
        /// them; Android fills these from the device.
        /// </summary>
        public Orientation Orientation { get; set; } = Orientation.Portrait;
        public int ScreenHeightDp { get; set; } = 640;
        public int ScreenWidthDp { get; set; } = 360;
    }

    public sealed class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager App = new AssetManager();
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(AppResources.AssetsFolder, fileName));
    }

    // The device's resources: one screen (host may change metrics and configuration) and the app's strings.
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources App = new Resources();

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message) { }
        }

        public Configuration Configuration { get; } = new Configuration();
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics
        {
            Density = 2f, DensityDpi = DisplayMetricsDensity.Xhigh, ScaledDensity = 2f, WidthPixels = 720, HeightPixels = 1280, Xdpi = 320f, Ydpi = 320f
        };
        public string GetString(int id) => AppResources.GetString(id);
        /// <summary>
        /// Any id that has a registered name yields a blank Drawable and no file is read, unlike
        /// Android, which loads the image the resource names.
        /// </summary>
        public Drawable GetDrawable(int id) => AppResources.NameOf(id) != null ? new Drawable() : throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
    }

    // The resource registry: the host points it at the app's folder (Resources/, Assets/, AndroidManifest.xml) and at the
    // app's generated Resource class, whose nested classes (Layout, Id, String, Drawable, ...) give every name its id.
    public static class AppResources
    {
        internal const string AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly Dictionary<string, Dictionary<string, int>> _ids = new Dictionary<string, Dictionary<string, int>>();
        static readonly Dictionary<(string Kind, int Id), string> _names = new Dictionary<(string, int), string>();
        static readonly Dictionary<string, int> _androidIds = new Dictionary<string, int> { ["content"] = 0x1020002, ["list"] = 0x102000a, ["text1"] = 0x1020014, ["home"] = 0x102002c };
        static Dictionary<string, string> _strings;
        static XElement _manifest;
        static int _nextId = 0x7f7f0000;

        public static Type ResourceClass { get; private set; }
        public static string ResourcesFolder { get; set; }
        public static string AssetsFolder { get; set; }
        public static string ManifestPath { get; set; }

        public static void Configure(string appFolder, Type resourceClass)
        {
            ResourcesFolder = Path.Combine(appFolder, "Resources");
            AssetsFolder = Path.Combine(appFolder, "Assets");
            ManifestPath = new[] { "AndroidManifest.xml", Path.Combine("Properties", "AndroidManifest.xml") }.Select(p => Path.Combine(appFolder, p)).FirstOrDefault(File.Exists)
                ?? Path.Combine(appFolder, "AndroidManifest.xml");
            lock (_ids)
            {
                ResourceClass = resourceClass;
                _ids.Clear(); _names.Clear(); _strings = null; _manifest = null;
                foreach (var kind in resourceClass.GetNestedTypes())
                    foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        Add(kind.Name.ToLowerInvariant(), f.Name, (int)f.GetValue(null));
            }
        }

        static void Add(string kind, string name, int id)
        {
            if (!_ids.TryGetValue(kind, out var map)) _ids[kind] = map = new Dictionary<string, int>();
            map[name] = id;
            _names[(kind, id)] = name;
        }

        // The id of Resource.<Kind>.<name>, or 0. Ids named by a layout (@+id/x) but absent from the class get a fresh id.
        public static int GetId(string kind, string name)
        {
            lock (_ids)
            {
                if (_ids.TryGetValue(kind, out var map) && map.TryGetValue(name, out var id)) return id;
                if (kind != "id") return 0;
                while (_names.Keys.Any(k => k.Id == _nextId)) _nextId++;
                Add(kind, name, _nextId);
                return _nextId++;
            }
        }

        // The name behind an id (the Resource field's name, of that kind if there are several), or null.
        public static string NameOf(int id, string kind = "id")
        {
            lock (_ids)
                return _names.TryGetValue((kind, id), out var n) ? n : _names.FirstOrDefault(p => p.Key.Id == id).Value ?? _androidIds.FirstOrDefault(p => p.Value == id).Key;
        }

        // Resolves @[+]id/x, @android:id/x, @string/x, @layout/x ... to an id.
        internal static int Reference(string value)
        {
            var m = Regex.Match(value ?? "", @"^@\+?(android:)?(\w+)/(\w+)$");
            if (!m.Success) return 0;
            if (m.Groups[1].Success) return _androidIds.TryGetValue(m.Groups[3].Value, out var a) ? a : 0;
            return GetId(m.Groups[2].Value, m.Groups[3].Value);
        }

        // The file of a layout, menu or drawable id under Resources/<kind>*/, whatever its extension.
        public static string FindFile(string kind, int id)
        {
            var name = NameOf(id, kind);
            if (name == null || ResourcesFolder == null || !Directory.Exists(ResourcesFolder)) return null;
            return Directory.GetDirectories(ResourcesFolder, kind + "*").OrderBy(d => d.Length)
                .SelectMany(Directory.GetFiles).FirstOrDefault(f => Path.GetFileName(f).Split('.')[0].Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        internal static string GetString(int id)
        {
            string name;
            lock (_ids) _names.TryGetValue(("string", id), out name);
            var s = name == null ? null : GetString(name);
            return s ?? throw new Resources.NotFoundException("String resource ID #0x" + id.ToString("x"));
        }

        // Reads <string name="..."> from Resources/values/*.xml, with Android's quoting, whitespace and escape rules.
        internal static string GetString(string name)
        {
            var strings = _strings;
            if (strings == null)
            {
                strings = new Dictionary<string, string>();
                var values = ResourcesFolder == null ? null : Path.Combine(ResourcesFolder, "values");
                if (values != null && Directory.Exists(values))
                    foreach (var f in Directory.GetFiles(values, "*.xml"))
                        foreach (var e in XDocument.Load(f).Root.Elements("string"))
                            strings[(string)e.Attribute("name")] = Unescape(e.Value);
                _strings = strings;
            }
            return strings.TryGetValue(name, out var s) ? s : null;
        }

        static string Unescape(string raw)
        {
            var s = raw.Trim();
            s = s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : Regex.Replace(s, @"\s+", " ");
            return Regex.Replace(s, @"\\(u[0-9a-fA-F]{4}|.)", m =>
            {
                var c = m.Groups[1].Value;
                return c.Length == 5 ? ((char)Convert.ToInt32(c.Substring(1), 16)).ToString() : c == "n" ? "\n" : c == "t" ? "\t" : c;
            });
        }

        internal static XElement Manifest => _manifest ??= ManifestPath != null && File.Exists(ManifestPath) ? XDocument.Load(ManifestPath).Root : null;
    }
}
