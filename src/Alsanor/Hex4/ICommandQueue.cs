/*
 * Queues Action calls and runs them one per call, with a separate TE queue.
 */
namespace Alsanor.Hex4
{
    public interface ICommandQueue
    {
        void Add(System.Action commandCall);
        bool HasNext();
        void ExecuteNext();
		void AddTE(System.Action commandCall);
		bool HasNextTE();
		void ExecuteNextTE();
    }
}
