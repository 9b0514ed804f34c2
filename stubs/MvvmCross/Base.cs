// Stand-in for MvvmCross's main-thread dispatchers and logging: actions run inline unless a platform registers its own dispatcher; logs go to standard error.
using System;
using System.Threading.Tasks;
using MvvmCross.Base;

namespace MvvmCross.Base
{
    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action, bool maskExceptions = true);
        bool IsOnMainThread { get; }
    }

    public interface IMvxMainThreadAsyncDispatcher
    {
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);
        Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true);
    }

    /// <summary>Runs every action at once on the calling thread. A platform overrides RequestMainThreadAction to marshal to its UI loop.</summary>
    public class MvxMainThreadDispatcher : IMvxMainThreadDispatcher, IMvxMainThreadAsyncDispatcher
    {
        /// <summary>
        /// IsOnMainThread is fixed to true in this stub, whatever thread calls it. MvvmCross's
        /// platform dispatchers instead check whether the caller is on the UI thread.
        /// </summary>
        public virtual bool IsOnMainThread => true;

        public virtual bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            Run(action, maskExceptions);
            return true;
        }

        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            var done = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            RequestMainThreadAction(() =>
            {
                try { action(); done.TrySetResult(null); }
                catch (Exception e) { if (maskExceptions) { Report(e); done.TrySetResult(null); } else done.TrySetException(e); }
            }, false);
            return done.Task;
        }

        public Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
        {
            var done = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            RequestMainThreadAction(async () =>
            {
                try { await action(); done.TrySetResult(null); }
                catch (Exception e) { if (maskExceptions) { Report(e); done.TrySetResult(null); } else done.TrySetException(e); }
            }, false);
            return done.Task;
        }

        protected static void Run(Action action, bool maskExceptions)
        {
            try { action(); }
            catch (Exception e) when (maskExceptions) { Report(e); }
        }

        internal static void Report(Exception e) => Console.Error.WriteLine($"[mvx] exception on main thread: {e}");

        /// <summary>The registered dispatcher, or an inline one before setup.</summary>
        public static IMvxMainThreadDispatcher Current
            => Mvx.IoCProvider.TryResolve<IMvxMainThreadDispatcher>(out var d) ? d : Inline;

        private static readonly MvxMainThreadDispatcher Inline = new MvxMainThreadDispatcher();
    }
}

namespace MvvmCross.Logging
{
    public enum MvxLogLevel { Trace, Debug, Info, Warn, Error, Fatal }

    public interface IMvxLog
    {
        bool IsLogLevelEnabled(MvxLogLevel logLevel);
        bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);
    }

    public interface IMvxLogProvider
    {
        IMvxLog GetLogFor(string name);
        IMvxLog GetLogFor(Type type);
        IMvxLog GetLogFor<T>();
    }

    /// <summary>Writes Warn and above (or everything from MinimumLevel) to standard error.</summary>
    public class MvxConsoleLogProvider : IMvxLogProvider
    {
        public MvxLogLevel MinimumLevel { get; set; } = MvxLogLevel.Warn;
        public IMvxLog GetLogFor(string name) => new ConsoleLog(name, this);
        public IMvxLog GetLogFor(Type type) => GetLogFor(type.FullName);
        public IMvxLog GetLogFor<T>() => GetLogFor(typeof(T));

        private sealed class ConsoleLog : IMvxLog
        {
            private readonly string _name;
            private readonly MvxConsoleLogProvider _provider;
            public ConsoleLog(string name, MvxConsoleLogProvider provider) { _name = name; _provider = provider; }

            public bool IsLogLevelEnabled(MvxLogLevel logLevel) => logLevel >= _provider.MinimumLevel;

            public bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters)
            {
                if (messageFunc == null)
                    return IsLogLevelEnabled(logLevel);
                if (!IsLogLevelEnabled(logLevel))
                    return false;
                var message = messageFunc();
                if (formatParameters != null && formatParameters.Length > 0)
                    message = string.Format(message, formatParameters);
                Console.Error.WriteLine($"[{logLevel}] {_name}: {message}{(exception != null ? " " + exception : "")}");
                return true;
            }
        }
    }
}
