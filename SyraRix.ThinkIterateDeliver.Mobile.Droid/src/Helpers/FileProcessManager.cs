/*
 * Turns images, videos, audio and other files that the user picked or captured on Android into
 * FileParams objects and hands each to a caller-supplied callback. Each object carries base64
 * data, size, path, uri, display name and sometimes a role and extension. Images are decoded
 * downsampled in two passes over the content stream, rotated to match their EXIF orientation and
 * re-encoded as JPEG; the other kinds are read as raw bytes. The static StatSize is written by
 * DecodeSampledBitmapFromUri and GetBytesFromIntent and read back by ProcessingImage, so it holds
 * the last file opened by any caller. Several paths reject files over the size limit by showing an
 * alert through the IDialogService resolved from MvvmCross.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Webkit;
using AndroidX.Core.Content;
using Java.IO;
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using Xamarin.Essentials;
using Uri = Android.Net.Uri;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Helpers
{
    public static class FileProcessManager
    {
        private const string ATTACHMENT_SIZE_LIMITATION_ERROR_MESSAGE = "File exceeded 200Mb limit";

        /// <summary>
        /// Equals 200 × 1024 × 1024 bytes, matching the message above; payloads larger than this
        /// are refused with an alert instead of reaching the callback.
        /// </summary>
        private const long ATTACHMENT_SIZE_LIMITATION = 209715200;

        /// <summary>
        /// Request codes matched against the requestCode passed to the Processing methods;
        /// PERMISSION_REQUEST_CODE is the code sent with permission requests.
        /// </summary>
        private const int IMAGE_RESULT_CODE = 1;
        private const int VIDEO_RESULT_CODE = 2;
        private const int AUDIO_RESULT_CODE = 3;
        private const int FILES_RESULT_CODE = 4;
        private const int GALLERY_RESULT_CODE = 5;
        private const int PERMISSION_REQUEST_CODE = 6;
        
        /// <summary>
        /// Full-size pixel dimensions of the last image measured by CalculateInSampleSize, taken
        /// before any downsampling.
        /// </summary>
        public static int OriginHeight { get; set; }
        public static int OriginWidth { get; set; }

        /// <summary>
        /// Byte size of the last content opened through a file descriptor; ProcessingImage reads it
        /// right after decoding to check the size limit.
        /// </summary>
        public static long StatSize { get; set; }

        /// <summary>
        /// Picks a power-of-two BitmapFactory sample factor from the bounds-only decode. For
        /// 4000×3000: 4000 exceeds 1920, half is 2000, 2000/1 ≥ 1920 so the factor doubles to 2,
        /// then 2000/2 = 1000 stops the loop, giving a 2000×1500 decode.
        /// </summary>
        private static int CalculateInSampleSize(Android.Graphics.BitmapFactory.Options options)
        {
            var outHeight = options.OutHeight;
            var outWidth = options.OutWidth;

            OriginHeight = options.OutHeight;
            OriginWidth = options.OutWidth;

            var onSideSize = 1920;

            var inSampleSize = 1;

            // Images whose sides are both 1920 or less decode at full size with a factor of 1.
            if (outHeight > onSideSize || outWidth > onSideSize)
            {
                var halfHeight = outHeight / 2;
                var halfWidth = outWidth / 2;

                // Testing the halved side means the factor only grows while the decoded side would
                // still stay at or above 1920, so the result never drops an image below that size.
                while ((halfHeight / inSampleSize) >= onSideSize
                       || (halfWidth / inSampleSize) >= onSideSize)
                {
                    inSampleSize *= 2;
                }
            }

            return inSampleSize;
        }

        /// <summary>
        /// Returns a new bitmap of the same size in which only a circle is kept and every other
        /// pixel is transparent; the input bitmap is left untouched.
        /// </summary>
        public static Bitmap GetCircledBitmap(Bitmap bitmap)
        {
            var output = Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888);
            var canvas = new Canvas(output);

            var paint = new Paint();
            var rect = new Rect(0, 0, bitmap.Width, bitmap.Height);

            paint.AntiAlias = true;
            canvas.DrawARGB(0, 0, 0, 0);
            // The circle is centred and its radius is half the width, so for a non-square image
            // the width alone sets the diameter.
            canvas.DrawCircle(bitmap.Width / 2, bitmap.Height / 2, bitmap.Width / 2, paint);
            // SrcIn keeps the source bitmap only where the circle was already painted, which clips
            // the image to the circle.
            paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcIn));
            canvas.DrawBitmap(bitmap, rect, rect, paint);

            return output;
        }

        /// <summary>
        /// Returns a downsampled bitmap already rotated upright, or null when the content cannot be
        /// found; other exceptions reach the caller.
        /// </summary>
        public static Bitmap DecodeSampledBitmapFromUri(
            this Uri uri,
            Activity context)
        {
            Bitmap bitmap = null;

            try
            {
                var options = new BitmapFactory.Options
                {
                    InJustDecodeBounds = true
                };

                // The descriptor is opened only to read the content's byte size into StatSize
                // before any decoding starts.
                var item = context.ContentResolver.OpenFileDescriptor(uri, "r");

                StatSize = item.StatSize;
                item.Close();

                // With InJustDecodeBounds set, this pass returns no bitmap and only fills OutWidth
                // and OutHeight for the sample-size calculation.
                using var boundsInput = context.ContentResolver.OpenInputStream(uri);
                BitmapFactory.DecodeStream(boundsInput, null, options);

                options.InSampleSize = CalculateInSampleSize(options);

                options.InJustDecodeBounds = false;
                
                // A second stream is opened because the first pass has already consumed the one
                // before it.
                using var decodeInput = context.ContentResolver.OpenInputStream(uri);
                bitmap = BitmapFactory.DecodeStream(decodeInput, null, options);

                // The rotation step may recycle the decoded bitmap and return a new one, so only
                // the returned value may be used.
                bitmap = RotateImageIfRequired(context, bitmap, uri);
            }
            catch (Java.IO.FileNotFoundException ex)
            {
                // The exception is logged and swallowed, so a missing file yields a null bitmap
                // and the caller simply does nothing.
                Core.Logger.LogError(ex.ToString());
            }

            return bitmap;
        }

        /// <summary>
        /// Reads the EXIF orientation tag from a fresh stream and returns a rotated copy for 90,
        /// 180 or 270 degrees.
        /// </summary>
        private static Bitmap RotateImageIfRequired(Activity context, Bitmap img, Uri selectedImage)
        {
            using var input = context.ContentResolver.OpenInputStream(selectedImage);
            ExifInterface ei;

            // Above API level 23 the tags are read from the stream; on older levels they are read
            // from the uri's path string.
            if ((int)Build.VERSION.SdkInt > 23)
            {
                ei = new ExifInterface(input);
            }
            else
            {
                ei = new ExifInterface(selectedImage.Path);
            }

            // A missing tag defaults to Normal, which falls through to the default branch.
            var orientation = ei.GetAttributeInt(ExifInterface.TagOrientation, (int)Android.Media.Orientation.Normal);

            switch (orientation)
            {
                case (int)Android.Media.Orientation.Rotate90:
                    return RotateImage(img, 90);
                case (int)Android.Media.Orientation.Rotate180:
                    return RotateImage(img, 180);
                case (int)Android.Media.Orientation.Rotate270:
                    return RotateImage(img, 270);
                // Normal, undefined and the flip or transpose orientations return the bitmap
                // unchanged.
                default:
                    return img;
            }
        }

        /// <summary>
        /// Builds a rotated copy with filtering and recycles the source, so callers must not touch
        /// img afterwards.
        /// </summary>
        private static Bitmap RotateImage(Bitmap img, int degree)
        {
            Matrix matrix = new Matrix();
            matrix.PostRotate(degree);
            Bitmap rotatedImg = Bitmap.CreateBitmap(img, 0, 0, img.Width, img.Height, matrix, true);
            img.Recycle();
            
            return rotatedImg;
        }

        /// <summary>
        /// Turns a gallery pick or camera capture into image FileParams; request codes other than
        /// the gallery or image code leave the bitmap null and nothing is reported.
        /// </summary>
        public static void ProcessingImage(
            Activity activity,
            int requestCode,
            Intent data,
            Java.IO.File _photoFormCamera,
            Action<FileParams> OnSaveFileParams,
            AttachingMode attachMode,
            string fExtention)
        {
            var _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();

            Bitmap bitmap = null;
            Uri uri = null;
            
            // Attachments mode marks the image as a Screenshot; any other mode marks it as Tiq.
            var fileParams = new FileParams
            {
                FileRole = attachMode == AttachingMode.Attachments
                    ? FileTypeRoles.Screenshot
                    : FileTypeRoles.Tiq,
                FileExtension = fExtention
            };

            string displayName = null;

            // When data is present this fills uri and displayName; the camera branch below
            // replaces uri with the FileProvider uri.
            if (data != null)
            {
                GetFileDisplayName(activity, data, out uri, out displayName);
            }

            switch (requestCode)
            {
                case GALLERY_RESULT_CODE when data != null:
                    bitmap = DecodeSampledBitmapFromUri(data.Data, activity);
                    break;
                // The guard is checked only for the image code, so _photoFormCamera must be
                // non-null whenever the camera result arrives.
                case IMAGE_RESULT_CODE when !string.IsNullOrEmpty(_photoFormCamera.CanonicalPath):
                    {
                        // Wraps the captured file in a content uri from the app's FileProvider so
                        // the ContentResolver can open it.
                        uri = FileProvider.GetUriForFile(activity,
                            "com.syrarixinc.tid.provider", _photoFormCamera);

                        if (uri != null)
                            bitmap = DecodeSampledBitmapFromUri(uri, activity);
                        break;
                    }
            }

            if (bitmap != null)
            {
                // StatSize was just set by the DecodeSampledBitmapFromUri call above, so it is the
                // original file size, not the size of the downsampled bitmap.
                var fileSize = StatSize;

                fileParams.FileSize = fileSize;

                if (data != null)
                {
                    fileParams.FilePath = !string.IsNullOrWhiteSpace(data.DataString)
                        ? data.DataString
                        : _photoFormCamera?.AbsolutePath;

                    fileParams.Uri = data.Data;

                    fileParams.Name = displayName;
                }
                
                // The limit is checked against that original size even though the data sent on is
                // the re-encoded bitmap.
                if (fileSize <= ATTACHMENT_SIZE_LIMITATION)
                {
                    switch (requestCode)
                    {
                        // Gallery picks store the uri's encoded path, replacing the DataString set
                        // a few lines earlier.
                        case GALLERY_RESULT_CODE when data != null:
                            fileParams.FilePath = data.Data.EncodedPath;
                            break;
                        // Camera captures describe the local file itself: its absolute path, the
                        // file object as Uri and its file name.
                        case IMAGE_RESULT_CODE:
                            fileParams.FilePath = _photoFormCamera?.AbsolutePath;

                            fileParams.Uri = _photoFormCamera;
                            fileParams.Name = _photoFormCamera.Name;
                            break;
                    }

                    // The payload is the downsampled, rotated bitmap recompressed as JPEG, so its
                    // byte count can differ from FileSize.
                    fileParams.Data = ConvertBitmapToBase64(bitmap);

                    OnSaveFileParams?.Invoke(fileParams);
                    // The bitmap is disposed only after the callback returns, so the callback must
                    // not keep a reference to it.
                    bitmap.Dispose();
                }
                else
                {
                    _dialogService.ShowAlert(string.Empty, ATTACHMENT_SIZE_LIMITATION_ERROR_MESSAGE);
                    bitmap.Dispose();
                }
            }
        }

        /// <summary>
        /// Produces video FileParams from a gallery pick or from the camera's output file and
        /// invokes the data callback; empty or missing bytes produce no callback.
        /// </summary>
        public static void ProcessingVideo(Activity activity,
            int requestCode,
            Intent data,
            Java.IO.File _fileFormCamera,
            Action<string> OnSaveAttachmentFileUrl,
            Action<FileParams> OnSaveAttachmentFileData,
            long attachFileSize,
            string attachFilePath,
            AttachingMode attachMode)
        {
            Uri fileUri = null;

            var fileParams = new FileParams();
            
            string displayName = null;

            if (data != null)
            {
                GetFileDisplayName(activity, data, out fileUri, out displayName);
            }
            
            byte[] bytes = null;

            var absolutePath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;

            switch (requestCode)
            {
                // Gallery videos are read fully into memory from the content uri, which also
                // updates StatSize.
                case GALLERY_RESULT_CODE when data != null:
                    GetBytesFromIntent(activity, data, out fileUri, out bytes);
                    break;
                // Like the image path, the guard dereferences _fileFormCamera, so it must be set
                // when the video code arrives.
                case VIDEO_RESULT_CODE when !string.IsNullOrEmpty(_fileFormCamera.CanonicalPath):
                    fileUri = FileProvider.GetUriForFile(activity,
                        "com.syrarixinc.tid.provider", _fileFormCamera);

                    if (fileUri != null)
                    {
                        bytes = System.IO.File.ReadAllBytes(_fileFormCamera.AbsolutePath);
                    }

                    break;
            }

            if (bytes != null && bytes.Length != 0)
            {
                var stringFile = Convert.ToBase64String(bytes);

                fileParams.FileSize = bytes.Length;
                // A non-blank attachFilePath from the caller wins over the uri's encoded path.
                fileParams.FilePath = !string.IsNullOrWhiteSpace(attachFilePath)
                    ? attachFilePath
                    : fileUri?.EncodedPath;

                fileParams.Data = stringFile;
                fileParams.Name = displayName;

                OnSaveAttachmentFileData?.Invoke(fileParams);
            }
        }

        /// <summary>
        /// Reads the recording at pathFile into memory and reports it; a blank path or an empty
        /// file leaves the callback uninvoked.
        /// </summary>
        public static void ProcessingAudio(Action<FileParams> OnSaveAttachmentFileData, string pathFile)
        {
            var fileParams = new FileParams();
            byte[] bytes = null;

            if (!string.IsNullOrWhiteSpace(pathFile))
            {
                bytes = System.IO.File.ReadAllBytes(pathFile);
            }

            if (bytes != null && bytes.Length != 0)
            {
                var stringFile = Convert.ToBase64String(bytes);
                fileParams.FileSize = bytes.Length;
                fileParams.FilePath = pathFile;
                fileParams.Data = stringFile;

                OnSaveAttachmentFileData?.Invoke(fileParams);
            }
        }

        /// <summary>
        /// Reads any picked document from its content uri and reports it with an extension derived
        /// from its MIME type, subject to the size limit.
        /// </summary>
        public static void ProcessingExternalFiles(Action<FileParams> OnSaveAttachmentFileData,
            Intent uriData, Activity activity)
        {
            var fileParams = new FileParams();
            byte[] bytes = null;
            Uri fileUri = null;
            
            string displayName = null;

            if (uriData != null)
            {
                GetFileDisplayName(activity, uriData, out fileUri, out displayName);
            }
           
            // uriData.Data must be non-null here, since its EncodedPath is read directly.
            if (uriData != null && !string.IsNullOrWhiteSpace(uriData.Data.EncodedPath))
            {
                GetBytesFromIntent(activity, uriData, out fileUri, out bytes);
            }

            if (bytes != null && bytes.Length != 0)
            {
                var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();

                // The limit is checked on the actual byte count read, not on StatSize.
                if (bytes.Length <= ATTACHMENT_SIZE_LIMITATION)
                {
                    var stringFile = Convert.ToBase64String(bytes);

                    var fileMimeType = activity.ContentResolver.GetType(fileUri);

                    // GetExtensionFromMimeType returns null for a MIME type it doesn't know, so
                    // FileExtension can be null.
                    var extentsion = MimeTypeMap.Singleton.GetExtensionFromMimeType(fileMimeType);

                    fileParams.FileSize = bytes.Length;
                    fileParams.FilePath = uriData.Data.EncodedPath;
                    fileParams.FileExtension = extentsion;
                    fileParams.Data = stringFile;
                    fileParams.Uri = fileUri;
                    fileParams.Name = displayName;

                    OnSaveAttachmentFileData?.Invoke(fileParams);
                }
                else
                {
                    dialogService.ShowAlert(string.Empty, ATTACHMENT_SIZE_LIMITATION_ERROR_MESSAGE);
                    bytes = null;
                }
            }
        }

        /// <summary>
        /// Reads the whole content behind data.Data into a byte array and also records its
        /// descriptor size in StatSize as a side effect.
        /// </summary>
        private static void GetBytesFromIntent(Activity activity, Intent data, out Uri uri, out byte[] bytes)
        {
            uri = data.Data;

            var item = activity.ContentResolver.OpenFileDescriptor(uri, "r");

            StatSize = item.StatSize;
            item.Close();

            using var inputStream = activity.ContentResolver.OpenInputStream(uri);

            // Copies in 16 KiB chunks until Read returns 0, which marks the end of the stream.
            byte[] buffer = new byte[16 * 1024];

            using var ms = new MemoryStream();

            int length;

            while ((length = inputStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                ms.Write(buffer, 0, length);
            }

            bytes = ms.ToArray();
        }

        /// <summary>
        /// Same flow as ProcessingExternalFiles, but the result is tagged with the Attachment role.
        /// </summary>
        public static void ProcessingFiles(Activity activity, Intent data, Action<FileParams> OnSaveFileData)
        {
            var fileParams = new FileParams();

            byte[] bytes = null;

            Uri fileUri = null;

            // Bytes are read before the display-name lookup; both set fileUri to data.Data, so the
            // order does not change the uri used below.
            if (data != null && !string.IsNullOrWhiteSpace(data.Data.EncodedPath))
            {
                GetBytesFromIntent(activity, data, out fileUri, out bytes);
            }
            
            string displayName = null;

            if (data != null)
            {
                GetFileDisplayName(activity, data, out fileUri, out displayName);
            }
            
            if (bytes != null && bytes.Length != 0)
            {
                var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();

                if (bytes.Length <= ATTACHMENT_SIZE_LIMITATION)
                {
                    var stringFile = Convert.ToBase64String(bytes);
                    var fileMimeType = activity.ContentResolver.GetType(fileUri);
                    var extentsion = MimeTypeMap.Singleton.GetExtensionFromMimeType(fileMimeType);
                    
                    fileParams.FileRole = FileTypeRoles.Attachment;
                    fileParams.FileSize = bytes.Length;
                    fileParams.FilePath = data.Data.EncodedPath;
                    fileParams.FileExtension = extentsion;
                    fileParams.Data = stringFile;
                    fileParams.Uri = fileUri;
                    fileParams.Name = displayName;

                    OnSaveFileData?.Invoke(fileParams);
                }
                else
                {
                    dialogService.ShowAlert(string.Empty, ATTACHMENT_SIZE_LIMITATION_ERROR_MESSAGE);
                    bytes = null;
                }
            }
        }

        private static void GetFileDisplayName(Activity activity, Intent data, out Uri uri, out string displayName)
        {
            uri = data.Data;
            var str = uri.ToString();

            var fileName = new Java.IO.File(str);
            var path = fileName.AbsolutePath;
            displayName = null;

            if (str.StartsWith("content://"))
            {
                ICursor cursor = null;
                try
                {
                    // A null projection asks for all columns; only the first row is read.
                    cursor = activity.ContentResolver
                        .Query(uri, null, null, null, null);

                    if (cursor != null && cursor.MoveToFirst())
                    {
                        displayName = cursor.GetString(
                            cursor.GetColumnIndex(OpenableColumns.DisplayName));
                    }
                }
                finally
                {
                    // The cursor is closed in finally so a failing query or read does not leave it
                    // open.
                    cursor?.Close();
                }
            }
        }

        /// <summary>
        /// Drains a Java input stream into a byte array in 1 KiB chunks until Read returns -1; the
        /// stream is left open for the caller to close.
        /// </summary>
        public static byte[] GetBytes(Java.IO.InputStream inputStream)
        {
            var byteBuffer = new ByteArrayOutputStream();
            var bufferSize = 1024;

            var buffer = new byte[bufferSize];

            var len = 0;

            while ((len = inputStream.Read(buffer)) != -1)
            {
                byteBuffer.Write(buffer, 0, len);
            }

            return byteBuffer.ToByteArray();
        }

        /// <summary>
        /// Encodes the bitmap as JPEG at quality 100 and returns the bytes as base64; any
        /// transparency is lost in JPEG.
        /// </summary>
        private static string ConvertBitmapToBase64(Bitmap innerBitmap)
        {
            var stream = new MemoryStream();
            innerBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
            var bytes = stream.ToArray();
            stream.Dispose();
            stream.Close();

            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Extension method for a Xamarin.Essentials FileResult: wraps the file in multipart form
        /// content under the field name "file" and reports it with its base64 bytes; a null file
        /// does nothing.
        /// </summary>
        public static async Task PrepareFileParams(this FileResult file, 
            Action<FileParams> OnSaveFileData, AttachingMode attachingMode)
        {
            if (file == null)
            {
                return;
            }

            var fileUri = Uri.FromFile(new Java.IO.File(file.FullPath));

            if (fileUri != null)
            {
                var fileParams = new FileParams();

                var _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();

                var content = new MultipartFormDataContent();
                {
                    System.IO.Stream fileStream = await file.OpenReadAsync();
                    content.Add(new StreamContent(fileStream), "file", file.FileName);
                    
                    byte[] bytes = System.IO.File.ReadAllBytes(file.FullPath);

                    // ContentLength here is the computed length of the whole multipart body,
                    // boundaries and part headers included; if it cannot be computed it is null,
                    // the comparison is false and the alert is shown.
                    if (content.Headers.ContentLength <= ATTACHMENT_SIZE_LIMITATION)
                    {
                        var stringFile = Convert.ToBase64String(bytes);
                        var extentsion = MimeTypeMap.Singleton.GetExtensionFromMimeType(file.ContentType);

                        // FileSize is that multipart length, so it is slightly larger than the
                        // file's own byte count.
                        fileParams.FileSize = content.Headers.ContentLength.Value;
                        fileParams.FilePath = file.FullPath;
                        fileParams.FileExtension = extentsion;
                        fileParams.Data = stringFile;
                        fileParams.Uri = fileUri;
                        fileParams.Name = file.FileName;
                        fileParams.FileRole = attachingMode == AttachingMode.Attachments
                            ? FileTypeRoles.Screenshot
                            : FileTypeRoles.Tiq;
                        // On success the multipart content, with its open file stream, passes to
                        // the callback's FileParams; on rejection it is disposed here instead.
                        fileParams.MultipartContent = content;
                        
                        OnSaveFileData?.Invoke(fileParams);
                    }
                    else
                    {
                        _dialogService.ShowAlert(string.Empty, ATTACHMENT_SIZE_LIMITATION_ERROR_MESSAGE);
                        content.Dispose();
                    }
                }
            }
        }
        
        /// <summary>
        /// Opens the system file picker; PickAsync returns null when the user cancels, and null
        /// filters allow any file type.
        /// </summary>
        public static async Task<FileResult> SelectFile(string pickerTitle, FilePickerFileType filters = null)
        {
            FileResult fileResult = await FilePicker.PickAsync(new PickOptions
            {
                FileTypes = filters,
                PickerTitle = pickerTitle
            });

            return fileResult;
        }

        /// <summary>
        /// Returns true only if the camera permission is already granted; otherwise it starts the
        /// permission request and returns false at once.
        /// </summary>
        public static bool RequestPermissionsIfNeeded(Activity context)
        {
            if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(context, Android.Manifest.Permission.Camera)
                != Permission.Granted)
            {
                AndroidX.Core.App.ActivityCompat.RequestPermissions(
                    context,
                    new[] {Android.Manifest.Permission.Camera},
                    PERMISSION_REQUEST_CODE);

                // The request runs asynchronously and its answer arrives in the activity's
                // permission result callback with PERMISSION_REQUEST_CODE, so callers should retry
                // after that callback.
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Same pattern as the camera check, for the audio recording permission, and it uses the
        /// same request code.
        /// </summary>
        public static bool RequestPermissionsIfNeededForSound(Activity context)
        {
            if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(context, Android.Manifest.Permission.RecordAudio)
                != Permission.Granted)
            {
                AndroidX.Core.App.ActivityCompat.RequestPermissions(
                    context,
                    new[] {Android.Manifest.Permission.RecordAudio},
                    PERMISSION_REQUEST_CODE);

                return false;
            }

            return true;
        }
    }
}
