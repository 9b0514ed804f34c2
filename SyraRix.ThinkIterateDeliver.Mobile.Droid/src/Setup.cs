/*
 * Configures the MvvmCross Android platform for Core.App. InitializeFirstChance fills the IoC
 * container with Android implementations of the Core service interfaces and fixes the SQLite
 * provider before the app itself starts, so Core code that resolves those interfaces later gets
 * these types. FillTargetFactories maps binding names and view properties to target binding
 * classes. That mapping lets layout bindings such as StatisticInfo or HTMLAttributedText reach the
 * custom widgets and the rich text editor.
 */
using Android.Content;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MvvmCross.Platforms.Android.Binding.Target;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices.ExternalLogin;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices.PushNotifications;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Dashboard;
using SQLitePCL;
using SyraRix.ThinkIterateDeliver.Mobile.Core;
using Xamarin.Essentials;
using System.Net.Http;
using Android.Graphics;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid
{
    public class Setup : MvxAndroidSetup<Core.App>
    {
        /// <summary>
        /// Supplies the shared Core application object that MvvmCross starts once setup has
        /// finished.
        /// </summary>
        protected override IMvxApplication CreateApp() => new Core.App();

        protected override void InitializeFirstChance()
        {
            // The base setup runs first so the IoC provider exists before anything is registered
            // into it.
            base.InitializeFirstChance();  
            // Built immediately and shared, so every resolve of IFragmentTypeLookup returns this
            // one instance.
            Mvx.IoCProvider.ConstructAndRegisterSingleton<IFragmentTypeLookup, FragmentTypeLookup>();
            // RegisterType entries hand out a new instance on every resolve, so callers share no
            // state through these services.
            Mvx.IoCProvider.RegisterType<IAttachmentFileService, AttachmentFileService>();
            Mvx.IoCProvider.RegisterType<IImageFileService, ImageFileService>();
            Mvx.IoCProvider.RegisterType<IFileCacheService, FileCacheService>();
            Mvx.IoCProvider.RegisterType<IAppVersionProvider, AppVersionProvider>();
            Mvx.IoCProvider.RegisterType<IDefaultDbPathProvider, DefaultDbPathProvider>();
            Mvx.IoCProvider.RegisterType<IRateProvider, RateProvider>();
            Mvx.IoCProvider.RegisterType<IFileCacheService, FileCacheService>();
            // Lazy singletons are constructed on the first resolve and the same instance is
            // returned afterwards, so device, login, push and activity services are shared across
            // the app.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IDevice, AndroidDevice>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IExternalLoginService, ExternalLoginService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPushNotificationRegistrationService, DroidPushNotificationRegistrationService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IActivityService, ActivityService>();
            // Registered under the base class rather than an interface, so consumers must resolve
            // BaseAnalyticProvider to get AnalyticProvider.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<BaseAnalyticProvider, AnalyticProvider>();
            // Selects the native SQLite provider for SQLitePCLRaw before any database code runs.
            // FreezeProvider then makes later SetProvider calls have no effect, which keeps this
            // choice fixed.
            raw.SetProvider(new SQLite3Provider_custom_sqlite3());
            raw.FreezeProvider(true);
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // Property-info bindings are keyed by view type and property name, here
            // View.Background, so a layout binding to Background on any View goes through
            // MvxViewBackgroundTintColorBinding.
            registry.RegisterPropertyInfoBindingFactory(
                typeof(MvxViewBackgroundTintColorBinding),
                typeof(Android.Views.View),
                MvxViewBackgroundTintColorBinding.PropertyName);
            registry.RegisterPropertyInfoBindingFactory(
                typeof(MvxImageViewDrawableTintColorBinding),
                typeof(Android.Widget.ImageView),
                MvxImageViewDrawableTintColorBinding.PropertyName);
            // Custom bindings are keyed by widget type plus a name, and the lambda builds a fresh
            // target binding for each bound view.
            registry.RegisterCustomBindingFactory<PersonalAnalyticWidget>(
                "StatisticInfo",
                view => new PersonalAnalyticDataTargetBinding(view));
            registry.RegisterCustomBindingFactory<GlobalAnalyticWidget>(
                "GlobalStatisticInfo",
                view => new GlobalAnalyticDataTargetBinding(view));
            // GlobalAnalyticWidget gets a second, separate binding name for its calendar command,
            // so its data and its command are bound independently.
            registry.RegisterCustomBindingFactory<GlobalAnalyticWidget>(
                "GlobalStatisticOpenCalendarCommand",
                view => new GlobalAnalyticWidgetOpenCalendarCommandTargetBinding(view));
            registry.RegisterCustomBindingFactory<TextView>(
                TextViewFormattedTextTargetBinding.PropertyName,
                view => new TextViewFormattedTextTargetBinding(view));

            registry.RegisterCustomBindingFactory<RichTextEditor>(
                "HTMLAttributedText",
                view => new AttributedTextToHTMLStringTargetBinding(view));
            registry.RegisterCustomBindingFactory<RichTextEditor>(
                RichTextEditorFormattingChangedBinding.Property,
                view => new RichTextEditorFormattingChangedBinding(view));
            registry.RegisterCustomBindingFactory<UserActivityWidget>(
                "UserActivityInfo",
                view => new UserActivityWidgetDataTargetBinding(view));
            registry.RegisterCustomBindingFactory<FragmentCalendarView>(
                CalendarViewDateRangeTargetBinding.Property,
                view => new CalendarViewDateRangeTargetBinding(view));
            // Binding ActivePhase on a ChallengeTabBar is routed through
            // ChallengeTabBarTargetBinding.
            registry.RegisterPropertyInfoBindingFactory(
                typeof(ChallengeTabBarTargetBinding),
                typeof(ChallengeTabBar),
                nameof(ChallengeTabBar.ActivePhase));

            // Adds the MvvmCross default target bindings alongside the custom ones.
            base.FillTargetFactories(registry);
        }
    }
}
