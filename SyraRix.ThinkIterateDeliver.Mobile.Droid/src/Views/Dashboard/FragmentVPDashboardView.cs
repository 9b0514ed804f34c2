/*
 * Declares the view references and state of an MvvmCross fragment bound to VPDashboardViewModel.
 * The presentation attribute shows it in the content_frame of the MainViewModel host, tagged
 * VPDashboard, added to the back stack so Back returns to the previous fragment, and faded in.
 * Because the class is partial, these fields are shared with every other part of the same class.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Google.Android.Material.FloatingActionButton;
using AndroidX.Core.Widget;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using FFImageLoading.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Dashboard
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, Tag = "VPDashboard", AddToBackStack = true, EnterAnimation = Resource.Animation.fadein)]
    [Register("FragmentVPDashboardView")]
    public partial class FragmentVPDashboardView : TIDBaseMvxFragment<VPDashboardViewModel>
    {
        FragmentInfoView infoView;
        FragmentUserProfileWidget vUserProfile;

        /// <summary>
        /// Starts false, and as an instance field it resets for each new fragment, unlike the
        /// static isFabOpen.
        /// </summary>
        bool _isOpenedOveralAnalytic = false;
        TextView tvCheckoutTutorial;
        TextView tvWelcomeMessage;
        ProgressBar progressIndicator;
        Button btnYourAnalityc;
        Button btnOverallAnalityc;
        Button btnAnalyticRelatedToMe;
        Button btnAnalyticAll;

        View vYourAnalitycIndicator;
        View vOverallAnalitycIndicator;

        NestedScrollView overallAnalityc;
        NestedScrollView mineAnalityc;

        MvvmCross.DroidX.MvxSwipeRefreshLayout lRefresh;

        AvatarView vAvatarGoldContributor;
        AvatarView vAvatarSilverContributor;
        AvatarView vAvatarBronzeContributor;

        AvatarView vAvatarOverallGoldContributor;
        AvatarView vAvatarOverallSilverContributor;
        AvatarView vAvatarOverallBronzeContributor;

        /// <summary>
        /// Not initialized here, so it stays null until assigned.
        /// </summary>
        List<Button> analyticFilterButtons;

        DialogCameraView vCameraDialog;
        MicrophoneWidget vMicWidget;
        IDialogService _dialogService;

        /// <summary>
        /// Static, so one value is shared by every instance of this fragment and survives when a
        /// new instance replaces an old one.
        /// </summary>
        private static bool isFabOpen = false;

        FloatingActionButton fabAddIdeaLikeTapToSpeech;
        FloatingActionButton fabAddIdeaFromCamera;
        FloatingActionButton fabAddIdeaFromVideo;
        FloatingActionButton fabAddIdeaFromAtherFiles;
        FloatingActionButton fabAddIdeaFromGallery;
        FloatingActionButton fabAddIdeaWithText;

        FloatingActionButton fabAddIdea;
        TextView tvAddDraftMessage;
        View bgFabMenu;

        /// <summary>
        /// A field-like event stays null until a handler subscribes, so raising it without a null
        /// check would throw.
        /// </summary>
        public event Action<FileParams> OnSaveFileData;
    }
}
