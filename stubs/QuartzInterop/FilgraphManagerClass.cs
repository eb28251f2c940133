// Stand-in for DirectShow's filter graph manager (quartz.dll COM class FilgraphManager, as the
// interop assembly QuartzInterop exposes it). There is no audio device here: the graph plays
// silently, keeping its state (0 stopped, 1 paused, 2 running) and its position, which advances
// with the clock while running and stops at the end. The duration is read from a WAV file's
// header; other files (MP3...) report 0, having no decoder here.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace QuartzInterop
{
    public class FilgraphManagerClass
    {
        private const int StateStopped = 0;
        private const int StatePaused = 1;
        private const int StateRunning = 2;
        /// <summary>VFW_E_UNSUPPORTED_STREAM: the file's content cannot be rendered.</summary>
        private const int UnsupportedStream = unchecked((int)0x80040265);

        private readonly Stopwatch m_Clock = new Stopwatch();
        private int m_State = StateStopped;
        private double m_Position;
        private double m_Duration;

        public double Duration
        {
            get { return m_Duration; }
        }

        /// <summary>Seconds from the start of the file.</summary>
        public double CurrentPosition
        {
            get { return Math.Min(m_Position + m_Clock.Elapsed.TotalSeconds, m_Duration); }
            set
            {
                m_Position = Math.Max(0d, Math.Min(value, m_Duration));
                if (m_Clock.IsRunning) m_Clock.Restart(); else m_Clock.Reset();
            }
        }

        public void RenderFile(string strFilename)
        {
            if (!File.Exists(strFilename))
            {
                throw new COMException("File not found: " + strFilename, unchecked((int)0x80070002));
            }
            Stop();
            m_Position = 0d;
            m_Duration = ReadWaveDuration(strFilename);
        }

        public void Run()
        {
            m_State = StateRunning;
            m_Clock.Start();
        }

        public void Pause()
        {
            Hold(StatePaused);
        }

        public void Stop()
        {
            Hold(StateStopped);
        }

        public void GetState(int msTimeout, ref int pfs)
        {
            pfs = m_State;
        }

        private void Hold(int state)
        {
            m_Position = CurrentPosition;
            m_Clock.Reset();
            m_State = state;
        }

        /// <summary>
        /// A RIFF/WAVE file lasts its data chunk's size over the format chunk's bytes per second;
        /// a RIFF file lacking either chunk cannot be rendered.
        /// </summary>
        private static double ReadWaveDuration(string path)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                if (reader.BaseStream.Length < 12 || Tag(reader) != "RIFF")
                {
                    return 0d;
                }
                reader.ReadInt32();
                if (Tag(reader) != "WAVE")
                {
                    throw new COMException("Not a WAVE file: " + path, UnsupportedStream);
                }
                int byteRate = 0;
                while (reader.BaseStream.Length - reader.BaseStream.Position >= 8)
                {
                    string chunk = Tag(reader);
                    long size = reader.ReadUInt32();
                    long next = reader.BaseStream.Position + size + (size & 1);
                    if (chunk == "fmt " && size >= 16)
                    {
                        reader.ReadInt16();
                        reader.ReadInt16();
                        reader.ReadInt32();
                        byteRate = reader.ReadInt32();
                    }
                    else if (chunk == "data" && byteRate > 0)
                    {
                        return (double)size / byteRate;
                    }
                    reader.BaseStream.Position = next;
                }
                throw new COMException("No audio data in: " + path, UnsupportedStream);
            }
        }

        private static string Tag(BinaryReader reader)
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
        }
    }
}
