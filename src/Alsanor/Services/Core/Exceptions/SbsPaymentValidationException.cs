/*
 * Exception that passes a caller-supplied payment validation message to its base.
 */
using System;

namespace Alsanor.Services.Core.Exceptions
{
	public class SbsPaymentValidationException : Exception
	{
		public SbsPaymentValidationException(string errorMessage)
			: base(errorMessage)
		{
		}
	}
}
