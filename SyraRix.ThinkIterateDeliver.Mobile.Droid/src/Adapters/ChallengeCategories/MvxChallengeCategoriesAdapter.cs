/*
 * Chooses one row kind for a whole list of categories: when IsFilter is true, every row uses
 * vh_filter_category with an MvxFilterCategoryHolder, otherwise vh_category with an
 * MvxCategotyHolder. The viewType argument is not consulted, so one adapter never mixes the two
 * kinds.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.ChallengeCategories
{
    public class MvxChallengeCategoriesAdapter : MvxRecyclerAdapter
    {      
        /// <summary>
        /// Read only when a holder is created, so it has to be set before the list first lays out;
        /// holders that already exist keep their kind.
        /// </summary>
        public bool IsFilter { get; set; }
        
        public MvxChallengeCategoriesAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {                               
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {            
            var bindingContext = new MvxAndroidBindingContext(parent.Context, this.BindingContext.LayoutInflaterHolder) as IMvxAndroidBindingContext;        
            View itemBindingView;

            if (IsFilter)
            {
                itemBindingView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.vh_filter_category, parent, false);
                return new MvxFilterCategoryHolder(parent.Context, itemBindingView, bindingContext);
            }       
            // Reached only when IsFilter is false.
            itemBindingView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.vh_category, parent, false);
            return new MvxCategotyHolder(parent.Context, itemBindingView, bindingContext);
        }
    }
}
