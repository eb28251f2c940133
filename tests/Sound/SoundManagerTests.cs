/*
 * Tests SoundManager, which keeps sounds keyed by the animation time they start at.
 * DetermineActionAtCurrentTime, given a current time and an animation, decides whether each sound
 * plays, and durations are computed for WAV and MP3 files. Audio files are written to the temp
 * folder with BinaryWriter. Animations are fakes that answer only Count, the indexer, Time and
 * HasAcknowledgeableCallouts. Player state is read through reflection from the private
 * m_MediaPlayers dictionary, keyed by start time.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.Sound;
using RallaLia.Tests.FlowsCore;
using Xunit;

namespace RallaLia.Tests.Sound
{
    public class SoundManagerTests
    {
        private static string WriteFile(string extension, Action<BinaryWriter> write)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
            using (var writer = new BinaryWriter(File.Create(path))) write(writer);
            return path;
        }

        /// <summary>8 kHz mono 8-bit PCM lasting the given seconds.</summary>
        internal static string WriteWave(int seconds)
        {
            return WriteFile(".wav", w =>
            {
                // At 8 kHz, mono and 8 bits, there are 8000 bytes per second, so 1 second needs
                // 8000 bytes.
                int dataSize = 8000 * seconds;
                // The RIFF size 36 + dataSize counts everything after that field: 4 bytes for
                // "WAVE", 24 for the fmt chunk and 8 for the data chunk header.
                w.Write("RIFF".ToCharArray()); w.Write(36 + dataSize); w.Write("WAVE".ToCharArray());
                // In the fmt chunk, 16 is the chunk size, then come format 1 (PCM) and 1 channel,
                // followed by the sample rate 8000, byte rate 8000, block align 1 and 8 bits.
                w.Write("fmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
                w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
                w.Write("data".ToCharArray()); w.Write(dataSize); w.Write(new byte[dataSize]);
            });
        }

        /// <summary>A key frame per time; the first has callouts to acknowledge.</summary>
        private static IKeyFrameDictionary Animation(params double[] seconds)
        {
            return Fake<IKeyFrameDictionary>.Create((name, args) =>
            {
                if (name == "get_Count") return seconds.Length;
                if (name != "get_Item") return null;
                // An int argument is an index into seconds, while a TimeSpan argument is returned
                // as the frame's own time.
                TimeSpan time = args[0] is int ? TimeSpan.FromSeconds(seconds[(int)args[0]]) : (TimeSpan)args[0];
                return Fake<IKeyFrame>.Create((member, _) =>
                    member == "get_Time" ? time
                    : member == "get_HasAcknowledgeableCallouts" ? (object)(time == TimeSpan.FromSeconds(seconds[0]))
                    : null);
            });
        }

        private static int PlayerState(SoundManager manager, TimeSpan startTime, out double position)
        {
            var players = (IDictionary)typeof(SoundManager)
                .GetField("m_MediaPlayers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            var player = (QuartzInterop.FilgraphManagerClass)players[startTime];
            int state = 0;
            // GetState reports 0 for stopped and 2 for running, as DirectShow filter graph states.
            // The first argument is a timeout of 0.
            player.GetState(0, ref state);
            position = player.CurrentPosition;
            return state;
        }

        [Fact]
        public void SoundTiedToAKeyFramePlaysWhileTheAnimationIsInItsRange()
        {
            var manager = new SoundManager(true);
            TimeSpan start = TimeSpan.FromSeconds(2);
            manager.Add(start, WriteWave(1));
            Assert.Equal(TimeSpan.FromSeconds(1), manager.GetAudioDuration(start));
            IKeyFrameDictionary animation = Animation(2, 5);
            double position;

            // At 1 s the animation is before the key frame at 2 s, so the sound stays stopped.
            manager.DetermineActionAtCurrentTime(TimeSpan.FromSeconds(1), animation);
            Assert.Equal(0, PlayerState(manager, start, out position));

            manager.DetermineActionAtCurrentTime(TimeSpan.FromSeconds(2.5), animation);
            Assert.Equal(2, PlayerState(manager, start, out position));
            // At 2.5 s the sound is running about 0.5 s in. The range up to 0.9 allows for
            // playback start-up delay.
            Assert.InRange(position, 0.5, 0.9);

            manager.StopSound(start);
            Assert.Equal(0, PlayerState(manager, start, out position));
        }

        [Fact]
        public void SoundIsHeldBackOnceTheNextKeyFrameIsPassedWhileCalloutsWait()
        {
            var manager = new SoundManager(true);
            TimeSpan start = TimeSpan.FromSeconds(2);
            manager.Add(start, WriteWave(3));
            double position;

            // In Animation(2, 3) the sound's own frame at 2 has callouts, and 3.5 s is past the
            // next frame at 3, so the sound is held back.
            manager.DetermineActionAtCurrentTime(TimeSpan.FromSeconds(3.5), Animation(2, 3));
            Assert.Equal(0, PlayerState(manager, start, out position));

            // In Animation(1, 2, 3) only the frame at 1 has callouts, so the 3-second sound
            // starting at 2 plays at 3.5 s.
            manager.DetermineActionAtCurrentTime(TimeSpan.FromSeconds(3.5), Animation(1, 2, 3));
            Assert.Equal(2, PlayerState(manager, start, out position));
        }

        [Fact]
        public void Mp3DurationIsTheSumOfItsFrames()
        {
            // MPEG-1 layer III, 128 kbit/s, 44.1 kHz: 417-byte frames of 417 * 8 / 128 ms each.
            string path = WriteFile(".mp3", w =>
            {
                w.Write(new byte[] { 0x49, 0x44 });
                // Ten frames, each a 4-byte header and 413 zero bytes, make 417 bytes each.
                for (int i = 0; i < 10; i++) { w.Write(new byte[] { 0xFF, 0xFB, 0x90, 0x00 }); w.Write(new byte[413]); }
            });
            var manager = new SoundManager(true);

            manager.Add(TimeSpan.Zero, path);

            // Each frame lasts 417 * 8 / 128 = 26.06 ms, so ten frames give about 260.6 ms.
            Assert.InRange(manager.GetAudioDuration(TimeSpan.Zero).Value.TotalMilliseconds, 260, 261);
        }
    }
}
