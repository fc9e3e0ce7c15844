using UnityEngine;
using Promises;

namespace Promises {
  public static class PromiseExtensions {

    /// <summary>
    /// Adds a promise to the update queue in the PromiseService. The promise will be evaluated on the main thread.
    /// </summary>
    /// <param name="promise">Promise.</param>
    /// <param name="onFulfilled">On fulfilled.</param>
    /// <param name="onFailed">On failed.</param>
    /// <param name="onProgressed">On progressed.</param>
    public static Promise<T> QueueOnMainThread<T>(this Promise<T> promise, Promise<T>.Fulfilled onFulfilled, Promise<T>.Failed onFailed=null, Promise<T>.Progressed onProgressed=null) {
      PromiseService.AddPromise(promise, onFulfilled, onFailed, onProgressed);
      return promise;
    }
  }
}
