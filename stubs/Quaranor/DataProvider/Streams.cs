// Stand-in for the engine's native file streams (ZipfileIStream, ZipfileOStream, WinfileIStream,
// WinfileOStream): reading from and writing to .NET streams.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Quaranor.DataProvider
{
	/// <summary>
	/// Input over a .NET stream; it reports its end once a read comes back short.
	/// </summary>
	internal class StreamIStream : IStream
	{
		private Stream m_stream;
		private int m_readCount;
		private int m_position;
		private bool m_eof;
		private bool m_hasFailed;

		internal StreamIStream(Stream stream)
		{
			m_stream = stream;
		}

		public override void Close()
		{
			if (m_stream != null)
			{
				m_stream.Close();
				m_stream = null;
			}
		}

		public override bool Eof()
		{
			return m_eof || m_stream == null;
		}

		public override bool HasFailed()
		{
			return m_hasFailed;
		}

		public override unsafe int ReadRaw(byte* buffer, int count)
		{
			m_readCount = 0;
			if (m_stream == null || count <= 0)
			{
				return 0;
			}
			try
			{
				byte[] managed = new byte[count];
				int read;
				while (m_readCount < count && (read = m_stream.Read(managed, m_readCount, count - m_readCount)) > 0)
				{
					m_readCount += read;
				}
				Marshal.Copy(managed, 0, (IntPtr)buffer, m_readCount);
			}
			catch (IOException)
			{
				m_hasFailed = true;
			}
			m_eof = m_readCount < count;
			m_position += m_readCount;
			return m_readCount;
		}

		public override int ReadCount()
		{
			return m_readCount;
		}

		public override void Skip(int count)
		{
			byte[] ignored = new byte[Math.Max(0, count)];
			m_readCount = (m_stream == null) ? 0 : m_stream.Read(ignored, 0, ignored.Length);
			m_eof = m_readCount < count;
			m_position += m_readCount;
		}

		public override int Tell()
		{
			return m_position;
		}
	}

	internal class ZipfileIStream : StreamIStream
	{
		internal ZipfileIStream(Stream data) : base(data)
		{
		}
	}

	internal class WinfileIStream : StreamIStream
	{
		internal WinfileIStream(string fileName) : base(File.OpenRead(fileName))
		{
		}
	}

	/// <summary>
	/// Output into a .NET stream.
	/// </summary>
	internal class WinfileOStream : OStream
	{
		private Stream m_stream;
		private bool m_hasFailed;

		internal WinfileOStream(string fileName)
		{
			m_stream = File.Create(fileName);
		}

		public override void Close()
		{
			if (m_stream != null)
			{
				m_stream.Close();
				m_stream = null;
			}
		}

		public override bool HasFailed()
		{
			return m_hasFailed;
		}

		public override unsafe void WriteRaw(byte* buffer, int count)
		{
			if (m_stream == null)
			{
				m_hasFailed = true;
				return;
			}
			byte[] managed = new byte[count];
			Marshal.Copy((IntPtr)buffer, managed, 0, count);
			m_stream.Write(managed, 0, count);
		}
	}

	/// <summary>
	/// Output gathered in memory and put into the archive when closed.
	/// </summary>
	internal class ZipfileOStream : OStream
	{
		private readonly string m_archivePath;
		private readonly string m_subPath;
		private readonly bool m_store;
		private MemoryStream m_data = new MemoryStream();
		private bool m_hasFailed;

		internal ZipfileOStream(string archivePath, string subPath, bool store)
		{
			m_archivePath = archivePath;
			m_subPath = subPath;
			m_store = store;
		}

		public override void Close()
		{
			if (m_data == null)
			{
				return;
			}
			try
			{
				ZipStore.Write(m_archivePath, m_subPath, m_data.GetBuffer(), (int)m_data.Length, m_store);
			}
			catch (IOException)
			{
				m_hasFailed = true;
				throw new Exceptions.CannotWriteFile();
			}
			finally
			{
				m_data = null;
			}
		}

		public override bool HasFailed()
		{
			return m_hasFailed;
		}

		public override unsafe void WriteRaw(byte* buffer, int count)
		{
			if (m_data == null)
			{
				m_hasFailed = true;
				return;
			}
			byte[] managed = new byte[count];
			Marshal.Copy((IntPtr)buffer, managed, 0, count);
			m_data.Write(managed, 0, count);
		}
	}
}
