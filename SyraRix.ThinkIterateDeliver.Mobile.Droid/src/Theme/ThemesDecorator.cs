/*
 * Applies the light or dark style to an activity from the stored theme setting, and reports that
 * setting to the converters that pick theme-dependent resources. Settings are resolved from the
 * MvvmCross container on every call, so the current stored value is always used. One shared
 * instance is handed out by Instance().
 */
using Android.App;
using MvvmCross.IoC;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme
{
    public class ThemesDecorator
    {
        private static ThemesDecorator instance;

        private ThemesDecorator()
        {
        }

        /// <summary>
        /// Lazily creates the single shared instance on the first call and returns that same object
        /// afterwards.
        /// </summary>
        public static ThemesDecorator Instance()
        {
            if ( instance == null )
            {
                instance = new ThemesDecorator();
            }

            return instance;
        }

        public void SetAppTheme(Activity context)
        {
            var mvxSettings = MvxIoCProvider.Instance.Resolve<ISettings>();
            // Any stored value other than DayTheme is treated as DarkTheme, so an unknown value
            // still gets a theme. The tab colour is only set when the activity is a MainActivity.
            switch ((Themes)((mvxSettings.CurentTheme == (int)Themes.DayTheme)?Themes.DayTheme:Themes.DarkTheme))
            {
                case Themes.DarkTheme:
                    ( context as MainActivity )?.SetTabTheme(Android.Graphics.Color.ParseColor("#243448"));
                    // The theme must be applied before the activity inflates its views to affect
                    // them.
                    context.SetTheme(Resource.Style.DarkTheme);
                    break;
                case Themes.DayTheme:
                    ( context as MainActivity )?.SetTabTheme(Android.Graphics.Color.White);
                    context.SetTheme(Resource.Style.DayTheme);
                    break;
            }
        }

        /// <summary>
        /// Returns the raw stored value cast to Themes, without the DayTheme-or-DarkTheme reduction
        /// that SetAppTheme applies.
        /// </summary>
        public Themes GetCurentTheme()
        {
            var mvxSettings = MvxIoCProvider.Instance.Resolve<ISettings>();
            return (Themes)mvxSettings.CurentTheme;
        }
    }
}
