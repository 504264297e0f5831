// Stand-in for the small Android namespaces the app uses: Graphics (+ Drawables), Net, Provider, Database, Text, Util
// (including the IAttributeSet read from layout XML) and Webkit (imported only).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Content.Res;
using Android.OS;

namespace Android.Graphics
{
    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public struct Color
    {
        readonly int _argb;
        public Color(int argb) { _argb = argb; }
        public static Color DimGray => new Color(unchecked((int)0xFF696969));
        public static Color Gray => new Color(unchecked((int)0xFF808080));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Transparent => new Color(0);
        public static Color White => new Color(-1);
        /// <summary>
        /// Only #RRGGBB and #AARRGGBB are accepted here, and a bad string throws
        /// Java.Lang.RuntimeException; Android's Color.parseColor also takes color names such as
        /// red and throws IllegalArgumentException.
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            var hex = colorString?.StartsWith("#") == true ? colorString.Substring(1) : "";
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v))
                throw new Java.Lang.RuntimeException("java.lang.IllegalArgumentException: Unknown color");
            return new Color(unchecked((int)(hex.Length == 6 ? 0xFF000000 | v : v)));
        }
        public override string ToString() => "#" + _argb.ToString("X8");
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
    }

    // Reads the size of a PNG or JPEG file; that is all a bitmap is here.
    public class BitmapFactory : Java.Lang.Object
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutHeight { get; set; }
            public int OutWidth { get; set; }
        }

        /// <summary>
        /// The res argument is ignored, and the file is looked up through AppResources by id alone.
        /// </summary>
        public static Bitmap DecodeResource(Resources res, int id)
        {
            var file = AppResources.FindFile("drawable", id);
            return file == null ? null : DecodeFile(file, null);
        }

        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            var size = File.Exists(pathName) ? Size(File.ReadAllBytes(pathName)) : null;
            if (opts != null) { opts.OutWidth = size?.W ?? -1; opts.OutHeight = size?.H ?? -1; }
            if (size == null || opts?.InJustDecodeBounds == true) return null;
            // Any sample size divides both sides exactly, so 3 turns 300 into 100; Android's
            // decoder rounds InSampleSize down to a power of two, so 3 acts as 2.
            var sample = Math.Max(1, opts?.InSampleSize ?? 1);
            return new Bitmap(size.Value.W / sample, size.Value.H / sample);
        }

        static (int W, int H)? Size(byte[] b)
        {
            int Be(int i, int n) => n == 2 ? b[i] << 8 | b[i + 1] : b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
            if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G') return (Be(16, 4), Be(20, 4));
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return null;
            for (var i = 2; i + 9 < b.Length && b[i] == 0xFF; i += 2 + Be(i + 2, 2))
                if (b[i + 1] >= 0xC0 && b[i + 1] <= 0xCF && b[i + 1] != 0xC4 && b[i + 1] != 0xC8 && b[i + 1] != 0xCC) return (Be(i + 7, 2), Be(i + 5, 2));
            return null;
        }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public sealed class Mode : Java.Lang.Object
        {
            Mode() { }
            public static Mode SrcIn { get; } = new Mode();
        }
    }

    public class Shader : Java.Lang.Object
    {
        public sealed class TileMode : Java.Lang.Object
        {
            TileMode() { }
            public static TileMode Repeat { get; } = new TileMode();
        }
    }

    public class Typeface : Java.Lang.Object
    {
        Typeface() { }
        // The font file must be in the app's Assets folder, as on Android.
        public static Typeface CreateFromAsset(AssetManager mgr, string path)
            => File.Exists(Path.Combine(AppResources.AssetsFolder ?? "", path)) ? new Typeface() : throw new Java.Lang.RuntimeException("Font asset not found " + path);
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal Drawable() { }
        /// <summary>
        /// Mutate returns the same instance, and both color filter methods do nothing, so no tint
        /// is ever applied; on Android, SetColorFilter changes how the drawable is drawn.
        /// </summary>
        public Drawable Mutate() => this;
        public void ClearColorFilter() { }
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
        /// <summary>
        /// Tile modes are dropped here, whereas Android repeats the bitmap to fill the drawable's
        /// bounds.
        /// </summary>
        public void SetTileModeXY(Shader.TileMode xmode, Shader.TileMode ymode) { }
    }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object, IParcelable
    {
        readonly string _uri;
        Uri(string uri) { _uri = uri; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + string.Join("/", file.AbsolutePath.Split('/').Select(System.Uri.EscapeDataString)));
        public string Scheme { get { var i = _uri.IndexOf(':'); return i > 0 ? _uri.Substring(0, i) : null; } }

        // The decoded path: what follows the scheme and authority, without query or fragment.
        public string Path
        {
            get
            {
                var rest = Scheme == null ? _uri : _uri.Substring(Scheme.Length + 1);
                if (rest.StartsWith("//")) { var slash = rest.IndexOf('/', 2); rest = slash < 0 ? "" : rest.Substring(slash); }
                var end = rest.IndexOfAny(new[] { '?', '#' });
                return System.Uri.UnescapeDataString(end < 0 ? rest : rest.Substring(0, end));
            }
        }

        public int DescribeContents() => 0;
        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteString(_uri);
        public override string ToString() => _uri;
    }
}

namespace Android.Provider
{
    public class MediaStore : Java.Lang.Object
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        bool MoveToFirst();
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
        void Close();
    }

    internal sealed class ListCursor : Java.Lang.Object, ICursor
    {
        readonly string[] _columns, _row;
        int _position = -1;
        internal ListCursor(string[] columns, string[] row) { _columns = columns; _row = row; }
        public bool MoveToFirst() { _position = 0; return true; }
        public int GetColumnIndex(string columnName) => Array.IndexOf(_columns, columnName);
        public string GetString(int columnIndex) => _position == 0 ? _row[columnIndex] : throw new Java.Lang.RuntimeException("android.database.CursorIndexOutOfBoundsException: Index -1 requested");
        public void Close() => _position = -1;
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes { Null = 0, ClassText = 1, ClassNumber = 2, NumberFlagSigned = 0x1000, NumberFlagDecimal = 0x2000, TextFlagMultiLine = 0x20000 }

    public class TextUtils : Java.Lang.Object
    {
        public sealed class TruncateAt : Java.Lang.Object
        {
            TruncateAt() { }
            public static TruncateAt Marquee { get; } = new TruncateAt();
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public string Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs { }
}

namespace Android.Text.Format
{
    // The app only imports this namespace.
    public static class DateFormat { }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }
    public enum DisplayMetricsDensity { Low = 120, Medium = 160, High = 240, Xhigh = 320, Xxhigh = 480 }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        public DisplayMetricsDensity DensityDpi { get; set; }
        public float ScaledDensity { get; set; }
        public int HeightPixels { get; set; }
        public int WidthPixels { get; set; }
        public float Xdpi { get; set; }
        public float Ydpi { get; set; }
    }

    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string namespaceURI, string name);
    }

    // The attributes of one element of a layout file (android:*, and others such as local:MvxBind).
    internal sealed class XmlAttributes : Java.Lang.Object, IAttributeSet
    {
        readonly List<XAttribute> _attributes;
        internal XmlAttributes(XElement element) { _attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList(); }

        public int AttributeCount => _attributes.Count;
        public string GetAttributeName(int index) => _attributes[index].Name.LocalName;
        public string GetAttributeValue(int index) => _attributes[index].Value;
        public string GetAttributeValue(string namespaceURI, string name) => _attributes.FirstOrDefault(a => a.Name.LocalName == name && (namespaceURI == null || a.Name.NamespaceName == namespaceURI))?.Value;

        internal string this[string name] => GetAttributeValue(AppResources.AndroidNs, name);
        internal bool Bool(string name, bool defaultValue) => this[name] == null ? defaultValue : this[name] == "true";
        internal int Int(string name, int defaultValue) => int.TryParse(this[name], out var i) ? i : defaultValue;
        internal int Reference(string name) => AppResources.Reference(this[name]);

        // Literal text, or @string/name read from the app's strings.
        internal string Text(string name)
        {
            var v = this[name];
            if (v == null || !v.StartsWith("@string/")) return v?.StartsWith("\\@") == true ? v.Substring(1) : v;
            return AppResources.GetString(v.Substring(8)) ?? throw new Resources.NotFoundException(v);
        }

        // match_parent -1, wrap_content -2, or a size in dp/sp/px turned into pixels.
        internal int Dimension(string name, int defaultValue)
        {
            var v = this[name];
            if (v == "match_parent" || v == "fill_parent") return -1;
            if (v == "wrap_content") return -2;
            // Only the dp, dip, sp and px units are read; Android also accepts pt, in and mm,
            // which give defaultValue here.
            var m = Regex.Match(v ?? "", @"^(-?[\d.]+)(dp|dip|sp|px)?$");
            if (!m.Success) return defaultValue;
            var metrics = Resources.App.DisplayMetrics;
            var f = float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) * (m.Groups[2].Value == "sp" ? metrics.ScaledDensity : m.Groups[2].Value.StartsWith("d") ? metrics.Density : 1);
            return (int)(f + (f >= 0 ? 0.5f : -0.5f));
        }
    }
}

namespace Android.Webkit
{
    // The app only imports this namespace.
    public class WebView : Android.Views.View
    {
        public WebView(Android.Content.Context context) : base(context) { }
        public WebView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
    }
}
