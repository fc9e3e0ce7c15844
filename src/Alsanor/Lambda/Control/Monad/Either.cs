/*
 * Holds one success or failure value, chosen by a flag. The static Either factory builds each case
 * and fills the unused slot with its default. From folds either case into a single result.
 */
using System;

namespace Alsanor.Lambda.Control.Monad
{
    /// <summary>
    /// A success value (left) or a failure value (right).
    /// </summary>
    public sealed class Either<TLeft, TRight>
    {
        private readonly bool _isSuccess;
        private readonly TLeft _success;
        private readonly TRight _failure;

        /// <summary>
        /// Internal, so code outside the assembly can only build instances through Success or
        /// Failure, which keep the flag and the filled slot in step.
        /// </summary>
        internal Either(bool isSuccess, TLeft success, TRight failure)
        {
            _isSuccess = isSuccess;
            _success = success;
            _failure = failure;
        }

        public bool IsSuccess()
        {
            return _isSuccess;
        }

        /// <summary>
        /// Only one function runs, chosen by the flag; a failure never calls fromSuccess.
        /// </summary>
        public TResult From<TResult>(Func<TLeft, TResult> fromSuccess, Func<TRight, TResult> fromFailure)
        {
            return _isSuccess ? fromSuccess(_success) : fromFailure(_failure);
        }
    }

    public static class Either
    {
        public static Either<TLeft, TRight> Success<TLeft, TRight>(TLeft value)
        {
            return new Either<TLeft, TRight>(true, value, default(TRight));
        }

        public static Either<TLeft, TRight> Failure<TLeft, TRight>(TRight value)
        {
            return new Either<TLeft, TRight>(false, default(TLeft), value);
        }
    }
}
