using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WaveEngine.Common.Media;
using Android.Media;
using Android.Content;

namespace WaveEngine.Adapter.Media
{
    /// <summary>
    /// Sound manager for Android.
    /// </summary>
    public class SoundManager : ISoundManager
    {
        private uint soundCount;
        private uint instanceCount;
        private Dictionary<int, List<SoundInstance>> references;
        
        private SoundPool soundPool;
        private Adapter adapter;

        /// <summary>
        /// Gets the sound handles.
        /// </summary>
        /// <value>The sound handles.</value>
        public Dictionary<uint, object> SoundHandles { get; private set; }

        /// <summary>
        /// Gets the instance handles.
        /// </summary>
        /// <value>The instance handles.</value>
        public Dictionary<uint, object> InstanceHandles { get; private set; }

        /// <summary>
        /// Maps the SoundPool stream ID to a platform-agnostic sound instance ID
        /// </summary>
        public Dictionary<int, int> StreamIDHandles { get; private set; }

        // In order to use uncompressed PCM files we have to ignore the extra header on WPK files.
        private readonly int wpkHeaderLength = 53;

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundManager"/> class.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public SoundManager(Adapter adapter)
        {
            this.adapter = adapter;

            // Up to 12 sounds can play at once on the music stream; the last argument is the
            // sample-rate conversion quality.
            this.soundPool = new SoundPool(12, Stream.Music, 0);
            this.soundCount = 0;
            this.instanceCount = 0;

            this.references = new Dictionary<int, List<SoundInstance>>();
            this.SoundHandles = new Dictionary<uint, object>();
            this.InstanceHandles = new Dictionary<uint, object>();
            this.StreamIDHandles = new Dictionary<int, int>();
        }

        /// <summary>
        /// Uploads the sound.
        /// </summary>
        /// <param name="sound">The sound.</param>
        public void UploadSound(SoundBase sound)
        {
            var fileDescriptor = default(Java.IO.FileDescriptor);

            long offset = 0;
            long length = 0;
            bool useAssetsFd = true;

            try
            {
                var assetDescriptor = adapter.Context.Assets.OpenFd(sound.Path);

                fileDescriptor = assetDescriptor.FileDescriptor;
                // The asset region is shifted by the header length so that playback starts at the
                // audio data, and the length shrinks by the same amount.
                offset = assetDescriptor.StartOffset + wpkHeaderLength;
                length = assetDescriptor.Length - wpkHeaderLength;
            }
            catch(Exception)
            {
                // Any failure to open the file as an asset sends the lookup to the saved-files
                // folder instead.
                useAssetsFd = false;
            }

            if (!useAssetsFd)
            {
                // Files that are not packaged are looked up under the app's isolated-storage
                // folder inside FilesDir.
                var filename = adapter.Context.FilesDir.Path + "/.config/.isolated-storage/" + sound.Path;
                var fileInputStream = new Java.IO.FileInputStream(filename);

                fileDescriptor = fileInputStream.FD;
                offset = wpkHeaderLength;
                // Available gives the bytes that can still be read, which is the whole file for a
                // stream that was just opened; for example, 1053 bytes give a length of 1000.
                length = fileInputStream.Available() - wpkHeaderLength;
            }
            
            // The last argument is the load priority.
            var soundId = this.soundPool.Load(fileDescriptor, offset, length, 1);

            // Handles start at 1 and are never reused, so 0 never names a loaded sound.
            this.soundCount++;
            sound.SoundHandle = this.soundCount;
            
            this.SoundHandles[this.soundCount] = soundId;
            // The instance list is keyed by the engine handle, not by the SoundPool id.
            this.references[(int)this.soundCount] = new List<SoundInstance>();
        }

        /// <summary>
        /// Just used for DEBUG purposes
        /// </summary>
        /// <param name="file"></param>
        /// <param name="n"></param>
        private void ListFiles(Java.IO.File file, int n)
        {
            // The built text is never written out, so this method has no visible effect.
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < n; ++i)
            {
                sb.Append("\t");
            }

            sb.Append("- " + file.Name);

            if (file.IsDirectory)
            {
                var files = file.ListFiles();

                foreach (var f in files)
                {
                    ListFiles(f, n + 1);
                }
            }
        }

        /// <summary>
        /// Uploads the sound.
        /// </summary>
        /// <param name="sound">The sound.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="sampleRate">The sample rate.</param>
        /// <param name="soundHandle">The sound handle.</param>
        /// <exception cref="System.InvalidOperationException">Not implemented</exception>
        public void UploadSound(SoundBase sound, global::System.IO.Stream stream, int sampleRate, out uint soundHandle)
        {
            throw new InvalidOperationException("Not implemented");
        }

        /// <summary>
        /// Destroys the sound.
        /// </summary>
        /// <param name="sound">The sound.</param>
        public void DestroySound(SoundBase sound)
        {
            // The lookup throws KeyNotFoundException if the sound was never uploaded or was
            // already destroyed.
            var soundId = (int)this.SoundHandles[sound.SoundHandle];
            this.soundPool.Unload(soundId);

            // Stop and destroy all the instances; the loop runs backwards because DestroyInstance
            // takes each one out of the list.
            for (int index = this.references[(int)sound.SoundHandle].Count - 1; index >= 0; index--)
            {
                // Each instance is stopped before it is destroyed, because StopInstance needs the
                // instance handle that DestroyInstance removes.
                this.StopInstance(this.references[(int)sound.SoundHandle][index]);
                this.DestroyInstance(this.references[(int)sound.SoundHandle][index]);
            }

            // Remove references and handles for destroyed sound instances.
            this.references.Remove((int)sound.SoundHandle);
            this.SoundHandles.Remove(sound.SoundHandle);
        }

        /// <summary>
        /// Creates the instance.
        /// </summary>
        /// <param name="sound">The sound.</param>
        /// <returns></returns>
        public SoundInstance CreateInstance(SoundBase sound)
        {
            this.instanceCount++;

            SoundInstance instanceCreated = new SoundInstance();
            instanceCreated.Parent = this;
            instanceCreated.InstanceHandle = this.instanceCount;
            // An instance maps to its sound's engine handle, which Play turns into the pool's
            // sound id.
            this.InstanceHandles[this.instanceCount] = sound.SoundHandle;

            // Add instance reference to dictionary of references
            this.references[(int)sound.SoundHandle].Add(instanceCreated);

            return instanceCreated;
        }

        /// <summary>
        /// Plays the instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
        public void PlayInstance(SoundInstance instance)
        {
            var soundId = (int)this.SoundHandles[(uint)this.InstanceHandles[instance.InstanceHandle]];
            
            // A loop count of -1 repeats forever and 0 plays once; 10 is the stream priority and
            // 1.0 the playback rate.
            int streamId = this.soundPool.Play(soundId, instance.Volume, instance.Volume, 10, instance.Loop == true ? -1 : 0, 1.0f);

            // Streams are keyed by instance, so plays of the same sound keep their own stream ids.
            this.StreamIDHandles[(int)instance.InstanceHandle] = streamId;
        }

        /// <summary>
        /// Pauses the instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
        public void PauseInstance(SoundInstance instance)
        {
            var instanceId = (int)instance.InstanceHandle;

            if (this.StreamIDHandles.ContainsKey(instanceId))
            {
                this.soundPool.Pause(this.StreamIDHandles[instanceId]);
            }
        }

        /// <summary>
        /// Stops the instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
        public void StopInstance(SoundInstance instance)
        {
            var instanceId = (int)instance.InstanceHandle;

            if (this.StreamIDHandles.ContainsKey(instanceId))
            {
                this.soundPool.Stop(this.StreamIDHandles[instanceId]);
                // Removing the stream id means a later Pause or Stop does nothing until the sound
                // is played again.
                this.StreamIDHandles.Remove(instanceId);
            }
        }

        /// <summary>
        /// Returns the state of the sound instance
        /// </summary>
        /// <param name="instance">Sound Instance</param>
        /// <returns>The state of the instance</returns>
        public SoundState InstanceState(SoundInstance instance)
        {
            return SoundState.Stopped;
        }

        /// <summary>
        /// Destroys the instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
        public void DestroyInstance(SoundInstance instance)
        {
            // Setting the handle to 0 marks the instance as destroyed, so a second call does
            // nothing.
            if (instance.IsValidInstance)
            {
                this.references[(int)(uint)this.InstanceHandles[instance.InstanceHandle]].Remove(instance);
                this.StreamIDHandles.Remove((int)instance.InstanceHandle);
                this.InstanceHandles.Remove(instance.InstanceHandle);
                instance.Parent = null;
                instance.InstanceHandle = 0;
            }
        }

        /// <summary>
        /// Updates the instance settings.
        /// </summary>
        /// <param name="instance">The instance.</param>
        public void UpdateInstanceSettings(SoundInstance instance)
        {
        }

        /// <summary>
        /// Releases resources
        /// </summary>
        public void Dispose()
        {
            this.SoundHandles.Clear();
            this.InstanceHandles.Clear();
            this.StreamIDHandles.Clear();
            this.references.Clear();
            // The handle tables are cleared before the pool is released, so no loaded ids remain
            // reachable afterwards.
            this.soundPool.Dispose();
            GC.SuppressFinalize(this);
        }

        private void CheckError()
        {
        }
    }
}
