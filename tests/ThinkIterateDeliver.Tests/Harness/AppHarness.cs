/*
 * Starts the app once per process: a backend on free loopback ports in a background thread,
 * environment variables pointing the app at it and at a new data directory, then MainApplication
 * and the MvvmCross setup. Last, the view presenter is replaced with RecordingPresenter, so
 * navigation adds view models to a list instead of showing views. Tests reach the app through
 * Load, SignIn and the polling Until. Parallel test runs are disabled because every test shares
 * this app, its container, the presenter's lists and the console.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Runtime;
using MvvmCross;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Droid;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ThinkIterateDeliver.Tests.Harness
{
    // The app as MainApplication joins it (003's Setup, Core.App's registrations) against the servers' stand-in,
    // started once in this process; navigation is recorded instead of shown.
    public static class AppHarness
    {
        /// <summary>
        /// Gate makes EnsureStarted run once; started is set only at the end, so a start that
        /// throws leaves it false and the next call tries again.
        /// </summary>
        static readonly object Gate = new object();
        static bool started;

        public static string ServerUrl { get; private set; }
        public static RecordingPresenter Presenter { get; } = new RecordingPresenter();
        /// <summary>
        /// Each app dialog takes the next queued answer, or an empty string when the queue is
        /// empty.
        /// </summary>
        public static ConcurrentQueue<string> DialogAnswers { get; } = new ConcurrentQueue<string>();

        public static void EnsureStarted()
        {
            lock (Gate)
            {
                if (started) return;
                ServerUrl = StartServer();
                // Both variables are set before the application is created and initialized.
                Environment.SetEnvironmentVariable("TID_DISCOVERY_URL", ServerUrl);
                var data = Path.Combine(Path.GetTempPath(), "tid-tests-" + Guid.NewGuid().ToString("N"));
                Environment.SetEnvironmentVariable("TID_DATA_DIR", data);
                UserDialogs.ReadAnswer = () => DialogAnswers.TryDequeue(out var answer) ? answer : string.Empty;

                // Built from a zero handle with DoNotTransfer, so no native object is owned.
                var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                ActivityHost.CurrentApplication = application;
                application.OnCreate();
                MvxAndroidSetupSingleton.EnsureSingletonAvailable(application).EnsureInitialized();
                // Registered after EnsureInitialized so it replaces the presenter the setup
                // registered.
                Mvx.IoCProvider.RegisterSingleton<IMvxViewPresenter>(Presenter);
                started = true;
            }
        }

        static string StartServer()
        {
            // two free ports: http, and https for the files
            var listeners = new[] { new TcpListener(IPAddress.Loopback, 0), new TcpListener(IPAddress.Loopback, 0) };
            // Binding to port 0 lets the system pick free ports; the listeners are stopped so the
            // backend can bind those ports itself.
            foreach (var l in listeners) l.Start();
            var ports = listeners.Select(l => ((IPEndPoint)l.LocalEndpoint).Port).ToArray();
            foreach (var l in listeners) l.Stop();
            var port = ports[0];
            var url = $"http://127.0.0.1:{port}";
            // Main blocks while serving, so it runs on a background thread, which does not keep
            // the test process alive.
            new Thread(() => Backend.Program.Main(new[] { "--urls", url, "--https-port", ports[1].ToString() })) { IsBackground = true }.Start();
            var deadline = DateTime.UtcNow.AddSeconds(30);
            // Tries a TCP connection every 100 ms for up to 30 seconds; the first that succeeds
            // means the backend is listening.
            while (DateTime.UtcNow < deadline)
            {
                try { using var client = new TcpClient("127.0.0.1", port); return url; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new TimeoutException("the servers' stand-in did not start");
        }

        // A view model as the navigation service builds it (constructed from the registrations, then prepared).
        public static TViewModel Load<TViewModel>() where TViewModel : IMvxViewModel
        {
            EnsureStarted();
            // Loaded with no parameters and no saved state.
            return (TViewModel)Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(new MvxViewModelRequest(typeof(TViewModel)), null, null);
        }

        /// <summary>
        /// Polls every 50 ms until the probe returns non-null, which is returned; throws after the
        /// given seconds, 20 by default.
        /// </summary>
        public static async Task<T> Until<T>(Func<T> probe, int seconds = 20) where T : class
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < deadline)
            {
                T value = null;
                try { value = probe(); }
                catch (InvalidOperationException) { } // the app changed a list while it was read: look again
                if (value != null) return value;
                await Task.Delay(50);
            }
            throw new TimeoutException("the expected state was not reached");
        }

        public static async Task Until(Func<bool> probe, int seconds = 20) =>
            await Until(() => probe() ? string.Empty : null, seconds);

        // Signs in through the enrollment and login screens' own commands; returns the main screen's view model.
        public static async Task<MainViewModel> SignIn(string email, string password)
        {
            var enrollment = Load<EnrollmentEmailViewModel>();
            // Counts are taken before each command, so only screens opened by that command are
            // matched.
            var shown = Presenter.Shown.Count;
            enrollment.Email = email;
            enrollment.NextCommand.Execute(null);
            var login = await Until(() => Presenter.Shown.Skip(shown).OfType<LoginViewModel>().FirstOrDefault());
            shown = Presenter.Shown.Count;
            login.Password = password;
            login.LoginCommand.Execute(null);
            return await Until(() => Presenter.Shown.Skip(shown).OfType<MainViewModel>().FirstOrDefault());
        }
    }

    public sealed class RecordingPresenter : IMvxViewPresenter
    {
        readonly List<IMvxViewModel> shown = new List<IMvxViewModel>();
        readonly List<IMvxViewModel> closed = new List<IMvxViewModel>();

        /// <summary>
        /// Returns copies taken under the lock, so callers can enumerate while the app adds entries
        /// from other threads.
        /// </summary>
        public IReadOnlyList<IMvxViewModel> Shown { get { lock (shown) return shown.ToList(); } }
        public IReadOnlyList<IMvxViewModel> Closed { get { lock (closed) return closed.ToList(); } }

        public Task<bool> Show(MvxViewModelRequest request)
        {
            // Only requests carrying a built instance are recorded; any request is answered true.
            if (request is MvxViewModelInstanceRequest instance) lock (shown) shown.Add(instance.ViewModelInstance);
            return Task.FromResult(true);
        }

        public Task<bool> Close(IMvxViewModel viewModel)
        {
            lock (closed) closed.Add(viewModel);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Presentation hints are ignored and reported as handled.
        /// </summary>
        public Task<bool> ChangePresentation(MvxPresentationHint hint) => Task.FromResult(true);
    }
}
