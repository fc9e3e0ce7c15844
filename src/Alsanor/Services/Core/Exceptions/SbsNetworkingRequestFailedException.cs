/*
 * Exception wrapping a caller-supplied message for a failed SBS request.
 */
using System;

namespace Alsanor.Services.Core.Exceptions
{
	public class SbsNetworkingRequestFailedException : Exception
	{
		public SbsNetworkingRequestFailedException(string errorMessage) : base(errorMessage)
		{
		}
	}
}
