/*
 * Declares LogHandler, a callback that receives one log message string.
 */
namespace Alsanor.Hex4
{
	public delegate void LogHandler (string message);
}
