using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Both queues run first in, first out.
    /// </summary>
    public class CommandQueue : ICommandQueue
    {
        private readonly Queue<Action> _commands = new Queue<Action>();
        private readonly Queue<Action> _turnEndCommands = new Queue<Action>();

        public void Add(Action commandCall)
        {
            _commands.Enqueue(commandCall);
        }

        public bool HasNext()
        {
            return _commands.Count > 0;
        }

        /// <summary>
        /// The command is taken off the queue before it runs, so it may queue further commands.
        /// </summary>
        public void ExecuteNext()
        {
            Action command = _commands.Dequeue();
            if (command != null)
            {
                command();
            }
        }

        public void AddTE(Action commandCall)
        {
            _turnEndCommands.Enqueue(commandCall);
        }

        public bool HasNextTE()
        {
            return _turnEndCommands.Count > 0;
        }

        public void ExecuteNextTE()
        {
            Action command = _turnEndCommands.Dequeue();
            if (command != null)
            {
                command();
            }
        }
    }
}
