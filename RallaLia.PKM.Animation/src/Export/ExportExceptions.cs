using System;

namespace RallaLia.PKM.Animation.Export
{
	/// <summary>
	/// Represents an error that occurs during an exporter's execution.
	/// </summary>
	public class ExportException : ApplicationException
	{
		/// <summary>
		/// Initializes a new instance of the ExportException class.
		/// </summary>
		public ExportException() : base("Export failed")
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the ExportException class with a specified error
		/// message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public ExportException(string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the ExportException class with a specified error
		/// message and a reference to the inner exception that is the cause of this
		/// exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current
		/// exception. If the innerException parameter is not a null reference (Nothing in
		/// Visual Basic), the current exception is raised in a catch block that handles
		/// the inner exception.</param>
		public ExportException(string message, Exception innerException) :
			base(message, innerException)
		{
		}
	}

	/// <summary>
	/// Indicates that an export was cancelled during execution.
	/// </summary>
	public class ExportCancelledException : ApplicationException
	{
		/// <summary>
		/// Initializes a new instance of the ExportCancelledException class.
		/// </summary>
		public ExportCancelledException() : base("Export cancelled")
		{
		}

		/// <summary>
		/// Initializes a new instance of the ExportCancelledException class with a
		/// specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public ExportCancelledException(string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the ExportCancelledException class with a
		/// specified error message and a reference to the inner exception that is the
		/// cause of this exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current
		/// exception. If the innerException parameter is not a null reference (Nothing in
		/// Visual Basic), the current exception is raised in a catch block that handles
		/// the inner exception.</param>
		public ExportCancelledException(string message, Exception innerException) :
			base(message, innerException)
		{
		}
	}
}
