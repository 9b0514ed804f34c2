using System;
using Acr.UserDialogs;
using System.Collections.Generic;
using System.Threading.Tasks;
using Material = Acr.UserDialogs;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public interface IDialogService
    {
        /// <summary>
        /// Shows no connection message.
        /// </summary>
        void ShowNoConnection();

        /// <summary>
        /// Shows no connection message.
        /// </summary>
        Task ShowNoConnectionAsync();

        /// <summary>
        /// Shows message alert
        /// </summary>
        void ShowAlert(string title, string message);

        /// <summary>
        /// Shows message alert
        /// </summary>
        Task ShowAlertAsync(string title, string message);

        /// <summary>
        /// Shows alert with action callback
        /// </summary>
        void ShowAlertWithAction(string title, string message, string okText, Action action);

        /// <summary>
        /// Shows alert with action callback
        /// </summary>
        Task ShowAlertWithActionAsync(string title, string message, string okText, Action action);

        /// <summary>
        /// Confirms something and notifies via delegate action
        /// </summary>
        Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText);

        /// <summary>
        /// Confirms something and notifies via delegate action
        /// </summary>
        void Confirm(Action confirmAction, string text, string title, string okText, string cancelText = null);

        void SuccesfullMessage(string message);
        void SuccessMessageAboutPostWithPhoto(string message);
        void ActionSheet(Dictionary<string, Action> options, string title = null, int destructiveIndex = -1);


        /// <summary>
        /// Shows loading.
        /// </summary>
        void ShowLoading(string title = null);

        /// <summary>
        /// Hides loading.
        /// </summary>
        void HideLoading();

        Task<bool> ConfirmCheckAccessToCameraDialogAsync();

        Task<bool> ConfirmCheckAccessToGalleryDialogAsync();
        
    }
}
