/*
 * Loads an image into a bound cached image view through FFImageLoading as a side effect of
 * binding, and resizes the view to fit the result. The parameter object carries the target view
 * and the sizing options. Convert picks a source from the bound string: an https URL, the base64
 * text carried in the parameter, or a compiled placeholder. Each load reports back to
 * FillImageSize, which sets the view height on the main thread. An empty value collapses the view
 * instead, and the returned bitmap is always null.
 */
using System;
using System.Globalization;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using FFImageLoading;
using FFImageLoading.Cross;
using FFImageLoading.Work;
using MvvmCross.Base;
using MvvmCross.Converters;
using MvvmCross.IoC;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    /// <summary>
    /// Binding parameter for FFImageConverter. Img_ref is the view being loaded, and
    /// IsFixedSizeEnable chooses between a fixed height taken from FixedSize, in dp, and a height
    /// derived from the image's aspect ratio.
    /// </summary>
    public class ImageConvertionParameters
    {
        public bool IsFixedSizeEnable { get; set; }
        public System.Drawing.Size FixedSize { get; set; }
        public byte[] ImageData { get; set; }
        public string ImageBase64 { get; set; }
        public string ImageUrl { get; set; }
        public MvxCachedImageView Img_ref { get; set; }
    }

    public class FFImageConverter : MvxValueConverter<string, Bitmap>
    {
        private readonly IMvxMainThreadAsyncDispatcher _dispatcher;
        public FFImageConverter()
        {
            // Layout changes from the load callbacks go through this dispatcher because views may
            // only be touched on the main thread.
            _dispatcher = MvxIoCProvider.Instance.Resolve<IMvxMainThreadAsyncDispatcher>();
        }
        protected override Bitmap Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be an ImageConvertionParameters with Img_ref set, because the
            // view is dereferenced straight away.
            var img_params = parameter as ImageConvertionParameters;
            var img_ff = img_params.Img_ref;
            img_ff.BitmapOptimizations = true;
            if ( value != null && !String.IsNullOrWhiteSpace(value) )
            {
                // Any value that contains "https:" anywhere is treated as a URL. Everything else
                // goes down the non-URL path.
                if ( value.Contains("https:") ) // its not base64
                {
                    ImageService.Instance.LoadUrl(value).Success((arg1, arg2) =>
                    {
                        FillImageSize(arg1, img_params);
                    }).IntoAsync(img_ff);
                }
                else // it is base64
                {
                    // The image data comes from the parameter's ImageBase64, not from the bound
                    // value. It is prefixed as a JPEG data URI before loading.
                    if ( !string.IsNullOrEmpty(img_params.ImageBase64) )
                    {
                        var base64 = string.Format("{0}{1}", "data:image/jpeg;base64,", img_params.ImageBase64);
                        ImageService.Instance.LoadBase64String(base64).Success((arg1, arg2) =>
                        {
                            FillImageSize(arg1, img_params);
                        }).IntoAsync(img_ff);
                    }

                    // This marker string shows the compiled placeholder resource instead of real
                    // image data.
                    if ( value == "<processing>" )
                    {
                        ImageService.Instance.LoadCompiledResource("placeholder").Success((arg1, arg2) =>
                        {
                            FillImageSize(arg1, img_params);
                        }).IntoAsync(img_ff);
                    }
                }
            }
            else
            {
                // A null, empty or whitespace value hides the image by giving the view a height of
                // 0, on the main thread.
                _dispatcher.ExecuteOnMainThreadAsync(() =>
                {
                    img_ff.RequestLayout();
                    img_ff.LayoutParameters.Height = 0;
                });
            }
            // The image reaches the view through the loads started above, so the binding itself
            // receives null.
            return null;
        }

        /// <summary>
        /// No conversion back is done here; the call defers to the base converter.
        /// </summary>
        protected override string ConvertBack(Bitmap value, Type targetType, object parameter, CultureInfo culture)
        {
           return base.ConvertBack(value, targetType, parameter, culture);
        }

        private void FillImageSize(ImageInformation arg1, ImageConvertionParameters img_params)
        {
            var img = img_params.Img_ref;

            _dispatcher.ExecuteOnMainThreadAsync(() =>
            {
                var displayMetrics = Resources.System.DisplayMetrics;

                // Fixed mode crops the image to fill the view and sets only the height, converted
                // from dp to pixels.
                if ( img_params.IsFixedSizeEnable )
                {
                    img.SetScaleType(Android.Widget.ImageView.ScaleType.CenterCrop);

                    img.RequestLayout();

                    img.LayoutParameters.Height = dpToPx(img_params.FixedSize.Height, displayMetrics);


                }
                else
                {

                    img.RequestLayout();

                    // When the view has not been measured yet, its width is taken as the screen
                    // width minus 32 pixels. The height keeps the image's aspect ratio. For
                    // example, a width of 1000 pixels and an image of 500 × 300 give a coefficient
                    // of 2.0 and a height of 600.
                    var viewWidth = img.Width != 0 ? img.Width : displayMetrics.WidthPixels - 32;

                    var defaultWidthCoefficient = (float)viewWidth / (float)arg1.CurrentWidth;

                    img.LayoutParameters.Height = (int)(arg1.CurrentHeight * defaultWidthCoefficient);
                }

            });
                
        }

        /// <summary>
        /// Converts density-independent pixels to whole pixels for the given display, dropping the
        /// fraction. At a density of 2.0, 100 dp becomes 200 px.
        /// </summary>
        public int dpToPx(int dp, Android.Util.DisplayMetrics metrics)
        {
            int px = (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, dp, metrics);
            return px;
        }
    }
}
