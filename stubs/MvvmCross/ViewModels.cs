// Stand-in for MvvmCross's view-model layer: property-change base, view models and their lifecycle, requests, the loader, the application and app start.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Navigation;
using MvvmCross.Navigation.EventArguments;

namespace MvvmCross.ViewModels
{
    public interface IMvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        Task RaisePropertyChanged(string whichProperty = "");
    }

    /// <summary>INotifyPropertyChanged base. Events are raised through the registered main-thread dispatcher (inline by default).</summary>
    public abstract class MvxNotifyPropertyChanged : IMvxNotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public bool ShouldAlwaysRaiseInpcOnUserInterfaceThread { get; set; } = true;

        public Task RaisePropertyChanged<T>(Expression<Func<T>> property) => RaisePropertyChanged(MemberName(property.Body));

        public virtual Task RaisePropertyChanged(string whichProperty = "") => RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));

        public virtual Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            if (PropertyChanged == null)
                return Task.CompletedTask;
            if (!ShouldAlwaysRaiseInpcOnUserInterfaceThread)
            {
                PropertyChanged?.Invoke(this, changedArgs);
                return Task.CompletedTask;
            }
            MvxMainThreadDispatcher.Current.RequestMainThreadAction(() => PropertyChanged?.Invoke(this, changedArgs));
            // The returned task is already complete even when a dispatcher queues the handlers for
            // later. MvvmCross instead returns the dispatcher's task, which ends only once the
            // handlers have run.
            return Task.CompletedTask;
        }

        public virtual Task RaiseAllPropertiesChanged() => RaisePropertyChanged(new PropertyChangedEventArgs(string.Empty));

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void InvokeOnMainThread(Action action, bool maskExceptions = true)
            => MvxMainThreadDispatcher.Current.RequestMainThreadAction(action, maskExceptions);

        protected Task InvokeOnMainThreadAsync(Action action, bool maskExceptions = true)
            => (Mvx.IoCProvider.TryResolve<IMvxMainThreadAsyncDispatcher>(out var d) ? d : new MvxMainThreadDispatcher()).ExecuteOnMainThreadAsync(action, maskExceptions);

        internal static string MemberName(Expression body)
        {
            while (body is UnaryExpression unary)
                body = unary.Operand;
            return (body as MemberExpression)?.Member.Name
                ?? throw new ArgumentException("Expected a property expression such as () => Property");
        }
    }

    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle(IDictionary<string, string> data = null) { Data = data ?? new Dictionary<string, string>(); }
        public IDictionary<string, string> Data { get; }
    }

    public interface IMvxViewModel : INotifyPropertyChanged
    {
        void ViewCreated();
        void ViewAppearing();
        void ViewAppeared();
        void ViewDisappearing();
        void ViewDisappeared();
        void ViewDestroy(bool viewFinishing = true);
        void Init(IMvxBundle parameters);
        void ReloadState(IMvxBundle state);
        void Start();
        void SaveState(IMvxBundle state);
        void Prepare();
        Task Initialize();
        Task InitializeTask { get; set; }
    }

    public interface IMvxViewModel<in TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public interface IMvxViewModelResult<TResult> : IMvxViewModel
    {
        TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }

    public interface IMvxViewModel<in TParameter, TResult> : IMvxViewModel<TParameter>, IMvxViewModelResult<TResult>
    {
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        public virtual void ViewCreated() { }
        public virtual void ViewAppearing() { }
        public virtual void ViewAppeared() { }
        public virtual void ViewDisappearing() { }
        public virtual void ViewDisappeared() { }
        public virtual void ViewDestroy(bool viewFinishing = true) { }
        public virtual void Init(IMvxBundle parameters) { }
        public virtual void ReloadState(IMvxBundle state) { }
        public virtual void Start() { }
        public virtual void SaveState(IMvxBundle state) { }
        public virtual void Prepare() { }
        public virtual Task Initialize() => Task.CompletedTask;
        public Task InitializeTask { get; set; }
    }

    public abstract class MvxViewModel<TParameter> : MvxViewModel, IMvxViewModel<TParameter>
    {
        public abstract void Prepare(TParameter parameter);
    }

    public abstract class MvxViewModelResult<TResult> : MvxViewModel, IMvxViewModelResult<TResult>
    {
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>A view that finishes without a Close(vm, result) completes the waiting Navigate with the default result.</summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            // A finishing view completes the source with default(TResult) in this stub. MvvmCross
            // cancels the source instead, and its navigation service then returns the default
            // result.
            if (viewFinishing)
                CloseCompletionSource?.TrySetResult(default(TResult));
            base.ViewDestroy(viewFinishing);
        }
    }

    public abstract class MvxViewModel<TParameter, TResult> : MvxViewModelResult<TResult>, IMvxViewModel<TParameter, TResult>
    {
        public abstract void Prepare(TParameter parameter);
    }

    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        public MvxObservableCollection() { }
        public MvxObservableCollection(IEnumerable<T> items) : base(items) { }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
                Items.Add(item);
            RaiseReset();
        }

        public void ReplaceWith(IEnumerable<T> items)
        {
            var list = items.ToList();
            Items.Clear();
            foreach (var item in list)
                Items.Add(item);
            RaiseReset();
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
                Items.Remove(item);
            RaiseReset();
        }

        private void RaiseReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest() { }

        public MvxViewModelRequest(Type viewModelType, IMvxBundle parameterBundle = null, IMvxBundle presentationBundle = null)
        {
            ViewModelType = viewModelType;
            ParameterValues = parameterBundle?.Data ?? new Dictionary<string, string>();
            PresentationValues = presentationBundle?.Data ?? new Dictionary<string, string>();
        }

        public Type ViewModelType { get; set; }
        public IDictionary<string, string> ParameterValues { get; set; } = new Dictionary<string, string>();
        public IDictionary<string, string> PresentationValues { get; set; } = new Dictionary<string, string>();
    }

    public class MvxViewModelRequest<TViewModel> : MvxViewModelRequest where TViewModel : IMvxViewModel
    {
        public MvxViewModelRequest(IMvxBundle parameterBundle = null, IMvxBundle presentationBundle = null)
            : base(typeof(TViewModel), parameterBundle, presentationBundle) { }
    }

    /// <summary>A request carrying an already loaded view model, which a presenter attaches to the view it shows.</summary>
    public class MvxViewModelInstanceRequest : MvxViewModelRequest
    {
        public MvxViewModelInstanceRequest(Type viewModelType) : base(viewModelType) { }

        public MvxViewModelInstanceRequest(IMvxViewModel viewModelInstance) : base(viewModelInstance.GetType())
        {
            ViewModelInstance = viewModelInstance;
        }

        public IMvxViewModel ViewModelInstance { get; set; }
    }

    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null);
        IMvxViewModel LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter param, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null);
    }

    /// <summary>Constructs view models through the IoC container and runs their start lifecycle:
    /// Init, ReloadState, Start, Prepare, Prepare(parameter), then Initialize (started, not awaited; kept in InitializeTask).</summary>
    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null)
        {
            if (request is MvxViewModelInstanceRequest { ViewModelInstance: not null } instanceRequest)
                return instanceRequest.ViewModelInstance;
            var viewModel = Construct(request);
            RunLifecycle(viewModel, request, savedState, () => { });
            return viewModel;
        }

        public IMvxViewModel LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter param, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null)
        {
            if (request is MvxViewModelInstanceRequest { ViewModelInstance: not null } instanceRequest)
                return instanceRequest.ViewModelInstance;
            var viewModel = Construct(request);
            RunLifecycle(viewModel, request, savedState, () =>
            {
                if (viewModel is IMvxViewModel<TParameter> withParameter)
                    withParameter.Prepare(param);
            });
            return viewModel;
        }

        private static IMvxViewModel Construct(MvxViewModelRequest request)
            => (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(request.ViewModelType);

        /// <summary>Runs the start lifecycle on an already constructed view model.</summary>
        public static void RunLifecycle(IMvxViewModel viewModel, MvxViewModelRequest request, IMvxBundle savedState, Action prepareWithParameter)
        {
            // Only the Init(IMvxBundle) override runs here. MvvmCross also finds Init methods by
            // reflection and fills their parameters from the bundle by name.
            viewModel.Init(new MvxBundle(request?.ParameterValues));
            if (savedState != null)
                viewModel.ReloadState(savedState);
            viewModel.Start();
            viewModel.Prepare();
            prepareWithParameter();
            viewModel.InitializeTask = StartInitialize(viewModel);
        }

        public static Task StartInitialize(IMvxViewModel viewModel)
        {
            Task task;
            try { task = viewModel.Initialize() ?? Task.CompletedTask; }
            catch (Exception e) { task = Task.FromException(e); }
            task.ContinueWith(t => Console.Error.WriteLine($"[mvx] {viewModel.GetType().Name}.Initialize failed: {t.Exception?.GetBaseException()}"),
                TaskContinuationOptions.OnlyOnFaulted);
            return task;
        }
    }

    public interface IMvxApplication
    {
        void Initialize();
        Task Startup();
        void Reset();
    }

    public class MvxApplication : IMvxApplication
    {
        public virtual void Initialize() { }
        public virtual Task Startup() => Task.CompletedTask;
        public virtual void Reset() { }

        protected void RegisterAppStart(IMvxAppStart appStart) => Mvx.IoCProvider.RegisterSingleton(appStart);

        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
            => Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxAppStart>(() =>
                new MvxAppStart<TViewModel>(this, Mvx.IoCProvider.Resolve<IMvxNavigationService>()));

        protected void RegisterCustomAppStart<TMvxAppStart>() where TMvxAppStart : class, IMvxAppStart
            => Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxAppStart, TMvxAppStart>();
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
        Task StartAsync(object hint = null);
        bool IsStarted { get; }
        void ResetStart();
    }

    /// <summary>Starts the app once: the application's Startup, then NavigateToFirstViewModel.</summary>
    public abstract class MvxAppStart : IMvxAppStart
    {
        private int _started;

        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            Application = application;
            NavigationService = navigationService;
        }

        protected IMvxApplication Application { get; }
        protected IMvxNavigationService NavigationService { get; }

        public bool IsStarted => _started != 0;

        /// <summary>Starts without waiting; a failure is written to standard error. Hosts that need to wait call StartAsync.</summary>
        public void Start(object hint = null)
        {
            StartAsync(hint).ContinueWith(t => Console.Error.WriteLine($"[mvx] app start failed: {t.Exception?.GetBaseException()}"),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        public async Task StartAsync(object hint = null)
        {
            if (System.Threading.Interlocked.Exchange(ref _started, 1) == 1)
                return;
            await Application.Startup();
            await NavigateToFirstViewModel(hint);
        }

        public virtual void ResetStart()
        {
            _started = 0;
            Application.Reset();
        }

        protected abstract Task NavigateToFirstViewModel(object hint = null);
    }

    public class MvxAppStart<TViewModel> : MvxAppStart where TViewModel : IMvxViewModel
    {
        public MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService) : base(application, navigationService) { }

        protected override Task NavigateToFirstViewModel(object hint = null) => NavigationService.Navigate<TViewModel>();
    }
}
