using System;
using System.IO;

using Quaranor.DataProvider;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.KnowledgeFolder
{
	/// <summary>
	/// This adapter class exposes a stream compatible with the .NET 
	/// framework.  It wraps an existing Quaranor.OStream object.
	/// </summary>
	public class OutputStreamAdapter : Stream
	{
		#region Data Members

		/// <summary>
		/// Underlying Quaranor output stream objects
		/// </summary>
		private OStream m_P3OutputStream;

		/// <summary>
		/// Keeps track of the number of bytes written so far
		/// </summary>
		private int m_BytesWritten;
		
		#endregion Data Members

		#region Stream Members

		/// <summary>
		/// Gets a value indicating whether the current stream supports reading.
		/// </summary>
		public override bool CanRead
		{
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether the current stream supports seeking.
		/// </summary>
		public override bool CanSeek
		{
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether the current stream supports writing. 
		/// </summary>
		public override bool CanWrite
		{
			// Turns false once Dispose has closed the wrapped stream.
			get { return (m_P3OutputStream != null); }
		}

		/// <summary>
		/// Gets the length in bytes of the stream.
		/// </summary>
		public override long Length
		{
			get { throw new NotSupportedException("Property OutputStreamAdapter.Length is not supported."); }
		}

		/// <summary>
		/// Gets or sets the position within the current stream.
		/// </summary>
		public override long Position
		{
			// Position is the total count passed to Write since construction, not a query of the
			// Quaranor stream. Example: writes of 4096 and 100 bytes give 4196.
			get { return m_BytesWritten; }

			set { throw new NotSupportedException("Setting OutputStreamAdapter.Position is not supported."); }
		}
		#endregion Stream Members

		/// <summary>
		/// Constructs from the P3 outpu stream object
		/// </summary>
		/// <param name="p3OutputStream">The output stream to be used when writing.</param>
		public OutputStreamAdapter(OStream p3OutputStream)
		{
			// Null is rejected up front; from here on the adapter owns the stream and closes it on
			// Dispose.
			Precondition.ArgumentNotNull(p3OutputStream, "p3OutputStream");

			m_P3OutputStream = p3OutputStream;
		}

		#region Stream Functions

		/// <summary>
		/// Clears all buffers for this stream and causes any buffered data to be written to the underlying device.
		/// </summary>
		public override void Flush()
		{
			// Do nothing, P3 output stream does not expose this kind of functionality.
		}


		/// <summary>
		/// Reads a sequence of bytes from the current stream and advances the position within 
		/// the stream by the number of bytes read.
		/// </summary>
		/// <param name="buffer">When this method returns, contains the specified byte array with the 
		/// values between offset and (offset + count - 1) replaced by the bytes read from the current source.</param>
		/// <param name="offset">The byte offset in array at which the read bytes will be placed.</param>
		/// <param name="count">The maximum number of bytes to read.</param>
		/// <returns>The total number of bytes read into the buffer. This might be less than the number of 
		/// bytes requested if that number of bytes are not currently available, or zero if the end of the 
		/// stream is reached.</returns>
		public override int Read(byte[] buffer, int offset, int count)
		{
			// This method makes no sense since this is an output stream
			throw new NotSupportedException("Method OutputStreamAdapter.Read is not supported.");
		}

		/// <summary>
		/// Sets the position within the current stream.
		/// </summary>
		/// <param name="offset">A byte offset relative to the origin parameter.</param>
		/// <param name="origin">A value of type SeekOrigin indicating the reference point 
		/// used to obtain the new position.</param>
		/// <returns>The new position within the current stream.</returns>
		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException("Method OutputStreamAdapter.Seek is not supported.");
		}

		/// <summary>
		/// Sets the length of the current stream.
		/// </summary>
		/// <param name="value">The desired length of the current stream in bytes.</param>
		public override void SetLength(long value)
		{
			throw new NotSupportedException("Method OutputStreamAdapter.SetLength is not supported.");
		}

		/// <summary>
		/// Writes a sequence of bytes to the current stream and advances the current 
		/// position within this stream by the number of bytes written.
		/// </summary>
		/// <param name="buffer">An array of bytes. This method copies count bytes from buffer to the current stream.</param>
		/// <param name="offset">The byte offset in buffer at which to begin copying bytes to the current stream.</param>
		/// <param name="count">The number of bytes to be written to the current stream.</param>
		public override void Write(byte[] buffer, int offset, int count)
		{
			// The Quaranor Write takes no offset, so a slice that starts past index zero is first
			// copied into an array of exactly count bytes. Example: offset 8, count 16 copies
			// buffer[8..23].
			if( offset != 0 ) {
				// copy into temporary buffer and send it off
				byte[] temp = new byte[count];
				Array.Copy(buffer, offset, temp, 0, count);

				m_P3OutputStream.Write(temp, count);
			} else {
				// With offset zero the caller's buffer is passed directly; only its first count
				// bytes are written.
				m_P3OutputStream.Write(buffer, count);
			}
			// Keep track of how much we've written
			m_BytesWritten += count;
		}

		/// <summary>
		/// Stream.Close routes here through Dispose(true). The Quaranor stream is closed once and the
		/// field nulled, so a repeated Dispose leaves it alone.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (m_P3OutputStream != null)
			{
				m_P3OutputStream.Close();
				m_P3OutputStream = null;
			}
			base.Dispose(disposing);
		}

		#endregion Stream Functions
	}
}
