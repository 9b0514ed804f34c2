/*
 * Builds an MvvmCross fragment that shows a title, a back button and a list of linked ideas, all
 * bound to LinkedIdeasViewModel. OnCreateView inflates the layout through the binding context and
 * places a user profile widget. It hands that widget to the list adapter, then binds the title
 * text, the list items and the back button's click.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think;

using System.Collections.Generic;
using Adapters;
using MvvmCross.DroidX.RecyclerView;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;

/// <summary>
/// Shown inside the main view model's content frame and added to the back stack, so pressing back
/// returns to the previous fragment.
/// </summary>
[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame,
    AddToBackStack = true, EnterAnimation = Resource.Animation.anim_fragment_left_to_right_enter)]
[Register(nameof(FragmentLinkedIdeasView))]
public class FragmentLinkedIdeasView : TIDGenericBaseMvxFragment<LinkedIdeasViewModel, List<ChallengeItemCellViewModel>>
{
    private FragmentUserProfileWidget vUserProfile;
    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);

        // BindingInflate ties the inflated views to this fragment's binding context. It is given
        // no parent view.
        var view = this.BindingInflate(Resource.Layout.fragment_linked_ideas, null);

        var titleText = view.FindViewById<TextView>(Resource.Id.titleText);
        var backButton = view.FindViewById<ImageButton>(Resource.Id.ibBack);

        var idsListRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.list_view);
        // The profile widget and adapter are set up only when the list view exists. The bindings
        // below run either way.
        if (idsListRecyclerView != null)
        {
            idsListRecyclerView.HasFixedSize = true;
            var profileInfoSection = view.FindViewById<RelativeLayout>(Resource.Id.profileInfoSection);
            // This one widget instance is put in the profile section and also shared with the
            // adapter in row mode.
            vUserProfile = this.AddUserProfileWidget(profileInfoSection, this);
            vUserProfile.IsRow = true;
            var adapter = new LinkedIdeasAdapter((IMvxAndroidBindingContext)BindingContext) { vInfoUser = vUserProfile};
            idsListRecyclerView.Adapter = adapter;
        }
        var bindingSet = this.CreateBindingSet<FragmentLinkedIdeasView, LinkedIdeasViewModel>();
        bindingSet.Bind(titleText).For(v => v.Text).To(vm => vm.Title);
        bindingSet.Bind(idsListRecyclerView).For(v => v.ItemsSource).To(vm => vm.LinkedIdeas);
        bindingSet.Bind(backButton).For("Click").To(vm => vm.CloseViewCommand);
        // Apply comes after every Bind call, so all the bindings declared above are attached
        // together.
        bindingSet.Apply();
        return view;
    }

    /// <summary>
    /// Adds nothing beyond the base class teardown.
    /// </summary>
    public override void OnDestroyView()
    {
        base.OnDestroyView();
    }
}
