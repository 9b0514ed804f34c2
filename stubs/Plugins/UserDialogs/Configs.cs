// Stand-in for Acr.UserDialogs' dialog configurations and results: plain data holders with the fluent setters the app calls.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Acr.UserDialogs
{
    public enum MaskType { Black, Clear, Gradient, None }

    public enum InputType { Default, Email, Name, Number, DecimalNumber, Password, NumericPassword, Phone, Url }

    public enum ToastPosition { Bottom, Top }

    /// <summary>
    /// This stub has no fluent setters, unlike the Acr.UserDialogs AlertConfig, which offers
    /// SetTitle, SetMessage, SetOkText and SetAction.
    /// </summary>
    public class AlertConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public Action OnAction { get; set; }
    }

    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
        public Action<bool> OnAction { get; set; }

        public ConfirmConfig SetTitle(string title) { Title = title; return this; }
        public ConfirmConfig SetMessage(string message) { Message = message; return this; }
        public ConfirmConfig SetOkText(string text) { OkText = text; return this; }
        public ConfirmConfig SetCancelText(string text) { CancelText = text; return this; }
        public ConfirmConfig SetAction(Action<bool> action) { OnAction = action; return this; }
    }

    /// <summary>
    /// This stub holds only these properties and has no fluent setters, while the Acr.UserDialogs
    /// PromptConfig has more options, such as a maximum length and a text-changed callback, plus
    /// setters like SetTitle and SetInputMode.
    /// </summary>
    public class PromptConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
        public string Placeholder { get; set; }
        public string Text { get; set; }
        public InputType InputType { get; set; }
        public Action<PromptResult> OnAction { get; set; }
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text) { Ok = ok; Text = text; }
        public bool Ok { get; }
        public string Text { get; }
        public string Value => Text;
    }

    public class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action = null, string itemIcon = null) { Text = text; Action = action; ItemIcon = itemIcon; }
        public string Text { get; }
        public Action Action { get; }
        public string ItemIcon { get; }
    }

    public class ActionSheetConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public bool UseBottomSheet { get; set; }
        public IList<ActionSheetOption> Options { get; } = new List<ActionSheetOption>();
        public ActionSheetOption Cancel { get; set; }
        public ActionSheetOption Destructive { get; set; }

        public ActionSheetConfig SetTitle(string title) { Title = title; return this; }
        public ActionSheetConfig Add(string text, Action action = null, string itemIcon = null) { Options.Add(new ActionSheetOption(text, action, itemIcon)); return this; }
        public ActionSheetConfig SetCancel(string text = null, Action action = null, string icon = null) { Cancel = new ActionSheetOption(text ?? "Cancel", action, icon); return this; }
        public ActionSheetConfig SetDestructive(string text = null, Action action = null, string icon = null) { Destructive = new ActionSheetOption(text ?? "Remove", action, icon); return this; }
        public ActionSheetConfig SetUseBottomSheet(bool useBottomSheet) { UseBottomSheet = useBottomSheet; return this; }
    }

    public class ToastConfig
    {
        public ToastConfig(string message) { Message = message; }
        public string Message { get; set; }
        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(2.5);
        public ToastPosition Position { get; set; }
        public Color? BackgroundColor { get; set; }
        public Color? MessageTextColor { get; set; }
    }

    // The following appear only in the signatures of the app's no-op IUserDialogs implementation.
    public class DatePromptConfig { public string Title { get; set; } public DateTime? SelectedDate { get; set; } }
    public class DatePromptResult { public DatePromptResult(bool ok, DateTime selectedDate) { Ok = ok; SelectedDate = selectedDate; } public bool Ok { get; } public DateTime SelectedDate { get; } }
    public class TimePromptConfig { public string Title { get; set; } public TimeSpan? SelectedTime { get; set; } }
    public class TimePromptResult { public TimePromptResult(bool ok, TimeSpan selectedTime) { Ok = ok; SelectedTime = selectedTime; } public bool Ok { get; } public TimeSpan SelectedTime { get; } }
    public class LoginConfig { public string Title { get; set; } public string Message { get; set; } }
    public class LoginResult { public LoginResult(bool ok, string loginText, string password) { Ok = ok; LoginText = loginText; Password = password; } public bool Ok { get; } public string LoginText { get; } public string Password { get; } }
    public class ProgressDialogConfig { public string Title { get; set; } public bool IsDeterministic { get; set; } public MaskType MaskType { get; set; } }

    public interface IProgressDialog : IDisposable
    {
        string Title { get; set; }
        int PercentComplete { get; set; }
        bool IsShowing { get; }
        void Show();
        void Hide();
    }
}
