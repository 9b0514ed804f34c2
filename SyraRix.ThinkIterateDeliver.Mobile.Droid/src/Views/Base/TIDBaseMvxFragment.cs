/*
 * The app's base fragments. Before a subclass inflates its layout the current app theme is put on the
 * host activity, so the views it inflates take that theme's styles; when the view is destroyed the soft
 * keyboard that one of its inputs may have opened is closed. TIDGenericBaseMvxFragment also ties the
 * fragment to a view model that is navigated to with a parameter of type TParameter.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views
{
    public abstract class TIDBaseMvxFragment<TViewModel> : MvxFragment<TViewModel>
        where TViewModel : class, IMvxViewModel
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (Activity != null)
            {
                ThemesDecorator.Instance().SetAppTheme(Activity);
            }
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnDestroyView()
        {
            HideSoftKeyboard();
            base.OnDestroyView();
        }

        /// <summary>Closes the soft keyboard if it is open for a view of this fragment.</summary>
        protected void HideSoftKeyboard()
        {
            var token = View?.WindowToken;
            if (token == null || Activity == null)
            {
                return;
            }
            var inputManager = Activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
            inputManager?.HideSoftInputFromWindow(token, HideSoftInputFlags.None);
        }
    }

    public abstract class TIDGenericBaseMvxFragment<TViewModel, TParameter> : TIDBaseMvxFragment<TViewModel>
        where TViewModel : class, IMvxViewModel<TParameter>
    {
    }
}
