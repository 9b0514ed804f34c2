/*
 * Drives a voice-recording screen: a recording flag, a one-second timer that feeds an elapsed-time
 * display, and commands to toggle recording or leave. Prepare stores the challenge context passed
 * in a tuple and picks the title from the phase. The view does the actual recording; this code
 * signals it through OnVoiceRecording and OnVoiceRecordingForced, and the view returns the result
 * through AddAttachmentAudioAndNavigate. That method turns the file into an attachment and then
 * either appends it to a caller-supplied unsaved list and closes, or opens an add-suggestion,
 * add-idea or add-draft-idea screen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Timers;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Suggestion;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think {
    /// <summary>
    /// The tuple parameter carries, in order: challenge id, challenge item cells, challenge details
    /// view model, the post being edited, the phase, and an optional list of unsaved attachments.
    /// </summary>
    public class MicrophoneViewModel : BaseViewModel<Tuple<Guid,ObservableCollection<ChallengeItemCellViewModel>,ChallengeDetailsViewModel, GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>> {
        private ChallengeDetailsViewModel _challengeItem;
        IMvxNavigationService _navigationService;
        private Guid _challengeId;
        private ObservableCollection<ChallengeItemCellViewModel> _challengeItemDetails;
        private ChallengePhases _phase;

        /// <summary>
        /// AddAttachmentAudioAndNavigate reads this post's Id, increments its AttachmentsCount and
        /// casts it with as to the model type of the next screen.
        /// </summary>
        public GenericChallengeItem NewOrExistedPost { get; set; }

        /// <summary>
        /// Elapsed time kept as a DateTime counted up from MinValue, so formatting with mm:ss shows
        /// minutes and seconds; after 75 ticks it reads 01:15, and hours are not shown.
        /// </summary>
        private DateTime tDate = DateTime.MinValue;
        private AttachmentCellViewModel nAttachment;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a worker thread, which is why Timer_Elapsed hops
        /// to the main thread.
        /// </summary>
        private System.Timers.Timer timer;
        private readonly IDevice _device;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// When non-null, the new attachment is added to this list and the screen closes instead of
        /// navigating onward.
        /// </summary>
        private List<AttachmentCellViewModel> _unSavedAttachments;


        /// <summary>
        /// Asks the view to start or stop the platform recorder; this code raises it only on
        /// Android, from RecordCommand and from the Save choice in BackCommand.
        /// </summary>
        public event Action OnVoiceRecording;
        /// <summary>
        /// Raised when the user quits mid-recording without saving, just before the screen closes.
        /// </summary>
        public event Action OnVoiceRecordingForced;


        private bool isRecording;
        public bool IsRecording {
            get => isRecording;
            private set {
                SetProperty(ref isRecording, value);
            }
        }

        private string title;
        public string Title {
            get { return title; }
            private set {
                SetProperty(ref title, value);
            }
        }

        string recordTitle = "Start voice recording";
        public string RecordTitle {
            get {
                return recordTitle;
            }
            private set {
                SetProperty(ref recordTitle, value);
            }
        }

        string timerVisualizer = "00 : 00";
        public string TimerVisualizer {
            get { return timerVisualizer; }
            private set {
                SetProperty(ref timerVisualizer, value);
            }
        }

        /// <summary>
        /// Set true once the user confirms quitting during a recording; nothing here resets it.
        /// </summary>
        private bool isForceStop;
        public bool IsForceStop {
            get {
                return isForceStop;
            }
            private set {
                SetProperty(ref isForceStop, value);
            }
        }

        public MicrophoneViewModel(IMvxNavigationService navigationService, IDevice device, IDialogService dialogService) : base(navigationService) {
            _navigationService = navigationService;
            _device = device;
            _dialogService = dialogService;

            timer = new System.Timers.Timer { Interval = 1000 };
            timer.Elapsed += Timer_Elapsed;

        }

        public override void Prepare(Tuple<Guid,ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>> parameter) {
            base.Prepare(parameter);

            _challengeId = parameter.Item1;
            _challengeItemDetails = parameter.Item2;
            _challengeItem = parameter.Item3;
            NewOrExistedPost = parameter.Item4;
            _phase = parameter.Item5;
            _unSavedAttachments = parameter.Item6;

            // Ideate phase shows the idea title; every other phase shows the post title.
            Title = _phase == ChallengePhases.Ideate ? "Add New Idea" : "Add New Post";
        }

        /// <summary>
        /// Builds a new command on each read. When not recording it just closes; while recording it
        /// asks twice, and choosing Resume on the first dialog leaves everything as it was.
        /// </summary>
        public ICommand BackCommand {
            get {
                return new MvxCommand(async () => {
                    if(IsRecording) {
                        if (await _dialogService.ConfirmAsync("Are you sure you want to quit?", "Voice recording", "Quit", "Resume")) {
                            // The timer stops before the second question so the display no longer
                            // advances while the user decides.
                            StopTimer();
                            IsForceStop = true;

                            // Quit discards the recording: the view is told through the forced
                            // event and the screen closes; Save clears the flag and stays here so
                            // the file can arrive through AddAttachmentAudioAndNavigate.
                            if (await _dialogService.ConfirmAsync("Do you want to quit without saving?", "Voice recording", "Quit", "Save")) {
                                IsRecording = false;
                                OnVoiceRecordingForced?.Invoke();
                                await _navigationService.Close(this);
                            }
                            else {
                                IsRecording = false;
                                if (_device.OS == OS.Android) {
                                    OnVoiceRecording?.Invoke();
                                }
                            }
                        }
                        
                    }
                    else {
                        await _navigationService.Close(this);
                    }
                });
            }
        }

        /// <summary>
        /// Toggles IsRecording; a start resets the counter and the display to zero before the timer
        /// runs, so each take counts from 00:00, while a stop keeps the last shown time.
        /// </summary>
        public ICommand RecordCommand {
            get {
                return new MvxCommand(() => {

                    IsRecording = !IsRecording;
                    if (IsRecording) {
                        RecordTitle = "Stop voice recording";
                        tDate = DateTime.MinValue;
                        TimerVisualizer = "00 : 00";
                        timer.Enabled = true;
                        timer.Start();
                    }
                    else {
                        StopTimer();
                    }

                    if (_device.OS == OS.Android) {
                        OnVoiceRecording?.Invoke();
                    }
                });
            }
        }
        /// <summary>
        /// Resets the button label and halts ticks but leaves IsRecording to the callers.
        /// </summary>
        private void StopTimer() {
            RecordTitle = "Start voice recording";
            timer.Enabled = false;
            timer.Stop();
        }

        /// <summary>
        /// Runs once per second; the increment and the property change run on the main thread so
        /// bindings are updated there.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e) {
            InvokeOnMainThread(() => {
                tDate = tDate.AddSeconds(1);
                TimerVisualizer = string.Format(tDate.ToString("mm:ss"));
            });
        }

        /// <summary>
        /// async void, so callers cannot await it. Does nothing unless both fileData and its Data
        /// are set; otherwise it shows a loading indicator, builds an edit-mode attachment holding
        /// the local path and URI, and counts it on the post.
        /// </summary>
        public async void AddAttachmentAudioAndNavigate(FileParams fileData) {

            if(fileData != null && fileData.Data != null) {

                _dialogService.ShowLoading("Saving...");

                nAttachment = AttachmentsHelper.CreateNewAttacment(NewOrExistedPost.Id.ToString(), _phase, fileData);
                nAttachment.IsEditMode = true;
                NewOrExistedPost.AttachmentsCount++;
                nAttachment.LocalFilePath = fileData.FilePath;
                nAttachment.LocalFileUri = fileData.Uri;

                // Without an unsaved list the next screen is chosen by phase: Learn goes to
                // AddSuggestionViewModel, and other phases go to AddIdeaViewModel when a challenge
                // id is set, or to AddDraftIdeaViewModel when it is Guid.Empty.
                if (_unSavedAttachments == null) {
                    if (_phase == ChallengePhases.Learn) {
                        await _navigationService.Navigate<AddSuggestionViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>,ChallengeDetailsViewModel, SuggestionDetails, ChallengePhases, AttachmentCellViewModel>>(
                                        new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel,SuggestionDetails, ChallengePhases, AttachmentCellViewModel>(
                                            _challengeId,
                                            _challengeItemDetails,
                                            _challengeItem,
                                            NewOrExistedPost as SuggestionDetails,
                                            _phase,
                                            nAttachment));
                    }
                    else {

                        if (_challengeId != Guid.Empty) {
                            await _navigationService.Navigate<AddIdeaViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea.IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>>(
                                        new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea.IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>(
                                        _challengeId,
                                        _challengeItemDetails,
                                        _challengeItem,
                                        NewOrExistedPost as SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea.IdeaExtendedDetails,
                                        _phase,
                                        nAttachment));
                        }
                        else {
                            // The draft-idea screen takes no attachment tuple item, so the file is
                            // carried on the post as MediaFileParams, built from the new
                            // attachment's fields plus the extension and multipart content of the
                            // incoming fileData.
                            NewOrExistedPost.MediaFileParams = new FileParams {
                                Name = nAttachment.Attachment.FileName,
                                Data = nAttachment.Attachment.Content,
                                FilePath = nAttachment.Attachment.Url,
                                FileSize = nAttachment.Attachment.Size,
                                FileExtension = fileData.FileExtension,
                                FileRole = SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums.FileTypeRoles.Attachment,
                                Uri = fileData,
                                MultipartContent = fileData.MultipartContent
                            };


                            // The second tuple item is passed as default, so the draft screen
                            // receives no cell collection.
                            await _navigationService.Navigate<AddDraftIdeaViewModel, Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>>(
                                    new Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>(
                                        NewOrExistedPost as DraftIdeaListItemModel,
                                        default));
                        }
                    }
                }
                else {
                    // The caller passed in this list object, so the new item is visible in that
                    // list once this screen closes.
                    _unSavedAttachments.Add(nAttachment);
                    await _navigationService.Close(this);
                }

                // Hidden only after the navigation or close above has been awaited.
                _dialogService.HideLoading();
            }
        }
    }
}
