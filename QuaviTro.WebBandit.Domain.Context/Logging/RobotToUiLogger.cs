/*
 * A log4net appender that turns each logging event into an EventEntry on the shared
 * EventLogManager, so messages logged through log4net reach the UI event list. Levels are matched
 * by equality to the EventType of the same name, except that Info becomes Information and Warn
 * becomes Warning.
 */
using log4net.Appender;
using log4net.Core;

namespace QuaviTro.WebBandit.Domain.Context.Logging
{
    public class RobotToUiLogger : AppenderSkeleton
    {
        #region Overridden Methods

        protected override void Append(LoggingEvent loggingEvent)
        {
            // Events without a level are dropped.
            if (loggingEvent.Level != null)
            {
                EventType eventType;

                if (loggingEvent.Level == Level.Critical)
                {
                    eventType = EventType.Critical;
                }
                else if (loggingEvent.Level == Level.Emergency)
                {
                    eventType = EventType.Emergency;
                }
                else if (loggingEvent.Level == Level.Fatal)
                {
                    eventType = EventType.Fatal;
                }
                else if (loggingEvent.Level == Level.Severe)
                {
                    eventType = EventType.Severe;
                }
                else if (loggingEvent.Level == Level.Error)
                {
                    eventType = EventType.Error;
                }
                else if (loggingEvent.Level == Level.Notice)
                {
                    eventType = EventType.Notice;
                }
                else if (loggingEvent.Level == Level.Info)
                {
                    eventType = EventType.Information;
                }
                else if (loggingEvent.Level == Level.Warn)
                {
                    eventType = EventType.Warning;
                }
                else
                {
                    // Any other level, such as Debug, is shown as Information.
                    eventType = EventType.Information;
                }

                // A null rendered message becomes empty, and others lose leading and trailing
                // whitespace, so "  done\r\n" is stored as "done".
                string message = loggingEvent.RenderedMessage != null ? loggingEvent.RenderedMessage.Trim() : string.Empty;

                QuaviTro.WebBandit.Common.Locator<EventLogManager>.Value.Add(new EventEntry(eventType, message));
            }
        }

        #endregion
    }

}
