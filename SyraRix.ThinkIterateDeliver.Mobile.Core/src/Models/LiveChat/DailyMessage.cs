/*
 * Groups one day's chat messages with their cell view models under a title, which falls back to
 * the first message's date.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat
{
    public class DailyMessage
    {
        public string DailyTitle
        {
            get
            {
                if (!string.IsNullOrEmpty(_dailyTitle))
                {
                    return _dailyTitle;
                }

                // With no title set, prints the date as two-digit day and month and four-digit
                // year, separated by dots.
                return DateRange.Date.ToString("dd.MM.yyyy");
            }
            set
            {
                _dailyTitle = value;
            }
        }

        private string _dailyTitle;

        public DateTimeOffset DateRange
        {
            get
            {
                // Takes the first message's CreatedDate, converting it implicitly to
                // DateTimeOffset; a null or empty DailyMessages list makes this throw.
                return DailyMessages.FirstOrDefault().CreatedDate;
            }
        }

        public List<ChatMessageDetails> DailyMessages { get; set; }

        public ExtendedObservableCollection<ChatItemCellViewModel> DailyMessagesViewModels { get; set; }
    }
}
