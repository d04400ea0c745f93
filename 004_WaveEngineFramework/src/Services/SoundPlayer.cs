using System;
using System.Collections.Generic;
using WaveEngine.Common;
using WaveEngine.Common.Media;
using WaveEngine.Framework.Sound;

namespace WaveEngine.Framework.Services
{

    /// <summary>
    /// Service that manages all the sounds into the game.
    /// </summary>
    public sealed class SoundPlayer : UpdatableService, IDisposable
    {
        private bool isPaused;

        private bool disposed;

        /// <summary>
        /// One bank per BankId. Registering a second bank with the same id throws.
        /// </summary>
        private Dictionary<int, SoundBank> banks = new Dictionary<int, SoundBank>();

        /// <summary>
        /// Every instance started through Play, kept until Update or StopAllSounds takes it out.
        /// </summary>
        private List<SoundInstance> soundsPlaying = new List<SoundInstance>();

        /// <summary>
        /// It is true if the sounds are paused
        /// </summary>
        public bool IsPaused
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("SoundPlayer");
                }

                return this.isPaused;
            }

            set
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("SoundPlayer");
                }

                // Setting IsPaused directly only suspends pruning in Update. Unlike
                // PauseAllSounds, it does not pause any instance.
                this.isPaused = value;
            }
        }

        /// <summary>
        /// Gets the sound manager.
        /// </summary>
        public SoundManager Sounds { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundPlayer"/> class.
        /// </summary>
        /// <param name="soundManager">The sound manager.</param>
        internal SoundPlayer(ISoundManager soundManager)
        {
            if (soundManager == null)
            {
                throw new ArgumentNullException("soundManager");
            }

            this.Sounds = new SoundManager(soundManager);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="SoundPlayer"/> class.
        /// </summary>
        ~SoundPlayer()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Registers a sound bank.
        /// </summary>
        /// <param name="soundBank">The sound bank.</param>
        public void RegisterSoundBank(SoundBank soundBank)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("SoundPlayer");
            }

            if (soundBank == null)
            {
                throw new ArgumentNullException("soundBank");
            }

            if (this.banks.ContainsKey(soundBank.BankId))
            {
                // The bank registered first is kept.
                throw new InvalidOperationException("This category already exists.");
            }

            this.banks.Add(soundBank.BankId, soundBank);
            // A destroyed bank removes itself through this handler, which also unsubscribes.
            soundBank.OnDestroy += this.UnregisterSoundBank;
        }

        /// <summary>
        /// Plays a specific sound.
        /// </summary>
        /// <param name="sound">The sound.</param>
        /// <returns>A sound instance.</returns>
        public SoundInstance Play(SoundInfo sound)
        {
            return this.Play(sound, 1.0f, false);
        }

        /// <summary>
        /// Plays a specific sound.
        /// </summary>
        /// <param name="sound">The sound.</param>
        /// <param name="volume">The volume the sound will start playing.</param>
        /// <returns>A sound instance.</returns>
        public SoundInstance Play(SoundInfo sound, float volume)
        {
            return this.Play(sound, volume, false);
        }

        /// <summary>
        /// Plays a specific sound.
        /// </summary>
        /// <param name="sound">The sound.</param>
        /// <param name="volume">The volume the sound will start playing.</param>
        /// <param name="loop">Indicates whether the playback should restart from the beginning when the end is reached.</param>
        /// <returns>A sound instance.</returns>
        public SoundInstance Play(SoundInfo sound, float volume, bool loop)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("SoundPlayer");
            }

            if (sound == null)
            {
                throw new ArgumentNullException("sound");
            }

            SoundBank bank;
            // A sound whose bank is not registered returns null without playing. A null from
            // CreateSoundInstance is also passed back, so callers must check the result.
            if (this.banks.TryGetValue(sound.BankId, out bank))
            {
                SoundInstance instance = bank.CreateSoundInstance(sound);
                if (instance != null)
                {
                    // Volume and Loop are set before Play so playback starts with them. The
                    // instance is tracked before it starts.
                    instance.Volume = volume;
                    instance.Loop = loop;
                    this.soundsPlaying.Add(instance);
                    instance.Play();
                }

                return instance;
            }

            return null;
        }

        /// <summary>
        /// Update sounds currently playing.
        /// </summary>
        /// <param name="gameTime">Time since last frame.</param>
        public override void Update(TimeSpan gameTime)
        {
            // While paused, stopped instances are not released. They are pruned on the first
            // Update after resuming.
            if (this.IsPaused)
            {
                return;
            }

            // The loop runs backwards so that RemoveAt does not shift entries not yet visited.
            for (int index = soundsPlaying.Count - 1; index >= 0; index--)
            {
                var sound = soundsPlaying[index];
                if (sound.State == SoundState.Stopped)
                {
                    // Only valid instances are disposed, but invalid ones are still taken out of
                    // the list.
                    if (sound.IsValidInstance)
                    {
                        sound.Dispose();
                    }

                    soundsPlaying.RemoveAt(index);

                    SoundBank bank;
                    if (this.banks.TryGetValue(sound.BankId, out bank))
                    {
                        // SoundCount goes down once per removed instance. If the bank has been
                        // unregistered, no count is touched.
                        bank.SoundCount--;
                    }
                }
            }
        }

        /// <summary>
        /// Pauses all sounds currently playing
        /// </summary>
        public void PauseAllSounds()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("SoundPlayer");
            }

            // The flag is set first, so Update also stops pruning until ResumeAllSounds.
            this.isPaused = true;
            for (int index = 0; index < soundsPlaying.Count; index++)
            {
                soundsPlaying[index].Pause();
            }
        }

        /// <summary>
        /// Resumes all paused sounds.
        /// </summary>
        public void ResumeAllSounds()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("SoundPlayer");
            }

            this.isPaused = false;
            for (int index = 0; index < soundsPlaying.Count; index++)
            {
                // Every tracked instance gets Play, whatever its current state.
                soundsPlaying[index].Play();
            }
        }

        /// <summary>
        /// Stops all sounds currently playing.
        /// </summary>
        public void StopAllSounds()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("SoundPlayer");
            }

            // Valid instances are silenced, disposed and taken out of tracking, and their bank's
            // SoundCount goes down. Invalid ones stay in the list for Update to prune.
            for (int index = soundsPlaying.Count - 1; index >= 0; index--)
            {
                var sound = soundsPlaying[index];
                if (sound.IsValidInstance)
                {
                    sound.Pause();
                    sound.Dispose();
                    soundsPlaying.RemoveAt(index);

                    SoundBank bank;
                    if (this.banks.TryGetValue(sound.BankId, out bank))
                    {
                        bank.SoundCount--;
                    }
                }
            }
        }

        /// <summary>
        /// Dispose managed and unmanaged resources for this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Initizates the sound player.
        /// </summary>
        protected override void Initialize()
        {
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        /// <param name="disposing">True if it has to release the managed resources.</param>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Only the references and the banks' destroy handlers are dropped. The banks
                    // and instances themselves are not disposed here.
                    foreach (SoundBank bank in this.banks.Values)
                    {
                        bank.OnDestroy -= this.UnregisterSoundBank;
                    }

                    this.banks.Clear();
                    this.soundsPlaying.Clear();
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// Unregisters the sound bank.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void UnregisterSoundBank(object sender, EventArgs e)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("SoundPlayer");
            }

            // The sender is the bank raising OnDestroy. This handler is only attached in
            // RegisterSoundBank.
            SoundBank bank = (SoundBank)sender;
            bank.OnDestroy -= this.UnregisterSoundBank;
            // Removing an id that is not present does nothing.
            this.banks.Remove(bank.BankId);
        }

        /// <summary>
        /// The SoundManager class
        /// </summary>
        public class SoundManager
        {
            /// <summary>
            /// SoundManager forwards each call unchanged to the platform sound manager passed in by
            /// SoundPlayer.
            /// </summary>
            private ISoundManager manager;

            internal SoundManager(ISoundManager manager)
            {
                this.manager = manager;
            }

            public SoundInstance CreateInstance(SoundBase sound)
            {
                return this.manager.CreateInstance(sound);
            }

            public void DestroySound(SoundBase sound)
            {
                this.manager.DestroySound(sound);
            }

            public void UploadSound(SoundBase sound)
            {
                this.manager.UploadSound(sound);
            }
        }
    }
}
