// Stand-in for the Android host's Java class library (Java.Lang, Java.Util, Java.IO, Org.*): plain managed objects, no Java VM.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    [Register("java/lang/Object", DoNotGenerateAcw = true)]
    public class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        static long lastHandle = 0x1000;
        static readonly Dictionary<IntPtr, WeakReference<Object>> peers = new Dictionary<IntPtr, WeakReference<Object>>();
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));

        // A fresh stand-in JNI handle: unique and non-zero, so that code testing for a live peer sees one.
        public static IntPtr NewHandle() => new IntPtr(Interlocked.Increment(ref lastHandle));

        public Object() { SetHandle(NewHandle(), JniHandleOwnership.DoNotTransfer); }
        public Object(IntPtr handle, JniHandleOwnership transfer) { if (handle != IntPtr.Zero) SetHandle(handle, transfer); }

        public IntPtr Handle { get; private set; }
        public JniObjectReference PeerReference => new JniObjectReference(Handle);
        public virtual JniPeerMembers JniPeerMembers => _members;
        protected virtual IntPtr ThresholdClass => IntPtr.Zero;
        protected virtual Type ThresholdType => GetType();
        public Class Class => new Class(GetType());

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            Handle = value;
            if (value != IntPtr.Zero) lock (peers) peers[value] = new WeakReference<Object>(this);
        }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            if (handle == IntPtr.Zero) return null;
            // A handle with no live managed peer gives null here. Xamarin instead creates a
            // managed wrapper for the existing Java object.
            lock (peers) return peers.TryGetValue(handle, out var w) && w.TryGetTarget(out var o) ? o as T : null;
        }
        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => GetObject<T>(handle, transfer);

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing)
        {
            if (Handle == IntPtr.Zero) return;
            lock (peers) peers.Remove(Handle);
            Handle = IntPtr.Zero;
        }

        public virtual bool Equals(Object obj) => ReferenceEquals(this, obj);
        public override string ToString() => GetType().FullName + "@" + Handle.ToString("x");
        public override bool Equals(object obj) => obj is Object o ? Equals(o) : false;
        public override int GetHashCode() => base.GetHashCode();

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(long value) => new Long(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static implicit operator Object(float value) => new Float(value);
        public static implicit operator Object(double value) => new Double(value);
        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => ((Integer)value).Value;
        public static explicit operator long(Object value) => ((Long)value).Value;
        public static explicit operator bool(Object value) => ((Boolean)value).Value;
        public static explicit operator float(Object value) => ((Float)value).Value;
        public static explicit operator double(Object value) => ((Double)value).Value;
    }

    public interface ICharSequence : IJavaObject, IEnumerable<char>
    {
        char CharAt(int index);
        int Length();
        ICharSequence SubSequenceFormatted(int start, int end);
        string ToString();
    }

    public static class ICharSequenceExtensions
    {
        public static string SubSequence(this ICharSequence self, int start, int end) => self?.SubSequenceFormatted(start, end)?.ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;
        public String(string value) { this.value = value ?? ""; }
        public char CharAt(int index) => value[index];
        public int Length() => value.Length;
        public ICharSequence SubSequenceFormatted(int start, int end) => new String(value.Substring(start, end - start));
        public override string ToString() => value;
        public override bool Equals(Object obj) => obj is String s && s.value == value;
        public IEnumerator<char> GetEnumerator() => value.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => value.GetEnumerator();
    }

    public sealed class Class : Object
    {
        public Class(Type type) { Type = type; }
        public Type Type { get; }
        /// <summary>
        /// This is the .NET full type name, not a Java class name such as "java.lang.String".
        /// </summary>
        public string Name => Type.FullName;
        public string SimpleName => Type.Name;
        public static Class FromType(Type type) => new Class(type);
        public bool IsInstance(object o) => o != null && Type.IsInstanceOfType(o);
    }

    public abstract class Number : Object { }
    public sealed class Integer : Number
    {
        public Integer(int value) { Value = value; }
        public int Value { get; }
        public int IntValue() => Value;
        public static Integer ValueOf(int value) => new Integer(value);
        public override string ToString() => Value.ToString();
        public override bool Equals(Object obj) => obj is Integer i && i.Value == Value;
    }
    /// <summary>
    /// Long, Float, Double and Boolean do not override Equals, so they compare by reference. Java
    /// compares these boxed values by value.
    /// </summary>
    public sealed class Long : Number
    {
        public Long(long value) { Value = value; }
        public long Value { get; }
        public static int Signum(long value) => Math.Sign(value);
        public override string ToString() => Value.ToString();
    }
    public sealed class Float : Number
    {
        public Float(float value) { Value = value; }
        public float Value { get; }
        /// <summary>
        /// Whole numbers print without a fraction, so 1 gives "1". Java's Float and Double print
        /// "1.0".
        /// </summary>
        public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
    public sealed class Double : Number
    {
        public Double(double value) { Value = value; }
        public double Value { get; }
        public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
    public sealed class Boolean : Object
    {
        public Boolean(bool value) { Value = value; }
        public bool Value { get; }
        public override string ToString() => Value ? "true" : "false";
    }

    public abstract class Enum : Object
    {
        protected Enum(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public interface IRunnable : IJavaObject { void Run(); }

    public class Runnable : Object, IRunnable
    {
        readonly Action action;
        public Runnable(Action action) { this.action = action; }
        public virtual void Run() => action?.Invoke();
    }

    public class Thread : Object
    {
        readonly System.Threading.Thread thread;
        /// <summary>
        /// A thread made with this constructor has nothing to run, so Start does nothing. Java
        /// would call the thread's run method.
        /// </summary>
        public Thread() { }
        /// <summary>
        /// The thread is a background thread, so it does not keep the process alive. A Java thread
        /// started from the main thread is non-daemon by default and does.
        /// </summary>
        public Thread(Action action) { thread = new System.Threading.Thread(() => action()) { IsBackground = true }; }
        public Thread(IRunnable runnable) : this(runnable.Run) { }
        public virtual void Start() => thread?.Start();
        public void Join() => thread?.Join();
        public static void Sleep(long millis) => System.Threading.Thread.Sleep((int)millis);
    }

    public class Throwable : System.Exception, IJavaObject, IJavaPeerable
    {
        public Throwable() { Handle = Object.NewHandle(); }
        public Throwable(string message) : base(message) { Handle = Object.NewHandle(); }
        public Throwable(string message, System.Exception inner) : base(message, inner) { Handle = Object.NewHandle(); }
        public Throwable(IntPtr handle, JniHandleOwnership transfer) { Handle = handle; }
        public IntPtr Handle { get; private set; }
        public JniObjectReference PeerReference => new JniObjectReference(Handle);
        public virtual JniPeerMembers JniPeerMembers => null;
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { Handle = IntPtr.Zero; }
        public void PrintStackTrace() => Console.Error.WriteLine(ToString());
        public string LocalizedMessage => Message;
    }
    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }
    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }
    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException() { }
        public IllegalArgumentException(string message) : base(message) { }
    }
    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
    }
    public class NullPointerException : RuntimeException
    {
        public NullPointerException() { }
        public NullPointerException(string message) : base(message) { }
    }
    public class InterruptedException : Exception
    {
        public InterruptedException() { }
        public InterruptedException(string message) : base(message) { }
    }
}

namespace Java.Lang.Annotation
{
    public interface IAnnotation : IJavaObject
    {
        Java.Lang.Class AnnotationType();
        bool Equals(Java.Lang.Object obj);
        int GetHashCode();
        string ToString();
    }
}

namespace Java.Util
{
    using Java.Lang;

    public enum CalendarField { Era = 0, Year = 1, Month = 2, WeekOfYear = 3, WeekOfMonth = 4, Date = 5, DayOfMonth = 5, DayOfYear = 6, DayOfWeek = 7, HourOfDay = 11, Minute = 12, Second = 13, Millisecond = 14 }

    // A Gregorian calendar on local time; Month counts from 0 as in Java.
    [Register("java/util/Calendar", DoNotGenerateAcw = true)]
    public class Calendar : Java.Lang.Object
    {
        DateTime value = DateTime.Now;
        public Calendar() { }
        protected Calendar(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public static Calendar Instance => new Calendar();
        public DateTime Value => value;
        public long TimeInMillis
        {
            get => new DateTimeOffset(value).ToUnixTimeMilliseconds();
            set => this.value = DateTimeOffset.FromUnixTimeMilliseconds(value).LocalDateTime;
        }
        public Date Time { get => new Date(TimeInMillis); set => TimeInMillis = value.Time; }
        public void Set(int year, int month, int date)
        {
            var d = new DateTime(year, 1, 1, value.Hour, value.Minute, value.Second, value.Millisecond);
            value = d.AddMonths(month).AddDays(date - 1);
        }
        /// <summary>
        /// Fields without a case here, such as Era, WeekOfYear, DayOfYear and DayOfWeek, are
        /// ignored. Java's Calendar applies them.
        /// </summary>
        public void Set(CalendarField field, int v)
        {
            switch (field)
            {
                case CalendarField.Year: Set(v, value.Month - 1, value.Day); break;
                case CalendarField.Month: Set(value.Year, v, value.Day); break;
                case CalendarField.DayOfMonth: Set(value.Year, value.Month - 1, v); break;
                case CalendarField.HourOfDay: value = value.Date.AddHours(v).AddMinutes(value.Minute).AddSeconds(value.Second); break;
                case CalendarField.Minute: value = value.AddMinutes(v - value.Minute); break;
                case CalendarField.Second: value = value.AddSeconds(v - value.Second); break;
                case CalendarField.Millisecond: value = value.AddMilliseconds(v - value.Millisecond); break;
            }
        }
        /// <summary>
        /// Era, WeekOfYear and WeekOfMonth fall through to 0. Java returns their real values.
        /// </summary>
        public int Get(CalendarField field) => field switch
        {
            CalendarField.Year => value.Year,
            CalendarField.Month => value.Month - 1,
            CalendarField.DayOfMonth => value.Day,
            CalendarField.DayOfYear => value.DayOfYear,
            CalendarField.DayOfWeek => (int)value.DayOfWeek + 1,
            CalendarField.HourOfDay => value.Hour,
            CalendarField.Minute => value.Minute,
            CalendarField.Second => value.Second,
            CalendarField.Millisecond => value.Millisecond,
            _ => 0,
        };
        public void Add(CalendarField field, int amount)
        {
            value = field switch
            {
                CalendarField.Year => value.AddYears(amount),
                CalendarField.Month => value.AddMonths(amount),
                CalendarField.HourOfDay => value.AddHours(amount),
                CalendarField.Minute => value.AddMinutes(amount),
                CalendarField.Second => value.AddSeconds(amount),
                _ => value.AddDays(amount),
            };
        }
        /// <summary>
        /// Java's Calendar.toString lists all its fields; this stub prints only the date and time.
        /// </summary>
        public override string ToString() => value.ToString("yyyy-MM-dd HH:mm:ss");
    }

    [Register("java/util/Date", DoNotGenerateAcw = true)]
    public class Date : Java.Lang.Object
    {
        public Date() : this(DateTimeOffset.Now.ToUnixTimeMilliseconds()) { }
        public Date(long millis) { Time = millis; }
        public long Time { get; set; }
        /// <summary>
        /// Java's Date.toString uses a form like "Tue Mar 05 14:30:00 UTC 2024" rather than this
        /// ISO-like pattern.
        /// </summary>
        public override string ToString() => DateTimeOffset.FromUnixTimeMilliseconds(Time).LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss");
    }

    public interface IComparator : IJavaObject
    {
        int Compare(Java.Lang.Object lhs, Java.Lang.Object rhs);
    }

    public static class Collections
    {
        public static Java.Lang.Object Min(ICollection coll, IComparator comp)
        {
            Java.Lang.Object best = null;
            foreach (Java.Lang.Object o in coll)
                if (best == null || comp.Compare(o, best) < 0) best = o;
            // An empty collection gives null. Java's Collections.min and max throw
            // NoSuchElementException.
            return best;
        }
        public static Java.Lang.Object Max(ICollection coll, IComparator comp)
        {
            Java.Lang.Object best = null;
            foreach (Java.Lang.Object o in coll)
                if (best == null || comp.Compare(o, best) > 0) best = o;
            return best;
        }
    }
}

namespace Java.Util.Concurrent { internal static class NamespaceMarker { } }
namespace Java.Security { internal static class NamespaceMarker { } }

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public File(File parent, string child) { Path = System.IO.Path.Combine(parent.Path, child); }
        public File(string parent, string child) { Path = System.IO.Path.Combine(parent, child); }
        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string CanonicalPath => System.IO.Path.GetFullPath(Path);
        public string Name => System.IO.Path.GetFileName(Path);
        public string Parent => System.IO.Path.GetDirectoryName(AbsolutePath);
        public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
        /// <summary>
        /// Only files are deleted, and a directory returns false. Java's File.delete also removes
        /// empty directories.
        /// </summary>
        public bool Delete() { if (!System.IO.File.Exists(Path)) return false; System.IO.File.Delete(Path); return true; }
        /// <summary>
        /// This always returns true. Java's mkdirs returns false when the directory already exists
        /// or cannot be created.
        /// </summary>
        public bool Mkdirs() { System.IO.Directory.CreateDirectory(Path); return true; }
        public long Length() => System.IO.File.Exists(Path) ? new System.IO.FileInfo(Path).Length : 0;
        public bool SetReadable(bool readable) => Exists();
        public override string ToString() => Path;
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }
    public class FileNotFoundException : IOException
    {
        public FileNotFoundException() { }
        public FileNotFoundException(string message) : base(message) { }
    }

    public class InputStream : Java.Lang.Object
    {
        readonly System.IO.Stream stream;
        public InputStream(System.IO.Stream stream) { this.stream = stream; }
        /// <summary>
        /// A zero-length buffer gives -1 here. Java's read returns 0 for an empty buffer and keeps
        /// -1 for end of stream.
        /// </summary>
        public virtual int Read(byte[] buffer) { int n = stream.Read(buffer, 0, buffer.Length); return n == 0 ? -1 : n; }
        public virtual void Close() => stream.Dispose();
    }

    public class ByteArrayOutputStream : Java.Lang.Object
    {
        readonly System.IO.MemoryStream stream = new System.IO.MemoryStream();
        public void Write(byte[] buffer, int offset, int count) => stream.Write(buffer, offset, count);
        public byte[] ToByteArray() => stream.ToArray();
        public int Size() => (int)stream.Length;
    }
}

namespace Org.Xml.Sax
{
    public interface IXMLReader : IJavaObject { }
}

namespace Org.Json { internal static class NamespaceMarker { } }
