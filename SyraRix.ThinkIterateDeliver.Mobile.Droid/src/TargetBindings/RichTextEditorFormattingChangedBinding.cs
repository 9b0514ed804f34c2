/*
 * Reports the RichTextEditor's IsFormattingChanged value to the bound source each time the editor
 * raises FormattingChangedPropertyChanged. Source values are not applied, because SetValue is
 * empty. The constructor only logs a missing editor. SubscribeToEvents attaches the handler when
 * the target is a RichTextEditor, and Dispose detaches it.
 */
using System;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using SyraRix.ThinkIterateDeliver.Mobile.Core;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using Exception = System.Exception;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings
{
    public class RichTextEditorFormattingChangedBinding : MvxTargetBinding
    {
		public static string Property = "FormattingChanged";

        /// <summary>
        /// Records that the handler was attached, so Dispose removes only what SubscribeToEvents
        /// added.
        /// </summary>
        private bool _subscribed;

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public override Type TargetType => typeof(string);

        protected RichTextEditor RichTextEditor => Target as RichTextEditor;

        public RichTextEditorFormattingChangedBinding(RichTextEditor textView) : base(textView)
        {
            if (textView == null)
            {
                Logger.LogError($"Error - PlaceholderTextView is null in RichTextEditorFormattingChangedBinding");
                return;
            }
        }

        public override void SetValue(object value)
        {
        }

        public override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            if (RichTextEditor == null)
            {
                Logger.LogError($"Error - PlaceholderTextView is null in RichTextEditorFormattingChangedBinding");
                return;
            }

            _subscribed = true;
            RichTextEditor.FormattingChangedPropertyChanged += RichTextEditor_FormattingChangedPropertyChanged;
        }

        /// <summary>
        /// Sends the editor's current flag as the binding value. Nothing is sent if the target is
        /// no longer a RichTextEditor.
        /// </summary>
        private void RichTextEditor_FormattingChangedPropertyChanged()
        {
            if (RichTextEditor == null)
            {
                return;
            }

            FireValueChanged(RichTextEditor.IsFormattingChanged);
        }

        /// <summary>
        /// Unhooks on explicit dispose only, and only when the handler was attached.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);

            if (isDisposing && RichTextEditor != null && _subscribed)
            {
                RichTextEditor.FormattingChangedPropertyChanged -= RichTextEditor_FormattingChangedPropertyChanged;
                _subscribed = false;
            }
        }
    }
}
