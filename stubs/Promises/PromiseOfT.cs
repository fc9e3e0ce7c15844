// Stand-in for the Promises library (Promises): Promise<T>, settled once, and Deferred<T>, which settles it.
using System;
using System.Collections;
using System.Threading.Tasks;

namespace Promises
{
    /// <summary>
    /// Pending until fulfilled or failed, once. A handler added to an already settled promise runs
    /// at once; otherwise handlers run on the thread that settles it.
    /// </summary>
    public class Promise<T>
    {
        public delegate void Fulfilled(T result);
        public delegate void Failed(Exception error);
        public delegate void Progressed(float progress);

        readonly object _lock = new object();
        PromiseState _state;
        T _result;
        Exception _error;
        float _progress;
        Fulfilled _onFulfilled;
        Failed _onFailed;
        Progressed _onProgressed;

        public PromiseState state
        {
            get
            {
                lock (_lock)
                {
                    return _state;
                }
            }
        }

        /// <summary>
        /// From 0 to 1; a fulfilled promise is at 1.
        /// </summary>
        public float progress
        {
            get
            {
                lock (_lock)
                {
                    return _progress;
                }
            }
        }

        public event Fulfilled OnFulfilled
        {
            add
            {
                bool settled;
                lock (_lock)
                {
                    settled = _state == PromiseState.Fulfilled;
                    if (!settled)
                    {
                        _onFulfilled += value;
                    }
                }
                if (settled && value != null)
                {
                    value(_result);
                }
            }
            remove
            {
                lock (_lock)
                {
                    _onFulfilled -= value;
                }
            }
        }

        public event Failed OnFailed
        {
            add
            {
                bool settled;
                lock (_lock)
                {
                    settled = _state == PromiseState.Failed;
                    if (!settled)
                    {
                        _onFailed += value;
                    }
                }
                if (settled && value != null)
                {
                    value(_error);
                }
            }
            remove
            {
                lock (_lock)
                {
                    _onFailed -= value;
                }
            }
        }

        public event Progressed OnProgressed
        {
            add
            {
                lock (_lock)
                {
                    _onProgressed += value;
                }
            }
            remove
            {
                lock (_lock)
                {
                    _onProgressed -= value;
                }
            }
        }

        /// <summary>
        /// The callbacks run on the main thread; see PromiseService.AddPromise.
        /// </summary>
        public Promise<T> QueueOnMainThread(Fulfilled onFulfilled, Failed onFailed = null, Progressed onProgressed = null)
        {
            PromiseService.AddPromise(this, onFulfilled, onFailed, onProgressed);
            return this;
        }

        /// <summary>
        /// Ignored once settled or when the progress is unchanged.
        /// </summary>
        protected void SetProgress(float progress)
        {
            Progressed handlers;
            lock (_lock)
            {
                if (_state != PromiseState.Unfulfilled || progress == _progress)
                {
                    return;
                }
                _progress = progress;
                handlers = _onProgressed;
            }
            if (handlers != null)
            {
                handlers(progress);
            }
        }

        protected void SetFulfilled(T result)
        {
            SetProgress(1f);
            Fulfilled handlers;
            lock (_lock)
            {
                if (_state != PromiseState.Unfulfilled)
                {
                    return;
                }
                _result = result;
                _state = PromiseState.Fulfilled;
                handlers = _onFulfilled;
                Forget();
            }
            if (handlers != null)
            {
                handlers(result);
            }
        }

        protected void SetFailed(Exception error)
        {
            Failed handlers;
            lock (_lock)
            {
                if (_state != PromiseState.Unfulfilled)
                {
                    return;
                }
                _error = error;
                _state = PromiseState.Failed;
                handlers = _onFailed;
                Forget();
            }
            if (handlers != null)
            {
                handlers(error);
            }
        }

        void Forget()
        {
            _onFulfilled = null;
            _onFailed = null;
            _onProgressed = null;
        }
    }

    /// <summary>
    /// The promise together with the means to settle it. RunAsync runs action on a worker thread,
    /// or coroutine on the main thread, and settles with the outcome.
    /// </summary>
    public class Deferred<T> : Promise<T>
    {
        public Func<T> action;
        public Func<IEnumerator> coroutine;

        public Promise<T> promise
        {
            get { return this; }
        }

        public Promise<T> RunAsync()
        {
            if (action != null)
            {
                Task.Run(new Action(RunAction));
            }
            else if (coroutine != null)
            {
                MainThreadDispatcher.Init();
                MainThreadDispatcher.Dispatch(() => MainThreadDispatcher.instance.StartCoroutine(RunCoroutine()));
            }
            return this;
        }

        public void Fulfill(T result)
        {
            SetFulfilled(result);
        }

        public void Fail(Exception error)
        {
            SetFailed(error);
        }

        public void Progress(float progress)
        {
            SetProgress(progress);
        }

        void RunAction()
        {
            T result;
            try
            {
                result = action();
            }
            catch (Exception e)
            {
                Fail(e);
                return;
            }
            Fulfill(result);
        }

        /// <summary>
        /// The coroutine's last yielded value is the result.
        /// </summary>
        IEnumerator RunCoroutine()
        {
            var routine = new Coroutine<T>();
            routine.coroutine = MainThreadDispatcher.instance.StartCoroutine(routine.WrapRoutine(coroutine()));
            yield return routine.coroutine;
            T result;
            try
            {
                result = routine.returnValue;
            }
            catch (Exception e)
            {
                Fail(e);
                yield break;
            }
            Fulfill(result);
        }
    }
}
