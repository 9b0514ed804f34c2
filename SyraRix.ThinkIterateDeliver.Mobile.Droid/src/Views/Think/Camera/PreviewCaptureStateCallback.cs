/*
 * Capture-session callback for DialogCameraView. Once configured, it stores the session as the
 * view's preview session and starts updating the preview. If configuration fails, it shows a short
 * toast, but only when the host activity still exists.
 */
using Android.Hardware.Camera2;
using Android.Widget;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using Toast = Android.Widget.Toast;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think.Camera
{
    public class PreviewCaptureStateCallback : CameraCaptureSession.StateCallback
    {
        public DialogCameraView Fragment { get; set; }

        public override void OnConfigured(CameraCaptureSession session)
        {
            Fragment.previewSession = session;
            Fragment.UpdatePreview();
        }

        public override void OnConfigureFailed(CameraCaptureSession session)
        {
            if (Fragment.ParentFragment.Activity != null)
            {
                // Nothing else is attempted after the toast, so the preview stays unstarted.
                Toast.MakeText(Fragment.ParentFragment.Activity, "Failed", ToastLength.Short).Show();
            }
        }
    }
}
