/*
 * Exception raised when a named configuration cannot be loaded; its message embeds the given name.
 */
using System;

namespace Alsanor.Services.Core.Exceptions
{
	public class SbsConfigNotFoundException : Exception
	{
		public SbsConfigNotFoundException(string configName) : 
		base(String.Format("The configuration {0} could not be loaded. It either does not exist, or the local version has an invalid signature", configName))
		{
		}
	}
}
