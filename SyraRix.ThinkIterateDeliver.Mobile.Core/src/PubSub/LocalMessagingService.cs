/*
 * Broadcasts connection and response status over the MvvmCross messenger. Each On... method
 * publishes a ResponseErrorMessage tagged with an InfoViewType, and the nested Events helper lets
 * a listener attach handlers by assigning actions. CollapseLayoutMessage is a second message type
 * carrying a disabled flag.
 */
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.PubSub
{
	public class LocalMessagingService : ILocalMessagingService
	{
		private readonly IMvxMessenger _messenger;

		public LocalMessagingService(IMvxMessenger messenger)
		{
			_messenger = messenger;
		}

		public void OnResponseConnecting()
		{
			_messenger.Publish(new ResponseErrorMessage(InfoViewType.Connecting, this));
		}

		public void OnResponseLostConnection()
		{
			_messenger.Publish(new ResponseErrorMessage(InfoViewType.LostConnection, this));
		}

		public void OnResponseError()
		{
			_messenger.Publish(new ResponseErrorMessage(InfoViewType.SomethingWentWrong, this));
		}

		/// <summary>
		/// Publishes InfoViewType.None, which listeners can use to clear a previously shown error
		/// state.
		/// </summary>
		public void OnResponseOk()
		{
			_messenger.Publish(new ResponseErrorMessage(InfoViewType.None, this));
		}

		public class ResponseErrorMessage : MvxMessage
		{
			public InfoViewType Type { get; private set; }

			public ResponseErrorMessage(InfoViewType type, object sender) : base(sender)
			{
				Type = type;
			}
		}

		public class CollapseLayoutMessage : MvxMessage
		{
			public bool IsDisabled { get; private set; }
			public CollapseLayoutMessage(bool isDisabled, object sender) : base(sender)
			{
				IsDisabled = isDisabled;
			}
		}

		public class Events
		{
			readonly IMvxMessenger _messenger;
			/// <summary>
			/// Tokens are kept in fields because MvvmCross holds subscriptions weakly by default
			/// and drops one once its token is collected.
			/// </summary>
			MvxSubscriptionToken _responseErrorToken;
			MvxSubscriptionToken _responseOkToken;
			MvxSubscriptionToken _responseHubToken;
			MvxSubscriptionToken _responseConnectingToken;

			public Events(IMvxMessenger messenger)
			{
				_messenger = messenger;
			}

			/// <summary>
			/// Each setter subscribes to every ResponseErrorMessage, whatever its Type, so the
			/// assigned handler must check Type itself. The four setters differ only in which token
			/// field they fill.
			/// </summary>
			public System.Action<ResponseErrorMessage> OnResponseError
			{
				set { _responseErrorToken = _messenger.Subscribe<ResponseErrorMessage>(value); }
			}

			public System.Action<ResponseErrorMessage> OnResponseOk
			{
				set { _responseOkToken = _messenger.Subscribe<ResponseErrorMessage>(value); }
			}

			public System.Action<ResponseErrorMessage> OnResponseLostConnection
			{
				set { _responseHubToken = _messenger.Subscribe<ResponseErrorMessage>(value); }
			}

			public System.Action<ResponseErrorMessage> OnResponseConnecting
			{
				set { _responseConnectingToken = _messenger.Subscribe<ResponseErrorMessage>(value); }
			}
		}
	}
}
