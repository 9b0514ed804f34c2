/*
 * Three base view-model variants (no parameter, a navigation parameter, or a parameter plus a
 * result) each resolve the analytics provider from the IoC container and log an entry whenever the
 * view model is prepared. When the parameter implements INavigationParameter, its key/value log
 * entries go with that entry. They also expose a do-nothing command and the OnNavigate and OnClose
 * callbacks for views. The non-generic variant subscribes to the navigation service's
 * BeforeNavigate and AfterClose events in its constructor. It detaches them in ViewDestroy, and
 * its BeforeNavigate handler tells the view whether the destination is one of a fixed set of view
 * models.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.NavigationParameters;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Deliver;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels
{
	public class BaseViewModel<T> : MvxViewModel<T>
	{
		private readonly IMvxNavigationService _navigationService;
		
		protected readonly BaseAnalyticProvider _analyticProvider;

		/// <summary>
		/// Raised with true when the navigation target is one of the listed top-level view models,
		/// otherwise with false.
		/// </summary>
		public Action<bool> OnNavigate;
		public Action OnClose;

		/// <summary>
		/// A fresh no-op command on every read, for bindings that need a command but should do
		/// nothing.
		/// </summary>
		public ICommand EmptyCommand
		{
			get
			{
				return new MvxCommand(() => { });
			}
		}

		public BaseViewModel(IMvxNavigationService navigationService)
		{
			_navigationService = navigationService;
			// Resolved from the container rather than injected, so a BaseAnalyticProvider must be
			// registered before any derived view model is constructed.
			_analyticProvider = Mvx.IoCProvider.Resolve<BaseAnalyticProvider>();
		}

		/// <summary>
		/// Logs the event name built from the runtime type, e.g. "Navigation to MoreViewModel" for
		/// a derived class. The parameter dictionary stays null for parameters that are not
		/// INavigationParameter, including a null parameter, because the pattern match fails.
		/// </summary>
		public override void Prepare(T parameter)
		{
			IDictionary<string, string> loggingParameters = null;
			if (parameter is INavigationParameter navigationParameter)
			{
				loggingParameters = navigationParameter.GetNavigationParameterLog();
			}

			_analyticProvider.Log($"Navigation to {GetType().Name}", loggingParameters);
		}

		private void NavigationService_AfterClose(object sender, IMvxNavigateEventArgs e)
		{
			OnClose?.Invoke();
		}

		/// <summary>
		/// Matches on the runtime type of the destination view model; a subclass of a listed type
		/// also counts as a match.
		/// </summary>
		private void NavigationService_BeforeNavigate(object sender, IMvxNavigateEventArgs e)
		{
			if (e.ViewModel is DashboardViewModel
				|| e.ViewModel is VPDashboardViewModel
				|| e.ViewModel is NewsViewModel
				|| e.ViewModel is ThinkViewModel
				|| e.ViewModel is AllChats.AllChatsViewModel
				|| e.ViewModel is DeliverViewModel
				|| e.ViewModel is MoreViewModel)
			{
				OnNavigate?.Invoke(true);
				return;
			}

			OnNavigate?.Invoke(false);
		}
	}

	public class BaseViewModel<TParameter, TResult> : MvxViewModel<TParameter, TResult>
	{
		private readonly IMvxNavigationService _navigationService;
		
		protected readonly BaseAnalyticProvider _analyticProvider;
		
		public Action<bool> OnNavigate;
		public Action OnClose;

		public ICommand EmptyCommand
		{
			get
			{
				return new MvxCommand(() => { });
			}
		}

		public BaseViewModel(IMvxNavigationService navigationService)
		{
			_navigationService = navigationService;
			
			_analyticProvider = Mvx.IoCProvider.Resolve<BaseAnalyticProvider>();
		}

		/// <summary>
		/// Same logging as the single-parameter variant; only the incoming parameter type differs,
		/// and the result type plays no part here.
		/// </summary>
		public override void Prepare(TParameter parameter)
		{
			IDictionary<string, string> loggingParameters = null;
			if (parameter is INavigationParameter navigationParameter)
			{
				loggingParameters = navigationParameter.GetNavigationParameterLog();
			}

			_analyticProvider.Log($"Navigation to {GetType().Name}", loggingParameters);
		}

		private void NavigationService_AfterClose(object sender, IMvxNavigateEventArgs e)
		{
			OnClose?.Invoke();
		}

		private void NavigationService_BeforeNavigate(object sender, IMvxNavigateEventArgs e)
		{
			if (e.ViewModel is DashboardViewModel
				|| e.ViewModel is VPDashboardViewModel
				|| e.ViewModel is NewsViewModel
				|| e.ViewModel is ThinkViewModel
				|| e.ViewModel is AllChats.AllChatsViewModel
				|| e.ViewModel is DeliverViewModel
				|| e.ViewModel is MoreViewModel)
			{
				OnNavigate?.Invoke(true);
				return;
			}

			OnNavigate?.Invoke(false);
		}
	}

    public class BaseViewModel : MvxViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        
        protected readonly BaseAnalyticProvider _analyticProvider;

        /// <summary>
        /// Raised by the OpenUserProfileView command; nothing happens unless a view has assigned
        /// it.
        /// </summary>
        public Action OnOpenUserProfileView;

        public Action<bool> OnNavigate;
        public Action OnClose;

        public ICommand EmptyCommand
        {
            get
            {
                return new MvxCommand(() => { });
            }
        }

        public ICommand OpenUserProfileView
        {
            get
            {
                return new MvxCommand(() => { OnOpenUserProfileView?.Invoke(); });
            }
        }

        /// <summary>
        /// The parameterless variant has no navigation parameter, so the log entry never carries
        /// extra entries.
        /// </summary>
        public override void Prepare()
        {
            _analyticProvider.Log($"Navigation to {GetType().Name}", null);
        }

        public BaseViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService;
            
            _analyticProvider = Mvx.IoCProvider.Resolve<BaseAnalyticProvider>();

            // Subscribing here means every instance stays attached to the navigation service until
            // ViewDestroy detaches it.
            _navigationService.BeforeNavigate += NavigationService_BeforeNavigate;
            _navigationService.AfterClose += NavigationService_AfterClose;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Handlers are removed only when the view is really finishing. A destroy with
            // viewFinishing false keeps them attached, so the view model still reacts to later
            // navigations.
            if (viewFinishing)
            {
                _navigationService.BeforeNavigate -= NavigationService_BeforeNavigate;
                _navigationService.AfterClose -= NavigationService_AfterClose;
            }

            base.ViewDestroy(viewFinishing);
        }

        private void NavigationService_AfterClose(object sender, IMvxNavigateEventArgs e)
        {
            OnClose?.Invoke();
        }

        private void NavigationService_BeforeNavigate(object sender, IMvxNavigateEventArgs e)
        {
            // Unlike the generic variants, this list also includes DraftIdeasViewModel, so
            // navigating to drafts reports true as well.
            if (e.ViewModel is DashboardViewModel
                || e.ViewModel is VPDashboardViewModel
                || e.ViewModel is NewsViewModel
                || e.ViewModel is ThinkViewModel
                || e.ViewModel is AllChats.AllChatsViewModel
                || e.ViewModel is DeliverViewModel
                || e.ViewModel is MoreViewModel
                || e.ViewModel is DraftIdeasViewModel)
            {
                OnNavigate?.Invoke(true);
                return;
            }

            OnNavigate?.Invoke(false);
        }
    }
}
