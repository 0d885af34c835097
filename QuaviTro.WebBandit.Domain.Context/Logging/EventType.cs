/*
 * Severity levels for event log entries, numbered from Information 0 to Emergency 7.
 */
namespace QuaviTro.WebBandit.Domain.Context.Logging {
    public enum EventType {
		Information = 0,
	    Notice = 1,
	    Warning = 2,
	    Error = 3,
	    Fatal = 4,
	    Severe = 5,
	    Critical = 6,
	    Emergency = 7
    }
}
