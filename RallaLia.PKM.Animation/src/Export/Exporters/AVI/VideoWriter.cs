/*
 * Writes an uncompressed AVI file in one pass. SetupRenderEngine stores the frame size, rate,
 * length and bit depth. RenderToAvi then writes the headers, fills each frame by raising
 * RenderFrame on a black bitmap, copies its rows into a '00db' chunk, appends the index, and seeks
 * back to fill in the two sizes it first wrote as zero. CancelRendering sets a flag that the loop
 * checks before each frame; a cancelled file stays open until ReleaseComObjects or Dispose closes
 * it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Animation.Export.Exporters.AVI
{
	/// <summary>Asks for the picture of one frame: draw it into the given bitmap.</summary>
	public delegate void RenderFrameEventHandler(object sender, RenderFrameEventArgs arguments);

	/// <summary>
	/// Writes an uncompressed AVI file (RIFF 'AVI ', one video stream of bottom-up DIB frames,
	/// an idx1 index), asking for each frame's picture through <see cref="RenderFrame"/>.
	/// Frame n (from 1) shows time n / frame rate. Sound is not written.
	/// </summary>
	public class VideoWriter : IDisposable
	{
		public enum RenderState
		{
			Normal,
			Cancelled,
			ErrorAborted
		}

		private int m_Width;
		private int m_Height;
		private int m_FrameRate;
		private int m_BitCount;
		private TimeSpan m_TotalTime;
		/// <summary>
		/// Volatile, so the loop reads the flag anew before each frame even when it is set from
		/// another thread.
		/// </summary>
		private volatile bool m_Cancel;
		private FileStream m_Stream;

		public event RenderFrameEventHandler RenderFrame;

		public void SetupRenderEngine(int width, int height, int frameRate, TimeSpan totalTime,
			DirectShowInterop.BitCount bitCount, ISoundManager sounds)
		{
			Precondition.ArgumentRange(width > 0 && height > 0, "size");
			Precondition.ArgumentRange(frameRate > 0, "frameRate");
			m_Width = width;
			m_Height = height;
			m_FrameRate = frameRate;
			m_TotalTime = totalTime;
			m_BitCount = (int)bitCount;
			// Clearing the flag lets a writer be set up and rendered again after a cancel.
			m_Cancel = false;
		}

		/// <summary>Renders every frame into the file; Cancelled when CancelRendering came first.</summary>
		public RenderState RenderToAvi(string fileName)
		{
			Precondition.Check(m_FrameRate > 0, "SetupRenderEngine first.");
			// Integer division: at 25 fps a frame is 400,000 ticks, and at 30 fps it is 333,333. A
			// 10 s animation at 25 fps gives 250 frames, and a zero length still gives one frame.
			long frameTicks = TimeSpan.TicksPerSecond / m_FrameRate;
			int frames = (int)Math.Max(1, m_TotalTime.Ticks / frameTicks);
			// Each row is padded up to a multiple of 4 bytes: 101 pixels at 24 bits is 303 bytes,
			// which rounds to 304.
			int stride = ((m_Width * m_BitCount / 8) + 3) & ~3;
			int frameSize = stride * m_Height;
			PixelFormat format = m_BitCount == 32 ? PixelFormat.Format32bppRgb : PixelFormat.Format24bppRgb;

			m_Stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
			BinaryWriter w = new BinaryWriter(m_Stream, Encoding.ASCII);
			// The RIFF size is written as 0 here and patched at the end, once the file length is
			// known.
			w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(0); w.Write(Encoding.ASCII.GetBytes("AVI "));
			// The hdrl size adds the 'hdrl' tag, the avih chunk (8+56), the strl list header (12),
			// the strh chunk (8+56) and the strf chunk (8+40).
			w.Write(Encoding.ASCII.GetBytes("LIST")); w.Write(4 + 64 + 12 + 64 + 48); w.Write(Encoding.ASCII.GetBytes("hdrl"));
			// Main header.
			w.Write(Encoding.ASCII.GetBytes("avih")); w.Write(56);
			// Microseconds per frame, then bytes per second as one frame's data times the rate.
			w.Write(1000000 / m_FrameRate); w.Write(frameSize * m_FrameRate); w.Write(0);
			w.Write(0x10); w.Write(frames); w.Write(0); w.Write(1); w.Write(frameSize);
			w.Write(m_Width); w.Write(m_Height); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
			// Stream header and format.
			w.Write(Encoding.ASCII.GetBytes("LIST")); w.Write(4 + 64 + 48); w.Write(Encoding.ASCII.GetBytes("strl"));
			w.Write(Encoding.ASCII.GetBytes("strh")); w.Write(56);
			w.Write(Encoding.ASCII.GetBytes("vids")); w.Write(Encoding.ASCII.GetBytes("DIB "));
			w.Write(0); w.Write((short)0); w.Write((short)0); w.Write(0);
			// Scale 1 and rate m_FrameRate give the stream's frames per second; the length is the
			// frame count.
			w.Write(1); w.Write(m_FrameRate); w.Write(0); w.Write(frames); w.Write(frameSize); w.Write(-1); w.Write(0);
			w.Write((short)0); w.Write((short)0); w.Write((short)m_Width); w.Write((short)m_Height);
			w.Write(Encoding.ASCII.GetBytes("strf")); w.Write(40);
			// A positive height in this bitmap header marks the frames as bottom-up, matching the
			// row order written below.
			w.Write(40); w.Write(m_Width); w.Write(m_Height); w.Write((short)1); w.Write((short)m_BitCount);
			w.Write(0); w.Write(frameSize); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
			// Frames.
			long moviStart = m_Stream.Position;
			// The size is written as 0 and patched after the frames; moviStart keeps this list's
			// offset for that.
			w.Write(Encoding.ASCII.GetBytes("LIST")); w.Write(0); w.Write(Encoding.ASCII.GetBytes("movi"));
			byte[] row = new byte[stride];
			for (int i = 1; i <= frames; i++)
			{
				if (m_Cancel)
				{
					return RenderState.Cancelled;
				}
				// A fresh bitmap per frame, cleared to black, so a frame with no RenderFrame
				// handler comes out black.
				using (Bitmap bitmap = new Bitmap(m_Width, m_Height, format))
				{
					using (Graphics graphics = Graphics.FromImage(bitmap))
					{
						graphics.Clear(Color.Black);
						if (RenderFrame != null)
						{
							// Frame i is asked for the time of i frame periods, so the first frame
							// is one period in, not at zero.
							RenderFrame(this, new RenderFrameEventArgs(TimeSpan.FromTicks(frameTicks * i), m_Width, m_Height, bitmap, graphics));
						}
					}
					w.Write(Encoding.ASCII.GetBytes("00db")); w.Write(frameSize);
					BitmapData data = bitmap.LockBits(new Rectangle(0, 0, m_Width, m_Height), ImageLockMode.ReadOnly, format);
					try
					{
						// DIB rows go bottom-up.
						for (int y = m_Height - 1; y >= 0; y--)
						{
							// Copies at most stride bytes of bitmap row y; any bytes of the buffer
							// past that count keep what they held before.
							System.Runtime.InteropServices.Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), row, 0, Math.Min(stride, Math.Abs(data.Stride)));
							w.Write(row);
						}
					}
					finally
					{
						bitmap.UnlockBits(data);
					}
				}
			}
			long moviEnd = m_Stream.Position;
			// Index: one entry per frame, offsets from the 'movi' tag.
			w.Write(Encoding.ASCII.GetBytes("idx1")); w.Write(frames * 16);
			for (int i = 0; i < frames; i++)
			{
				// Offsets count from the 'movi' tag: frame 0's chunk starts 4 bytes after it, and
				// each later chunk starts 8 + frameSize further on.
				w.Write(Encoding.ASCII.GetBytes("00db")); w.Write(0x10); w.Write(4 + i * (8 + frameSize)); w.Write(frameSize);
			}
			long end = m_Stream.Position;
			// The RIFF size excludes its own tag and size field, hence end - 8; the movi size
			// likewise excludes the LIST tag and its size field.
			m_Stream.Position = 4; w.Write((int)(end - 8));
			m_Stream.Position = moviStart + 4; w.Write((int)(moviEnd - moviStart - 8));
			w.Flush();
			m_Stream.Close();
			m_Stream = null;
			return RenderState.Normal;
		}

		public void CancelRendering()
		{
			m_Cancel = true;
		}

		/// <summary>Closes the file when rendering stopped early.</summary>
		public void ReleaseComObjects(bool final)
		{
			// Only a file left open by a cancelled render is still held here; after a normal
			// render m_Stream is already null, so this does nothing.
			if (m_Stream != null)
			{
				m_Stream.Close();
				m_Stream = null;
			}
		}

		public void Dispose()
		{
			ReleaseComObjects(true);
		}
	}
}
