/*
 * Pairs an event type with a message, both set only through the constructor. ToString renders an
 * Error entry as "Error | Disk full".
 */
namespace QuaviTro.WebBandit.Domain.Context.Logging
{
    public class EventEntry
    {
        #region Properties

        public EventType EventType { get; private set; }
        public string Message { get; private set; }

        #endregion


        #region Constructors

        public EventEntry(EventType eventType, string message)
        {
            EventType = eventType;
            Message = message;
        }

        #endregion


        #region Methods

        public override string ToString()
        {
            return string.Format("{0} | {1}", EventType, Message);
        }

        #endregion
    }
}
