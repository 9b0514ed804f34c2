/*
 * Presents one chat message as a list cell. The constructor sets direction, unread state and
 * timestamp from the message details, and the read-only properties derive display text, author
 * data and spacing from that stored item. Head and tail flags are set from outside and drive the
 * spacing constants. Both edit commands end in EditMessage, which publishes a
 * ShowEditedInfoMessage carrying this cell over the MvvmCross messenger.
 */
using System;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using System.Text.RegularExpressions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    public class ChatItemCellViewModel : MvxViewModel
    {
        /// <summary>
        /// Resolved while the instance is being constructed, so IDialogService must already be
        /// registered in the IoC container before any cell is created.
        /// </summary>
        private readonly IDialogService _alertService = Mvx.IoCProvider.Resolve<IDialogService>();
        private ChatMessageDetails _messageDetailsItem;
        private bool _isHead;
        private bool _isTail;
        private bool _isUread;
        private DateTimeOffset _createdDate;
        private MessageType _messageType;
        private IMvxMessenger _messenger { get; set; }

        public ChatItemCellViewModel(ChatMessageDetails messageDetails, string userId)
        {
            // A message whose creator id equals userId is marked Incoming, and any other message
            // is marked Outgoing.
            MessageType = messageDetails != null && messageDetails.CreatorDetails.Id.Equals(userId)
                ? MessageType.Incoming
                : MessageType.Outgoing;
            IsUnread = messageDetails.IsUnread;
            // An unset CreatedDate (DateTimeOffset.MinValue) is replaced with the current time,
            // and CreatedTime falls back to this value.
            CreatedDate = messageDetails.CreatedDate != DateTimeOffset.MinValue
                ? messageDetails.CreatedDate
                : DateTimeOffset.Now;
        
            MessageDetailsItem = messageDetails;
        }
        
        public string UserContextUid => Mvx.IoCProvider.Resolve<IUserContext>().UID;
        public ICommand EmptyCommand => new MvxCommand(() => { });

        public ChatMessageDetails MessageDetailsItem
        {
            get => _messageDetailsItem;
            private set => SetProperty(ref _messageDetailsItem, value);
        }

        public int EditedWidth => MessageDetailsItem.IsModified ? 52 : 8;

        /// <summary>
        /// The lazy pattern removes each tag on its own and keeps the text between tags, so
        /// "&lt;b&gt;Hi&lt;/b&gt; there" becomes "Hi there".
        /// </summary>
        public string Message => Regex.Replace(MessageDetailsItem.Message, "<.*?>", String.Empty);

        public bool IsHead
        {
            get => _isHead;
            set => SetProperty(ref _isHead, value);
        }

        public float HeadConstant => IsHead ? 25 : 0;

        public bool IsTail
        {
            get => _isTail;
            set => SetProperty(ref _isTail, value);
        }

        public bool IsUnread
        {
            get => _isUread;
            set => SetProperty(ref _isUread, value);
        }

        public string LoudSpeakerImage => "loudspeaker.svg";

        public bool IsAnnouncement => MessageDetailsItem.IsAnnouncement;
        
        public float TailConstant => IsTail ? 19 : 0;

        public string OwnerId => MessageDetailsItem.CreatorDetails.Id.ToString();
        public string AvatarUrl => MessageDetailsItem.CreatorDetails.ProfileImageUrl;
        public string OwnerName => $"{MessageDetailsItem.CreatorDetails.FirstName} {MessageDetailsItem.CreatorDetails.LastName}";
        
        public string CreatedTime
        {
            get
            {
                // The stored timestamp is converted to the device time zone before formatting. For
                // example, 14:05 at +00:00 on a device at +02:00 gives "16:05". When the item has
                // no date, the substitute the constructor stored in CreatedDate is formatted
                // instead.
                var creatdedDate = TimeZoneInfo.ConvertTime(MessageDetailsItem.CreatedDate, TimeZoneInfo.Local);
                return MessageDetailsItem.CreatedDate != DateTimeOffset.MinValue
                    ? creatdedDate.ToString("HH:mm")
                    : CreatedDate.ToString("HH:mm");
            }
        }

        public DateTimeOffset CreatedDate
        {
            get => _createdDate;
            set => SetProperty(ref _createdDate, value);
        }

        public MessageType MessageType
        {
            get => _messageType;
            private set => SetProperty(ref _messageType, value);
        }

        #region Commands 

        public ICommand OpenEditDialog
        {
            get
            {
                // Each read of the property builds a new command. The sheet holds a single "Edit"
                // entry that routes to EditMessage.
                return new MvxCommand(() =>
                {
                    var actions = new System.Collections.Generic.Dictionary<string, Action>();
                        actions.Add("Edit", EditMessage);                   
                        _alertService.ActionSheet(actions, null, -1);
                });
            }
        }
        
        private void EditMessage()
        {
            // The messenger is resolved on every call instead of once, and the published message
            // carries this cell instance.
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _messenger.Publish(new ShowEditedInfoMessage(this));
        }
        
        public ICommand OnEditMessageCommand
        {
            get
            {
                // Skips the action sheet and goes straight to the same EditMessage path.
                return new MvxCommand(() =>
                {
                    EditMessage();
                });
            }
        }


        #endregion
    }
}
