// Stands in for Xamarin.Android's Android.Media.SoundPool: short sounds loaded into memory and played on
// streams. A sound loads when its bytes are a WAV file; its streams play silence until paused or
// stopped, at most maxStreams at once (a new one stops the oldest). The streams started and playing on
// this thread are counted.
using System;
using System.Collections.Generic;
using System.Linq;
using Java.IO;

namespace Android.Media
{
    /// <summary>A pool of sounds and the streams playing them.</summary>
    public class SoundPool : IDisposable
    {
        [ThreadStatic]
        private static int plays;

        [ThreadStatic]
        private static int playing;

        private int maxStreams;
        private int lastSoundId;
        private int lastStreamId;
        private Dictionary<int, bool> sounds = new Dictionary<int, bool>();
        private Dictionary<int, bool> streams = new Dictionary<int, bool>();

        /// <summary>Initializes a new instance of the <see cref="SoundPool"/> class.</summary>
        public SoundPool(int maxStreams, Stream streamType, int srcQuality)
        {
            this.maxStreams = maxStreams;
        }

        /// <summary>Gets the number of streams started on this thread.</summary>
        public static int Plays
        {
            get { return plays; }
        }

        /// <summary>Gets the number of streams playing (started, neither paused nor stopped) on this thread.</summary>
        public static int Playing
        {
            get { return playing; }
        }

        /// <summary>Loads the sound held in a region of a file; returns its id. It plays only if the region is a WAV file.</summary>
        public int Load(FileDescriptor fd, long offset, long length, int priority)
        {
            var bytes = new byte[length];
            using (var file = System.IO.File.OpenRead(fd.Path))
            {
                file.Position = offset;
                file.ReadExactly(bytes);
            }

            string riff = System.Text.Encoding.ASCII.GetString(bytes, 0, Math.Min(12, bytes.Length));
            this.sounds[++this.lastSoundId] = riff.StartsWith("RIFF") && riff.EndsWith("WAVE");
            return this.lastSoundId;
        }

        /// <summary>Unloads a sound.</summary>
        public bool Unload(int soundID)
        {
            return this.sounds.Remove(soundID);
        }

        /// <summary>Starts a stream of a sound; returns its id, or 0 if the sound is not loaded.</summary>
        public int Play(int soundID, float leftVolume, float rightVolume, int priority, int loop, float rate)
        {
            bool loaded;
            if (!this.sounds.TryGetValue(soundID, out loaded) || !loaded)
            {
                return 0;
            }

            if (this.streams.Count == this.maxStreams)
            {
                this.Stop(this.streams.Keys.Min());
            }

            this.streams[++this.lastStreamId] = true;
            plays++;
            playing++;
            return this.lastStreamId;
        }

        /// <summary>Pauses a stream.</summary>
        public void Pause(int streamID)
        {
            bool isPlaying;
            if (this.streams.TryGetValue(streamID, out isPlaying) && isPlaying)
            {
                this.streams[streamID] = false;
                playing--;
            }
        }

        /// <summary>Stops a stream.</summary>
        public void Stop(int streamID)
        {
            bool isPlaying;
            if (this.streams.TryGetValue(streamID, out isPlaying))
            {
                this.streams.Remove(streamID);
                playing -= isPlaying ? 1 : 0;
            }
        }

        /// <summary>Releases the pool, stopping its streams.</summary>
        public void Dispose()
        {
            playing -= this.streams.Values.Count(isPlaying => isPlaying);
            this.streams.Clear();
            this.sounds.Clear();
        }
    }
}
