/*
 * Byte-sized promise states; Pending aliases Unfulfilled, both 0, the default.
 */
namespace Promises
{
    public enum PromiseState : byte
    {
        Unfulfilled,
        Failed,
        Fulfilled,
        Pending = Unfulfilled,
    }
}
