/*
 * Exception for a signature mismatch that keeps the file name, content and rejected signature in
 * public fields.
 */
using System;

namespace Alsanor.Services.Core.Exceptions
{
	public class SbsInvalidSignatureException : Exception
	{

		public string fileName;
		public string content;
		public string failedSignature;
		public SbsInvalidSignatureException(string fileName, string content, string failedSignature):base("The expected signature was invalid")
		{
			this.fileName = fileName;
			this.content = content;
			this.failedSignature = failedSignature;
		}
	}
}
