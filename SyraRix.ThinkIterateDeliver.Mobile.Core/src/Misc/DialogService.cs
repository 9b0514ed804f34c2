/*
 * Wraps Acr.UserDialogs behind IDialogService so view models can show confirmations, alerts,
 * action sheets, toasts and loading indicators. Every method builds a config object and hands it
 * to the injected IUserDialogs instance. The Async variants return the dialog's task so callers
 * can await the user's choice, and the others return at once. Success toasts share one green,
 * top-placed style, and the camera and gallery prompts share one Settings/Cancel confirmation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class DialogService : IDialogService
    {
        private readonly IUserDialogs _userDialogs;

        public DialogService(IUserDialogs userDialogs)
        {
            _userDialogs = userDialogs;
        }

        public Task<bool> ConfirmAsync(string text, string title, string okText, string cancelText)
        {
            return _userDialogs.ConfirmAsync(text, title, okText, cancelText);
        }

        /// <summary>
        /// The callback runs only when the user confirms, and cancelling does nothing. Without
        /// cancelText, the config's own cancel text is left unchanged.
        /// </summary>
        public void Confirm(Action confirmAction, string text, string title, string okText, string cancelText = null)
        {
            var config = new ConfirmConfig();
            config.SetTitle(title);
            config.SetMessage(text);
            config.SetOkText(okText);
            if (cancelText != null)
            {
                config.SetCancelText(cancelText);
            }

            config.SetAction(IsConfirm => { if (IsConfirm) confirmAction?.Invoke(); });
            _userDialogs.Confirm(config);
        }

        /// <summary>
        /// Shows the fixed no-connection alert without waiting. ShowNoConnectionAsync shows the
        /// same text but returns a task.
        /// </summary>
        public void ShowNoConnection()
        {
            var config = new AlertConfig
            {
                Message = "Please check your connection and try again.",
                Title = "No Internet Connection",
                OkText = "OK"
            };
            _userDialogs.Alert(config);
        }

        public void ShowAlert(string title, string message)
        {
            var config = new AlertConfig
            {
                Message = message,
                Title = title,
                OkText = "OK",
            };
            _userDialogs.Alert(config);
        }

        /// <summary>
        /// The action is handed to the alert config as OnAction rather than run here, and this
        /// overload returns before the user responds.
        /// </summary>
        public void ShowAlertWithAction(string title, string message, string okText, Action action)
        {
            var config = new AlertConfig
            {
                Message = message,
                Title = title,
                OkText = okText,
                OnAction = action
            };
            _userDialogs.Alert(config);
        }

        /// <summary>
        /// An empty dictionary shows nothing. The destructive index is counted in the dictionary's
        /// enumeration order, and that entry is removed from the caller's own dictionary, so the
        /// same instance is changed after the call. Example: options A, B, C with destructiveIndex
        /// 1 show B as the destructive entry and A and C as normal ones. An index of -1 or past the
        /// end is ignored. A cancel entry is always set.
        /// </summary>
        public void ActionSheet(Dictionary<string, Action> options, string title = null, int destructiveIndex = -1)
        {
            if (options.Count == 0)
                return;

            var config = new ActionSheetConfig();
            if (title != null)
                config.Title = title;
            if (destructiveIndex > -1 && destructiveIndex < options.Count)
            {
                var destructiveItem = options.ElementAt(destructiveIndex);
                options.Remove(destructiveItem.Key);
                config.SetDestructive(destructiveItem.Key, destructiveItem.Value);
            }
            foreach (var pair in options)
            {
                config.Add(pair.Key, pair.Value);
            }

            config.SetCancel();
            _userDialogs.ActionSheet(config);
        }

        /// <summary>
        /// Shows a green success toast for two seconds. SuccessMessageAboutPostWithPhoto uses the
        /// same style for three seconds and adds an extra line.
        /// </summary>
        public void SuccesfullMessage(string message)
        {
            var config = ConfigureSuccessfullToast(message);
            config.Duration = TimeSpan.FromSeconds(2);
            _userDialogs.Toast(config);
        }

        public void ShowLoading(string title = null)
        {
            _userDialogs.ShowLoading(title);
        }

        public void HideLoading()
        {
            _userDialogs.HideLoading();
        }

        public Task ShowAlertAsync(string title, string message)
        {
            var config = new AlertConfig
            {
                Message = message,
                Title = title,
                OkText = "OK",
            };
            return _userDialogs.AlertAsync(config);
        }

        public Task ShowAlertWithActionAsync(string title, string message, string okText, Action action)
        {
            var config = new AlertConfig
            {
                Message = message,
                Title = title,
                OkText = okText,
                OnAction = action
            };
            return _userDialogs.AlertAsync(config);
        }

        public Task ShowNoConnectionAsync()
        {
            var config = new AlertConfig
            {
                Message = "Please check your connection and try again.",
                Title = "No Internet Connection",
                OkText = "OK"
            };
            return _userDialogs.AlertAsync(config);
        }

        /// <summary>
        /// The appended note starts with a newline, so it appears on its own line below the
        /// caller's message.
        /// </summary>
        public void SuccessMessageAboutPostWithPhoto(string message)
        {
            var processMessage = "\n Don't worry, the image is being processed.";
            message += processMessage;
            var config = ConfigureSuccessfullToast(message);
            config.Duration = TimeSpan.FromSeconds(3);
            _userDialogs.Toast(config);
        }

        /// <summary>
        /// Returns true when the user taps Settings and false on Cancel. Opening the settings
        /// screen is left to the caller.
        /// </summary>
        public async Task<bool> ConfirmCheckAccessToCameraDialogAsync()
        {
            var title = "Camera";
            var description = "Please allow Camera permission Settings so that you can take and use photos and videos in your posts or for your profile";
            return await ConfirmCheckSettingsDialogAsync(title, description);
        }

        public async Task<bool> ConfirmCheckAccessToGalleryDialogAsync()
        {
            var title = "Gallery";
            var description = "Please allow Photos permission Settings so that you can use photos or pictures from your library in your posts or for your profile";
            return await ConfirmCheckSettingsDialogAsync(title, description);
        }

        private async Task<bool> ConfirmCheckSettingsDialogAsync(string title, string description)
        {
            return await _userDialogs.ConfirmAsync(description, title, "Settings", "Cancel");
        }

        /// <summary>
        /// Shared style for success toasts: a fixed green background, white text and top placement.
        /// </summary>
        private ToastConfig ConfigureSuccessfullToast(string message)
        {
            var config = new ToastConfig(message)
            {
                BackgroundColor = Color.FromArgb(137, 189, 77),
                MessageTextColor = Color.White,
                Position = ToastPosition.Top
            };
            return config;
        }
    }
}
