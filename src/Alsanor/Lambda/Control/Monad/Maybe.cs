/*
 * Holds an optional value as a presence flag plus the value. Return turns null into Nothing, while
 * Just marks even a null argument as present; ValueOr and Map branch on that flag.
 */
using System;

namespace Alsanor.Lambda.Control.Monad
{
    /// <summary>
    /// A value that may be absent. The default Maybe is Nothing.
    /// </summary>
    public struct Maybe<T>
    {
        private readonly bool _hasValue;
        private readonly T _value;

        internal Maybe(T value)
        {
            _hasValue = true;
            _value = value;
        }

        public T ValueOr(T defaultValue)
        {
            return _hasValue ? _value : defaultValue;
        }

        public Maybe<TResult> Map<TResult>(Func<T, TResult> map)
        {
            // The function runs only when a value is held, and its result is wrapped directly, so
            // a null result gives a present null, not Nothing.
            return _hasValue ? new Maybe<TResult>(map(_value)) : new Maybe<TResult>();
        }
    }

    public static class Maybe
    {
        /// <summary>
        /// Null gives Nothing.
        /// </summary>
        public static Maybe<T> Return<T>(T value)
        {
            return value == null ? new Maybe<T>() : new Maybe<T>(value);
        }

        public static Maybe<T> Just<T>(T value)
        {
            return new Maybe<T>(value);
        }

        public static Maybe<T> Nothing<T>()
        {
            return new Maybe<T>();
        }
    }
}
