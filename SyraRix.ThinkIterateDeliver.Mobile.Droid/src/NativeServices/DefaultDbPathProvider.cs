/*
 * Supplies the app's private Personal folder as the default database location, read anew each time
 * DefaultDbPath is accessed.
 */
using System;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices
{
    public class DefaultDbPathProvider : IDefaultDbPathProvider
    {
        public string DefaultDbPath => Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        public DefaultDbPathProvider()
        {
        }
    }
}
