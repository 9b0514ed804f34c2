/*
 * Sends the HTML text of a RichTextEditor back to the bound source each time the editor raises its
 * HTML-change event. Values coming from the source are not applied, because SetValue does nothing.
 * SubscribeToEvents attaches the handler only when the target is a RichTextEditor, and Dispose
 * detaches it.
 */
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using SyraRix.ThinkIterateDeliver.Mobile.Core;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using Exception = System.Exception;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings
{
    public class AttributedTextToHTMLStringTargetBinding : MvxTargetBinding
    {
        /// <summary>
        /// True only after the handler has been attached, so Dispose removes a handler only when
        /// one was actually added.
        /// </summary>
        private bool _subscribed;

        protected RichTextEditor RichTextEditor => Target as RichTextEditor;

        public const string Property = "HTMLAttributedText";

        public AttributedTextToHTMLStringTargetBinding(RichTextEditor placeholderTextView) : base(placeholderTextView)
        {
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public override System.Type TargetType => typeof(string);

        public override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            if (RichTextEditor == null)
            {
                Logs.Instance.Log(MvvmCross.Logging.MvxLogLevel.Error, () => $"Error - PlaceholderTextView is null in {nameof(AttributedTextToHTMLStringTargetBinding)}");
                return;
            }

            _subscribed = true;
            RichTextEditor.HTMLTextPropertyChanged += HTMLTextPropertyChanged;
        }

        public override void SetValue(object value)
        {
        }

        /// <summary>
        /// Runs on each HTML change in the editor and forwards the editor's current HTMLText as the
        /// new binding value. It sends nothing if the target is no longer a RichTextEditor.
        /// </summary>
        private void HTMLTextPropertyChanged()
        {
            if (RichTextEditor == null)
            { 
                return;
            }

            FireValueChanged(RichTextEditor.HTMLText);
        }

        /// <summary>
        /// Detaches only on an explicit dispose, so the editor's event no longer refers to this
        /// binding.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);

            if (isDisposing && RichTextEditor != null && _subscribed)
            {
                RichTextEditor.HTMLTextPropertyChanged -= HTMLTextPropertyChanged;
                _subscribed = false;
            }
        }
    }
}
