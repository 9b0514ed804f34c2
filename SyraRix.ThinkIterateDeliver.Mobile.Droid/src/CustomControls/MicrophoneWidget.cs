/*
 * Records a voice attachment for an idea or post. Tapping the record button, the animated
 * visualizer or its still placeholder toggles recording. The IsVisualizerRecordingState setter
 * either starts the recorder into a file path keyed by IdeaOrPost's id, or stops it and hands the
 * file, with the context stored by SetupMic, to the attachment service. A one-second timer
 * advances an mm:ss counter on the UI thread. SetupMic must run before recording starts, and
 * ParentFragment must be set before the timer ticks or the panel closes.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Felipecsl.GifImageViewLibrary;
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Helpers;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using System;
using System.Collections.Generic;
using System.IO;
using System.Timers;
using Timer = System.Timers.Timer;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using Google.Android.Material.FloatingActionButton;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using System.Collections.ObjectModel;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class MicrophoneWidget : RelativeLayout, GifImageView.IOnFrameAvailableListener
    {
        private GifImageView vVisualizer;
        private Button btnRecord;
        private ImageView visualHolder;
        
        /// <summary>
        /// Non-empty only while a recording is pending. The stop path treats a non-blank value as a
        /// file to save, and the value is cleared after saving or discarding.
        /// </summary>
        private string filePath;
        private TIDMediaProvider _mediaProvider;
        private IImageFileService _fileServce;
        private IDialogService _dialogService;
        private TextView tvTitle;
        private TextView tvTimer;
        private Timer timer;
        /// <summary>
        /// Toggled by all three tap handlers and by the back flow; it decides whether the next tap
        /// starts or stops recording.
        /// </summary>
        private bool isRecording = false;
        private bool isForceStop = false;
        private ChallengeListItemModel _challenge;
        private ObservableCollection<ChallengeItemCellViewModel> _listIdeasOrPosts;
        private ChallengeDetailsViewModel _challengeDetailsViewModel;
        private ChallengePhases _phase;
        public List<AttachmentCellViewModel> _unSavedAttachments;
        private string _nameViewModel;

        /// <summary>
        /// Serves as an elapsed-time counter starting at midnight of the default date. Each tick
        /// adds one second, so 75 ticks show "01:15". Because "mm" is the minutes within the hour,
        /// the display returns to "00:00" after 60 minutes.
        /// </summary>
        private DateTime tDate = new DateTime();

        public MvxFragment ParentFragment { get; set; }
        public FloatingActionButton AddButton { get; set; }
        public GenericChallengeItem IdeaOrPost { get; set; }
        public event Action OnInvalidateAttachments;
        /// <summary>
        /// Passed through to the attachment service when a recording is saved.
        /// </summary>
        public ExtendedObservableCollection<AttachmentCellViewModel> AttachmentItemViewModels { get; set; }

        private bool _isvVisualizerRecordingState;
        /// <summary>
        /// Runs its branch on every assignment, whether or not the value changed. Repeated false
        /// assignments are harmless because the save runs only while filePath is set.
        /// </summary>
        public bool IsVisualizerRecordingState
        {
            get { return _isvVisualizerRecordingState; }
            set
            {
                _isvVisualizerRecordingState = value;

                if (_isvVisualizerRecordingState)
                {
                    // IdeaOrPost must be non-null here; SetupMic supplies it.
                    filePath = _fileServce.GetAttachmentFilePath(IdeaOrPost.Id.ToString(), MediaTypes.Audio);

                    _mediaProvider.StartRecorder(filePath);

                    // Restarts the elapsed count for the new recording. The label itself changes
                    // only on the next tick.
                    tDate = new DateTime();

                    visualHolder.Visibility = ViewStates.Gone;
                    vVisualizer.Visibility = ViewStates.Visible;

                    vVisualizer.StartAnimation();
                    btnRecord.SetTextColor(Color.ParseColor("#d83c28"));
                    btnRecord.SetBackgroundResource(Resource.Drawable.unit_round_rect_selected);
                }
                else
                {
                    visualHolder.Visibility = ViewStates.Visible;
                    vVisualizer.Visibility = ViewStates.Gone;

                    vVisualizer.StopAnimation();
                    btnRecord.SetTextColor(Color.ParseColor("#2893d8"));
                    btnRecord.SetBackgroundResource(Resource.Drawable.unit_round_rect);

                    // Setting false during SetupMic, or after a discarded recording, finds no
                    // path, so only the visuals reset.
                    if (!string.IsNullOrWhiteSpace(filePath))
                    {
                        _mediaProvider.StopRecorder();

                        var _attachmentService = Mvx.IoCProvider.Resolve<IAttachmentFileService>();
                        // Everything needed to store the audio comes from the most recent SetupMic
                        // call.
                        _attachmentService.AddAttachmentAudioAndNavigate(_challenge, _listIdeasOrPosts, _challengeDetailsViewModel, IdeaOrPost, filePath, _phase, _unSavedAttachments, AttachmentItemViewModels, _nameViewModel);
                        // For these three view-model names, the panel hides itself and raises
                        // OnInvalidateAttachments. For any other name it stays open.
                        if (_nameViewModel.Equals("AddIdeaViewModel") || _nameViewModel.Equals("AddSuggestionViewModel") || _nameViewModel.Equals("AddDraftIdeaViewModel"))
                        {
                            Visibility = ViewStates.Gone;
                            OnInvalidateAttachments?.Invoke();
                        }
                        
                        // Clearing the path stops a later false assignment from saving the same
                        // file twice.
                        filePath = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// The constructors only inflate and wire up the layout. No challenge context exists until
        /// SetupMic runs.
        /// </summary>
        protected MicrophoneWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            InflateLayout();
        }

        public MicrophoneWidget(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InflateLayout();
        }

        public MicrophoneWidget(Context context) : base(context)
        {
            InflateLayout();
        }

        public MicrophoneWidget(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            InflateLayout();
        }

        public MicrophoneWidget(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) :
            base(context, attrs, defStyleAttr, defStyleRes)
        {
            InflateLayout();
        }

        void InflateLayout()
        {
            LayoutInflater inflater = LayoutInflater.FromContext(Context);
            inflater.Inflate(Resource.Layout.view_microphone, this);

            var btnBack = FindViewById<Button>(Resource.Id.btnBack);
            tvTitle = FindViewById<TextView>(Resource.Id.tvTitle);
            tvTimer = FindViewById<TextView>(Resource.Id.tvTimer);

            btnRecord = FindViewById<Button>(Resource.Id.btnRecord);
            visualHolder = FindViewById<ImageView>(Resource.Id.visualHolder);
            vVisualizer = FindViewById<GifImageView>(Resource.Id.vVisualizer);
            vVisualizer.OnFrameAvailableListener = this;
            Stream inputStream;
            // The light theme uses the dark GIF and every other theme uses the white one. The
            // whole resource is read into memory and the stream is disposed before the bytes go to
            // the visualizer.
            if (ThemesDecorator.Instance().GetCurentTheme() == Themes.Light)
                inputStream = Context.Resources.OpenRawResource(Resource.Raw.voice_record_dark);
            else
                inputStream = Context.Resources.OpenRawResource(Resource.Raw.voice_record_white);
            var gifInputStreamBytes = AttachmentsHelper.ReadFully(inputStream);
            inputStream.Dispose();
            vVisualizer.SetBytes(gifInputStreamBytes);

            visualHolder.Click += VisualHolder_Click;
            vVisualizer.Click += VVisualizer_Click;

            btnBack.Click += BtnBack_Click;
            btnRecord.Click += BtnRecord_Click;

            // The interval is in milliseconds, so Elapsed fires once per second while the timer is
            // enabled.
            timer = new Timer
            {
                Interval = 1000
            };
            timer.Elapsed += Timer_Elapsed;
            _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            _fileServce = Mvx.IoCProvider.Resolve<IImageFileService>();
            // Each widget creates its own media provider, so instances do not share recorder
            // state.
            _mediaProvider = new TIDMediaProvider();
        }

        /// <summary>
        /// Starting sets the label, begins recording through the state setter, then starts the
        /// timer. Stopping goes through StopTimer, which also saves.
        /// </summary>
        void BtnRecord_Click(object sender, EventArgs e)
        {
            isRecording = !isRecording;
            if (isRecording)
            {
                btnRecord.Text = "Stop voice recording";
                IsVisualizerRecordingState = true;

                timer.Enabled = true;
                timer.Start();
            }
            else
            {
                StopTimer();
            }
        }

        /// <summary>
        /// Besides resetting the label and timer, assigning false stops the recorder and saves the
        /// file if filePath is still set. A caller that wants to discard must clear filePath first.
        /// </summary>
        void StopTimer()
        {
            btnRecord.Text = "Start voice recording";
            IsVisualizerRecordingState = false;

            timer.Enabled = false;
            timer.Stop();
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the counter and label
        /// update are posted to the UI thread through ParentFragment's activity.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ParentFragment.Activity.RunOnUiThread(() =>
            {
                tDate = tDate.AddSeconds(1);
                tvTimer.Text = string.Format(tDate.ToString("mm:ss"));
            });
        }

        /// <summary>
        /// While recording, a true answer to the first confirmation leads to a second one. A true
        /// answer there discards: the recorder is stopped and filePath cleared before StopTimer, so
        /// nothing is saved, and the panel closes. A false answer saves through StopTimer and keeps
        /// the panel open. A false first answer leaves recording and the timer running. When not
        /// recording, the panel simply closes.
        /// </summary>
        private async void BtnBack_Click(object sender, EventArgs e)
        {
            if (isRecording)
            {
                bool response = await _dialogService.ConfirmAsync("Are you sure you want to quit?", "Voice recording", "Quit", "Resume");
                if (response)
                {
                    isForceStop = true;

                    bool response2 = await _dialogService.ConfirmAsync("Do you want to quit without saving?", "Voice recording", "Quit", "Save");
                    if (response2)
                    {
                        _mediaProvider.StopRecorder();
                        filePath = string.Empty;
                        StopTimer();
                        isRecording = false;
                        CloseMicPopup();
                    }
                    else
                    {
                        StopTimer();
                        isRecording = false;
                    }
                }
            }
            else
            {
                CloseMicPopup();
            }
        }

        /// <summary>
        /// Hides the panel and restores the add button when one is set. It shows the tab bar again
        /// unless the parent fragment is the challenge details view.
        /// </summary>
        void CloseMicPopup()
        {
            this.Visibility = ViewStates.Gone;
            if (AddButton != null)
                AddButton.Visibility = ViewStates.Visible;

            if (!ParentFragment.IsA<FragmentChallengeDetailsView>())
            {
                (ParentFragment.Activity as MainActivity).IsTabBarVisible = true;
            }
        }

        /// <summary>
        /// Stores the context the save path needs, titles the panel by phase and resets the
        /// visuals. Ideation gives "Add New Idea" and any other phase gives "Add New Post". The
        /// fields are replaced before IsVisualizerRecordingState is set to false, so calling this
        /// mid-recording saves that recording with the new context.
        /// </summary>
        public void SetupMic(ChallengeListItemModel challenge, System.Collections.ObjectModel.ObservableCollection<ChallengeItemCellViewModel> listIdeasOrPosts, 
            ChallengeDetailsViewModel challengeDetailsViewModel, GenericChallengeItem ideaOrPost, ChallengePhases phase, 
            List<AttachmentCellViewModel> unSavedAttachments, string nameViewModel)
        {
            _challenge = challenge;
            _listIdeasOrPosts = listIdeasOrPosts;
            _challengeDetailsViewModel = challengeDetailsViewModel;
            _phase = phase;
            _unSavedAttachments = unSavedAttachments;
            _nameViewModel = nameViewModel;

            tvTitle.Text = _phase == ChallengePhases.Ideation ? "Add New Idea" : "Add New Post";
            tvTimer.Text = "00 : 00";
            IdeaOrPost = ideaOrPost;
            IsVisualizerRecordingState = false;
        }

        /// <summary>
        /// Same toggle as the record button, so tapping the animated visualizer stops a running
        /// recording.
        /// </summary>
        private void VVisualizer_Click(object sender, EventArgs e)
        {
            isRecording = !isRecording;
            if (isRecording)
            {
                btnRecord.Text = "Stop voice recording";
                IsVisualizerRecordingState = true;

                timer.Enabled = true;
                timer.Start();
            }
            else
            {
                StopTimer();
            }
        }

        /// <summary>
        /// Same toggle again. The still placeholder is visible only while idle, so tapping it
        /// starts recording.
        /// </summary>
        private void VisualHolder_Click(object sender, EventArgs e)
        {
            isRecording = !isRecording;
            if (isRecording)
            {
                btnRecord.Text = "Stop voice recording";
                IsVisualizerRecordingState = true;

                timer.Enabled = true;
                timer.Start();
            }
            else
            {
                StopTimer();
            }
        }

        /// <summary>
        /// Required by the GIF view's frame listener; each frame is returned unchanged.
        /// </summary>
        public Bitmap OnFrameAvailable(Bitmap bitmap)
        {
            return bitmap;
        }
    }
}
