/*
 * Runs an enumerator step by step, yielding each of its values, and keeps the final value as a
 * typed result or the thrown exception, which is rethrown on read.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Promises
{
  public class Coroutine<T>
  {
    public UnityEngine.Coroutine coroutine;
    T _returnValue;
    Exception _exception;

    public T returnValue{
      get{
        if (_exception != null) {
          throw _exception;
        }
        return _returnValue;
      }
    }


    public IEnumerator WrapRoutine(IEnumerator routine){
      while (true) {
        try {
          if (!routine.MoveNext()) {
            // Once the routine has no more steps, the last value it yielded is cast to T and
            // becomes the result.
            _returnValue = (T)routine.Current;
            break;
          }
        } catch (Exception e) {
          _exception = e;
          break;
        }
        yield return routine.Current;
      }
    }
  }
}
