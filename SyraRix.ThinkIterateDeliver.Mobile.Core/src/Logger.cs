using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core
{
    public class Logger
        {
            #region logging

            public static void Log(string message)
            {
            }

            public static void Log(bool needWrite, string message)
            {
            }

            public static void Log(object message)
            {
            }

            public static void Log(string title, string message)
            {
            }

            public static void Log(string title, params object[] args)
            {
            }

            public static void Log(string title, string key, string val)
            {
            }

            #endregion

            #region error logging

            public static void LogError(string message, string errorDescription)
            {
#if DEBUG
            Debug.WriteLine("-------------CrossMobileError-------------\nMessage: " + message + "\n Error description:\n" + errorDescription + "\n-------------------------------------");
#endif
            }

            public static void LogError(string message, Exception exception)
            {
#if DEBUG
            Debug.WriteLine("-------------CrossMobileError-------------\nMessage: " + message + "\nStack trace: " + exception.StackTrace + "\n-------------------------------------");
#endif
            }

            public static void LogError(string exception)
            {
#if DEBUG
            Debug.WriteLine("-------------CrossMobileError-------------\nException: " + exception + "\n-------------------------------------");
#endif
            }

            public static void LogError(Exception exception, [CallerMemberName] string memberName = "",
                [CallerFilePath] string sourceFilePath = "",
                [CallerLineNumber] int sourceLineNumber = 0)
            {
#if DEBUG
            Debug.WriteLine($"-------------CrossMobileError-------------\nException: \nMemberName: {memberName} \nSourceFilePath: {sourceFilePath} \nSourceLineNumer: {sourceLineNumber} \nMessage: {exception.Message} \nStrackTrace {exception.StackTrace}" +
                            $"\n-------------------------------------");
#endif
            }

            #endregion

        }
    }
