/*
 * ITickService raises onFrameUpdate with one float, and ITimeTicker.Update takes one float, so the
 * ticker can be attached to that event directly as a handler.
 */
using System;

namespace Alsanor.Hex4
{
    public interface ITickService
    {
        event Action<float> onFrameUpdate;
    }

    public interface ITimeTicker
    {
        int startTime { get;  set;}

        float total { get; }

        float delta { get; }

        void Update(float deltaTime);
    }
}
