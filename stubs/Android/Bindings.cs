// Stand-in for the app's smaller Java view libraries (GIF view, infinite cycle pager, image cropper, read-more text view): plain views that keep their state.
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace Felipecsl.GifImageViewLibrary
{
    // Keeps the GIF bytes and whether it is animating; no frames are decoded.
    public class GifImageView : ImageView
    {
        public interface IOnFrameAvailableListener : IJavaObject { Bitmap OnFrameAvailable(Bitmap bitmap); }
        public GifImageView(Context context) : base(context) { }
        public GifImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected GifImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public IOnFrameAvailableListener OnFrameAvailableListener { get; set; }
        public byte[] Bytes { get; private set; }
        public bool IsAnimating { get; private set; }
        public void SetBytes(byte[] bytes) => Bytes = bytes;
        /// <summary>
        /// Animating turns on only when bytes are set, and no frame thread runs, so
        /// OnFrameAvailableListener is never called, unlike the library, which passes it each
        /// decoded frame.
        /// </summary>
        public void StartAnimation() => IsAnimating = Bytes != null;
        public void StopAnimation() => IsAnimating = false;
        public void Clear() { StopAnimation(); Bytes = null; }
    }
}

namespace Com.Gigamole.Infinitecycleviewpager
{
    public interface IOnInfiniteCyclePageTransformListener : IJavaObject
    {
        void OnPreTransform(View page, float position);
        void OnPostTransform(View page, float position);
    }

    public class HorizontalInfiniteCycleViewPager : AndroidX.ViewPager.Widget.ViewPager
    {
        public HorizontalInfiniteCycleViewPager(Context context) : base(context) { }
        public HorizontalInfiniteCycleViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected HorizontalInfiniteCycleViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public IOnInfiniteCyclePageTransformListener OnInfiniteCyclePageTransformListener { get; set; }
        /// <summary>
        /// This is just CurrentItem, whereas the library maps its large virtual page index back to
        /// the adapter's own position.
        /// </summary>
        public int RealItem => CurrentItem;
        public bool MediumScaled { get; set; }
        public float ScaleDownValue { get; set; }
        /// <summary>
        /// Auto-scroll does nothing here, where the library pages on its own on a timer.
        /// </summary>
        public void StartAutoScroll(bool isAutoScrollPositive) { }
        public void StopAutoScroll() { }
    }
}

namespace Com.Theartofdev.Edmodo.Cropper
{
    // Cropping is another activity: Start asks the host to run it (request code CropImageActivityRequestCode),
    // and GetActivityResult reads the cropped image's URI from the intent it returns (its data).
    public static class CropImage
    {
        public const int CropImageActivityRequestCode = 203;
        public const string CropImageExtraSource = "CROP_IMAGE_EXTRA_SOURCE";
        public const string ActionCrop = "com.theartofdev.edmodo.cropper.CROP";

        public static ActivityBuilder Builder(Android.Net.Uri uri) => new ActivityBuilder(uri);
        /// <summary>
        /// The library reads a parcelled result extra from the intent; here the cropped URI is the
        /// intent's data, or else the source extra.
        /// </summary>
        public static ActivityResult GetActivityResult(Intent data) => data == null ? null : new ActivityResult(data.Data ?? Android.Net.Uri.Parse(data.GetStringExtra(CropImageExtraSource) ?? ""));

        public sealed class ActivityBuilder : Java.Lang.Object
        {
            readonly Android.Net.Uri source;
            internal ActivityBuilder(Android.Net.Uri source) { this.source = source; }
            public bool AllowRotation { get; private set; } = true;
            public bool AllowFlipping { get; private set; } = true;
            public int AspectRatioX { get; private set; }
            public int AspectRatioY { get; private set; }
            public ActivityBuilder SetAllowRotation(bool allow) { AllowRotation = allow; return this; }
            public ActivityBuilder SetAllowFlipping(bool allow) { AllowFlipping = allow; return this; }
            public ActivityBuilder SetAspectRatio(int x, int y) { AspectRatioX = x; AspectRatioY = y; return this; }
            public Intent GetIntent(Context context)
            {
                var intent = new Intent(context, typeof(CropImageActivity)).SetAction(ActionCrop).SetData(source);
                intent.PutExtra(CropImageExtraSource, source?.ToString());
                return intent;
            }
            public void Start(Android.App.Activity activity) => activity.StartActivityForResult(GetIntent(activity), CropImageActivityRequestCode);
            public void Start(Context context, AndroidX.Fragment.App.Fragment fragment) => fragment.StartActivityForResult(GetIntent(context), CropImageActivityRequestCode);
        }

        public sealed class ActivityResult : Java.Lang.Object
        {
            internal ActivityResult(Android.Net.Uri uri) { Uri = uri; }
            public Android.Net.Uri Uri { get; }
            /// <summary>
            /// Success here is only a non-null URI, whereas the library's result counts as
            /// successful when it carries no error.
            /// </summary>
            public bool IsSuccessful => Uri != null;
        }
    }

    // The cropper's own activity, plainly: the user keeps the whole picture, so the source image comes back as the crop.
    public class CropImageActivity : Android.App.Activity
    {
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetResult(Android.App.Result.Ok, new Intent().SetData(Intent.Data));
            Finish();
        }
    }
}

namespace Com.Borjabravo.Readmoretextview
{
    // Keeps the trim labels; the text is shown whole.
    public class ReadMoreTextView : TextView
    {
        public ReadMoreTextView(Context context) : base(context) { }
        public ReadMoreTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ReadMoreTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ICharSequence TrimCollapsedText { get; private set; }
        public ICharSequence TrimExpandedText { get; private set; }
        public int TrimLength { get; private set; } = 240;
        public int TrimLines { get; private set; }
        public int ColorClickableText { get; private set; }
        public virtual void SetTrimCollapsedText(ICharSequence trimCollapsedText) => TrimCollapsedText = trimCollapsedText;
        public void SetTrimCollapsedText(string trimCollapsedText) => SetTrimCollapsedText(trimCollapsedText == null ? null : new Java.Lang.String(trimCollapsedText));
        public virtual void SetTrimExpandedText(ICharSequence trimExpandedText) => TrimExpandedText = trimExpandedText;
        public void SetTrimExpandedText(string trimExpandedText) => SetTrimExpandedText(trimExpandedText == null ? null : new Java.Lang.String(trimExpandedText));
        public void SetTrimLength(int trimLength) => TrimLength = trimLength;
        public void SetTrimLines(int trimLines) => TrimLines = trimLines;
        public void SetColorClickableText(int color) => ColorClickableText = color;
    }
}
