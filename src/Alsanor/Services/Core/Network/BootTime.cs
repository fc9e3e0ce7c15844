using System;

namespace Alsanor.Services.Core.Network
{
	public static class BootTime
	{
		/// <summary>
		/// Milliseconds since the system started. Unlike the clock, it cannot be set back.
		/// </summary>
		public static long GetBootTime()
		{
			return Environment.TickCount64;
		}
	}
}
