/*
 * Groups one day's news items with their cell view models. The date shown for the group comes from
 * the first news item's creation date unless a title is set explicitly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.News;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.News
{
    public class DailyActivity
    {
        private string _dailyTitle;

        // Title that contains date, format: dd.mm.yyyy
        public string DailyTitle
        {
            get
            {
                if (string.IsNullOrEmpty(_dailyTitle))
                {
                    // Only the Date part of the offset is used, so the time and the offset never
                    // appear in the title.
                    return DateRange.Date.ToString("dd.MM.yyyy");
                }

                return _dailyTitle;
            }

            set => _dailyTitle = value;
        }

        public DateTimeOffset DateRange => News.FirstOrDefault().CreatedDate;

        public List<NewsDetails> News { get; set; }
        
        public ExtendedObservableCollection<ActivityItemCellViewModel> ActivitiesViewModel { get; set;}
    }
}
