/*
 * Hooks a mediator gets: OnRegister after creation, OnRemove on destroy.
 */
namespace Alsanor.Strange.Mediators
{
    public interface IMediator
    {
        void OnRegister();
        void OnRemove();
    }
}
