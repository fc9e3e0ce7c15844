/*
 * Generic holder with one public value field that callers can share.
 */
namespace Alsanor.Hex4
{
	public class ReturnValue<T>
	{
		public T value;
	}
}
