/*
 * Texture view listener that opens the camera once the preview surface is ready. When camera
 * permission is already granted, it opens the camera at the surface's width and height. Otherwise
 * it asks the host activity for permission instead, and opening then has to happen from the
 * permission result. Size changes and frame updates are ignored.
 */
using System;
using Android;
using Android.Content.PM;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Java.Lang;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think.Camera
{
    public class SurfaceTextureListener : Java.Lang.Object, TextureView.ISurfaceTextureListener
    {
        public DialogCameraView Fragment { get; set; }

        public void OnSurfaceTextureAvailable(SurfaceTexture surface_texture, int width, int height)
        {
            if ((int)ContextCompat.CheckSelfPermission(Fragment.Context, Manifest.Permission.Camera) != (int)Permission.Granted)
            {
                // Request code 6 identifies this camera request in the activity's permission
                // result.
                ActivityCompat.RequestPermissions((Android.App.Activity)Fragment.ParentFragment.Activity, new string[] { Manifest.Permission.Camera }, 6);
            }
            else
            {
                Fragment.OpenCamera(width, height);
            }
        }

        public void OnSurfaceTextureSizeChanged(SurfaceTexture surface_texture, int width, int height)
        {
        }

        public bool OnSurfaceTextureDestroyed(SurfaceTexture surface_texture)
        {
            // Returning true lets the TextureView release the SurfaceTexture itself when it is
            // destroyed.
            return true;
        }

        public void OnSurfaceTextureUpdated(SurfaceTexture surface_texture)
        {
        }
    }
}
