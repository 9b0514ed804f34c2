/*
 * Shows hash tags as rows of a recycler list and reports a tapped tag to the HashTagsView that
 * owns the list. The adapter inflates each row, creates a HashTagHolder and subscribes the view's
 * TagSelected handler to that holder's selection event. The holder binds its text to the tag name
 * through StringToHashTagConverter once a data context is set.
 */
using System;
using Android.Content;
using Android.Widget;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters
{
    public class HashTagsAdapter : MvxRecyclerAdapter
    {
        private HashTagsView _view;

        public HashTagsAdapter(IMvxAndroidBindingContext bindingContext, HashTagsView view) : base(bindingContext)
        {
            _view = view;
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(
            ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context, built from the parent's context and the
            // adapter's inflater holder.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            // Passing false leaves attaching the row to the RecyclerView, while the parent still
            // supplies layout parameters.
            View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_HashTags, parent, false);

            var holder = new HashTagHolder(parent.Context, view, bindingContext);

            // Holders are recycled, so this subscription happens once per created holder, not once
            // per shown item.
            holder.OnItemSelected += _view.TagSelected;

            return holder;
        }
    }

    public class HashTagHolder : MvxRecyclerViewHolder
    {
        public event Action<HashTagModel> OnItemSelected;

        public HashTagHolder(Context nativeContext, View itemView, IMvxAndroidBindingContext context) : base(itemView,
            context)
        {
            var tvTagName = itemView.FindViewById<TextView>(Resource.Id.tvTagName);

            // DataContext is read at tap time, so a recycled holder reports whichever item it
            // currently shows; a context that is not a HashTagModel is passed on as null.
            itemView.Click += (sender, e) => OnItemSelected?.Invoke(DataContext as HashTagModel);

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<HashTagHolder, HashTagModel>();

                set.Bind(tvTagName)
                    .For(i => i.Text)
                    .To(vm => vm.Name)
                    .WithConversion<StringToHashTagConverter>();

                set.Apply();
            });
        }
    }
}
