using System.Collections;
using System.Collections.Generic;

namespace calmefen
{
    /// <summary>
    /// Runs coroutines one after another; each starts when the previous one has finished.
    /// StopEvent ends the running one and drops the rest.
    /// </summary>
    public class SequeueEvent
    {
        readonly List<IEnumerator> _events = new List<IEnumerator>();
        IEnumerator _running;

        public SequeueEvent AppendEvent(IEnumerator routine)
        {
            _events.Add(routine);
            return this;
        }

        /// <summary>
        /// Starts the events appended so far; a run still going is stopped first.
        /// </summary>
        public void Run()
        {
            StopRunning();
            _running = RunEvents(new List<IEnumerator>(_events));
            _events.Clear();
            ActionS.GetActionDelegate().StartCoroutine(_running);
        }

        public void StopEvent()
        {
            StopRunning();
            _events.Clear();
        }

        void StopRunning()
        {
            if (_running != null)
            {
                ActionS.GetActionDelegate().StopCoroutine(_running);
                _running = null;
            }
        }

        IEnumerator RunEvents(List<IEnumerator> events)
        {
            for (int i = 0; i < events.Count; ++i)
            {
                yield return events[i];
            }
            _running = null;
        }
    }
}
