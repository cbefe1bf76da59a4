/*
 * Pairs a log message's text with its severity: Info, Warning or Error.
 */
namespace InControl
{
	public struct LogMessage
	{
		public string text;
		public LogMessageType type;
	}

	public enum LogMessageType
	{
		Info,
		Warning,
		Error
	}
}
