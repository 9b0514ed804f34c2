/*
 * Android fragment for a demo-request form that inflates its layout and connects six text inputs,
 * email validation state, a consent checkbox, the buttons and a loading overlay to
 * RequestDemoViewModel through one MvvmCross binding set. Choosing an item in the purpose spinner
 * writes the matching entry of ViewModel.UsagePurposes back to the view model. The view model's
 * IsBusy drives this fragment's IsBusy; when it turns true, keyboard focus is taken from whichever
 * input holds it. The keyboard is hidden on every button click and on teardown, and the window's
 * soft-input mode is switched to resize on creation and reset when the view is destroyed.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Login;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Login
{
    [MvxFragmentPresentation(EnterAnimation = Resource.Animation.fragment_opening_enter_animation, AddToBackStack = true)]
    [Register(nameof(FragmentRequestDemoView))]
    public class FragmentRequestDemoView : MvxFragment<RequestDemoViewModel>
    {
        /// <summary>
        /// Filled in OnCreateView before the bindings are applied, because applying the IsBusy
        /// binding can call the setter, and iterating a null list would throw.
        /// </summary>
        private List<EditText> _inputFields;
        
        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                // Focus is cleared before the value is stored, so a field loses focus as soon as
                // the form becomes busy; setting false leaves focus untouched.
                if(value)
                {
                    RemoveFocusFromTextFields();
                }

                _isBusy = value;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ThemesDecorator.Instance().SetAppTheme(Activity);
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_request_demo, null);

            var edtfirstName = view.FindViewById<EditText>(Resource.Id.edt_first_name);
            var edtLastName = view.FindViewById<EditText>(Resource.Id.edt_last_name);
            var edtCompany = view.FindViewById<EditText>(Resource.Id.edt_company);
            var edtEmail = view.FindViewById<EditText>(Resource.Id.edt_email);
            var edtTellUsMore = view.FindViewById<EditText>(Resource.Id.edt_tell_us_more);
            var edtPhoneNumber = view.FindViewById<EditText>(Resource.Id.edt_phone);
            var tilEmail = view.FindViewById<ValidatableTextInputLayout>(Resource.Id.til_email);
            var tilName = view.FindViewById<ValidatableTextInputLayout>(Resource.Id.til_name);
            var tilLastName = view.FindViewById<ValidatableTextInputLayout>(Resource.Id.til_last_name);
            var tilCompany = view.FindViewById<ValidatableTextInputLayout>(Resource.Id.til_company);
            var tilTellMore = view.FindViewById<ValidatableTextInputLayout>(Resource.Id.til_tell_u_more);
            var tilPhone = view.FindViewById<ValidatableTextInputLayout>(Resource.Id.til_phoneNumber);
            var textViewIncorrectEmail = view.FindViewById<TextView>(Resource.Id.tv_incorrectemail);
            var buttonRequestDemo = view.FindViewById<Button>(Resource.Id.btn_request_demo);
            var buttonCancel = view.FindViewById<Button>(Resource.Id.btn_cancel);
            var loadingParentLayout = view.FindViewById<RelativeLayout>(Resource.Id.loadingParentLayout);
            var checkBoxIsPoliciesAccepted = view.FindViewById<CheckBox>(Resource.Id.ckb_isPoliciesAccepted);
            var tvDataProcessingAgreement = view.FindViewById<TextView>(Resource.Id.tv_dataProcessingAgreement);
            var spPurposeOfUsageCategory = view.FindViewById<Spinner>(Resource.Id.spPurposeOfUsageCategory);

            // The handler indexes ViewModel.UsagePurposes by spinner position, so that list needs
            // at least as many entries as purposes_array, in the same order.
            spPurposeOfUsageCategory.ItemSelected += SpUsagePurpose_ItemSelected;
            spPurposeOfUsageCategory.SetSelection(0);

            var adapter = ArrayAdapter.CreateFromResource(Activity, Resource.Array.purposes_array, Android.Resource.Layout.SimpleSpinnerItem);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spPurposeOfUsageCategory.Adapter = adapter;

            _inputFields = new List<EditText>()
            {
                edtfirstName, edtLastName, edtCompany, edtEmail, edtTellUsMore, edtPhoneNumber
            };

            var bindingSet = this.CreateBindingSet<FragmentRequestDemoView, RequestDemoViewModel>();

            bindingSet.Bind(checkBoxIsPoliciesAccepted)
                .To(vm => vm.IsPoliciesAccpeted);

            bindingSet.Bind(edtfirstName)
                .For(v => v.Text)
                .To(vm => vm.FirstName);

            bindingSet.Bind(edtLastName)
                .For(v => v.Text)
                .To(vm => vm.LastName);


            bindingSet.Bind(edtCompany)
                .For(v => v.Text)
                .To(vm => vm.CompanyName);

            bindingSet.Bind(edtEmail)
                .For(v => v.Text)
                .To(vm => vm.Email);

            bindingSet.Bind(edtTellUsMore)
                .For(v => v.Text)
                .To(vm => vm.TellUsMore);

            bindingSet.Bind(edtPhoneNumber)
                .For(v => v.Text)
                .To(vm => vm.PhoneNumber);

            bindingSet.Bind(tilEmail)
                .For(v => v.Error)
                .To(vm => vm.EmailError);

            // The inverse converter turns IsEmailValid false into ErrorEnabled true, so the layout
            // shows EmailError only while the address is invalid.
            bindingSet.Bind(tilEmail)
                .For(v => v.ErrorEnabled)
                .To(vm => vm.IsEmailValid)
                .WithConversion<InverseValueBooleanConverter>();

            // The converter picks a hint text style from the inverted validity flag, restyling the
            // hint label together with the error state.
            bindingSet.Bind(tilEmail)
                .For(v => v.HintTextAppearance)
                .To(vm => vm.IsEmailValid)
                .WithConversion<InversedBoolToAppearanceStyleConverter>();
            
            // "Visible" is a named binding target rather than a property expression; the
            // incorrect-email label appears only when IsEmailValid is false.
            bindingSet.Bind(textViewIncorrectEmail)
                .For("Visible")
                .To(vm => vm.IsEmailValid)
                .WithConversion<InverseValueBooleanConverter>();

            bindingSet.Bind(buttonRequestDemo)
                .For(v => v.Enabled)
                .To(vm => vm.IsSendEnabled);

            bindingSet.Bind(buttonRequestDemo)
                .To(vm => vm.SendCommand);

            bindingSet.Bind(buttonCancel)
                .To(vm => vm.CancelCommand);

            // Inverting IsBusy for "Hidden" keeps the loading overlay hidden while idle and shows
            // it while the view model is busy.
            bindingSet.Bind(loadingParentLayout)
                .For("Hidden")
                .To(vm => vm.IsBusy)
                .WithConversion<InverseValueBooleanConverter>();

            // Binds the fragment's own IsBusy to the view model so the setter runs on each change
            // and can clear input focus.
            bindingSet.Bind(this)
               .For(x => x.IsBusy)
               .To(x => x.IsBusy);

            // These Click handlers run alongside the bound commands, so either button also
            // dismisses the keyboard.
            buttonRequestDemo.Click += BtnClick;
            buttonCancel.Click += BtnClick;

            bindingSet.Apply();
            
            // Reads the current IsSendEnabled value once, directly, after the bindings are
            // applied.
            buttonRequestDemo.Enabled = ViewModel.IsSendEnabled;

            // AdjustResize shrinks the window when the keyboard opens; OnDestroyView restores
            // StateUnspecified.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);

            var dataProcessingUrl = ViewModel.GetDataProcessingUrl().Replace("https" ,"tid.rd.webview");

            // The FromHtml overload that takes flags exists from API 24; older devices fall back
            // to the single-argument form, whose obsolete warning (CS0618) is suppressed.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 24)
            {
                tvDataProcessingAgreement.SetText(Html.FromHtml($"I have read and accepted  <a href=\"{dataProcessingUrl}\">Data Processing Agreement</a>", FromHtmlOptions.ModeLegacy), TextView.BufferType.Spannable);
            }
            else
            {
                #pragma warning disable 618
                tvDataProcessingAgreement.SetText(Html.FromHtml($"I have read and accepted  <a href=\"{dataProcessingUrl}\">Data Processing Agreement</a>"),TextView.BufferType.Normal);
                #pragma warning restore 618
            }
            
            // Without LinkMovementMethod, the anchor in the spanned text is drawn but does not
            // respond to taps.
            tvDataProcessingAgreement.MovementMethod = LinkMovementMethod.Instance;

            return view;
        }

        private void SpUsagePurpose_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // e.Position is the zero-based spinner index, so position 2 stores UsagePurposes[2].
            ViewModel.UsagePurpose = ViewModel.UsagePurposes[e.Position];
        }
        
        public override void OnDestroyView()
        {
            // The keyboard is hidden and the input mode reset before base teardown, while the view
            // and its window token still exist.
            HideSoftwareKeyboard();
            Activity.Window.SetSoftInputMode(SoftInput.StateUnspecified);
            base.OnDestroyView();
        }
        
        private void HideSoftwareKeyboard()
        {
            // Without a view there is no window token to pass, so the call is skipped.
            if(View != null)
            {
                var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(View.WindowToken, HideSoftInputFlags.None);
            }
        }

        private void BtnClick(object sender, System.EventArgs e)
        {
            HideSoftwareKeyboard();
        }

        private void RemoveFocusFromTextFields()
        {
            foreach(var inputField in _inputFields)
            {
                // At most one view holds focus at a time, so the loop stops after clearing the
                // first focused field.
                if(inputField.IsFocused)
                {
                    inputField.ClearFocus();
                    break;
                }
            }
        }
    }
}
