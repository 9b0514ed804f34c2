// Stand-in for the Android host's media layer (Android.Media): players and recorders keep their settings and state; nothing is played, and a recorder records the file the host was given.
using System;
using System.IO;
using Android.Content;
using Android.Views;

namespace Android.Media
{
    public enum AudioUsageKind { Unknown = 0, Media = 1, VoiceCommunication = 2, Alarm = 4, Notification = 5 }
    public enum AudioContentType { Unknown = 0, Speech = 1, Music = 2, Movie = 3, Sonification = 4 }
    [Flags] public enum AudioFlags { None = 0, AudibilityEnforced = 1, HwAvSync = 16 }
    public enum AudioSource { Default = 0, Mic = 1, Camcorder = 5, VoiceRecognition = 6 }
    public enum AudioEncoder { Default = 0, AmrNb = 1, AmrWb = 2, Aac = 3, HeAac = 4, AacEld = 5 }
    public enum OutputFormat { Default = 0, ThreeGpp = 1, Mpeg4 = 2, AacAdts = 6 }
    public enum VideoEncoder { Default = 0, H263 = 1, H264 = 2, Mpeg4Sp = 3, Vp8 = 4, Hevc = 5 }
    public enum VideoSource { Default = 0, Camera = 1, Surface = 2 }
    public enum Orientation { Undefined = 0, Normal = 1, FlipHorizontal = 2, Rotate180 = 3, FlipVertical = 4, Transpose = 5, Rotate90 = 6, Transverse = 7, Rotate270 = 8 }
    public enum Stream { VoiceCall = 0, System = 1, Ring = 2, Music = 3, Alarm = 4, Notification = 5 }

    public class AudioAttributes : Java.Lang.Object
    {
        public AudioUsageKind Usage { get; private set; }
        public AudioContentType ContentType { get; private set; }
        public AudioFlags Flags { get; private set; }
        public class Builder : Java.Lang.Object
        {
            readonly AudioAttributes a = new AudioAttributes();
            public Builder SetUsage(AudioUsageKind usage) { a.Usage = usage; return this; }
            public Builder SetContentType(AudioContentType type) { a.ContentType = type; return this; }
            public Builder SetFlags(AudioFlags flags) { a.Flags = flags; return this; }
            public AudioAttributes Build() => a;
        }
    }

    // Reads nothing: every tag answers its default.
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        public const int OrientationNormal = 1, OrientationRotate90 = 6, OrientationRotate180 = 3, OrientationRotate270 = 8;
        public ExifInterface(string filename) { }
        public ExifInterface(System.IO.Stream inputStream) { }
        public int GetAttributeInt(string tag, int defaultValue) => defaultValue;
        public string GetAttribute(string tag) => null;
    }

    public class MediaPlayer : Java.Lang.Object
    {
        public string DataSource { get; private set; }
        public bool IsPlaying { get; private set; }
        public bool IsPrepared { get; private set; }
        /// <summary>
        /// Both are always 0 here. The Android MediaPlayer reports the prepared media's length and
        /// the playback position in milliseconds.
        /// </summary>
        public int Duration => 0;
        public int CurrentPosition => 0;
        public void SetDataSource(string path) => DataSource = path;
        public void SetDataSource(Context context, Android.Net.Uri uri) => DataSource = uri?.ToString();
        public void SetAudioAttributes(AudioAttributes attributes) { }
        public void Prepare() { if (DataSource == null) throw new Java.Lang.IllegalStateException("no data source"); IsPrepared = true; }
        /// <summary>
        /// This prepares at once, on the calling thread. The Android MediaPlayer prepares in the
        /// background and then tells its prepared listener, which this stub does not have.
        /// </summary>
        public void PrepareAsync() => Prepare();
        public void Start() { if (!IsPrepared) throw new Java.Lang.IllegalStateException("not prepared"); IsPlaying = true; }
        public void Pause() => IsPlaying = false;
        public void Stop() { IsPlaying = false; IsPrepared = false; }
        public void SeekTo(int msec) { }
        public void Reset() { IsPlaying = false; IsPrepared = false; DataSource = null; }
        /// <summary>
        /// Release only resets, so the player can be prepared and started again. On Android a
        /// released player is no longer usable.
        /// </summary>
        public void Release() => Reset();
    }

    // Keeps its settings. What the microphone or camera takes in is the file the host was given (`pick PATH`, taken once):
    // Start copies it to the output file the app set (with none given, the output file is empty).
    public class MediaRecorder : Java.Lang.Object
    {
        public AudioSource AudioSource { get; private set; }
        public VideoSource VideoSource { get; private set; }
        public OutputFormat OutputFormat { get; private set; }
        public AudioEncoder AudioEncoder { get; private set; }
        public VideoEncoder VideoEncoder { get; private set; }
        public string OutputFile { get; private set; }
        public int AudioChannels { get; private set; }
        public int AudioEncodingBitRate { get; private set; }
        public int AudioSamplingRate { get; private set; }
        public int VideoEncodingBitRate { get; private set; }
        public int VideoFrameRate { get; private set; }
        public int VideoWidth { get; private set; }
        public int VideoHeight { get; private set; }
        public int OrientationHint { get; private set; }
        public bool IsRecording { get; private set; }
        public int MaxAmplitude => 0;
        public Surface Surface { get; } = new Surface(null);
        public void SetAudioSource(AudioSource source) => AudioSource = source;
        public void SetVideoSource(VideoSource source) => VideoSource = source;
        public void SetOutputFormat(OutputFormat format) => OutputFormat = format;
        public void SetAudioEncoder(AudioEncoder encoder) => AudioEncoder = encoder;
        public void SetVideoEncoder(VideoEncoder encoder) => VideoEncoder = encoder;
        public void SetOutputFile(string path) => OutputFile = path;
        public void SetAudioChannels(int numChannels) => AudioChannels = numChannels;
        public void SetAudioEncodingBitRate(int bitRate) => AudioEncodingBitRate = bitRate;
        public void SetAudioSamplingRate(int samplingRate) => AudioSamplingRate = samplingRate;
        public void SetVideoEncodingBitRate(int bitRate) => VideoEncodingBitRate = bitRate;
        public void SetVideoFrameRate(int rate) => VideoFrameRate = rate;
        public void SetVideoSize(int width, int height) { VideoWidth = width; VideoHeight = height; }
        public void SetOrientationHint(int degrees) => OrientationHint = degrees;
        /// <summary>
        /// The limit is ignored. On Android, recording stops when the limit is reached, and the
        /// info listener is told.
        /// </summary>
        public void SetMaxDuration(int maxDurationMs) { }
        public void Prepare() { if (OutputFile == null) throw new Java.Lang.IllegalStateException("No output file specified"); }
        public void Start()
        {
            IsRecording = true;
            if (OutputFile == null) return;
            var heard = Android.App.ActivityHost.PendingPick;
            Android.App.ActivityHost.PendingPick = null;
            if (heard != null) File.Copy(heard, OutputFile, true);
            else if (!File.Exists(OutputFile)) File.WriteAllBytes(OutputFile, new byte[0]);
            Console.WriteLine($"[recorder] {(VideoSource == VideoSource.Default ? "audio" : "video")} from {heard ?? "nothing"} to {OutputFile}");
        }
        public void Stop() { if (!IsRecording) throw new Java.Lang.IllegalStateException("stop called in an invalid state"); IsRecording = false; }
        /// <summary>
        /// Reset keeps every setting here. The Android MediaRecorder returns to its idle state and
        /// must be configured again, as if just constructed.
        /// </summary>
        public void Reset() => IsRecording = false;
        public void Release() => IsRecording = false;
    }

    public static class RingtoneManager
    {
        /// <summary>
        /// The type is ignored, so ringtone and alarm types get the notification sound too. Android
        /// returns the default URI that belongs to each type.
        /// </summary>
        public static Android.Net.Uri GetDefaultUri(int type) => Android.Net.Uri.Parse("content://settings/system/notification_sound");
        public const int TypeNotification = 2, TypeRingtone = 1, TypeAlarm = 4;
    }
}
