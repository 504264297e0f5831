// Stand-in for Xamarin.Android's Java.* bindings: the few Java types the app in Reach.ElvoVia.Android uses (Object, String, Exception, JavaSystem, File, reflection).
using System;
using System.Reflection;
using System.Threading;

namespace Java.Lang
{
    public interface ICharSequence { int Length(); char CharAt(int index); }

    public class Object : IDisposable
    {
        static long _next;
        public Object() { Handle = (IntPtr)Interlocked.Increment(ref _next); }
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { Handle = handle; }
        public IntPtr Handle { get; private set; }
        public Class Class => new Class(GetType());
        public void Dispose() { Dispose(true); Handle = IntPtr.Zero; }
        protected virtual void Dispose(bool disposing) { }
        public static implicit operator Object(int value) => new Boxed(value);
        public static explicit operator int(Object value) => value is Boxed b && b.Value is int i ? i : throw new InvalidCastException("Not a java.lang.Integer: " + value);
    }

    // A boxed Java primitive (Integer, Boolean) as handed back by tags and bundles.
    internal sealed class Boxed : Object
    {
        internal readonly object Value;
        internal Boxed(object value) { Value = value; }
        public override string ToString() => Value.ToString();
        public override bool Equals(object obj) => obj is Boxed b && Equals(b.Value, Value);
        public override int GetHashCode() => Value.GetHashCode();
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string _s;
        public String(string s) { _s = s ?? ""; }
        public int Length() => _s.Length;
        public char CharAt(int index) => _s[index];
        public override string ToString() => _s;
        public override bool Equals(object obj) => obj is String s && s._s == _s;
        public override int GetHashCode() => _s.GetHashCode();
    }

    public sealed class Class : Object
    {
        readonly Type _type;
        internal Class(Type type) { _type = type; }
        public Reflect.Field GetDeclaredField(string name)
        {
            var f = _type.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
            return f == null ? throw new NoSuchFieldException(name) : new Reflect.Field(f);
        }
        public override string ToString() => "class " + _type.FullName;
    }

    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message) { }
    }

    public class NoSuchFieldException : Exception
    {
        public NoSuchFieldException(string message) : base(message) { }
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        // Never returns: the app's process ends, as System.exit does.
        public static void Exit(int status) => Android.App.Device.Exit(status);
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Field : Object
    {
        readonly FieldInfo _field;
        internal Field(FieldInfo field) { _field = field; }
        public bool Accessible { get; set; }
        public void SetBoolean(Object obj, bool z)
        {
            // This is raised as a plain Java.Lang.Exception with the Java class name in its
            // message, whereas the Android binding throws Java.Lang.IllegalAccessException.
            if (!Accessible && !_field.IsPublic) throw new Exception("java.lang.IllegalAccessException: " + _field.Name);
            _field.SetValue(_field.IsStatic ? null : obj, z);
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public File(File parent, string child) { Path = System.IO.Path.Combine(parent.Path, child); }
        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
        public bool Mkdirs() { if (Exists()) return false; System.IO.Directory.CreateDirectory(Path); return true; }
        public override string ToString() => Path;
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportFieldAttribute : Attribute
    {
        public ExportFieldAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}
