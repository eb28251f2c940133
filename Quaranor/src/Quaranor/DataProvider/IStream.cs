namespace Quaranor.DataProvider
{
	/// <summary>
	/// A file opened for reading from a Directory.
	/// </summary>
	public abstract class IStream
	{
		public abstract void Close();

		/// <summary>
		/// True once the end of the file has been reached.
		/// </summary>
		public abstract bool Eof();

		public abstract bool HasFailed();

		/// <summary>
		/// Reads up to count bytes into buffer and returns how many were read.
		/// </summary>
		public abstract unsafe int ReadRaw(byte* buffer, int count);

		/// <summary>
		/// Number of bytes the last read returned.
		/// </summary>
		public abstract int ReadCount();

		public abstract void Skip(int count);

		/// <summary>
		/// Position: bytes read or skipped so far.
		/// </summary>
		public abstract int Tell();

		/// <summary>
		/// Reads up to count bytes into the start of buffer and returns how many were read.
		/// </summary>
		public unsafe int Read(byte[] buffer, int count)
		{
			if (count <= 0)
			{
				return 0;
			}
			fixed (byte* p = buffer)
			{
				return ReadRaw(p, count);
			}
		}
	}

	/// <summary>
	/// A file opened for writing in a Directory; what is written is in the store once it is
	/// closed.
	/// </summary>
	public abstract class OStream
	{
		public abstract void Close();

		public abstract bool HasFailed();

		public abstract unsafe void WriteRaw(byte* buffer, int count);

		/// <summary>
		/// Writes the first count bytes of buffer.
		/// </summary>
		public unsafe void Write(byte[] buffer, int count)
		{
			if (count <= 0)
			{
				return;
			}
			fixed (byte* p = buffer)
			{
				WriteRaw(p, count);
			}
		}
	}
}
