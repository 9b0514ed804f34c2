/*
 * Immutable value for one settings row, holding an icon path, a title and an arrow icon that are
 * all fixed by the constructor.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.More
{
    public struct InAppSetting
    {
        public string IconPath { get; private set; }

        public string Title { get; private set; }

        public string ArrowIcon { get; private set; }

        public InAppSetting(string iconPath, string title, string arrowIcon)
        {
            IconPath = iconPath;
            Title = title;
            ArrowIcon = arrowIcon;
        }
    }
}
