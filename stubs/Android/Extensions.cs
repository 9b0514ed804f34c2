// Stand-in for what exists only in the Android builds of served libraries: Xamarin.Essentials' Platform (the netstandard build has no public Platform type, so it is declared here) and SQLitePCLRaw's custom provider (a C# 14 static extension member).
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        // The Android build keeps the activity for its platform calls; here it becomes the host's current activity if none is set.
        public static void Init(Activity activity, Bundle bundle) => ActivityHost.CurrentActivity ??= activity;
    }
}

namespace SQLitePCL
{
    // The app names a custom native SQLite build; on this host it is the bundled e_sqlite3 library.
    public sealed class SQLite3Provider_custom_sqlite3
    {
    }

    public static class RawAndroidExtensions
    {
        extension(raw)
        {
            // Installs the bundled e_sqlite3 provider, so that a later FreezeProvider keeps a working one.
            public static void SetProvider(SQLite3Provider_custom_sqlite3 provider) => Batteries_V2.Init();
        }
    }
}
