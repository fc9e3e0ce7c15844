// Stand-in for StrangeIoC (strange.extensions.command.impl): SignalCommandBinder, runs bound commands when a signal dispatches.
using System;
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.injector;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.signal.api;
using strange.framework.impl;

namespace strange.extensions.command.impl
{
    /// <summary>
    /// Only To, Pooled and Weak exist here, while StrangeIoC's command bindings also offer Once,
    /// InSequence and InParallel.
    /// </summary>
    public class CommandBinding : Binding, ICommandBinding
    {
        private readonly List<Type> _commands = new List<Type>();

        public CommandBinding(Type key, IBaseSignal signal)
        {
            this.key = key;
            this.signal = signal;
        }

        public Type key { get; private set; }

        public IBaseSignal signal { get; private set; }

        public bool isPooled { get; private set; }

        internal IList<Type> commands { get { return _commands; } }

        public ICommandBinding To<T>()
        {
            if (!typeof(Command).IsAssignableFrom(typeof(T)) || typeof(T).IsAbstract)
            {
                throw new ArgumentException(typeof(T).FullName + " is not a concrete Command; it cannot be bound to " + key.FullName + ".");
            }
            _commands.Add(typeof(T));
            return this;
        }

        public ICommandBinding Pooled()
        {
            isPooled = true;
            return this;
        }

        public ICommandBinding Weak()
        {
            MarkWeak();
            return this;
        }
    }

    public class SignalCommandBinder : Binder, ICommandBinder
    {
        private readonly Dictionary<Type, Stack<Command>> _pools = new Dictionary<Type, Stack<Command>>();

        [Inject]
        public IInjectionBinder injectionBinder { get; set; }

        /// <summary>
        /// A signal type with no injection binding gets a singleton one here, so the instance
        /// injected elsewhere is the one the commands listen to.
        /// </summary>
        public ICommandBinding Bind<T>()
        {
            var key = typeof(T);
            if (injectionBinder.GetBinding(key) == null)
            {
                injectionBinder.Bind<T>().ToSingleton();
            }
            var signal = injectionBinder.GetInstance<T>() as IBaseSignal;
            if (signal == null)
            {
                throw new ArgumentException(key.FullName + " is not a signal; only signals can be bound to commands.");
            }
            var binding = new CommandBinding(key, signal);
            Register(key, binding);
            signal.AddListener(ReactTo);
            return binding;
        }

        public void Unbind(object key)
        {
            var type = key as Type ?? key.GetType();
            var binding = GetRawBinding(type) as CommandBinding;
            if (binding == null)
            {
                return;
            }
            RemoveKey(type);
            binding.signal.RemoveListener(ReactTo);
        }

        /// <summary>
        /// Each command of the binding is made (or taken from the pool), injected with the payload
        /// by type and executed, in binding order.
        /// </summary>
        public void ReactTo(IBaseSignal signal, object[] args)
        {
            var binding = GetRawBinding(signal.GetType()) as CommandBinding;
            if (binding == null || binding.signal != signal)
            {
                return;
            }

            var types = signal.GetTypes().ToArray();
            for (int i = 0; i < types.Length; i++)
            {
                if (i >= args.Length || args[i] == null)
                {
                    throw new InjectionException(signal.GetType().FullName + " dispatched no value for its " +
                        types[i].FullName + " payload; the commands bound to it need every payload value.");
                }
                if (Array.IndexOf(types, types[i]) != i)
                {
                    throw new InjectionException(signal.GetType().FullName + " has two payloads of type " +
                        types[i].FullName + "; commands can only take payloads of distinct types.");
                }
            }

            foreach (var commandType in new List<Type>(binding.commands))
            {
                RunCommand(binding, commandType, types, args);
            }
        }

        void RunCommand(CommandBinding binding, Type commandType, Type[] types, object[] args)
        {
            var command = TakeCommand(commandType, binding.isPooled);
            command.injectionBinder = injectionBinder;
            command.commandBinder = this;
            var injector = injectionBinder.injector as Injector;
            if (injector == null)
            {
                throw new InjectionException("SignalCommandBinder needs the stand-in's Injector to pass payloads.");
            }
            try
            {
                // StrangeIoC binds each payload value in the injection binder for the injection
                // and unbinds it afterwards; here the values go only to this command.
                injector.Inject(command, types, args);
                command.Execute();
            }
            finally
            {
                if (!command.retain)
                {
                    ReleaseCommand(command);
                }
            }
        }

        Command TakeCommand(Type commandType, bool pooled)
        {
            Command command = null;
            Stack<Command> pool;
            if (pooled && _pools.TryGetValue(commandType, out pool) && pool.Count > 0)
            {
                command = pool.Pop();
            }
            if (command == null)
            {
                command = (Command)Activator.CreateInstance(commandType, true);
                command.owner = this;
            }
            command.isPooled = pooled;
            command.isRunning = true;
            return command;
        }

        internal void ReleaseCommand(Command command)
        {
            if (!command.isRunning)
            {
                return;
            }
            command.isRunning = false;
            if (command.isPooled)
            {
                Stack<Command> pool;
                if (!_pools.TryGetValue(command.GetType(), out pool))
                {
                    pool = new Stack<Command>();
                    _pools.Add(command.GetType(), pool);
                }
                pool.Push(command);
            }
        }
    }
}
