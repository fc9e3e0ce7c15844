// Stand-in for StrangeIoC (strange.extensions.signal.api): IBaseSignal, the untyped view of a signal.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.api
{
    public interface IBaseSignal
    {
        void Dispatch(object[] args);

        void AddListener(Action<IBaseSignal, object[]> callback);

        void RemoveListener(Action<IBaseSignal, object[]> callback);

        /// <summary>
        /// The declared payload types, in order.
        /// </summary>
        List<Type> GetTypes();
    }
}
