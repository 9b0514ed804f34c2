// Stand-in for MvvmCross's Android application classes: on creation they name the setup type and make the process-wide setup singleton.
using System;
using Android.App;
using Android.Runtime;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
    public abstract class MvxAndroidApplication : Application
    {
        protected MvxAndroidApplication() { }

        protected MvxAndroidApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>Makes the setup (not yet initialized: MvxSplashScreenActivity or the first activity does that).</summary>
        public override void OnCreate()
        {
            base.OnCreate();
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(this);
        }
    }

    public abstract class MvxAndroidApplication<TMvxAndroidSetup, TApplication> : MvxAndroidApplication
        where TMvxAndroidSetup : MvxAndroidSetup<TApplication>, new()
        where TApplication : class, IMvxApplication, new()
    {
        protected MvxAndroidApplication() { MvxAndroidSetupSingleton.RegisterSetupType<TMvxAndroidSetup>(); }

        protected MvxAndroidApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            MvxAndroidSetupSingleton.RegisterSetupType<TMvxAndroidSetup>();
        }
    }
}
