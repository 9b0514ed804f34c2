/*
 * Builds the coloured dashboard sentence for one analytics category from a count, with the
 * category passed as the binding parameter. Convert reduces the count to singular or plural, and
 * resolves the naming and settings services into fields that the builder methods read. It then
 * dispatches on the category to one builder per category. Each builder concatenates fixed text
 * with a phase name and lays colour and typeface spans over character ranges computed from the
 * piece lengths. The order of those pieces must match the order used in the index arithmetic.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using MvvmCross.Converters;
using MvvmCross.IoC;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Droid;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class PersonalAnalyticsCountToSpannableStringConverter : MvxValueConverter<int, SpannableString>
    {
        /// <summary>
        /// Set on every Convert call before any builder runs. The builders rely on these fields, so
        /// they are only valid when reached through Convert.
        /// </summary>
        private INamingService _nameService;
        private ISettings _settings;

        #region implemented abstract members of MvxValueConverter
        protected override SpannableString Convert(int value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only counts above 1 use the plural wording, so 0 and 1 both produce the singular
            // sentence.
            var isMoreThanOne = value > 1;
            // The parameter must be a boxed DashboardAnalyticToAttributetTextType. A null or any
            // other type makes this cast throw.
            var dashboardElementtype = (DashboardAnalyticToAttributetTextType)parameter;
            // Resolved afresh on each conversion, so the builders see the current phase names and
            // theme setting.
            _nameService = MvxIoCProvider.Instance.Resolve<INamingService>();
            _settings = MvxIoCProvider.Instance.Resolve<ISettings>();

            return GetSpannableStringForAnalyticCount(isMoreThanOne, dashboardElementtype);
        }

        private SpannableString GetSpannableStringForAnalyticCount(bool isMoreThanOne, DashboardAnalyticToAttributetTextType parameter)
        {
            switch (parameter)
            {
                case DashboardAnalyticToAttributetTextType.ideate:
                    return GetSpannableStringForIdeate(isMoreThanOne);
                case DashboardAnalyticToAttributetTextType.learn:
                    return GetSpannableStringForLearn(isMoreThanOne);
                case DashboardAnalyticToAttributetTextType.vote:
                    return GetSpannableStringForVote(isMoreThanOne);
                case DashboardAnalyticToAttributetTextType.onHold:
                    return GetSpannableStringForOnHold(isMoreThanOne);
                case DashboardAnalyticToAttributetTextType.urgent:
                    return GetSpannableStringForUrgent(isMoreThanOne);
                case DashboardAnalyticToAttributetTextType.openInnovation:
                    return GetSpannableStringForOpenInnovation(isMoreThanOne);
                default:
                    // A category without a builder yields an empty spannable string.
                    return new SpannableString(String.Empty);
            }
        }

        /// <summary>
        /// Styles the ideate phase name plus " stage" in one colour and the closing invitation in
        /// another, with " is " or " are " left unstyled between them. The phase name must not be
        /// null, because its length is read.
        /// </summary>
        private SpannableString GetSpannableStringForIdeate(bool isMoreThanOne)
        {
            string challengeOrChallenges = isMoreThanOne ? "Сhallenges in the " : "Сhallenge in the ";
            string phase = _nameService?.IdeatePhaseName;
            string stage = " stage";
            string isOrAre = isMoreThanOne ? " are " : " is ";
            string way = "waiting for your ideas!";

            // Piece order here sets the offsets below: prefix, phase, " stage", verb, closing
            // text.
            var sentence = challengeOrChallenges + phase + stage + isOrAre + way;
            var spannableString = new SpannableString(sentence);

            var challengeOrChallengesLength = challengeOrChallenges.Length;
            var phasePlusStageLength = challengeOrChallengesLength + phase.Length + stage.Length;
            // Worked example for the singular case with a phase name of 6 characters. The prefix
            // is 17 characters, so the first span covers 17 to 29 (17 + 6 + 6). With " is " adding
            // 4, the closing text starts at 33, and the sentence ends at 56 because "waiting for
            // your ideas!" is 23 characters long. The end index is exclusive.
            spannableString.SetSpan(new ForegroundColorSpan(new Color(255, 192, 64)), challengeOrChallengesLength, phasePlusStageLength, SpanTypes.ExclusiveExclusive);

            spannableString.SetSpan(new Android.Text.Style.TypefaceSpan("sans-serif-medium"), challengeOrChallengesLength, phasePlusStageLength, SpanTypes.ExclusiveExclusive);

            // The verb's length is skipped so that " is " or " are " keeps the default style.
            var wayStartIndex = phasePlusStageLength + isOrAre.Length;
            var sentenceTotalLength = sentence.Length;
            spannableString.SetSpan(new ForegroundColorSpan(new Color(40, 147, 216)), wayStartIndex, sentenceTotalLength, SpanTypes.ExclusiveExclusive);
            spannableString.SetSpan(new Android.Text.Style.TypefaceSpan("sans-serif-medium"), wayStartIndex, sentenceTotalLength, SpanTypes.ExclusiveExclusive);

            return spannableString;
        }

        /// <summary>
        /// Styles the learn phase name with " stage. " in one colour and "Check them out!" in
        /// another. The learn phase name must be non-null for its length to be read.
        /// </summary>
        private SpannableString GetSpannableStringForLearn(bool isMoreThanOne)
        {
            string learnPhase = _nameService?.LearnPhaseName;
            string newChallengesInThe = isMoreThanOne ? "New challenges in the " : "New challenge in the ";
            string learnPhaseWithStages = learnPhase;
            string stageDot = " stage. ";
            string checkThemOut = "Check them out!";

            var sentence = newChallengesInThe + learnPhaseWithStages + stageDot + checkThemOut;
            var spannableString = new SpannableString(sentence);

            var newChallengesInTheLength = newChallengesInThe.Length;
            // The first span includes the trailing space of " stage. ", so the second span begins
            // exactly at the fixed closing text.
            var learnPhaseandStageLength = newChallengesInTheLength + learnPhase.Length + stageDot.Length;
            spannableString.SetSpan(new ForegroundColorSpan(new Color(152, 205, 125)), newChallengesInTheLength, learnPhaseandStageLength, SpanTypes.ExclusiveExclusive);
            spannableString.SetSpan(new Android.Text.Style.TypefaceSpan("sans-serif-medium"), newChallengesInTheLength, learnPhaseandStageLength, SpanTypes.ExclusiveExclusive);

            // The second span runs from the end of the first to the end of the sentence.
            var checkThemStartIndex = learnPhaseandStageLength;
            var sentenceLength = sentence.Length;
            spannableString.SetSpan(new ForegroundColorSpan(new Color(40, 147, 216)), checkThemStartIndex, sentenceLength, SpanTypes.ExclusiveExclusive);
            spannableString.SetSpan(new Android.Text.Style.TypefaceSpan("sans-serif-medium"), checkThemStartIndex, sentenceLength, SpanTypes.ExclusiveExclusive);

            return spannableString;
        }

        /// <summary>
        /// Same layout as the learn sentence, using the vote phase name, its own highlight colour
        /// and a different closing line. The phase name must be non-null.
        /// </summary>
        private SpannableString GetSpannableStringForVote(bool isMoreThanOne)
        {
            string challengesInThe = isMoreThanOne ? "New challenges in the " : "New challenge in the ";
            string phaseName = _nameService?.VotePhaseName;
            string phaseWithStage = phaseName;
            string stageDot = " stage. ";
            string bestIdeas = "Vote for the best ideas!";

            var sentence = challengesInThe + phaseWithStage + stageDot + bestIdeas;

            var spannableString = new SpannableString(sentence);

            // The highlight starts right after the prefix, whose length is 21 characters singular
            // or 22 plural.
            var primaryColorStartIndex = challengesInThe.Length;
            var phaseWithDotLength = challengesInThe.Length +  phaseWithStage.Length +  stageDot.Length;
            spannableString.SetSpan(new ForegroundColorSpan(new Color(223, 96, 184)), primaryColorStartIndex, phaseWithDotLength, SpanTypes.ExclusiveExclusive);
            spannableString.SetSpan(new Android.Text.Style.TypefaceSpan("sans-serif-medium"), primaryColorStartIndex, phaseWithDotLength, SpanTypes.ExclusiveExclusive);

            // The rest of the sentence after " stage. " takes the second colour.
            var otherTextColorStartIndex = phaseWithDotLength;
            var otherTextEndIndex = sentence.Length;
            spannableString.SetSpan(new ForegroundColorSpan(new Color(40,147,216)), otherTextColorStartIndex, otherTextEndIndex, SpanTypes.ExclusiveExclusive);
            spannableString.SetSpan(new Android.Text.Style.TypefaceSpan("sans-serif-medium"), otherTextColorStartIndex, otherTextEndIndex, SpanTypes.ExclusiveExclusive);


            return spannableString;
        }

        /// <summary>
        /// Highlights "On Hold" and colours the closing text. No typeface span is applied in this
        /// sentence.
        /// </summary>
        private SpannableString GetSpannableStringForOnHold(bool isMoreThanOne)
        {
            string challangeOrChallanges = isMoreThanOne ? "Challenges are " : "Challenge is ";
            string onHold = "On Hold";
            string checkItOrThemOut = isMoreThanOne ? " Check them out! " : " Check it out!";

            var sentence = challangeOrChallanges + onHold + checkItOrThemOut;

            var onHoldStartIndex = challangeOrChallanges.Length;

            var onHoldEndIndex = onHoldStartIndex + onHold.Length;

            var otherTextStartIndex = onHoldEndIndex;

            // Because the closing text is the last piece, this end index equals the sentence
            // length, which also covers the trailing space of the plural form.
            var otherTextEndIndex = otherTextStartIndex + checkItOrThemOut.Length;
            
            var spannableString = new SpannableString(sentence);
            // "On Hold" is white unless the stored theme value is 8, in which case it is black.
            // This needs _settings to have been set by Convert.
            spannableString.SetSpan(_settings.CurentTheme != 8 ? new ForegroundColorSpan(new Color(255,255,255)) : new ForegroundColorSpan(new Color(0, 0, 0)) , onHoldStartIndex, onHoldEndIndex, SpanTypes.ExclusiveExclusive);
            spannableString.SetSpan(new ForegroundColorSpan(new Color(10,147,216)), otherTextStartIndex, otherTextEndIndex, SpanTypes.ExclusiveExclusive);

            return spannableString;
        }

        /// <summary>
        /// Highlights "Urgent " and colours the closing request. Colour only, with no typeface
        /// span.
        /// </summary>
        private SpannableString GetSpannableStringForUrgent(bool isMoreThanOne)
        {
            string challangeOrChallanges = isMoreThanOne ? "Challenges are " : "Challenge is ";
            string urgent = "Urgent ";
            string hurryUp = "Hurry up and contribute!";

            var sentence = challangeOrChallanges + urgent + hurryUp;

            var sentenceSpannableString = new SpannableString(sentence);

            var urgentStartIndex = challangeOrChallanges.Length;
            // The trailing space of "Urgent " falls inside the first span, so the second span
            // begins at "Hurry".
            var urgentEndIndex = urgentStartIndex + urgent.Length;

            var hurryUpColorStartIndex = urgentEndIndex ;
            var hurryUpColorEndIndex = hurryUpColorStartIndex + hurryUp.Length;

            sentenceSpannableString.SetSpan(new ForegroundColorSpan(new Color(255,192,64)), urgentStartIndex, urgentEndIndex, SpanTypes.ExclusiveExclusive);
            sentenceSpannableString.SetSpan(new ForegroundColorSpan(new Color(40,147,216)), hurryUpColorStartIndex, hurryUpColorEndIndex, SpanTypes.ExclusiveExclusive);



            return sentenceSpannableString;
        }

        /// <summary>
        /// Only the closing "waiting for your contribution!" is styled; the opening clause keeps
        /// the default style.
        /// </summary>
        private SpannableString GetSpannableStringForOpenInnovation(bool isMoreThanOne)
        {
            string challangeOrChallanges = isMoreThanOne ? "Open challenges are " : "Open challenge is ";
            string waitingForYourContribution = "waiting for your contribution!";

            var sentence = challangeOrChallanges + waitingForYourContribution;

            var spannableString = new SpannableString(sentence);

            var waitingForStartIndex = challangeOrChallanges.Length;
            // The stop index equals the sentence length because this is the final piece.
            var waitingForStopIndex = waitingForStartIndex + waitingForYourContribution.Length;


            spannableString.SetSpan(new ForegroundColorSpan(new Color(40, 147, 216)), waitingForStartIndex, waitingForStopIndex, SpanTypes.ExclusiveExclusive);
            spannableString.SetSpan(new Android.Text.Style.TypefaceSpan("sans-serif-medium"), waitingForStartIndex, waitingForStopIndex, SpanTypes.ExclusiveExclusive);

            return spannableString;
        }

        #endregion
    }
}
