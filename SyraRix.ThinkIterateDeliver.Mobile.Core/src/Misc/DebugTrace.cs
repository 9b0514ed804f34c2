/*
 * Adapts the MvvmCross IMvxLog interface onto the app's Logger and reports every level as enabled.
 * Log builds one "level:message" line, formats it with the supplied parameters and appends the
 * exception text when one is given. The Trace overloads write "tag:level:message" lines. Both
 * formatting paths catch FormatException and log an error line instead of throwing.
 */
using MvvmCross.Logging;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class DebugTrace : IMvxLog
    {
        public bool IsLogLevelEnabled(MvxLogLevel logLevel)
        {
            return true;
        }

        /// <summary>
        /// The level prefix is part of the format string, so a message containing braces such as
        /// "{x}" fails formatting even with no parameters, and this returns false.
        /// </summary>
        public bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = default(Exception), params object[] formatParameters)
        {
            try
            {
                Logger.Log(string.Format(logLevel.ToString() + ":" + messageFunc(), formatParameters)
                    + (exception != null ? ":" + exception : string.Empty));
                return true;
            }
            catch (FormatException)
            {
                Trace(MvxLogLevel.Error, string.Empty, "Exception during trace of {0} {1}",
                    logLevel, messageFunc());
                return false;
            }
        }

        public void Trace(MvxLogLevel level, string tag, Func<string> message)
        {
            Logger.Log(tag + ":" + level.ToString() + ":" + message());
        }

        public void Trace(MvxLogLevel level, string tag, string message)
        {
            Logger.Log(tag + ":" + level.ToString() + ":" + message);
        }

        public void Trace(MvxLogLevel level, string tag, string message, params object[] args)
        {
            try
            {
                Logger.Log(string.Format(tag + ":" + level.ToString() + ":" + message, args));
            }
            catch (FormatException)
            {
                // Passing the failed message as an argument rather than as the format keeps its
                // braces from throwing again.
                Trace(MvxLogLevel.Error, tag, "Exception during trace of {0} {1}",
                    level, message);
            }
        }
    }
}
