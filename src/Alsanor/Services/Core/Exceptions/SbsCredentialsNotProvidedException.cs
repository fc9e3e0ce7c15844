/*
 * Exception carrying a caller-supplied message about missing SBS credentials.
 */
using System;

namespace Alsanor.Services.Core.Exceptions
{
	class SbsCredentialsNotProvidedException : Exception
	{
		public SbsCredentialsNotProvidedException(string errorMessage) : base(errorMessage)
		{
		}
	}
}
