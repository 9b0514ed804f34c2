// Stand-in for the Android host's camera (Android.Hardware.Camera2): one back camera, opened at once; requests and sessions keep what is set on them (what it films is the host's given file, see MediaRecorder).
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Hardware.Camera2
{
    public enum CameraTemplate { Preview = 1, StillCapture = 2, Record = 3, VideoSnapshot = 4, ZeroShutterLag = 5, Manual = 6 }
    public enum CameraError { CameraInUse = 1, MaxCamerasInUse = 2, CameraDisabled = 3, CameraDevice = 4, CameraService = 5 }
    public enum ControlMode { Off = 0, Auto = 1, UseSceneMode = 2 }
    public enum LensFacing { Front = 0, Back = 1, External = 2 }

    public class CameraAccessException : Java.Lang.Exception
    {
        public CameraAccessException() { }
        public CameraAccessException(string message) : base(message) { }
    }

    public class CameraCharacteristics : Java.Lang.Object
    {
        public sealed class Key : Java.Lang.Object { internal Key(string name) { Name = name; } public string Name { get; } }
        public static Key ScalerStreamConfigurationMap { get; } = new Key("android.scaler.streamConfigurationMap");
        public static Key SensorOrientation { get; } = new Key("android.sensor.orientation");
        public static Key LensFacing { get; } = new Key("android.lens.facing");
        /// <summary>
        /// Fixed answers are given for the three keys and null for any other key, where a device
        /// reports its own values.
        /// </summary>
        public Java.Lang.Object Get(Key key) =>
            key == ScalerStreamConfigurationMap ? new Params.StreamConfigurationMap()
            : key == SensorOrientation ? (Java.Lang.Object)90
            : key == LensFacing ? (Java.Lang.Object)(int)Camera2.LensFacing.Back : null;
    }

    public class CameraManager : Java.Lang.Object
    {
        internal static readonly CameraManager Instance = new CameraManager();
        public string[] GetCameraIdList() => new[] { "0" };
        public CameraCharacteristics GetCameraCharacteristics(string cameraId) => new CameraCharacteristics();
        /// <summary>
        /// OnOpened runs at once on the caller's thread and the handler is ignored, whereas Android
        /// calls back later on the handler's thread and can fail or throw without camera
        /// permission.
        /// </summary>
        public void OpenCamera(string cameraId, CameraDevice.StateCallback callback, Handler handler) => callback.OnOpened(new HostCamera(cameraId));
    }

    sealed class HostCamera : CameraDevice
    {
        internal HostCamera(string id) { Id = id; }
        public override string Id { get; }
        public override void Close() { }
        public override CaptureRequest.Builder CreateCaptureRequest(CameraTemplate templateType) => new CaptureRequest.Builder();
        /// <summary>
        /// The outputs are ignored and OnConfigured runs at once, with no asynchronous setup on the
        /// handler and no OnConfigureFailed path.
        /// </summary>
        public override void CreateCaptureSession(IList<Surface> outputs, CameraCaptureSession.StateCallback callback, Handler handler) => callback.OnConfigured(new Session());

        sealed class Session : CameraCaptureSession
        {
            public override int SetRepeatingRequest(CaptureRequest request, CaptureCallback listener, Handler handler) => 0;
            public override void StopRepeating() { }
            public override void Close() { }
        }
    }

    public abstract class CameraDevice : Java.Lang.Object
    {
        public abstract class StateCallback : Java.Lang.Object
        {
            protected StateCallback() { }
            protected StateCallback(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public abstract void OnOpened(CameraDevice camera);
            public abstract void OnDisconnected(CameraDevice camera);
            public abstract void OnError(CameraDevice camera, CameraError error);
            public virtual void OnClosed(CameraDevice camera) { }
        }
        public abstract string Id { get; }
        public abstract void Close();
        public abstract CaptureRequest.Builder CreateCaptureRequest(CameraTemplate templateType);
        public abstract void CreateCaptureSession(IList<Surface> outputs, CameraCaptureSession.StateCallback callback, Handler handler);
    }

    public abstract class CameraCaptureSession : Java.Lang.Object
    {
        public abstract class StateCallback : Java.Lang.Object
        {
            protected StateCallback() { }
            protected StateCallback(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public abstract void OnConfigured(CameraCaptureSession session);
            public abstract void OnConfigureFailed(CameraCaptureSession session);
        }
        public abstract class CaptureCallback : Java.Lang.Object { }
        public abstract int SetRepeatingRequest(CaptureRequest request, CaptureCallback listener, Handler handler);
        public abstract void StopRepeating();
        public abstract void Close();
    }

    public sealed class CaptureRequest : Java.Lang.Object
    {
        public sealed class Key : Java.Lang.Object { internal Key(string name) { Name = name; } public string Name { get; } }
        public static Key ControlMode { get; } = new Key("android.control.mode");
        public static Key ControlAfMode { get; } = new Key("android.control.afMode");
        internal readonly Dictionary<Key, Java.Lang.Object> values = new Dictionary<Key, Java.Lang.Object>();
        internal readonly List<Surface> targets = new List<Surface>();
        public Java.Lang.Object Get(Key key) => values.TryGetValue(key, out var v) ? v : null;

        public sealed class Builder : Java.Lang.Object
        {
            readonly CaptureRequest request = new CaptureRequest();
            public void AddTarget(Surface outputTarget) => request.targets.Add(outputTarget);
            public void Set(Key key, Java.Lang.Object value) => request.values[key] = value;
            /// <summary>
            /// Build returns the builder's one request, so later Set or AddTarget calls change
            /// requests already built, unlike Android, which builds a new, immutable CaptureRequest
            /// each time.
            /// </summary>
            public CaptureRequest Build() => request;
        }
    }
}

namespace Android.Hardware.Camera2.Params
{
    public sealed class StreamConfigurationMap : Java.Lang.Object
    {
        /// <summary>
        /// Three fixed sizes are returned whatever class or format is asked for, where a device
        /// lists its own supported sizes.
        /// </summary>
        public Size[] GetOutputSizes(Java.Lang.Class klass) => new[] { new Size(1920, 1080), new Size(1280, 720), new Size(640, 480) };
        public Size[] GetOutputSizes(int format) => GetOutputSizes((Java.Lang.Class)null);
    }
}
