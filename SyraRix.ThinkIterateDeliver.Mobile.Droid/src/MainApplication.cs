/*
 * Declares the Android application class; its MvvmCross base starts the app with the Setup and App
 * types.
 */
using Android.App;
using Android.Runtime;
using MvvmCross.Platforms.Android.Views;
using SyraRix.ThinkIterateDeliver.Mobile.Core;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid
{
	[Application]
	public class MainApplication : MvxAndroidApplication<Setup, App>
	{
		/// <summary>
		/// The runtime calls this JNI-handle constructor when it wraps the Java-side application
		/// object.
		/// </summary>
		public MainApplication(System.IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}
	}
}
