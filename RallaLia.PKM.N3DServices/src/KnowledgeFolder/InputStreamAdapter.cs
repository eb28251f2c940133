using System;
using System.IO;

using Quaranor.DataProvider;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.KnowledgeFolder
{
	/// <summary>
	/// This adapter class exposes a stream compatible with the .NET 
	/// framework.  It wraps an existing Quaranor.IStream object.
	/// </summary>
	public class InputStreamAdapter : Stream
	{
		#region Data Members

		/// <summary>
		/// The wrapped Quaranor stream, set once by the constructor and nulled by Dispose; CanRead
		/// reports whether it is still held.
		/// </summary>
		private IStream m_P3InputStream;

		#endregion Data Members

		#region Stream Members

		/// <summary>
		/// Gets a value indicating whether the current stream supports reading.
		/// </summary>
		public override bool CanRead
		{
			// Turns false once Dispose has closed the wrapped stream.
			get { return (m_P3InputStream != null); }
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
			get { return false; }
		}

		/// <summary>
		/// Gets the length in bytes of the stream.
		/// </summary>
		public override long Length
		{
			get { throw new NotSupportedException("Method InputStreamAdapter.Length not supported."); }
		}

		/// <summary>
		/// Gets or sets the position within the current stream.
		/// </summary>
		public override long Position
		{
			// Position is read from the wrapped stream's Tell; it can be read but never set.
			get { return m_P3InputStream.Tell(); }

			set { throw new NotSupportedException("Setting InputStreamAdapter.Position not supported."); }
		}
		#endregion Stream Members

		/// <summary>
		/// Construcs the stream using the Quaranor InputStream object.
		/// </summary>
		/// <param name="p3InputStream">The stream to be used when reading.</param>
		public InputStreamAdapter(IStream p3InputStream)
		{
			Precondition.ArgumentNotNull(p3InputStream, "p3InputStream");

			m_P3InputStream = p3InputStream;
		}


		/// <summary>
		/// Clears all buffers for this stream and causes any buffered data to be written to the underlying device.
		/// </summary>
		public override void Flush()
		{
			// Flush throws rather than doing nothing, so code that flushes every stream it holds
			// must not be given this adapter.
			throw new NotSupportedException("Method InputStreamAdapter.Flush not supported.");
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
			int nRead = 0;

			// The Quaranor Read takes a buffer and a count but no offset, so a non-zero offset goes
			// through a temporary buffer of count bytes.
			if (offset != 0)
			{
				byte[] temp = new byte[count];

				nRead = m_P3InputStream.Read(temp, count);

				// Only the nRead bytes actually returned are copied. Example: offset 10, count 100
				// and 40 bytes read fill buffer[10..49] and leave the rest of the range untouched.
				Array.Copy(temp, 0, buffer, offset, nRead);
			}
			else
			{
				nRead = m_P3InputStream.Read(buffer, count);
			}

			return nRead;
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
			throw new NotSupportedException("Method InputStreamAdapter.Seek not supported.");
		}

		/// <summary>
		/// Sets the length of the current stream.
		/// </summary>
		/// <param name="value">The desired length of the current stream in bytes.</param>
		public override void SetLength(long value)
		{
			throw new NotSupportedException("Method InputStreamAdapter.SetLength not supported.");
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
			// This method makes no sense since this is an input stream
			throw new NotSupportedException("Method InputStreamAdapter.Write not supported.");
		}

		/// <summary>
		/// Stream.Close routes here through Dispose(true), so closing or disposing the adapter
		/// closes the Quaranor stream; whoever receives the adapter owns it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The stream is closed once and the field nulled, so a repeated Dispose or Close skips
			// Close.
			if (m_P3InputStream != null)
			{
				m_P3InputStream.Close();
				m_P3InputStream = null;
			}
			base.Dispose(disposing);
		}
	}
}
