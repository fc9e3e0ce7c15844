/*
 * Per-frame step that first runs every queued command and then advances the game phases; both
 * phases and commandQueue must be assigned before the first frame.
 */
using System;

namespace Alsanor.Hex4
{
    [System.Serializable]
    public class GameFrameUpdate : IGameFrameUpdate
    {
        public GameFrameUpdate()
        {
        }

        public IGamePhases phases { get; set; }

        public ICommandQueue commandQueue
        {
            get;
            set;
        }

        public void OnGameFrameUpdate(float deltaTime)
        {
            while(commandQueue.HasNext())
            {
                commandQueue.ExecuteNext();
            }
            phases.Update();
        }
    }
}
