/*
 * Per-frame update hook that holds the game phases and a command queue.
 */
namespace Alsanor.Hex4
{
    public interface IGameFrameUpdate
    {
        IGamePhases phases { get; set; }
        ICommandQueue commandQueue { get; set; }

        void OnGameFrameUpdate(float deltaTime);
    }
}
