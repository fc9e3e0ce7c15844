/*
 * Builds and combines promises through Deferred objects. All, Any and Collect attach handlers to
 * each input and drive one combined Deferred from them.
 */
using System;
using System.Collections;
using System.Threading;
using UnityEngine;

namespace Promises {
  public static class Promise {
    public static Promise<T> WithAction<T>(Func<T> action){
      var d = new Deferred<T>();
      d.action = action;
      return d.RunAsync();
    }

    public static Promise<T> WithCoroutine<T>(Func<IEnumerator> coroutine){
      var d = new Deferred<T>();
      d.coroutine = coroutine;
      return d.RunAsync();
    }

    /// <summary>
    /// Fulfills with the results in input order once every promise has fulfilled, and fails on the
    /// first failure. Progress is the average of the inputs, so inputs at 0.5 and 1.0 give 0.75.
    /// </summary>
    public static Promise<T[]> All<T>(params Promise<T>[] promises) {
      var combined = new Deferred<T[]>();
      var results = new T[promises.Length];
      var done = 0;

      float progress = 0;
      foreach (var p in promises) {
        progress += p.progress;
      }
      combined.Progress(progress / promises.Length);

      var promisesLength = promises.Length;
      for (int i = 0; i < promisesLength; i++) {
        // The index is copied so each handler writes into its own result slot instead of the
        // loop's final value.
        var localIndex = i;
        var promise = promises[localIndex];
        promise.OnFulfilled += result => {
          // Once the combined promise has left Pending, later results are ignored.
          if (combined.state == PromiseState.Pending) {
            results[localIndex] = result;
            Interlocked.Increment (ref done);
            if (done == promisesLength) {
              combined.Fulfill (results);
            }
          }
        };

        promise.OnFailed += error => {
          if (combined.state == PromiseState.Pending) {
            combined.Fail (error);
          }
        };

        promise.OnProgressed += progress1 => {
          if (combined.state == PromiseState.Pending) {
            float p = 0;
            foreach (var p1 in promises) {
              p += p1.progress;
            }
            combined.Progress (p / promisesLength);
          }
        };
      }

      return combined.promise;
    }


    /// <summary>
    /// Fulfills with the first result to arrive and fails with PromiseAnyException only after every
    /// input has failed. Progress is the highest input progress.
    /// </summary>
    public static Promise<T> Any<T>(params Promise<T>[] promises) {

      var combined = new Deferred<T>();
      var failed = 0;
      float progress = 0;
      foreach (var p in promises) {
        progress = Math.Max (progress, p.progress);
      }
      combined.Progress(progress);

      var promisesLength = promises.Length;
      for (int i = 0; i < promisesLength; i++) {
        var promise = promises[i];
        promise.OnFulfilled += result => {
          if (combined.state == PromiseState.Pending) {
            combined.Fulfill (result);
          }
        };

        promise.OnFailed += error => {
          if (combined.state == PromiseState.Pending) {
            Interlocked.Increment (ref failed);
            if (failed == promisesLength) {
              combined.Fail (new PromiseAnyException());
            }
          }
        };

        promise.OnProgressed += progress1 => {
          if (combined.state == PromiseState.Pending) {
            float p = 0;
            foreach (var p1 in promises) {
              p = Math.Max (p1.progress, p);
            }
            combined.Progress (p);
          }
        };
      }

      return combined.promise;
    }

    /// <summary>
    /// Creates a promise that is resolved when all promises are either resolved or rejected.
    /// </summary>
    /// <param name="promises">Promises.</param>
    public static Promise<object[]> Collect(params Promise<object>[] promises) {
      var combined = new Deferred<object[]>();
      var results = new object[promises.Length];
      var done = 0;

      float progress = 0;
      foreach (var p in promises) {
        progress += p.progress;
      }
      combined.Progress(progress / promises.Length);

      var promisesLength = promises.Length;
      for (int i = 0; i < promisesLength; i++) {
        var localIndex = i;
        var promise = promises[localIndex];
        // Fulfillment is not guarded by the state check, because this combined promise never
        // fails.
        promise.OnFulfilled += result => {
          results[localIndex] = result;
          Interlocked.Increment (ref done);
          if (done == promisesLength) {
            combined.Fulfill (results);
          }
        };

        // A failed input counts as progress 1 and as settled, and leaves its result slot at its
        // default null. Once all inputs settle, the combined promise still fulfills.
        promise.OnFailed += error => {
          float p = 0;
          foreach (var p1 in promises) {
            p += p1.state == PromiseState.Failed ? 1 : p1.progress;
          }
          combined.Progress (p / promisesLength);

          Interlocked.Increment (ref done);
          if (done == promisesLength) {
            combined.Fulfill (results);
          }
        };

        promise.OnProgressed += p2 => {
          float p = 0;
          foreach (var p1 in promises) {
            p += p1.state == PromiseState.Failed ? 1 : p1.progress;
          }
          combined.Progress (p /  promisesLength);
        };
      }

      return combined.promise;
    }
  }
}
