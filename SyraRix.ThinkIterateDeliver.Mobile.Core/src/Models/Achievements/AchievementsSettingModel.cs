/*
 * Carries achievement settings: a list of integer score settings, which starts empty rather than
 * null, and a pop-up flag.
 */
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Achievements
{
    public class AchievementsSettingModel
    {
        public AchievementsSettingModel()
        {
            ScoreSettings = new List<int>();
        }

        public List<int> ScoreSettings { get; set; }

        public bool ShowPopUp { get; set; }

    }
}
