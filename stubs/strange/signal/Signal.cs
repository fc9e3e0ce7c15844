// Stand-in for StrangeIoC (strange.extensions.signal.impl): Signal and Signal<T1..T4>, typed dispatch and listeners.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
    public class Signal : BaseSignal
    {
        public void Dispatch()
        {
            // Here and in each typed signal below, typed listeners and those added through
            // IBaseSignal share one list and run in the order they were added. StrangeIoC differs:
            // a signal calls its typed listeners first and only then those added through
            // IBaseSignal.
            Dispatch(new object[0]);
        }

        public void AddListener(Action callback)
        {
            AddDelegate(callback);
        }

        public void RemoveListener(Action callback)
        {
            RemoveDelegate(callback);
        }

        protected override void Invoke(Delegate listener, object[] args)
        {
            var callback = listener as Action;
            if (callback != null)
            {
                callback();
            }
            else
            {
                base.Invoke(listener, args);
            }
        }
    }

    public class Signal<T1> : BaseSignal
    {
        public void Dispatch(T1 t1)
        {
            Dispatch(new object[] { t1 });
        }

        public void AddListener(Action<T1> callback)
        {
            AddDelegate(callback);
        }

        public void RemoveListener(Action<T1> callback)
        {
            RemoveDelegate(callback);
        }

        public override List<Type> GetTypes()
        {
            return new List<Type> { typeof(T1) };
        }

        protected override void Invoke(Delegate listener, object[] args)
        {
            var callback = listener as Action<T1>;
            if (callback != null)
            {
                callback((T1)args[0]);
            }
            else
            {
                base.Invoke(listener, args);
            }
        }
    }

    public class Signal<T1, T2> : BaseSignal
    {
        public void Dispatch(T1 t1, T2 t2)
        {
            Dispatch(new object[] { t1, t2 });
        }

        public void AddListener(Action<T1, T2> callback)
        {
            AddDelegate(callback);
        }

        public void RemoveListener(Action<T1, T2> callback)
        {
            RemoveDelegate(callback);
        }

        public override List<Type> GetTypes()
        {
            return new List<Type> { typeof(T1), typeof(T2) };
        }

        protected override void Invoke(Delegate listener, object[] args)
        {
            var callback = listener as Action<T1, T2>;
            if (callback != null)
            {
                callback((T1)args[0], (T2)args[1]);
            }
            else
            {
                base.Invoke(listener, args);
            }
        }
    }

    public class Signal<T1, T2, T3> : BaseSignal
    {
        public void Dispatch(T1 t1, T2 t2, T3 t3)
        {
            Dispatch(new object[] { t1, t2, t3 });
        }

        public void AddListener(Action<T1, T2, T3> callback)
        {
            AddDelegate(callback);
        }

        public void RemoveListener(Action<T1, T2, T3> callback)
        {
            RemoveDelegate(callback);
        }

        public override List<Type> GetTypes()
        {
            return new List<Type> { typeof(T1), typeof(T2), typeof(T3) };
        }

        protected override void Invoke(Delegate listener, object[] args)
        {
            var callback = listener as Action<T1, T2, T3>;
            if (callback != null)
            {
                callback((T1)args[0], (T2)args[1], (T3)args[2]);
            }
            else
            {
                base.Invoke(listener, args);
            }
        }
    }

    public class Signal<T1, T2, T3, T4> : BaseSignal
    {
        public void Dispatch(T1 t1, T2 t2, T3 t3, T4 t4)
        {
            Dispatch(new object[] { t1, t2, t3, t4 });
        }

        public override List<Type> GetTypes()
        {
            return new List<Type> { typeof(T1), typeof(T2), typeof(T3), typeof(T4) };
        }

        protected override void Invoke(Delegate listener, object[] args)
        {
            var callback = listener as Action<T1, T2, T3, T4>;
            if (callback != null)
            {
                callback((T1)args[0], (T2)args[1], (T3)args[2], (T4)args[3]);
            }
            else
            {
                base.Invoke(listener, args);
            }
        }
    }
}
