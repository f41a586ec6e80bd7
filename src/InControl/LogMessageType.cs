/*
 * Severity levels for log messages: info, warning and error.
 */
namespace InControl
{
	public enum LogMessageType
	{
		Info,
		Warning,
		Error
	}
}
