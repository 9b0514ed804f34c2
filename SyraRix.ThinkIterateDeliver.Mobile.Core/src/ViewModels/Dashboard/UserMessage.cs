/*
 * Chooses a dashboard greeting: builds a fixed list of templates that carry the user name, then
 * returns one of them at random.
 */
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard
{
    public class UserMessage
    {
        public string Name { get; set; }

        /// <summary>
        /// Index in Message where the name belongs. In the list below it points at the gap left for
        /// the name: for example, 4 in "Hi, ! What’s new?" is the "!" right after "Hi, ". A value
        /// of -1 marks templates with no gap.
        /// </summary>
        public int UserNamePosition { get; set; }

        public string Message { get; set; }
        public UserMessage(string message, int userNamePosition, string userName)
        {
            Name = userName;
            UserNamePosition = userNamePosition;
            Message = message;
        }
        public static UserMessage GetUserMessage(string username)
        {
            var userMessages = new List<UserMessage> {
                new UserMessage("Hi, ! What’s new?", 4, username),
                new UserMessage("Hey,  we’re delighted to have you back!", 5, username),
                new UserMessage("Greetings, !", 11, username),
                new UserMessage("Feel. Visualize. Take action. Repeat!", -1, username),
                new UserMessage("Hey, glorious day, hah?", -1, username),
                new UserMessage("Going for your targets? Yay, you rock!", -1, username),
                new UserMessage("You’re back! Feeling aspired, ?", 30, username),
                new UserMessage("Hi, ! We’re sooo excited about your ideas!", 4, username),
                new UserMessage("Hi! How’s it going lately?", -1, username),
                new UserMessage("Hi! Ready to conquer new challenges?", -1, username),
                new UserMessage("And we meet again! Yay!", -1, username),
                new UserMessage("How’s your day, ?", 16, username),
                new UserMessage("Hi again, , feeling challenging today?;)", 10, username),
                new UserMessage("Hey,  Everything’s going like clockwork!", 5, username)
            };
            // Next(0, Count) has an exclusive upper bound, so with 14 entries it returns 0 to 13
            // and stays inside the list. A new Random is created on each call.
            Random rnd = new Random();
            return userMessages[rnd.Next(0, userMessages.Count)];
        }

    }
}
