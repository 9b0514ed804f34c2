/*
 * Represents one selected filter entry as a bindable view model.
 */
using System;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Filters
{
    /// <summary>
    /// Keeps the filter's type, display name, selection flag and the selected value; its delete
    /// command asks listeners to close the filter by publishing a message that carries this
    /// instance.
    /// </summary>
    public class GenericFilter : MvxViewModel
    {
        public Type TypeFilter { get; set; }
        public string FilterName { get; set; }
        public bool IsSelected { get; set; }
        public object SelectedFilter { get; set; }
        
        public ICommand DeleteSelectedFilter
        {
            get
            {
                // Every read of the property builds a new command.
                return new MvxCommand(() =>
                {
                    // The messenger is resolved from the IoC container only when the command runs,
                    // and the message carries this filter so receivers know which one to drop.
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new CloseSelectedFilterMessage(this));
                });
            }
        }
    }
}
