// Stand-in for MvvmCross's navigation service and presenter contract: builds and prepares view models, hands them to the platform presenter, returns results on close.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation.EventArguments
{
    public enum NavigationMode { Show, Close, ChangePresentation }

    public interface IMvxNavigateEventArgs
    {
        IMvxViewModel ViewModel { get; }
        NavigationMode Mode { get; }
        bool Cancel { get; set; }
    }

    public class MvxNavigateEventArgs : EventArgs, IMvxNavigateEventArgs
    {
        public MvxNavigateEventArgs(IMvxViewModel viewModel, NavigationMode mode)
        {
            ViewModel = viewModel;
            Mode = mode;
        }

        public IMvxViewModel ViewModel { get; }
        public NavigationMode Mode { get; }
        public bool Cancel { get; set; }
    }
}

namespace MvvmCross.Presenters.Hints
{
    public class MvxPresentationHint
    {
        public MvxPresentationHint() { Body = new MvxBundle(); }
        public MvxPresentationHint(IMvxBundle body) { Body = body ?? new MvxBundle(); }
        public IMvxBundle Body { get; }
    }

    public class MvxClosePresentationHint : MvxPresentationHint
    {
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose) { ViewModelToClose = viewModelToClose; }
        public IMvxViewModel ViewModelToClose { get; }
    }
}

namespace MvvmCross.Presenters
{
    /// <summary>The platform presenter. Show receives an MvxViewModelInstanceRequest holding the prepared view model.</summary>
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);
        Task<bool> Close(IMvxViewModel viewModel);
        Task<bool> ChangePresentation(MvxPresentationHint hint);
    }
}

namespace MvvmCross.Navigation
{
    public delegate void BeforeNavigateEventHandler(object sender, IMvxNavigateEventArgs e);
    public delegate void AfterNavigateEventHandler(object sender, IMvxNavigateEventArgs e);
    public delegate void BeforeCloseEventHandler(object sender, IMvxNavigateEventArgs e);
    public delegate void AfterCloseEventHandler(object sender, IMvxNavigateEventArgs e);

    public interface IMvxNavigationService
    {
        event BeforeNavigateEventHandler BeforeNavigate;
        event AfterNavigateEventHandler AfterNavigate;
        event BeforeCloseEventHandler BeforeClose;
        event AfterCloseEventHandler AfterClose;

        Task Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel;
        Task Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>;
        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter, TResult>;
        Task Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task Navigate(IMvxViewModel viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);

        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);
        Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default);
        Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default);
    }

    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly IMvxViewModelLoader _loader;

        public MvxNavigationService(IMvxViewModelLoader viewModelLoader)
        {
            _loader = viewModelLoader;
        }

        public event BeforeNavigateEventHandler BeforeNavigate;
        public event AfterNavigateEventHandler AfterNavigate;
        public event BeforeCloseEventHandler BeforeClose;
        public event AfterCloseEventHandler AfterClose;

        /// <summary>The presenter registered by the platform, looked up on each use; null when none is registered.</summary>
        protected virtual IMvxViewPresenter Presenter
            => Mvx.IoCProvider.TryResolve<IMvxViewPresenter>(out var presenter) ? presenter : null;

        public Task Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel
            => Navigate(typeof(TViewModel), presentationBundle, cancellationToken);

        public Task Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var request = new MvxViewModelInstanceRequest(viewModelType) { PresentationValues = presentationBundle?.Data ?? new System.Collections.Generic.Dictionary<string, string>() };
            request.ViewModelInstance = _loader.LoadViewModel(request, null);
            return Show(request, cancellationToken);
        }

        public Task Navigate(IMvxViewModel viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var request = new MvxViewModelInstanceRequest(viewModel) { PresentationValues = presentationBundle?.Data ?? new System.Collections.Generic.Dictionary<string, string>() };
            MvxViewModelLoader.RunLifecycle(viewModel, request, null, () => { });
            return Show(request, cancellationToken);
        }

        public Task Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>
            => Show(Load<TViewModel, TParameter>(param, presentationBundle), cancellationToken);

        public async Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter, TResult>
        {
            var request = Load<TViewModel, TParameter>(param, presentationBundle);
            var viewModel = (IMvxViewModelResult<TResult>)request.ViewModelInstance;
            var closed = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            // Any completion source already on the view model is replaced without a check. Real
            // MvvmCross throws when the view model is still awaiting an earlier result.
            viewModel.CloseCompletionSource = closed;
            using var registration = cancellationToken.Register(() => closed.TrySetResult(default(TResult)));
            await Show(request, cancellationToken);
            var result = await closed.Task;
            return result is TResult typed ? typed : default;
        }

        private MvxViewModelInstanceRequest Load<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle)
        {
            var request = new MvxViewModelInstanceRequest(typeof(TViewModel)) { PresentationValues = presentationBundle?.Data ?? new System.Collections.Generic.Dictionary<string, string>() };
            request.ViewModelInstance = _loader.LoadViewModel(request, param, null);
            return request;
        }

        private async Task Show(MvxViewModelInstanceRequest request, CancellationToken cancellationToken)
        {
            var args = new MvxNavigateEventArgs(request.ViewModelInstance, NavigationMode.Show);
            BeforeNavigate?.Invoke(this, args);
            if (args.Cancel || cancellationToken.IsCancellationRequested)
                return;
            var presenter = Presenter;
            if (presenter != null)
                await presenter.Show(request);
            AfterNavigate?.Invoke(this, args);
        }

        public async Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
        {
            var args = new MvxNavigateEventArgs(viewModel, NavigationMode.Close);
            BeforeClose?.Invoke(this, args);
            if (args.Cancel || cancellationToken.IsCancellationRequested)
                return false;
            var presenter = Presenter;
            var closed = presenter == null || await presenter.Close(viewModel);
            AfterClose?.Invoke(this, args);
            return closed;
        }

        /// <summary>Closes the view model and completes the Navigate call that opened it with the result.</summary>
        public async Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default)
        {
            var waiting = viewModel.CloseCompletionSource;
            viewModel.CloseCompletionSource = null;
            var closed = await Close((IMvxViewModel)viewModel, cancellationToken);
            if (closed)
                waiting?.TrySetResult(result);
            else
                viewModel.CloseCompletionSource = waiting;
            return closed;
        }

        public async Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default)
        {
            var presenter = Presenter;
            return presenter != null && await presenter.ChangePresentation(hint);
        }
    }
}
