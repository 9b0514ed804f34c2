/*
 * Camera2 device callback for DialogCameraView. On open it stores the device on the owner and
 * starts the preview. When the texture view exists, it also fits the preview transform to that
 * view's size. On disconnect or error it closes the device and clears the owner's reference, and
 * on error it also finishes the hosting activity.
 */
using Android.App;
using Android.Hardware.Camera2;
using Android.Widget;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think.Camera
{
    /// <summary>
    /// Owner must be assigned before the camera is opened.
    /// </summary>
    public class CameraStateListener : CameraDevice.StateCallback
    {
        public DialogCameraView Owner { get; set; }

        public override void OnOpened(CameraDevice cameraDevice)
        {
            Owner.cameraDevice = cameraDevice;
            Owner.StartPreview();

            if (Owner.textureView != null)
            {
                Owner.configureTransform(Owner.textureView.Width, Owner.textureView.Height);
            }
        }

        public override void OnDisconnected(CameraDevice cameraDevice)
        {
            cameraDevice.Close();
            Owner.cameraDevice = null;
        }

        public override void OnError(CameraDevice cameraDevice, CameraError error)
        {
            cameraDevice.Close();
            Owner.cameraDevice = null;
            if (Owner == null)
            {
                return;
            }
            Activity? activity = Owner.ParentFragment.Activity;
            activity?.Finish();
        }
    }
}
