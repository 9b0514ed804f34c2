// Stand-in for the Android host's Java bridge (Java.Interop, Android.Runtime): there is no Java VM, so every JNI call does nothing and returns the default value (an object: a stand-in peer of the declared type).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Java.Interop
{
    public interface IJavaPeerable : IDisposable
    {
        JniObjectReference PeerReference { get; }
        JniPeerMembers JniPeerMembers { get; }
    }

    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle) { Handle = handle; }
        public IntPtr Handle { get; }
        public bool IsValid => Handle != IntPtr.Zero;
    }

    // One JNI argument, kept as its raw 64 bits (a handle, an integer, a boolean or the bits of a float).
    public struct JniArgumentValue
    {
        public readonly long Value;
        public JniArgumentValue(IntPtr value) { Value = (long)value; }
        public JniArgumentValue(int value) { Value = value; }
        public JniArgumentValue(long value) { Value = value; }
        public JniArgumentValue(bool value) { Value = value ? 1 : 0; }
        public JniArgumentValue(float value) { Value = BitConverter.SingleToInt32Bits(value); }
        public JniArgumentValue(double value) { Value = BitConverter.DoubleToInt64Bits(value); }
        public JniArgumentValue(JniObjectReference value) { Value = (long)value.Handle; }
    }

    public class JniType
    {
        public JniType(string name) { Name = name; }
        public string Name { get; }
        /// <summary>
        /// The stub gives a zero, invalid reference here, unlike Java.Interop, where a JniType's
        /// PeerReference refers to the loaded Java class.
        /// </summary>
        public JniObjectReference PeerReference => default;
    }

    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            JniPeerType = new JniType(jniPeerTypeName);
            InstanceMethods = new JniInstanceMethods();
            StaticMethods = new JniStaticMethods();
            InstanceFields = new JniInstanceFields();
            StaticFields = new JniStaticFields();
        }
        public string JniPeerTypeName { get; }
        public Type ManagedPeerType { get; }
        public JniType JniPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticMethods StaticMethods { get; }
        public JniInstanceFields InstanceFields { get; }
        public JniStaticFields StaticFields { get; }

        // No Java object exists; a new peer gets a fresh stand-in handle so that it counts as live.
        public sealed unsafe class JniInstanceMethods
        {
            public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters) => new JniObjectReference(Java.Lang.Object.NewHandle());
            public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters) { }
            public void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { }
            public bool InvokeVirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => false;
            public int InvokeVirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => 0;
            public long InvokeVirtualInt64Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => 0;
            public float InvokeVirtualSingleMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => 0;
            public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => StandInPeers.Returned(encodedMember, self);
            public void InvokeAbstractVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { }
            public bool InvokeAbstractBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => false;
            public int InvokeAbstractInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => 0;
            public JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => StandInPeers.Returned(encodedMember, self);
            public void InvokeNonvirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { }
        }

        public sealed unsafe class JniStaticMethods
        {
            public void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters) { }
            public bool InvokeBooleanMethod(string encodedMember, JniArgumentValue* parameters) => false;
            public int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters) => 0;
            public long InvokeInt64Method(string encodedMember, JniArgumentValue* parameters) => 0;
            public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) => StandInPeers.Returned(encodedMember, null);
        }

        public sealed class JniInstanceFields
        {
            public JniObjectReference GetObjectValue(string encodedMember, IJavaPeerable self) => default;
            public int GetInt32Value(string encodedMember, IJavaPeerable self) => 0;
            public bool GetBooleanValue(string encodedMember, IJavaPeerable self) => false;
            public void SetValue(string encodedMember, IJavaPeerable self, int value) { }
            public void SetValue(string encodedMember, IJavaPeerable self, bool value) { }
            public void SetValue(string encodedMember, IJavaPeerable self, JniObjectReference value) { }
        }

        public sealed class JniStaticFields
        {
            public JniObjectReference GetObjectValue(string encodedMember) => default;
            public int GetInt32Value(string encodedMember) => 0;
        }
    }

    // What an object-returning JNI call answers: a new peer of the managed class registered for the declared return type (null when
    // there is none, e.g. an interface). A call on an object answers the same peer each time it is made, as a Java field would.
    static class StandInPeers
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<IJavaPeerable, Dictionary<string, Java.Lang.Object>> returned =
            new System.Runtime.CompilerServices.ConditionalWeakTable<IJavaPeerable, Dictionary<string, Java.Lang.Object>>();
        [ThreadStatic] static Java.Lang.Object last;   // keeps a static call's new peer alive until the caller wraps it

        public static JniObjectReference Returned(string encodedMember, IJavaPeerable self)
        {
            if (self == null) return (last = New(encodedMember))?.PeerReference ?? default;
            var known = returned.GetOrCreateValue(self);
            lock (known)
            {
                if (!known.TryGetValue(encodedMember, out var peer)) known[encodedMember] = peer = New(encodedMember);
                return peer?.PeerReference ?? default;
            }
        }

        static Java.Lang.Object New(string encodedMember)
        {
            var result = encodedMember.Substring(encodedMember.LastIndexOf(')') + 1);
            if (!result.StartsWith("L") || !result.EndsWith(";")) return null;
            var type = TypeOf(result.Substring(1, result.Length - 2));
            return type == null ? null : (Java.Lang.Object)Activator.CreateInstance(type, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic, null, new object[] { Java.Lang.Object.NewHandle(), Android.Runtime.JniHandleOwnership.DoNotTransfer }, null);
        }

        static Type TypeOf(string javaName)
        {
            lock (types)
            {
                if (types.TryGetValue(javaName, out var known)) return known;
                var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                    .FirstOrDefault(t => !t.IsAbstract && typeof(Java.Lang.Object).IsAssignableFrom(t) && t.GetCustomAttributes(typeof(Android.Runtime.RegisterAttribute), false)
                        .Cast<Android.Runtime.RegisterAttribute>().Any(r => r.Name == javaName) && t.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                        | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) }, null) != null);
                return types[javaName] = type;
            }
        }
    }

    public static class EventHelper
    {
        public static void AddEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor> creator, Action<TInterface> setListener, Action<TImplementor> add)
            where TImplementor : Java.Lang.Object, TInterface
        {
            TImplementor impl = null;
            if (implementor == null || (impl = implementor.Target as TImplementor) == null)
            {
                impl = creator();
                implementor = new WeakReference(impl, true);
                setListener(impl);
            }
            add(impl);
        }

        public static void RemoveEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor, bool> empty, Action<TInterface> unsetListener, Action<TImplementor> remove)
            where TImplementor : Java.Lang.Object, TInterface
        {
            var impl = implementor?.Target as TImplementor;
            if (impl == null) return;
            remove(impl);
            if (empty(impl))
            {
                unsetListener(default);
                implementor = null;
            }
        }
    }

    public static class TypeManager
    {
        static readonly Dictionary<string, Converter<string, Type>> packages = new Dictionary<string, Converter<string, Type>>();
        public static void RegisterPackages(string[] packageNames, Converter<string, Type>[] lookups)
        {
            for (int i = 0; i < packageNames.Length; i++) packages[packageNames[i]] = lookups[i];
        }
        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            foreach (var m in mappings)
                if (m.StartsWith(javaType + ":", StringComparison.Ordinal)) return m.Substring(javaType.Length + 1);
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class JavaTypeParametersAttribute : Attribute
    {
        public JavaTypeParametersAttribute(string[] typeParameters) { TypeParameters = typeParameters; }
        public string[] TypeParameters { get; }
    }
}

namespace Android.Runtime
{
    using Java.Interop;

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType, bool isInterface) : base(jniPeerTypeName, managedPeerType) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
        public string Name { get; }
        public string Signature { get; set; }
        public string Connector { get; set; }
        public bool DoNotGenerateAcw { get; set; }
        public int ApiSince { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class IntDefAttribute : Attribute
    {
        public bool Flag { get; set; }
        public string Type { get; set; }
        public string[] Fields { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class AnnotationAttribute : Attribute
    {
        public AnnotationAttribute(string javaName) { JavaName = javaName; }
        public string JavaName { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
        public bool Conditional { get; set; }
    }

    // One JNI argument of the older JNIEnv path, kept as its raw 64 bits.
    public struct JValue
    {
        public readonly long Value;
        public JValue(IntPtr value) { Value = (long)value; }
        public JValue(int value) { Value = value; }
        public JValue(long value) { Value = value; }
        public JValue(bool value) { Value = value ? 1 : 0; }
        public JValue(float value) { Value = BitConverter.SingleToInt32Bits(value); }
        public JValue(double value) { Value = BitConverter.DoubleToInt64Bits(value); }
        public JValue(IJavaObject value) { Value = (long)(value?.Handle ?? IntPtr.Zero); }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// Returns the delegate unchanged, whereas Xamarin.Android wraps it so that a managed
        /// exception thrown inside a Java callback is caught and handed on rather than crossing the
        /// JNI boundary.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    // The JNI environment: strings keep their text under a stand-in handle; other calls return defaults.
    public static unsafe class JNIEnv
    {
        static readonly Dictionary<IntPtr, string> strings = new Dictionary<IntPtr, string>();

        public static IntPtr NewString(string text)
        {
            if (text == null) return IntPtr.Zero;
            var h = Java.Lang.Object.NewHandle();
            lock (strings) strings[h] = text;
            return h;
        }
        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            if (value == IntPtr.Zero) return null;
            // Only text stored by NewString is found; any other handle is looked up as a peer and
            // its ToString is used, unlike JNI, which reads the characters of the Java string.
            lock (strings) if (strings.TryGetValue(value, out var s)) return s;
            return Java.Lang.Object.GetObject<Java.Lang.Object>(value, transfer)?.ToString();
        }
        public static void DeleteLocalRef(IntPtr handle) { lock (strings) strings.Remove(handle); }
        /// <summary>
        /// Neither call touches a reference in this stub: NewGlobalRef returns its argument
        /// unchanged and DeleteGlobalRef frees nothing, whereas JNI makes a separate global
        /// reference that must later be deleted on its own.
        /// </summary>
        public static void DeleteGlobalRef(IntPtr handle) { }
        public static IntPtr NewGlobalRef(IntPtr handle) => handle;
        public static IntPtr ToLocalJniHandle(IJavaObject value) => value?.Handle ?? IntPtr.Zero;
        public static IntPtr NewArray<T>(T[] array) => IntPtr.Zero;
        /// <summary>
        /// A nonzero handle gives an empty array of the element type, whereas Xamarin.Android
        /// copies the Java array's elements; NewArray and CopyArray likewise move no data here.
        /// </summary>
        public static Array GetArray(IntPtr arrayPtr, JniHandleOwnership transfer, Type elementType) => arrayPtr == IntPtr.Zero ? null : Array.CreateInstance(elementType, 0);
        public static void CopyArray<T>(T[] src, IntPtr dest) { }
        public static void CopyArray<T>(IntPtr src, T[] dest) { }
        /// <summary>
        /// Always false in this stub, whereas JNI tests the object against the given Java class.
        /// </summary>
        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) => false;
        public static IntPtr GetObjectClass(IntPtr jobject) => IntPtr.Zero;
        public static string GetClassNameFromInstance(IntPtr jobject) => Java.Lang.Object.GetObject<Java.Lang.Object>(jobject, JniHandleOwnership.DoNotTransfer)?.GetType().FullName;
        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) => IntPtr.Zero;
        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod) { }
        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { }
        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod) => false;
        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => false;
        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod) => 0;
        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => 0;
        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) => IntPtr.Zero;
        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => IntPtr.Zero;
        public static IntPtr StartCreateInstance(string jniClassName, string signature, params JValue[] parms) => Java.Lang.Object.NewHandle();
        public static IntPtr StartCreateInstance(Type type, string signature, params JValue[] parms) => Java.Lang.Object.NewHandle();
        public static void FinishCreateInstance(IntPtr instance, string signature, params JValue[] parms) { }
    }

    public static class CharSequence
    {
        public static IntPtr ToLocalJniHandle(Java.Lang.ICharSequence value) => value == null ? IntPtr.Zero : JNIEnv.NewString(value.ToString());
        public static IntPtr ToLocalJniHandle(string value) => JNIEnv.NewString(value);
        public static Java.Lang.ICharSequence[] ArrayFromStringArray(string[] values)
        {
            if (values == null) return null;
            var r = new Java.Lang.ICharSequence[values.Length];
            for (int i = 0; i < values.Length; i++) r[i] = values[i] == null ? null : new Java.Lang.String(values[i]);
            return r;
        }
    }

    public class JavaList<T> : List<T>
    {
        /// <summary>
        /// A nonzero handle gives a new empty list, whereas Xamarin.Android wraps the Java list so
        /// its elements can be seen; ToLocalJniHandle gives a zero handle instead of a Java list
        /// holding the items.
        /// </summary>
        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => handle == IntPtr.Zero ? null : new List<T>();
        public static IntPtr ToLocalJniHandle(IList<T> items) => IntPtr.Zero;
    }

    public class JavaCollection<T> : List<T>
    {
        public static ICollection<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => handle == IntPtr.Zero ? null : new List<T>();
        public static IntPtr ToLocalJniHandle(ICollection<T> items) => IntPtr.Zero;
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception e) { Exception = e; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;
        // A host may call this for an exception that escaped a callback; true when a handler took it.
        public static bool RaiseUnhandled(Exception e)
        {
            var args = new RaiseThrowableEventArgs(e);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }
}
