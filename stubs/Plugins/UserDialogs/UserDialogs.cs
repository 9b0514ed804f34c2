// Stand-in for Acr.UserDialogs' IUserDialogs and UserDialogs.Instance: each dialog is printed to Console.Out as one line and answered from UserDialogs.ReadAnswer.
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);
        IDisposable Alert(AlertConfig config);
        Task AlertAsync(AlertConfig config, CancellationToken? cancelToken = null);
        IDisposable Confirm(ConfirmConfig config);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null);
        IDisposable ActionSheet(ActionSheetConfig config);
        IDisposable Toast(ToastConfig cfg);
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogs();

        // Where answers come from: one line per dialog. The host may replace it (for example with a queue of typed lines).
        public static Func<string> ReadAnswer { get; set; } = () => Console.In.ReadLine();

        // The real library keeps the activity to show dialogs on; the console needs none.
        public static void Init(object activity) { }

        /// <summary>
        /// Every dialog here returns this value, and disposing it does nothing, whereas in
        /// Acr.UserDialogs disposing the returned value dismisses the dialog.
        /// </summary>
        private static readonly IDisposable Nothing = new Disposable();

        private static string Ask(string line)
        {
            Console.Out.WriteLine("[dialog] " + line);
            Console.Out.Flush();
            return ReadAnswer?.Invoke()?.Trim();
        }

        private static string Join(string title, string message) =>
            string.Join(": ", new[] { title, message }.Where(s => !string.IsNullOrEmpty(s)));

        public IDisposable Alert(string message, string title = null, string okText = null) =>
            Alert(new AlertConfig { Message = message, Title = title, OkText = okText ?? "Ok" });

        public IDisposable Alert(AlertConfig config)
        {
            Ask($"Alert: {Join(config.Title, config.Message)} [{config.OkText}]");
            config.OnAction?.Invoke();
            return Nothing;
        }

        public Task AlertAsync(AlertConfig config, CancellationToken? cancelToken = null)
        {
            Alert(config);
            return Task.CompletedTask;
        }

        public IDisposable Confirm(ConfirmConfig config)
        {
            var answer = Ask($"Confirm: {Join(config.Title, config.Message)} [{config.OkText} / {config.CancelText}]");
            // Yes, y, ok or the OK text in any case confirms. Any other line, or no more input,
            // counts as cancel.
            var ok = answer != null && (answer.Equals("y", StringComparison.OrdinalIgnoreCase) || answer.Equals("yes", StringComparison.OrdinalIgnoreCase)
                || answer.Equals("ok", StringComparison.OrdinalIgnoreCase) || answer.Equals(config.OkText ?? "", StringComparison.OrdinalIgnoreCase));
            config.OnAction?.Invoke(ok);
            return Nothing;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            var result = false;
            // The answer is read synchronously, so the returned task is already complete.
            Confirm(new ConfirmConfig { Message = message, Title = title, OkText = okText ?? "Ok", CancelText = cancelText ?? "Cancel", OnAction = ok => result = ok });
            return Task.FromResult(result);
        }

        public Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null)
        {
            var answer = Ask($"Prompt: {Join(config.Title, config.Message)} [{config.Placeholder}]");
            var result = new PromptResult(answer != null, answer ?? string.Empty);
            config.OnAction?.Invoke(result);
            return Task.FromResult(result);
        }

        public IDisposable ActionSheet(ActionSheetConfig config)
        {
            var buttons = config.Options.Concat(new[] { config.Destructive, config.Cancel }.Where(o => o != null)).ToList();
            var answer = Ask($"ActionSheet: {Join(config.Title, config.Message)} [{string.Join(" | ", buttons.Select((b, i) => $"{i}={b.Text}"))}]");
            // An index or a button text picks the button. Anything else falls back to Cancel,
            // which may be null, and then no action runs.
            var chosen = int.TryParse(answer, out var index) && index >= 0 && index < buttons.Count
                ? buttons[index]
                : buttons.FirstOrDefault(b => string.Equals(b.Text, answer, StringComparison.OrdinalIgnoreCase)) ?? config.Cancel;
            chosen?.Action?.Invoke();
            return Nothing;
        }

        public IDisposable Toast(ToastConfig cfg)
        {
            Console.Out.WriteLine("[dialog] Toast: " + cfg.Message);
            return Nothing;
        }

        public void ShowLoading(string title = null, MaskType? maskType = null) => Console.Out.WriteLine("[dialog] Loading: " + title);

        public void HideLoading() => Console.Out.WriteLine("[dialog] Loading hidden");

        private sealed class Disposable : IDisposable
        {
            public void Dispose() { }
        }
    }
}
