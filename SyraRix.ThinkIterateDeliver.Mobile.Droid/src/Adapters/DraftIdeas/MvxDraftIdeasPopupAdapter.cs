/*
 * Builds the rows of the draft idea popup list, inflating Item_Draft_Idea_popup_View into an
 * MvxDraftIdeaPopupItemHolder. The adapter's ParentViewModel is passed to every holder it creates,
 * so row clicks can reach the popup's view model.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Plugin.Color;
using MvvmCross.Plugin.Color.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.DraftIdeas
{
    public class MvxDraftIdeasPopupAdapter : MvxRecyclerAdapter
    {
        public AddIdeaViewModel ParentViewModel { get; set; }
        public MvxDraftIdeasPopupAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.Item_Draft_Idea_popup_View, parent, false);

            // ParentViewModel is copied when the holder is made, so it must be set before rows are
            // created; holders made earlier keep the value they were given.
            var vh = new MvxDraftIdeaPopupItemHolder(view, bindingContext)
                {ParentViewModel = ParentViewModel};

            return vh;
        }
    }
}
