/*
 * Numbers a pipe segment's position as start, middle or end, from one.
 */
namespace Alsanor.Hex4
{
	public enum PIPE_TYPE_ENUM
	{
		LINE_START = 1,
		MIDDLE = 2,
		LINE_END = 3
	}
}
