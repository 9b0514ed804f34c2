/*
 * View model for a list cell that shows two achievements side by side. Each achievement has its
 * own name, progress, image, counter and description, and the two share one counter color. Every
 * property raises change notifications through SetProperty, so bound views update. Tapping either
 * achievement publishes a ShowAchievementInfoMessage that carries this cell and the slot number, 1
 * or 2, so a subscriber can read the matching set of properties and show details.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using System;
using System.Drawing;
using System.Windows.Input;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Teams_ResponseUsers
{
    public class AchievementItemCellViewModel : MvxViewModel
    {
        private string _achievementsOneName;
        private string _progressOne;
        private string _imageOnePath;
        private string _achievementsTwoName;
        private string _progressTwo;
        private string _imageTwoPath;
        private string _imageCounterOne;
        private string _imageCounterTwo;
        private string _achievementOneDescription;
        private string _achievementTwoDescription;
        private Color _counterColor;
        /// <summary>
        /// Filled only when a command runs. It holds the last messenger resolved from the IoC
        /// container and is not read anywhere else in this class.
        /// </summary>
        private IMvxMessenger _messenger { get; set; }

        /// <summary>
        /// Factory for a blank cell. Callers set the properties afterwards.
        /// </summary>
        public static AchievementItemCellViewModel Create()
        {
            return new AchievementItemCellViewModel();
        }

        public string AchievementsOneName
        {
            get => _achievementsOneName;
            set => SetProperty(ref _achievementsOneName, value);
        }

        public string ProgressOne
        {
            get => _progressOne;
            set => SetProperty(ref _progressOne, value);
        }

        public string ImageOnePath
        {
            get => _imageOnePath;
            set => SetProperty(ref _imageOnePath, value);
        }

        public string AchievementsTwoName
        {
            get => _achievementsTwoName;
            set => SetProperty(ref _achievementsTwoName, value);
        }

        public string ProgressTwo
        {
            get => _progressTwo;
            set => SetProperty(ref _progressTwo, value);
        }

        public string ImageTwoPath
        {
            get => _imageTwoPath;
            set => SetProperty(ref _imageTwoPath, value);
        }

        public string ImageCounterOne
        {
            get => _imageCounterOne;
            set => SetProperty(ref _imageCounterOne, value);
        }

        public string ImageCounterTwo
        {
            get => _imageCounterTwo;
            set => SetProperty(ref _imageCounterTwo, value);
        }

        public string AchievementOneDescription
        {
            get => _achievementOneDescription;
            set => SetProperty(ref _achievementOneDescription, value);
        }

        public string AchievementTwoDescription
        {
            get => _achievementTwoDescription;
            set => SetProperty(ref _achievementTwoDescription, value);
        }

        public Color CounterColor
        {
            get => _counterColor;
            set => SetProperty(ref _counterColor, value);
        }

        /// <summary>
        /// Exposes the instance itself as a bindable property, so bindings can pass the whole cell
        /// as a value.
        /// </summary>
        public AchievementItemCellViewModel Self => this;

        /// <summary>
        /// The getter builds a new command on each read. The tuple's second item, 1, points the
        /// receiver at the One properties.
        /// </summary>
        public ICommand OpenAchievementOneDetailsPopup =>
            new MvxCommand(() =>
            {
                var achievement = new Tuple<AchievementItemCellViewModel, int>(Self, 1);

                // The messenger is resolved when the command runs, so it must be registered in the
                // IoC container before any tap.
                _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

                _messenger.Publish(new ShowAchievementInfoMessage(achievement));
            });

        /// <summary>
        /// Works like the first command, but tags the tuple with 2 to point the receiver at the Two
        /// properties.
        /// </summary>
        public ICommand OpenAchievementTwoDetailsPopup =>
            new MvxCommand(() =>
            {
                var achievement = new Tuple<AchievementItemCellViewModel, int>(Self, 2);

                _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

                _messenger.Publish(new ShowAchievementInfoMessage(achievement));
            });
    }
}
