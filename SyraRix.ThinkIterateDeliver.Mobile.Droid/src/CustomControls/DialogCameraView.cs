/*
 * Records a short video clip from the first camera listed, shown inside an inline overlay, and
 * hands the file to the attachment service. The constructors inflate the layout and fix the output
 * file path. SetupCamera then supplies the challenge context, restarts the background handler
 * thread and opens the camera, either at once or after the texture view's surface listener is
 * attached. OpenCamera picks sizes and creates the MediaRecorder. StartPreview prepares the
 * recorder and opens a capture session that feeds both the preview and the recorder, and
 * UpdatePreview starts the repeating request. Holding the record button records until release or
 * until the progress ring fills, then StopRecordingProcess packages the file, closes the camera
 * and passes the clip on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Hardware.Camera2;
using Android.Hardware.Camera2.Params;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.FloatingActionButton;
using Java.IO;
using Java.Lang;
using Java.Util;
using Java.Util.Concurrent;
using MvvmCross;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Helpers;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think.Camera;
using Android.Text;
using View = Android.Views.View;
using Result = Android.App.Result;
using ProgressBar = Android.Widget.ProgressBar;
using System.Threading;
using System.Linq;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class DialogCameraView : RelativeLayout
    {
        protected DialogCameraView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            InflateLayout();
        }

        public DialogCameraView(Context context) : base(context)
        {
            InflateLayout();
        }

        public DialogCameraView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InflateLayout();
        }

        public DialogCameraView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            InflateLayout();
        }

        public DialogCameraView(
            Context context,
            IAttributeSet attrs,
            int defStyleAttr,
            int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            InflateLayout();
        }

        private const string TAG = "FragmentCameraView";
        MediaRecorder recorder;
        Size videoSize;
        Size previewSize;
        public AutoFitTextureView textureView;
        CameraStateListener stateListener;
        public CameraDevice cameraDevice;
        CaptureRequest.Builder previewBuilder;
        HandlerThread backgroundThread;
        Handler backgroundHandler;
        public CameraCaptureSession previewSession;
        SurfaceTextureListener surfaceTextureListener;
        ProgressBar circularbar;
        int progressStatus;
        /// <summary>
        /// Counts the progress ring up while a recording runs.
        /// </summary>
        System.Threading.Thread timer;
        Button btnRecord;
        /// <summary>
        /// OpenCamera and CloseCamera each wait on this and release it in finally, so their bodies
        /// never run at the same time.
        /// </summary>
        public SemaphoreSlim cameraOpenCloseLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Set to false only after the first release, and nothing in this class sets it back, so
        /// each instance records once.
        /// </summary>
        bool isFirstTime = true;
        TIDMediaProvider _mProvider;
        /// <summary>
        /// filePath and outputFile name the same file, fixed when the view is inflated.
        /// </summary>
        string filePath;
        Java.IO.File outputFile;
        BaseChallengeItem _newIdeaOrSuggestionItem;
        /// <summary>
        /// Set just before recorder.Start and cleared first when stopping or when Start fails;
        /// StopRecordingProcess runs its body only while it is true.
        /// </summary>
        bool _isRecordingVideo;
        Button btnBack;
        public MvxFragment ParentFragment { get; set; }
        public List<AttachmentCellViewModel> _unSavedAttachments;
        string _nameViewModel;

        public event Action OnInvalidateAttachments;
        private ChallengeListItemModel _challenge;
        private ObservableCollection<ChallengeItemCellViewModel> _listIdeasOrPosts;
        private ChallengeDetailsViewModel _challengeDetailsViewModel;
        private string _pathFile;
        private event Action<FileParams> OnSaveAttachmentFileData;
        public FloatingActionButton AddButton { get; set; }
        public GenericChallengeItem IdeaOrPost { get; set; }
        public ExtendedObservableCollection<AttachmentCellViewModel> AttachmentItemViewModels { get; set; }
        ChallengePhases _phase;

        /// <summary>
        /// Null when the parent fragment's view model is not a CameraViewModel.
        /// </summary>
        CameraViewModel ViewModel => ParentFragment?.ViewModel as CameraViewModel;

        void InflateLayout()
        {
            var inflator = LayoutInflater.FromContext(Context);
            // Passing this as the root attaches the inflated children directly to this layout.
            inflator.Inflate(Resource.Layout.fragment_camera_view, this);
            
            // ORIENTATIONS is static, so every instance shares it and each inflation writes the
            // same pairs again; for example Rotation0 maps to an orientation hint of 90.
            ORIENTATIONS.Append((int)SurfaceOrientation.Rotation0, 90);
            ORIENTATIONS.Append((int)SurfaceOrientation.Rotation90, 0);
            ORIENTATIONS.Append((int)SurfaceOrientation.Rotation180, 270);
            ORIENTATIONS.Append((int)SurfaceOrientation.Rotation270, 180);

            surfaceTextureListener = new SurfaceTextureListener { Fragment = this };
            stateListener = new CameraStateListener { Owner = this };
            btnBack = FindViewById<Button>(Resource.Id.btnCameraBack);
            btnBack.Click += BtnBack_Click;
            btnRecord = FindViewById<Button>(Resource.Id.btnRecord);
            textureView = FindViewById<AutoFitTextureView>(Resource.Id.cameraTextureView);
            circularbar = FindViewById<ProgressBar>(Resource.Id.circularprogress);
            circularbar.Max = 100;
            circularbar.Progress = 0;
            circularbar.SecondaryProgress = 100;
            circularbar.ProgressDrawable = Resources.GetDrawable(Resource.Drawable.circular);

            var imageFileService = Mvx.IoCProvider.Resolve<IImageFileService>();
            _newIdeaOrSuggestionItem = new BaseChallengeItem();
            // The path comes from the Id of a new BaseChallengeItem, so every recording from this
            // view goes to one file per instance.
            filePath = imageFileService.GetAttachmentFilePath(_newIdeaOrSuggestionItem.Id,
                MediaTypes.Video);
            outputFile = new Java.IO.File(filePath);
            _mProvider = new TIDMediaProvider();

            btnRecord.Touch += Record_Touch;
        }

        public void SetupCamera(ChallengeListItemModel challenge,
            ObservableCollection<ChallengeItemCellViewModel> listIdeasOrPosts,
            ChallengeDetailsViewModel challengeDetailsViewModel, GenericChallengeItem ideaOrPost, string pathFile,
            ChallengePhases phase, List<AttachmentCellViewModel> unSavedAttachments, string nameViewModel)
        {
            _challenge = challenge;
            _listIdeasOrPosts = listIdeasOrPosts;
            _challengeDetailsViewModel = challengeDetailsViewModel;
            _pathFile = pathFile;
            _phase = phase;
            _unSavedAttachments = unSavedAttachments;
            _nameViewModel = nameViewModel;

            TextView etHeaderName = FindViewById<TextView>(Resource.Id.txt_header_name);
            // The header text depends on the phase: Iterate gives the post caption, and any other
            // phase gives the idea caption.
            etHeaderName.Text =
                (_phase == ChallengePhases.Iterate) ? "Add New Post" : "Add New Idea";

            IdeaOrPost = ideaOrPost;
            // A thread from an earlier SetupCamera call is stopped first, so that only one
            // background looper is running.
            if (backgroundThread != null)
                StopBackgroundThread();
            StartBackgroundThread();
            // If the surface already exists the camera opens now; otherwise the listener is
            // attached so it can react once the surface becomes available.
            if (textureView.IsAvailable)
            {
                OpenCamera(textureView.Width, textureView.Height);
            }
            else
            {
                textureView.SurfaceTextureListener = surfaceTextureListener;
            }
        }

        private void BtnBack_Click(object sender, EventArgs e)
        {
            this.Visibility = ViewStates.Gone;
            if (AddButton != null)
                AddButton.Visibility = ViewStates.Visible;
            // The tab bar is shown again only when the parent fragment is not a
            // FragmentChallengeDetailsView; its activity is cast to MainActivity.
            if (!ParentFragment.IsA<FragmentChallengeDetailsView>())
                (ParentFragment.Activity as MainActivity).IsTabBarVisible = true;
        }

        void SetUpMediaRecorder()
        {
            // Without an activity the recorder is left unconfigured and unprepared.
            if (ParentFragment.Activity == null)
            {
                return;
            }

            // MediaRecorder needs this order: sources, then output format, then file, encoders and
            // sizes, with Prepare last.
            recorder.SetAudioSource(AudioSource.Mic);
            recorder.SetVideoSource(VideoSource.Surface);
            recorder.SetOutputFormat(OutputFormat.Mpeg4);
            recorder.SetOutputFile(outputFile.AbsolutePath);
            // 96 kbps mono AAC audio at 48 kHz, and 1 Mbps H.264 video at 30 fps in the size
            // chosen by ChooseVideoSize.
            recorder.SetAudioEncodingBitRate(96000);
            recorder.SetVideoEncodingBitRate(1000000);
            recorder.SetAudioSamplingRate(48000);
            recorder.SetVideoFrameRate(30);
            recorder.SetVideoSize(videoSize.Width, videoSize.Height);
            recorder.SetVideoEncoder(VideoEncoder.H264);
            recorder.SetAudioEncoder(AudioEncoder.Aac);
            recorder.SetAudioChannels(1);

            // The display rotation picks the hint from ORIENTATIONS; a portrait display
            // (Rotation0) tags the clip as rotated 90 degrees.
            int rotation = (int)ParentFragment.Activity.WindowManager.DefaultDisplay.Rotation;
            int orientation = ORIENTATIONS.Get(rotation);
            recorder.SetOrientationHint(orientation);

            // Prepare must come before StartPreview reads recorder.Surface.
            recorder.Prepare();
        }

        void Record_Touch(object sender, View.TouchEventArgs e)
        {
            if (e.Event.Action == MotionEventActions.Down && isFirstTime)
            {
                btnBack.Enabled = false;
                // Each step sleeps 200 ms, so 100 steps cap a recording at about 20 seconds.
                timer = new System.Threading.Thread(new ThreadStart(() =>
                {
                    while (progressStatus < 100)
                    {
                        progressStatus++;
                        circularbar.Progress = progressStatus;
                        Java.Lang.Thread.Sleep(200);
                        // The count reaches 100 either by counting or by ResetProgress; the stop
                        // is posted to the UI thread, and a second call finds _isRecordingVideo
                        // false and does nothing.
                        if (progressStatus == 100)
                        {
                            Post(StopRecordingProcess);
                        }
                    }
                }));
                timer.Start();
                try
                {
                    // The flag is set before Start so that a stop posted by the timer can see the
                    // recording.
                    _isRecordingVideo = true;
                    recorder.Start();
                }
                catch (IllegalStateException exception)
                {
                    // If Start fails, the flag is cleared, the timer loop is ended through
                    // ResetProgress and the back button works again.
                    _isRecordingVideo = false;
                    ResetProgress();
                    btnBack.Enabled = true;
                    exception.PrintStackTrace();
                }
            }

            if (e.Event.Action == MotionEventActions.Up && isFirstTime)
            {
                // This blocks the UI thread for half a second, so the clip runs on briefly after
                // the button is released.
                Java.Lang.Thread.Sleep(500);
                isFirstTime = false;
                ResetProgress();
                StopRecordingProcess();
            }
        }

        private void StopRecordingProcess()
        {
            if (recorder != null && _isRecordingVideo)
            {
                try
                {
                    // Cleared first, so that a second call coming from the timer post skips the
                    // body.
                    _isRecordingVideo = false;
                    // With no activity, the recorder is neither stopped nor its file sent.
                    if (ParentFragment.Activity != null)
                    {
                        byte[] dataByteArray = null;
                        recorder.Stop();
                        // The whole clip is read into memory for the base64 Data, while the
                        // multipart part streams the same file from a separate handle.
                        dataByteArray = System.IO.File.ReadAllBytes(outputFile.AbsolutePath);
                        MultipartFormDataContent content = new MultipartFormDataContent();
                        var fileReadStream = System.IO.File.OpenRead(filePath);
                        content.Add(new StreamContent(fileReadStream), "file", outputFile.Name);
                        /*********Create Attachment FileParams item************/
                        FileParams attachmentFile = new FileParams();
                        string fileContent = Convert.ToBase64String(dataByteArray);
                        attachmentFile.FileRole = FileTypeRoles.MainForm;
                        attachmentFile.FileSize = dataByteArray.Length;
                        attachmentFile.FilePath = outputFile.AbsolutePath;
                        attachmentFile.Data = fileContent;
                        attachmentFile.Name = outputFile.Name;
                        attachmentFile.Uri = outputFile;
                        attachmentFile.MultipartContent = content;
                        attachmentFile.IsVideoRecording = true;
                        string[] partsFileName = outputFile.Name.Split('.');
                        // Takes the text after the first dot: "clip.mp4" gives "mp4".
                        attachmentFile.FileExtension = partsFileName[1];
                        // The camera and recorder are closed before the clip is handed on.
                        CloseCamera();
                        IAttachmentFileService attachmentFileService = Mvx.IoCProvider.Resolve<IAttachmentFileService>();
                        attachmentFileService.AddAttachmentVideoAndNavigate(_challenge, _listIdeasOrPosts, _challengeDetailsViewModel, IdeaOrPost, attachmentFile, _phase, this.AttachmentItemViewModels, _unSavedAttachments, _nameViewModel);
                        // Only for these three view model names does the overlay hide itself and
                        // raise OnInvalidateAttachments.
                        if(_nameViewModel.Equals("AddIdeaViewModel") || _nameViewModel.Equals("AddSuggestionViewModel") || _nameViewModel.Equals("AddDraftIdeaViewModel"))
                        {
                            this.Visibility = ViewStates.Gone;
                            OnInvalidateAttachments?.Invoke();
                        }
                            

                    }
                }
                catch (System.Exception exception)
                {
                    // Any failure while stopping or packaging is only logged, and the overlay
                    // stays as it is.
                    System.Console.WriteLine("Recording stop Error -- " + exception.Message);
                }
            }
        }

        private void ResetProgress()
        {
            // Setting 100 ends the timer loop after its current sleep.
            progressStatus = 100;
        }

        public async void OpenCamera(int width, int height)
        {
            if (ParentFragment.Activity == null || ParentFragment.Activity.IsFinishing)
            {
                return;
            }

            var manager = (CameraManager)(ParentFragment.Activity).GetSystemService(Context.CameraService);

            try
            {
                // The lock covers only size selection, recorder creation and the open request, and
                // finally releases it whether or not these succeed.
                await cameraOpenCloseLock.WaitAsync();

                // Always uses the first camera id the manager lists.
                var cameraId = manager.GetCameraIdList()[0];
                var characteristics = manager.GetCameraCharacteristics(cameraId);
                var map = (StreamConfigurationMap)characteristics.Get(CameraCharacteristics.ScalerStreamConfigurationMap);
                // Candidate sizes are those the camera can deliver to a MediaRecorder.
                videoSize = ChooseVideoSize(map.GetOutputSizes(Java.Lang.Class.FromType(typeof(MediaRecorder))));
                // The preview size is the view size passed in, not one taken from the camera's
                // list.
                previewSize = new Size(width, height);
                // A new recorder is made for each open; CloseCamera releases it.
                recorder = new MediaRecorder();
                manager.OpenCamera(cameraId, stateListener, null);
            }
            catch (CameraAccessException)
            {
                // If the camera cannot be accessed, a toast is shown and the hosting activity is
                // finished.
                Toast.MakeText(ParentFragment.Activity, "Cannot access the camera.", ToastLength.Short).Show();
                ParentFragment.Activity.Finish();
            }
            catch (NullPointerException)
            {
            }
            catch (Java.Lang.InterruptedException)
            {
                throw new Java.Lang.RuntimeException("Interrupted while trying to lock camera opening.");
            }
            finally
            {
                cameraOpenCloseLock.Release();
            }
        }

        public void StartPreview()
        {
            // A preview needs an open device, an existing surface and a preview size from
            // OpenCamera.
            if (cameraDevice == null || !textureView.IsAvailable || previewSize == null)
            {
                return;
            }
            try
            {
                // The recorder is prepared first because its surface is one of the session
                // targets.
                SetUpMediaRecorder();

                SurfaceTexture texture = textureView.SurfaceTexture;
                texture.SetDefaultBufferSize(previewSize.Width, previewSize.Height);
                // The Record template suits a request that feeds a video encoder while also
                // driving the preview.
                previewBuilder = cameraDevice.CreateCaptureRequest(CameraTemplate.Record);

                List<Surface> surfaces = new List<Surface>();

                Surface previewSurface = new Surface(texture);
                surfaces.Add(previewSurface);
                previewBuilder.AddTarget(previewSurface);

                Surface recorderSurface = recorder.Surface;
                surfaces.Add(recorderSurface);
                previewBuilder.AddTarget(recorderSurface);

                // Both surfaces must be given to the session and added as request targets; the
                // session callbacks run on the background handler.
                cameraDevice.CreateCaptureSession(surfaces, new PreviewCaptureStateCallback { Fragment = this }, backgroundHandler);
            }
            catch (CameraAccessException e)
            {
                e.PrintStackTrace();
            }
            catch (Java.IO.IOException e)
            {
                e.PrintStackTrace();
            }
        }

        public void UpdatePreview()
        {
            if (cameraDevice == null)
            {
                return;
            }

            try
            {
                // Auto control mode is applied before the request is built and repeated with no
                // per-frame callback.
                SetUpCaptureRequestBuilder(previewBuilder);
                HandlerThread thread = new HandlerThread("CameraPreview");
                thread.Start();
                thread.QuitSafely();
                previewSession.SetRepeatingRequest(previewBuilder.Build(), null, backgroundHandler);
            }
            catch (CameraAccessException e)
            {
                e.PrintStackTrace();
            }
        }

        private void SetUpCaptureRequestBuilder(CaptureRequest.Builder builder)
        {
            // Auto mode leaves exposure, focus and white balance to the camera's own routines.
            builder.Set(CaptureRequest.ControlMode, new Integer((int)ControlMode.Auto));
        }

        /// <summary>
        /// Returns the smallest choice with exactly the given aspect ratio that is at least width
        /// by height; if none qualify, it returns the first choice.
        /// </summary>
        Size ChooseOptimalSize(Size[] choices, int width, int height, Size aspectRatio)
        {
            List<Size> bigEnough = new List<Size>();
            int w = aspectRatio.Width;
            int h = aspectRatio.Height;
            foreach (Size option in choices)
            {
                // Integer arithmetic: with a 16:9 ratio, 1920x1080 passes because 1920*9/16 is
                // 1080.
                if (option.Height == option.Width * h / w && option.Width >= width && option.Height >= height)
                {
                    bigEnough.Add(option);
                }
            }

            if (bigEnough.Count > 0)
            {
                return (Size)Java.Util.Collections.Min(bigEnough, new CompareSizesByArea());
            }
            else
            {
                Log.Error(TAG, "Couldn't find any suitable preview size");
                return choices[0];
            }
        }

        /// <summary>
        /// Returns the first 4:3 size no wider than 1000; for example 960x720 passes (720*4/3 is
        /// 960), while 1440x1080 is too wide.
        /// </summary>
        Size ChooseVideoSize(Size[] choices)
        {
            foreach (Size size in choices)
            {
                if (size.Width == size.Height * 4 / 3 && size.Width <= 1000)
                {
                    return size;
                }
            }

            Log.Error(TAG, "Couldn't find any suitable video size");
            // Without a match, the last size in the list is used.
            return choices[choices.Length - 1];
        }

        public void configureTransform(int viewWidth, int viewHeight)
        {
            if (ParentFragment.Activity == null || previewSize == null || textureView == null)
            {
                return;
            }
            int rotation = (int)ParentFragment.Activity.WindowManager.DefaultDisplay.Rotation;
            Matrix matrix = new Matrix();
            RectF viewRect = new RectF(0, 0, viewWidth, viewHeight);
            // Width and height are swapped so the buffer rectangle is compared with the view in
            // the rotated frame.
            RectF bufferRect = new RectF(0, 0, previewSize.Height, previewSize.Width);
            float centerX = viewRect.CenterX();
            float centerY = viewRect.CenterY();

            // Only rotations 1 and 3 (90 and 270 degrees) build a transform; the other rotations
            // apply an identity matrix.
            if (1 == rotation || 3 == rotation)
            {
                bufferRect.Offset(centerX - bufferRect.CenterX(), centerY - bufferRect.CenterY());
                matrix.SetRectToRect(viewRect, bufferRect, Matrix.ScaleToFit.Fill);
                // The larger ratio is used so the preview fills the view; for example a 1080x1920
                // view over a 1920x1080 preview scales by max(1920/1920, 1080/1080), which is 1.
                float scale = System.Math.Max((float)viewHeight / previewSize.Height, (float)viewWidth / previewSize.Width);
                matrix.PostScale(scale, scale, centerX, centerY);
                // Rotation 1 gives -90 degrees and rotation 3 gives 90 degrees.
                matrix.PostRotate(90 * (rotation - 2), centerX, centerY);
            }

            textureView.SetTransform(matrix);
        }

        void StartBackgroundThread()
        {
            backgroundThread = new HandlerThread("CameraBackground");
            backgroundThread.Start();
            // Camera callbacks and the repeating request run on this thread's looper, not on the
            // UI thread.
            backgroundHandler = new Handler(backgroundThread.Looper);
        }

        void StopBackgroundThread()
        {
            // QuitSafely lets queued messages finish, and Join waits for the thread to end before
            // the handler is dropped.
            backgroundThread.QuitSafely();
            try
            {
                backgroundThread.Join();
                backgroundThread = null;
                backgroundHandler = null;
            }
            catch (InterruptedException e)
            {
                e.PrintStackTrace();
            }
        }

        /// <summary>
        /// Callers do not await this, so they carry on while it waits for the lock.
        /// </summary>
        async void CloseCamera()
        {
            try
            {
                await cameraOpenCloseLock.WaitAsync();

                if (null != cameraDevice)
                {
                    cameraDevice.Close();
                    cameraDevice = null;
                }
                if (null != recorder)
                {
                    recorder.Release();
                    recorder = null;
                }
            }
            catch (InterruptedException)
            {
                throw new RuntimeException("Interrupted while trying to lock camera closing.");
            }
            finally
            {
                cameraOpenCloseLock.Release();
            }
        }

        /// <summary>
        /// Maps display rotation values to recorder orientation hints in degrees; it is filled by
        /// InflateLayout.
        /// </summary>
        static SparseIntArray ORIENTATIONS = new SparseIntArray();

        /// <summary>
        /// Orders Size objects by pixel area, so that Collections.Min picks the smallest one.
        /// </summary>
        class CompareSizesByArea : Java.Lang.Object, IComparator
        {
            public int Compare(Java.Lang.Object lhs, Java.Lang.Object rhs)
            {
                // We cast here to ensure the multiplications won't overflow
                if (lhs is Size && rhs is Size)
                {
                    var leftRhs = (Size)rhs;
                    var leftLhs = (Size)lhs;

                    // For example, 1920x1080 against 1280x720 gives a positive difference, so the
                    // result is 1.
                    return Long.Signum((long)leftLhs.Width * leftLhs.Height -
                        (long)leftRhs.Width * leftRhs.Height);
                }
                else
                {
                    // Pairs where either object is not a Size count as equal.
                    return 0;
                }

            }
        }
    }
}
