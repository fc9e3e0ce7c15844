/*
 * Error record with a numeric code and a message; the empty constructor leaves msg null and code
 * 0.
 */
using UnityEngine;

namespace EvleRix.Data
{
	public class Error {
		public int code;
		public string msg;

		public Error (int errorCode, string errorMessage) {
			code = errorCode;
			msg = errorMessage;
		}

		public Error () {
		}
	}
}
