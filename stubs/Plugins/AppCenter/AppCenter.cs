// Stand-in for Microsoft.AppCenter (+ Analytics, Crashes): starting and tracking write one line each to Console.Error.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static bool Configured { get; private set; }

        /// <summary>
        /// The secret is ignored here and nothing is sent. The App Center SDK needs a valid secret
        /// before it starts any service.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            Configured = true;
            Console.Error.WriteLine("[appcenter] started: " + string.Join(", ", services.Select(t => t.Name)));
        }

        internal static string Format(IDictionary<string, string> properties) =>
            properties == null || properties.Count == 0 ? "" : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            Console.Error.WriteLine("[analytics] " + name + AppCenter.Format(properties));
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null) =>
            Console.Error.WriteLine("[crashes] " + exception?.GetType().Name + ": " + exception?.Message + AppCenter.Format(properties));
    }
}
