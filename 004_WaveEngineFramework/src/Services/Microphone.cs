namespace WaveEngine.Framework.Services
{
    using System;
    using WaveEngine.Common;
    using WaveEngine.Common.Media;
    using WaveEngine.Framework.Sound;

    /// <summary>
    /// Represents a media microphone that can record sound.
    /// </summary>
    public sealed class Microphone : Service, IDisposable
    {
        private bool disposed;

        /// <summary>
        /// Event fired when the records data is available.
        /// </summary>
        public event EventHandler<MicrophoneDataEventArgs> DataAvailable;

        private readonly IMicrophone microphone;
        private SoundBank currentSoundBank;
        private readonly SoundPlayer soundPlayer;

        /// <summary>
        /// Indicates if the microphone is recording.
        /// </summary>
        public bool IsRecording
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("Microphone");
                }

                return this.microphone.IsRecording;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is connected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is connected to the microphone; otherwise, <c>false</c>.
        /// </value>
        public bool IsConnected
        {
            // Unlike IsRecording, this does not check for disposal.
            get { return this.microphone.IsConnected; }
        }

        internal Microphone(IMicrophone microphone, SoundPlayer soundPlayer)
        {
            if (microphone == null)
            {
                throw new ArgumentNullException("microphone", "Microphone cannot be null");
            }

            if (soundPlayer == null)
            {
                throw new ArgumentNullException("soundPlayer", "SoundPlayer cannot be null");
            }

            this.microphone = microphone;
            this.soundPlayer = soundPlayer;
        }

        /// <summary>
        /// The finalizer path releases no managed objects; it only sets the disposed flag.
        /// </summary>
        ~Microphone()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Start recording the audio.
        /// </summary>
        public void Start()
        {
            this.Start(null);
        }

        /// <summary>
        /// Start recording the audio.
        /// </summary>
        /// <param name="filePath">File path to save.</param>
        public void Start(string filePath)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("Microphone");
            }

            if (this.IsRecording)
            {
                throw new InvalidOperationException("The microphone is recording already");
            }

            // The handler is removed before it is added, so repeated Start calls never attach it
            // twice.
            this.microphone.DataAvailable -= new EventHandler<MicrophoneDataEventArgs>(this.OnDataAvailable);
            this.microphone.DataAvailable += new EventHandler<MicrophoneDataEventArgs>(this.OnDataAvailable);
            this.microphone.Start(filePath);
        }

        /// <summary>
        /// Stops recording the audio.
        /// </summary>
        public void Stop()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("Microphone");
            }

            if (!this.IsRecording)
            {
                throw new InvalidOperationException("The microphone is not recording");
            }

            this.microphone.Stop();
        }

        /// <summary>
        /// Gets the recorded sound.
        /// </summary>
        /// <returns>SoundInfo object.</returns>
        public SoundInfo GetRecordedSound()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("Microphone");
            }

            SoundInfo soundInfo = new SoundInfo(this.microphone.RecordSoundPath);
            // Each call creates a new SoundInfo. The call does not check whether a recording has
            // finished.
            soundInfo.SoundEffect = new SoundEffect(this.soundPlayer, this.microphone.CurrentSoundHandle);
            // One sound bank is created lazily and registered with the player once. All later
            // recordings are added to it.
            if (this.currentSoundBank == null)
            {
                this.currentSoundBank = new SoundBank();
                this.soundPlayer.RegisterSoundBank(this.currentSoundBank);
            }

            this.currentSoundBank.AddWithoutLoad(soundInfo);

            return soundInfo;
        }

        /// <summary>
        /// Get recorded sound file path.
        /// </summary>
        /// <returns>File path.</returns>
        public string GetRecordedPath()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("Microphone");
            }

            return this.microphone.RecordSoundPath;
        }

        /// <summary>
        /// Release all resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Initializes the service.
        /// </summary>
        protected override void Initialize()
        {

        }

        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.microphone.Dispose();
                }

                this.disposed = true;
            }
        }

        private void OnDataAvailable(object sender, MicrophoneDataEventArgs e)
        {
            if (this.DataAvailable != null)
            {
                // The sender is replaced with this service, not the platform microphone.
                this.DataAvailable(this, e);
            }
        }
    }
}
