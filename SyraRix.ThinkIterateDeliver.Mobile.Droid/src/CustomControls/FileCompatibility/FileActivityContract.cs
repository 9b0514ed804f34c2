/*
 * An activity-result contract whose CreateIntent returns a new empty Intent and whose ParseResult
 * returns null whatever result code and intent it receives.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls.FileCompatibility
{
    public class FileActivityContract : AndroidX.Activity.Result.Contract.ActivityResultContract
    {
        public FileActivityContract()
        {
        }

        public override Android.Content.Intent CreateIntent(Android.Content.Context context, Java.Lang.Object input)
        {
            return new Android.Content.Intent();
        }

        public override Java.Lang.Object ParseResult(int p0, Android.Content.Intent p1)
        {
            return null;
        }
    }
}
