/*
 * String-keyed bag of object arguments that can be added, popped by key and reset.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public interface ICommonArgs
    {
		Dictionary<string, object> args { get; set; }

		void AddArg(string key, object value);

		object PopArg(string key);

		void Reset();
    }
}
