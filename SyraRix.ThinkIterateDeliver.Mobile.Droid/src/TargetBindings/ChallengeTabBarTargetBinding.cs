/*
 * Keeps a ChallengeTabBar's active phase and a ChallengePhases source value in step in both
 * directions. Source values are written to the tab bar in SetValueImpl. Changes made on the tab
 * bar arrive through its ActivePhasePropertyChanged event and are pushed back with
 * FireValueChanged. The handler is attached in SubscribeToEvents and detached in Dispose, and
 * _subscribed records whether it was attached.
 */
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using System.Reflection;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Core;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings
{
    public class ChallengeTabBarTargetBinding : MvxPropertyInfoTargetBinding<ChallengeTabBar>
    {
        /// <summary>
        /// Records whether SubscribeToEvents attached the handler, so Dispose removes it only in
        /// that case.
        /// </summary>
        private bool _subscribed;
        public const string Property = "ActivePhase";

        /// <summary>
        /// The tab bar and its property info are both passed through to the base property-info
        /// binding.
        /// </summary>
        public ChallengeTabBarTargetBinding(object target, PropertyInfo targetPropertyInfo)
            : base(target, targetPropertyInfo)
        {
        }

        protected ChallengeTabBar ChallengeTapBar => Target as ChallengeTabBar;

        public override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            var myProp = ChallengeTapBar;
            if (myProp == null)
            {
                Logger.LogError("Error - ChallengeTabBar is null in ChallengeTabBarTargetBinding");
                return;
            }

            _subscribed = true;
            myProp.ActivePhasePropertyChanged += HandleMyPropertyChanged;
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public override System.Type TargetType => typeof(ChallengePhases);

        /// <summary>
        /// Ignores targets that are not tab bars. The value is unboxed straight to ChallengePhases,
        /// so the source must supply a ChallengePhases value here.
        /// </summary>
        protected override void SetValueImpl(object target, object value)
        {
            var activeTab = target as ChallengeTabBar;
            if (activeTab == null)
            {
                return;
            }

            activeTab.ActivePhase = (ChallengePhases)value;
        }

        /// <summary>
        /// Removes the handler only on explicit disposal, and only when it was attached earlier.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);

            if (isDisposing)
            {
                var myProp = View;
                if (myProp != null && _subscribed)
                {
                    myProp.ActivePhasePropertyChanged -= HandleMyPropertyChanged;
                    _subscribed = false;
                }
            }
        }

        /// <summary>
        /// Reads the phase from View, the typed target provided by the base class, and sends it to
        /// the source.
        /// </summary>
        private void HandleMyPropertyChanged()
        {
            var myProp = View;
            if (myProp == null)
            { 
                return;
            }

            FireValueChanged(myProp.ActivePhase);
        }
    }
}
