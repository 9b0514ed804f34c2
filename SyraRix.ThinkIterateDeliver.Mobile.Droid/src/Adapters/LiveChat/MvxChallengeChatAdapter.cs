/*
 * Lists a challenge chat's messages, each in a ChatIncomeMessageHolder. OnAllMessageDrowed is raised
 * when the last message has been bound, so the chat can scroll to the bottom once everything is shown.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.LiveChat
{
    public class MvxChallengeChatAdapter : MvxRecyclerAdapter
    {
        public FragmentUserProfileWidget vUserInfo { get; set; }

        public event Action OnAllMessageDrowed;

        public MvxChallengeChatAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_chat_message, parent, false);
            return new ChatIncomeMessageHolder(parent.Context, itemView, bindingContext, vUserInfo);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);
            if (position == ItemCount - 1)
            {
                OnAllMessageDrowed?.Invoke();
            }
        }
    }
}
