/*
 * A static stopwatch that writes to the log. Start records the start time; each Mark then logs the
 * time since the previous mark and since Start. Mark relies on Start having been called first.
 */
using System;
using Alsanor.ThreadSafe;
using Alsanor.Hex4;


namespace Alsanor.Utils
{
	public static class Timer
	{
		public static DateTime start { get; private set; }
		public static DateTime lastMark { get; private set; }
		public static int nMark { get; private set; }

		public static void Start()
		{
			// Both marks start at the same instant, so the first Mark's delta equals its total.
			lastMark = start = Time.Now();
			nMark = 0;
			Log.Info( "TIMER : START" );
		}

		public static void Mark( string message = "" )
		{
			var now = Time.Now();
			var delta = ( now - lastMark ) ;
			var total = ( now - start );
			lastMark = now;
			nMark ++;
			// An empty message becomes a numbered label, for example "MARK 3" on the third call.
			// Any other message is shown in brackets.
			message = message == string.Empty
				? "MARK " + nMark
				: " [" + message + "]";
			var result = string.Format( "TIMER : {0} = {1} ({2})", message, delta, total );
			Log.Info( result );
		}
	}
}
