/*
 * Handles the dashboard's floating add-idea menu, its two analytics tabs and its initial-sync
 * progress bar. SetupFloatingMenu and ConfigureViews attach the click and touch handlers, and
 * OnDestroyView detaches them. Whether the fan menu is open is held in isFabOpen. ShowFabMenu and
 * CloseFabMenu set it, and FabAnimatorListener reads it when an animation ends. Files that are
 * picked or photographed go to FileProcessManager.PrepareFileParams with OnSaveFileData, which
 * SetupFloatingMenu forwards to ViewModel.SetFileParams. Video and speech actions instead open the
 * camera dialog or the mic widget with a new in-review draft.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Animation;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.FloatingActionButton;
using Google.Android.Material.TextField;
using MvvmCross;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugin.Color.Platforms.Android;
using MvvmCross.Plugin.Visibility;
using SyraRix.ThinkIterateDeliver.Mobile.Core;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Helpers;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using Color = Android.Graphics.Color;
using Point = System.Drawing.Point;
using Xamarin.Essentials;
using File = Java.IO.File;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Dashboard
{
    public partial class FragmentVPDashboardView : TIDBaseMvxFragment<VPDashboardViewModel>
    {
        /// <summary>
        /// Reads the current progress so the bar is right after the fragment returns. This needs a
        /// MainActivity host; otherwise the as-cast gives null and the dereference throws.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            SetProgress((Activity as MainActivity).InitialSyncState.LoadingProgress);
        }

        /// <summary>
        /// Progress is scaled by 100, so 0.42 shows 42. The cast truncates, so 0.999 shows 99. The
        /// null check covers calls that arrive while no indicator is bound.
        /// </summary>
        public void SetProgress(float progress)
        {
            if (progressIndicator != null)
            {
                progressIndicator.Progress = (int)(progress * 100);
            }
        }

        /// <summary>
        /// Runs the base teardown first, which closes the soft keyboard. It then detaches the
        /// handlers added in SetupFloatingMenu and ConfigureViews and puts the secondary buttons
        /// back to Visible.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            btnOverallAnalityc.Click -= BtnOverallAnalityc_Click;
            btnYourAnalityc.Click -= BtnYourAnalityc_Click;
            ViewModel.OnPullToRefreshCompleted -= ViewModel_OnPullToRefreshCompleted;
            ViewModel.OnChangeAnalyticFilter -= SetShareFilter;
            (Activity as MainActivity).InitialSyncState.SyncProgressChanged -= SetProgress;
            fabAddIdeaWithText.Visibility = ViewStates.Visible;
            fabAddIdeaFromGallery.Visibility = ViewStates.Visible;
            fabAddIdeaFromAtherFiles.Visibility = ViewStates.Visible;
            fabAddIdeaFromCamera.Visibility = ViewStates.Visible;
            fabAddIdeaFromVideo.Visibility = ViewStates.Visible;
            fabAddIdea.Click -= FabAddIdea_Click;
            fabAddIdeaWithText.Click -= FabAddIdeaWithText_Click;
            fabAddIdeaFromGallery.Click -= FabAddIdeaFromGallery_Click;
            fabAddIdeaFromAtherFiles.Click -= FabAddIdeaFromAtherFiles_Click;
            fabAddIdeaFromVideo.Click -= FabAddIdeaFromVideo_Click;
            fabAddIdeaFromCamera.Click -= FabAddIdeaFromCamera_Click;
            fabAddIdeaLikeTapToSpeech.Touch -= FabAddIdeaLikeTapToSpeech_Touch;
        }

        /// <summary>
        /// Starts with the menu closed and the main add button Gone.
        /// </summary>
        private void SetupFloatingMenu()
        {
            _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            isFabOpen = false;
            fabAddIdea.Visibility = ViewStates.Gone;
            fabAddIdea.Click += FabAddIdea_Click;
            fabAddIdeaWithText.Click += FabAddIdeaWithText_Click;
            fabAddIdeaFromGallery.Click += FabAddIdeaFromGallery_Click;
            fabAddIdeaFromAtherFiles.Click += FabAddIdeaFromAtherFiles_Click;
            fabAddIdeaFromVideo.Click += FabAddIdeaFromVideo_Click;
            fabAddIdeaFromCamera.Click += FabAddIdeaFromCamera_Click;
            fabAddIdeaLikeTapToSpeech.Touch += FabAddIdeaLikeTapToSpeech_Touch; ;

            bgFabMenu.Click += (o, e) => CloseFabMenu();
            // Routes the file data produced by every picker below to the view model.
            OnSaveFileData += ViewModel.SetFileParams;
        }

        /// <summary>
        /// Toggles the menu according to isFabOpen.
        /// </summary>
        private void FabAddIdea_Click(object sender, EventArgs e)
        {
            if (!isFabOpen)
                ShowFabMenu();
            else
                CloseFabMenu();
        }

        /// <summary>
        /// Stops the pull-to-refresh spinner once the view model reports the refresh done.
        /// </summary>
        private void ViewModel_OnPullToRefreshCompleted()
        {
            lRefresh.Refreshing = false;
        }


        private void ConfigureViews()
        {
            (Activity as MainActivity).IsTabBarVisible = true;

            string checkoutTutorialTest = tvCheckoutTutorial.Text;
            // Colours characters 14 to 22 of the tutorial text (the end index 23 is exclusive).
            // The text must be at least 23 characters long for SetSpan to accept this range.
            SpannableString content = new SpannableString(checkoutTutorialTest);
            var coloring = new Android.Text.Style.ForegroundColorSpan(new Color(40, 147, 216));
            content.SetSpan(coloring, 14, 23, SpanTypes.ExclusiveExclusive);
            tvCheckoutTutorial.TextFormatted = content;

            btnYourAnalityc.SetTextColor(Color.ParseColor("#2893d8"));

            // An empty list has no ClearFilter, so the button at index 1 starts highlighted.
            SetShareFilter(new List<ChallengeRelatedFilter>());

            btnOverallAnalityc.Click += BtnOverallAnalityc_Click;
            btnYourAnalityc.Click += BtnYourAnalityc_Click;
            // _isOpenedOveralAnalytic is a fragment field, so a recreated view reopens the tab
            // that was last chosen.
            btnYourAnalityc.Selected = !_isOpenedOveralAnalytic;
            btnOverallAnalityc.Selected = _isOpenedOveralAnalytic;

            UpdateTopTabsState();
            UpdateTabsContent();
        }

        /// <summary>
        /// The highlighted index is 0 when ClearFilter is in the list, otherwise 1. For example,
        /// with three buttons and no ClearFilter, button 1 turns blue and buttons 0 and 2 turn
        /// gray. Gray buttons get black text in the light theme and white text in any other theme.
        /// </summary>
        private void SetShareFilter(List<ChallengeRelatedFilter> filters)
        {
            int indexFilter = filters.Contains(ChallengeRelatedFilter.ClearFilter) ? 0 : 1;

            foreach (Button filterButton in analyticFilterButtons)
            {
                if (indexFilter == analyticFilterButtons.IndexOf(filterButton))
                {
                    filterButton.SetBackgroundResource(Resource.Drawable.blue_selectore);
                    filterButton.SetTextColor(Color.Rgb(40, 147, 216));
                }
                else
                {
                    filterButton.SetBackgroundResource(Resource.Drawable.gray_selector);

                    if (ThemesDecorator.Instance().GetCurentTheme() == Themes.Light)
                    {
                        filterButton.SetTextColor(Color.Black);
                    }
                    else
                    {
                        filterButton.SetTextColor(Color.White);
                    }
                }
            }
        }

        /// <summary>
        /// Sets Selected first, because UpdateTopTabsState and UpdateTabsContent read it. The flag
        /// is kept so ConfigureViews can restore this tab.
        /// </summary>
        private void BtnYourAnalityc_Click(object sender, EventArgs e)
        {
            btnYourAnalityc.Selected = true;
            btnOverallAnalityc.Selected = false;
            UpdateTopTabsState();
            UpdateTabsContent();

            _isOpenedOveralAnalytic = false;
        }

        private void BtnOverallAnalityc_Click(object sender, EventArgs e)
        {
            btnYourAnalityc.Selected = false;
            btnOverallAnalityc.Selected = true;
            UpdateTopTabsState();
            UpdateTabsContent();

            _isOpenedOveralAnalytic = true;
        }

        /// <summary>
        /// Text colour depends on the theme: an unselected tab is gray in light and white
        /// otherwise. The indicator of an unselected tab is white in every theme, and anything
        /// selected is blue.
        /// </summary>
        private void UpdateTopTabsState()
        {
            var settings = Mvx.IoCProvider.Resolve<Core.DomainServices.ISettings>();

            Color defaultTextColorBtnYourAn = Color.Transparent;
            Color defaultTextColorBtnOverAn = Color.Transparent;

            // The theme is stored as an int, so it is compared against the enum value cast to int.
            if (settings.CurentTheme == (int)Themes.Light)
            {
                defaultTextColorBtnYourAn = btnYourAnalityc.Selected ? Color.ParseColor("#2893d8") : Color.ParseColor("#7F7F7F");
                defaultTextColorBtnOverAn = btnOverallAnalityc.Selected ? Color.ParseColor("#2893d8") : Color.ParseColor("#7F7F7F");
            }
            else
            {
                defaultTextColorBtnYourAn = btnYourAnalityc.Selected ? Color.ParseColor("#2893d8") : Color.White;
                defaultTextColorBtnOverAn = btnOverallAnalityc.Selected ? Color.ParseColor("#2893d8") : Color.White;
            }

            Color defaultIndicatorColorBtnYourAn = btnYourAnalityc.Selected ? Color.ParseColor("#2893d8") : Color.White;
            Color defaultIndicatorColorBtnOverAn = btnOverallAnalityc.Selected ? Color.ParseColor("#2893d8") : Color.White;

            btnYourAnalityc.SetTextColor(defaultTextColorBtnYourAn);
            btnOverallAnalityc.SetTextColor(defaultTextColorBtnOverAn);

            vYourAnalitycIndicator.SetBackgroundColor(defaultIndicatorColorBtnYourAn);
            vOverallAnalitycIndicator.SetBackgroundColor(defaultIndicatorColorBtnOverAn);
        }

        private void UpdateTabsContent()
        {
            // Each panel follows its button's Selected flag. The click handlers keep exactly one
            // flag set.
            mineAnalityc.Visibility = btnYourAnalityc.Selected ? ViewStates.Visible : ViewStates.Gone;
            overallAnalityc.Visibility = btnOverallAnalityc.Selected ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Closes the menu, then offers an action sheet with two choices. "AS ATTACHMENT" accepts
        /// any file type (null filter); "AS COVER" accepts images only.
        /// </summary>
        private void FabAddIdeaFromGallery_Click(object sender, EventArgs e)
        {
            CloseFabMenu();
            ViewModel.NewDraftIdea = new DraftIdeaListItemModel();
            var actions = new Dictionary<string, Action>();

            actions.Add("AS ATTACHMENT", async () =>
            {
                var file = await FileProcessManager.SelectFile("Pick a file", null);
                await FileProcessManager.PrepareFileParams(file, OnSaveFileData, AttachingMode.Attachment);
            });

            actions.Add("AS COVER", async () =>
            {
                var file = await FileProcessManager.SelectFile("Select picture", FilePickerFileType.Images);
                await FileProcessManager.PrepareFileParams(file, OnSaveFileData, AttachingMode.Cover);
            });

            _dialogService.ActionSheet(actions, "Add media file");
        }

        /// <summary>
        /// Awaits the picker before calling CloseFabMenu, so the menu stays open while the picker
        /// is shown.
        /// </summary>
        private async void FabAddIdeaFromAtherFiles_Click(object sender, EventArgs e)
        {
            ViewModel.NewDraftIdea = new DraftIdeaListItemModel();
            var file = await FileProcessManager.SelectFile("Pick a file", null);
            await FileProcessManager.PrepareFileParams(file, OnSaveFileData, AttachingMode.Attachment);

            CloseFabMenu();
        }

        /// <summary>
        /// Checks camera permissions here and sound permissions inside ExecuteVideoAction. If
        /// either check returns false, the camera dialog is not shown, but the menu still closes.
        /// </summary>
        private void FabAddIdeaFromVideo_Click(object sender, EventArgs e)
        {
            bool isPermissionsGranted = FileProcessManager.RequestPermissionsIfNeeded(Activity);

            if (isPermissionsGranted)
            {
                ExecuteVideoAction();
            }
            CloseFabMenu();
        }

        private void ExecuteVideoAction()
        {
            bool isSoundPermissionsGranted = FileProcessManager.RequestPermissionsIfNeededForSound(Activity);
            if (isSoundPermissionsGranted)
            {
                // The dialog receives this fragment and the main add button, which stays Gone and
                // the tab bar hidden while the dialog is open. The draft starts as InReview in the
                // Ideation phase.
                vCameraDialog.ParentFragment = this;
                fabAddIdea.Visibility = ViewStates.Gone;
                vCameraDialog.AddButton = fabAddIdea;
                (Activity as MainActivity).IsTabBarVisible = false;
                vCameraDialog.SetupCamera(null, null, null,
                    new DraftIdeaListItemModel
                    { Status = IdeaStatuses.InReview },
                    null, ChallengePhases.Ideation, null, "VPDashboardViewModel");
                vCameraDialog.Visibility = ViewStates.Visible;
            }

            CloseFabMenu();
        }

        /// <summary>
        /// Offers the same two choices as the gallery action, but takes a new photo with
        /// MediaPicker instead of picking a file.
        /// </summary>
        private void FabAddIdeaFromCamera_Click(object sender, EventArgs e)
        {
            ViewModel.NewDraftIdea = new DraftIdeaListItemModel();

            var actions = new Dictionary<string, Action>();

            actions.Add("AS ATTACHMENT", async () =>
            {
                var photo = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions { Title = "Take a picture" });
                await FileProcessManager.PrepareFileParams(photo, OnSaveFileData, AttachingMode.Attachment);
            });

            actions.Add("AS COVER", async () =>
            {
                var photo = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions { Title = "Take a picture" });
                await FileProcessManager.PrepareFileParams(photo, OnSaveFileData, AttachingMode.Cover);
            });

            _dialogService.ActionSheet(actions, "Add Photo");
            CloseFabMenu();
        }

        /// <summary>
        /// Text ideas skip the file handling and go straight to the add-idea view.
        /// </summary>
        private void FabAddIdeaWithText_Click(object sender, EventArgs e)
        {
            CloseFabMenu();
            ViewModel.NewDraftIdea = new DraftIdeaListItemModel();
            ViewModel.ShowAddIdeaViewCommand.Execute();
        }

        /// <summary>
        /// Acts only when the finger lifts, so one tap triggers once instead of on each down and
        /// move event.
        /// </summary>
        private void FabAddIdeaLikeTapToSpeech_Touch(object sender, View.TouchEventArgs e)
        {
            if (e.Event.Action != MotionEventActions.Up)
                return;
            bool isSoundPermissionsGranted = FileProcessManager.RequestPermissionsIfNeededForSound(Activity);
            if (isSoundPermissionsGranted)
            {
                // Set up like the video dialog: it receives this fragment and the hidden add
                // button, and opens with a new InReview draft in the Ideation phase.
                vMicWidget.ParentFragment = this;
                fabAddIdea.Visibility = ViewStates.Gone;
                vMicWidget.AddButton = fabAddIdea;
                (Activity as MainActivity).IsTabBarVisible = false;
                vMicWidget.SetupMic(null, null, null,
                    new DraftIdeaListItemModel
                    { Status = IdeaStatuses.InReview },
                    ChallengePhases.Ideation, null, "VPDashboardViewModel");
                vMicWidget.Visibility = ViewStates.Visible;
            }
            CloseFabMenu();
        }

        /// <summary>
        /// The buttons are made Visible before the animations start, so they are seen sliding up.
        /// Each one rises by its own dimension resource.
        /// </summary>
        private void ShowFabMenu()
        {
            isFabOpen = true;
            fabAddIdeaWithText.Visibility = ViewStates.Visible;
            fabAddIdeaFromGallery.Visibility = ViewStates.Visible;
            fabAddIdeaFromAtherFiles.Visibility = ViewStates.Visible;
            fabAddIdeaFromCamera.Visibility = ViewStates.Visible;
            fabAddIdeaFromVideo.Visibility = ViewStates.Visible;
            fabAddIdeaLikeTapToSpeech.Visibility = ViewStates.Visible;
            bgFabMenu.Visibility = ViewStates.Visible;
            tvAddDraftMessage.Visibility = ViewStates.Visible;


            // Rotates the add button by 135 degrees while it shows the close icon.
            fabAddIdea.Animate().Rotation(135 - 0);
            fabAddIdea.SetImageResource(Resource.Drawable.close);

            bgFabMenu.Animate().Alpha(1);
            fabAddIdeaWithText.Animate()
                .TranslationY(-Resources.GetDimension(Resource.Dimension.margin_50dp))
                .Rotation(0 - 0);

            fabAddIdeaFromGallery.Animate()
                .TranslationY(-Resources.GetDimension(Resource.Dimension.margin_42dp))
                .Rotation(0 - 0);

            fabAddIdeaFromAtherFiles.Animate()
                .TranslationY(-Resources.GetDimension(Resource.Dimension.margin_43dp))
                .Rotation(0 - 0);


            fabAddIdeaFromCamera.Animate()
                .TranslationY(-Resources.GetDimension(Resource.Dimension.margin_44dp))
                .Rotation(0 - 0);

            fabAddIdeaFromVideo.Animate()
                .TranslationY(-Resources.GetDimension(Resource.Dimension.margin_46dp))
                .Rotation(0 - 0);

            fabAddIdeaLikeTapToSpeech.Animate()
                .TranslationY(-Resources.GetDimension(Resource.Dimension.margin_47dp))
                .Rotation(0 - 0);



        }

        /// <summary>
        /// Sets the buttons Invisible at once and animates them back to rest. The listener on the
        /// last animation then turns them, and the backdrop, Gone.
        /// </summary>
        private void CloseFabMenu()
        {
            isFabOpen = false;

            fabAddIdea.Animate().Rotation(0);
            fabAddIdea.SetImageResource(Resource.Drawable.plus);

            bgFabMenu.Animate().Alpha(0);
            fabAddIdeaWithText.Animate()
                .TranslationY(0)
                .Rotation(90 - 0);

            fabAddIdeaFromGallery.Animate()
                .TranslationY(0)
                .Rotation(90 - 0);

            fabAddIdeaFromAtherFiles.Animate()
                .TranslationY(0)
                .Rotation(90 - 0);

            fabAddIdeaFromCamera.Animate()
                .TranslationY(0)
                .Rotation(90 - 0);

            fabAddIdeaFromVideo.Animate()
                .TranslationY(0)
                .Rotation(90 - 0);

            // The listener is attached to this one button's animation, so the hiding runs once per
            // close and not once per button.
            fabAddIdeaLikeTapToSpeech.Animate()
                .TranslationY(0)
                .Rotation(90 - 0)
                .SetListener(new FabAnimatorListener(new[]
            { bgFabMenu, fabAddIdeaWithText, fabAddIdeaFromGallery,
                fabAddIdeaFromAtherFiles,fabAddIdeaFromCamera,fabAddIdeaFromVideo,fabAddIdeaLikeTapToSpeech }));

            fabAddIdeaWithText.Visibility = ViewStates.Invisible;
            fabAddIdeaFromGallery.Visibility = ViewStates.Invisible;
            fabAddIdeaFromAtherFiles.Visibility = ViewStates.Invisible;
            fabAddIdeaFromCamera.Visibility = ViewStates.Invisible;
            fabAddIdeaFromVideo.Visibility = ViewStates.Invisible;
            fabAddIdeaLikeTapToSpeech.Visibility = ViewStates.Invisible;
            tvAddDraftMessage.Visibility = ViewStates.Invisible;
        }

        /// <summary>
        /// Hides the given views when an animation ends, but only if the menu is still closed at
        /// that moment.
        /// </summary>
        class FabAnimatorListener : Java.Lang.Object, Animator.IAnimatorListener
        {
            private View[] viewsToHide;
            public FabAnimatorListener(params View[] viewsToHide)
            {
                this.viewsToHide = viewsToHide;
            }
            public void OnAnimationCancel(Animator animation)
            {
            }

            public void OnAnimationEnd(Animator animation)
            {
                // isFabOpen is read here without an instance, so it is a static member shared by
                // every instance of this fragment. The check keeps the views showing if the menu
                // was reopened before the close animation finished.
                if (!isFabOpen)
                {
                    foreach (var view in viewsToHide)
                    {
                        view.Visibility = ViewStates.Gone;
                    }
                }
            }

            public void OnAnimationRepeat(Animator animation)
            {
            }

            public void OnAnimationStart(Animator animation)
            {
            }
        }
    }
}
