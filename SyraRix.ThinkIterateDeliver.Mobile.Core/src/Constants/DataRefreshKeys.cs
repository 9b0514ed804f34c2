using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Constants
{
    public static class DataRefreshKeys
    {
        public const string AttachmentsPrefixKey = DataRefreshKey.Atachments;
    }
}
