// Stand-in for MvvmCross's commands: ICommand implementations over actions and async functions.
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Binding;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void RaiseCanExecuteChanged();
        void Execute();
        bool CanExecute();
    }

    public interface IMvxCommand<T> : IMvxCommand
    {
        void Execute(T parameter);
        bool CanExecute(T parameter);
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
        void Cancel();
        bool IsRunning { get; }
    }

    public interface IMvxAsyncCommand<T> : IMvxCommand<T>
    {
        Task ExecuteAsync(T parameter);
        void Cancel();
        bool IsRunning { get; }
    }

    public abstract class MvxCommandBase
    {
        /// <summary>
        /// Handlers are held strongly, and RaiseCanExecuteChanged calls them at once on the calling
        /// thread. MvvmCross's command base goes through a command helper that subscribes weakly by
        /// default and can raise the event on the UI thread.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>Turns a command parameter coming from a binding into the command's parameter type.</summary>
        protected static T ParameterAs<T>(object parameter)
        {
            if (parameter is T typed)
                return typed;
            return parameter == null ? default : (T)MvxValueCoercion.Coerce(parameter, typeof(T));
        }
    }

    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute();
        public bool CanExecute() => CanExecute(null);
        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _execute();
        }
        public void Execute() => Execute(null);
    }

    public class MvxCommand<T> : MvxCommandBase, IMvxCommand<T>
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => CanExecute(ParameterAs<T>(parameter));
        public bool CanExecute(T parameter) => _canExecute == null || _canExecute(parameter);
        public bool CanExecute() => CanExecute(default(T));
        public void Execute(object parameter) => Execute(ParameterAs<T>(parameter));
        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
                _execute(parameter);
        }
        public void Execute() => Execute(default(T));
    }

    /// <summary>Runs an async function; unless concurrent executions are allowed, CanExecute is false while it runs.</summary>
    public abstract class MvxAsyncCommandBase : MvxCommandBase
    {
        private readonly bool _allowConcurrentExecutions;
        private int _running;
        private CancellationTokenSource _cts;

        protected MvxAsyncCommandBase(bool allowConcurrentExecutions) { _allowConcurrentExecutions = allowConcurrentExecutions; }

        public bool IsRunning => _running > 0;

        public void Cancel() => _cts?.Cancel();

        protected bool CanStart => _allowConcurrentExecutions || _running == 0;

        protected async Task Run(Func<CancellationToken, Task> body)
        {
            if (!CanStart)
                return;
            Interlocked.Increment(ref _running);
            var cts = _cts = new CancellationTokenSource();
            RaiseCanExecuteChanged();
            try
            {
                await body(cts.Token);
            }
            catch (OperationCanceledException) when (cts.IsCancellationRequested)
            {
            }
            finally
            {
                Interlocked.Decrement(ref _running);
                RaiseCanExecuteChanged();
            }
        }

        // Like an async void handler, a running command is an operation of the caller's synchronization context until it ends.
        protected static void Observe(Task task)
        {
            var context = SynchronizationContext.Current;
            context?.OperationStarted();
            task.ContinueWith(t =>
            {
                if (t.IsFaulted) Console.Error.WriteLine($"[mvx] async command failed: {t.Exception?.GetBaseException()}");
                context?.OperationCompleted();
            }, TaskScheduler.Default);
        }
    }

    public class MvxAsyncCommand : MvxAsyncCommandBase, IMvxAsyncCommand
    {
        private readonly Func<CancellationToken, Task> _execute;
        private readonly Func<bool> _canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : this(_ => execute(), canExecute, allowConcurrentExecutions) { }

        public MvxAsyncCommand(Func<CancellationToken, Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => CanStart && (_canExecute == null || _canExecute());
        public bool CanExecute() => CanExecute(null);
        public void Execute(object parameter) => Observe(ExecuteAsync(parameter));
        public void Execute() => Execute(null);
        public Task ExecuteAsync(object parameter = null) => CanExecute(parameter) ? Run(_execute) : Task.CompletedTask;
    }

    public class MvxAsyncCommand<T> : MvxAsyncCommandBase, IMvxAsyncCommand<T>
    {
        private readonly Func<T, CancellationToken, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
            : this((p, _) => execute(p), canExecute, allowConcurrentExecutions) { }

        public MvxAsyncCommand(Func<T, CancellationToken, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => CanExecute(ParameterAs<T>(parameter));
        public bool CanExecute(T parameter) => CanStart && (_canExecute == null || _canExecute(parameter));
        public bool CanExecute() => CanExecute(default(T));
        public void Execute(object parameter) => Observe(ExecuteAsync(ParameterAs<T>(parameter)));
        public void Execute(T parameter) => Observe(ExecuteAsync(parameter));
        public void Execute() => Execute(default(T));
        public Task ExecuteAsync(T parameter) => CanExecute(parameter) ? Run(ct => _execute(parameter, ct)) : Task.CompletedTask;
    }
}

// MvvmCross lets a command run with no parameter: ICommand.Execute() passes null. Declared outside any namespace, so every
// file that holds an ICommand can call it.
public static class MvxCommandExtensions
{
    public static void Execute(this System.Windows.Input.ICommand command) => command.Execute(null);
}
