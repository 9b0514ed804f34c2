/*
 * Opens files in other apps through ACTION_VIEW intents. OpenFile and OpenImage turn a local path
 * into a content URI with FileProvider, using the authority "<package name>.provider". That only
 * works if a provider with that authority covers the file's folder. OpenFile and
 * OpenFileFromIntent pass the URI to SpecifyFielType, which picks a MIME type from the URI text
 * and adds the read grant that the receiving app needs. OpenImage builds its own intent with a
 * fixed image type.
 */
using Android.App;
using Android.Content;
using Android.Net;
using AndroidX.Core.Content;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Java.IO;
using System;
using System.IO;
using SyraRix.ThinkIterateDeliver.Mobile.Core;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using Uri = Android.Net.Uri;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc
{
    public static class FileOpener
    {
        /// <summary>
        /// For a URI that is already readable, such as one received from another intent. No chooser
        /// is shown, and nothing is caught, so a missing handler app throws to the caller.
        /// </summary>
        public static void OpenFileFromIntent(Activity activity, Uri uri)
        {
            var intent = SpecifyFielType(activity, uri);

            activity.StartActivity(intent);
        }

        /// <summary>
        /// Any failure is written to the console only, so the user sees nothing when no app or
        /// provider path fits.
        /// </summary>
        public static void OpenFile(string filePath, Activity activity)
        {
            try
            {
                var context = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext;
                var file = new Java.IO.File(filePath);
                file.SetReadable(true);

                var uri = FileProvider.GetUriForFile(activity, activity.ApplicationContext.PackageName + ".provider", file);
                var intent = SpecifyFielType(activity, uri);

                // The chooser lets the user pick an app each time, rather than using a saved
                // default.
                activity.StartActivity(Intent.CreateChooser(intent, "Choose application"));
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        private static Intent SpecifyFielType(Activity activity, Uri uri)
        {
            Intent intent = new Intent(Intent.ActionView);
            // The whole URI string is kept for the Contains checks below, while only the
            // lowercased form is used to decide whether there is an extension at all.
            string ext = uri.ToString();
            var ex = System.IO.Path.GetExtension(ext.ToLower());

            // Content URIs often end in an ID with no extension, for example ".../document/42".
            // For those, the MIME type comes from the content provider.
            if (string.IsNullOrWhiteSpace(ex))
            {
                var type = activity.ContentResolver.GetType(uri);
                intent.SetDataAndType(uri, type);
            }
            else
            {
                // Branches are tried top to bottom against the whole URI string, and the first
                // match wins. For example, ".docx" is already caught by the ".doc" test.
                if (ext.Contains(".doc") || ext.Contains(".docx"))
                {
                    // Word document
                    intent.SetDataAndType(uri, "application/msword");
                }
                else if (ext.Contains(".pdf"))
                {
                    // PDF file
                    intent.SetDataAndType(uri, "application/pdf");
                }
                else if (ext.Contains(".ppt") || ext.Contains(".pptx"))
                {
                    // Powerpoint file
                    intent.SetDataAndType(uri, "application/vnd.ms-powerpoint");
                }
                else if (ext.Contains(".xls") || ext.Contains(".xlsx"))
                {
                    // Excel file
                    intent.SetDataAndType(uri, "application/vnd.ms-excel");
                }
                else if (ext.Contains(".zip") || ext.Contains(".rar"))
                {
                    intent.SetDataAndType(uri, ext.Contains(".zip") ? "application/zip" : "application/x-rar-compressed");
                }
                else if (ext.Contains(".rtf"))
                {
                    // RTF file
                    intent.SetDataAndType(uri, "application/rtf");
                }
                else if (ext.Contains(".wav") || ext.Contains(".mp3"))
                {
                    // WAV audio file
                    intent.SetDataAndType(uri, "audio/x-wav");
                }
                else if (ext.Contains(".gif"))
                {
                    // GIF file
                    intent.SetDataAndType(uri, "image/gif");
                }
                else if (ext.Contains(".jpg") || ext.Contains(".jpeg") || ext.Contains(".png"))
                {
                    // JPG or PNG file
                    intent.SetDataAndType(uri, ext.Contains(".png") ? "image/png" : "image/jpeg");
                }
                else if (ext.Contains(".txt"))
                {
                    // Text file
                    intent.SetDataAndType(uri, "text/plain");
                }
                else if (ext.Contains(".3gp") || ext.Contains(".mpg") ||
                        ext.Contains(".mpeg") || ext.Contains(".mpe") ||
                        ext.Contains(".mp4") || ext.Contains(".avi"))
                {
                    // Video files
                    intent.SetDataAndType(uri, "video/*");
                }
                else
                {
                    // An unknown extension uses the wildcard type, so Android offers any app that
                    // accepts generic views.
                    intent.SetDataAndType(uri, "*/*");
                }
            }

            // The read grant lets the chosen app open the content URI. Without it, the receiving
            // app cannot read the file.
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            intent.AddFlags(ActivityFlags.NewTask);

            return intent;
        }

        /// <summary>
        /// Uses the application context from MvvmCross, not an activity, so the intent needs
        /// NewTask to start.
        /// </summary>
        public static void OpenImage(string imageUrl)
        {
            try
            {
                var context = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext;
                var file = new Java.IO.File(imageUrl);
                file.SetReadable(true);

                var uri = FileProvider.GetUriForFile(context, context.PackageName + ".provider", file);
                var uriString = uri.ToString();
                Intent intent = new Intent();
                intent.SetAction(Intent.ActionView);
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                intent.AddFlags(ActivityFlags.NewTask);
                // NoHistory and ClearTask keep the viewer from staying in the back stack after the
                // user leaves it.
                intent.AddFlags(ActivityFlags.NoHistory);
                intent.AddFlags(ActivityFlags.ClearTask);
                intent.SetDataAndType(Uri.Parse(uriString), "image/*");
                context.StartActivity(intent);
            }
            catch (Java.Lang.IllegalArgumentException e)
            {
                Logger.LogError("Open Image Failed: {0}", e.Message);
            }
        }
    }
}
