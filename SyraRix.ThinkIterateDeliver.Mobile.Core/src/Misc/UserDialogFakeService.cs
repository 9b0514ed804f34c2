/*
 * Implements IUserDialogs without showing anything: every member that returns a value returns
 * null, and every void member does nothing. It can be supplied wherever IUserDialogs is required
 * but no dialog should appear. It keeps no state, and every argument, including cancellation
 * tokens and timeouts, is ignored. Callers must be ready for null results in place of dialog
 * handles, progress dialogs and tasks.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FFImageLoading.Work;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class UserDialogFakeService : IUserDialogs
    {
        /// <summary>
        /// A using statement accepts the null IDisposable, but calling Dispose directly on it
        /// throws NullReferenceException. The same holds for Alert, Confirm, the prompts and the
        /// toasts.
        /// </summary>
        public IDisposable ActionSheet(ActionSheetConfig config)
        {
            return null;
        }

        /// <summary>
        /// It returns null rather than a Task, so awaiting the result throws
        /// NullReferenceException. This applies to every Task-returning member of this class.
        /// </summary>
        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            return null;
        }

        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            return null;
        }

        public IDisposable Alert(AlertConfig config)
        {
            return null;
        }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            return null;
        }

        public Task AlertAsync(AlertConfig config, CancellationToken? cancelToken = null)
        {
            return null;
        }

        public IDisposable Confirm(ConfirmConfig config)
        {
            return null;
        }

        /// <summary>
        /// No answer is produced. The caller gets null, not a Task holding false.
        /// </summary>
        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            return null;
        }

        public Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null)
        {
            return null;
        }

        public IDisposable DatePrompt(DatePromptConfig config)
        {
            return null;
        }

        public Task<DatePromptResult> DatePromptAsync(DatePromptConfig config, CancellationToken? cancelToken = null)
        {
            return null;
        }

        public Task<DatePromptResult> DatePromptAsync(string title = null, DateTime? selectedDate = null, CancellationToken? cancelToken = null)
        {
            return null;
        }

        /// <summary>
        /// There is nothing to hide, because ShowLoading and Loading never display anything.
        /// </summary>
        public void HideLoading()
        {
        }

        /// <summary>
        /// Returns null instead of an IProgressDialog, so any member access on the result, such as
        /// setting its title or percentage, throws NullReferenceException.
        /// </summary>
        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            return null;
        }

        public IDisposable Login(LoginConfig config)
        {
            return null;
        }

        public Task<LoginResult> LoginAsync(string title = null, string message = null, CancellationToken? cancelToken = null)
        {
            return null;
        }

        public Task<LoginResult> LoginAsync(LoginConfig config, CancellationToken? cancelToken = null)
        {
            return null;
        }

        public IProgressDialog Progress(ProgressDialogConfig config)
        {
            return null;
        }

        public IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            return null;
        }

        public IDisposable Prompt(PromptConfig config)
        {
            return null;
        }

        public Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default, CancellationToken? cancelToken = null)
        {
            return null;
        }

        public Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null)
        {
            return null;
        }

        /// <summary>
        /// The message is dropped, and timeoutMillis has no effect. ShowImage and ShowSuccess
        /// behave the same, and the FFImageLoading bitmap passed to ShowImage is never read.
        /// </summary>
        public void ShowError(string message, int timeoutMillis = 2000)
        {
        }

        public void ShowImage(IBitmap image, string message, int timeoutMillis = 2000)
        {
        }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
        }

        public void ShowSuccess(string message, int timeoutMillis = 2000)
        {
        }

        public IDisposable TimePrompt(TimePromptConfig config)
        {
            return null;
        }

        public Task<TimePromptResult> TimePromptAsync(TimePromptConfig config, CancellationToken? cancelToken = null)
        {
            return null;
        }

        public Task<TimePromptResult> TimePromptAsync(string title = null, TimeSpan? selectedTime = null, CancellationToken? cancelToken = null)
        {
            return null;
        }

        /// <summary>
        /// The toast is dropped, and the null handle leaves nothing to dismiss.
        /// </summary>
        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            return null;
        }

        public IDisposable Toast(ToastConfig cfg)
        {
            return null;
        }
    }
}
