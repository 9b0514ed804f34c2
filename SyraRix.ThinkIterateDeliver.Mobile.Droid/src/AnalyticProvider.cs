/*
 * Sends analytics events and handled exceptions to App Center on Android. Both methods first pass
 * the caller's properties, which may be null, through the inherited GetUserInfo and send what it
 * returns instead of the original dictionary.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core;
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid
{
    public class AnalyticProvider : BaseAnalyticProvider
    {
        public override void Log(string name, IDictionary<string, string> properties = null)
        {
            properties = GetUserInfo(properties);
            Analytics.TrackEvent(name, properties);
        }

        public override void LogError(Exception exception, IDictionary<string, string> properties = null)
        {
            properties = GetUserInfo(properties);
            Crashes.TrackError(exception, properties);
        }
    }
}
