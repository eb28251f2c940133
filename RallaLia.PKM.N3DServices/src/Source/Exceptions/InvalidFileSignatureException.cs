using System;

namespace RallaLia.PKM.N3DServices.Source.Exceptions
{
	/// <summary>
	/// Thrown when a downloaded file does not start with the signature its type must have (for
	/// example an error page served in place of a model file).
	/// </summary>
	[Serializable]
	public class InvalidFileSignatureException : Exception
	{
		private const string MessageFormat = "The file '{0}' is not a valid file of its type.";

		public InvalidFileSignatureException(string filePath)
			: base(string.Format(MessageFormat, filePath))
		{
		}

		protected InvalidFileSignatureException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
	}
}
