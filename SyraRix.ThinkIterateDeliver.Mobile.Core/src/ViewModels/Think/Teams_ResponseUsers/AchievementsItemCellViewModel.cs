/*
 * View model for a list cell that shows a single achievement with an order, name, progress, image,
 * counter, description and counter color. Each property raises change notifications through
 * SetProperty. Its tap command publishes a ShowAchievementInfoMessage that carries the cell
 * itself, where the two-slot cell sends a tuple with a slot number instead.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System;
using System.Drawing;
using System.Windows.Input;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Teams_ResponseUsers
{
    public class AchievementsItemCellViewModel : MvxViewModel
    {
        private int _order;
        private string _achievementName;
        private string _progress;
        private string _imagePath;
        private string _imageCounter;
        private string _achievementDescription;
        private Color _counterColor;
        /// <summary>
        /// Set only inside the command and not read anywhere else in this class.
        /// </summary>
        private IMvxMessenger _messenger { get; set; }

        public static AchievementsItemCellViewModel Create()
        {
            return new AchievementsItemCellViewModel();
        }
        /// <summary>
        /// Order is a plain bindable value, and nothing here sorts or checks it.
        /// </summary>
        public int Order
        {
            get => _order;
            set => SetProperty(ref _order, value);
        }
        public string AchievementName
        {
            get => _achievementName;
            set => SetProperty(ref _achievementName, value);
        }

        public string Progress
        {
            get => _progress;
            set => SetProperty(ref _progress, value);
        }

        public string ImagePath
        {
            get => _imagePath;
            set => SetProperty(ref _imagePath, value);
        }

        public string ImageCounter
        {
            get => _imageCounter;
            set => SetProperty(ref _imageCounter, value);
        }

        public string AchievementDescription
        {
            get => _achievementDescription;
            set => SetProperty(ref _achievementDescription, value);
        }

        public Color CounterColor
        {
            get => _counterColor;
            set => SetProperty(ref _counterColor, value);
        }
        public AchievementsItemCellViewModel Self => this;

        /// <summary>
        /// A new command is created on every read of this property. When it runs, the messenger is
        /// resolved from the IoC container, so the messenger must be registered by then.
        /// </summary>
        public ICommand OpenAchievementDetailsPopup =>
            new MvxCommand(() =>
            {
                _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

                _messenger.Publish(new ShowAchievementInfoMessage(this));
            });
    }
}
