namespace WaveEngine.Common.Media
{
    /// <summary>
    /// One playback of a sound; its actions go to the sound manager that created it.
    /// An instance handle of 0 marks it destroyed.
    /// </summary>
    public class SoundInstance
    {
        /// <summary>
        /// Sets the sound manager that plays the instance.
        /// </summary>
        public ISoundManager Parent { private get; set; }

        /// <summary>
        /// Gets or sets the handle of the instance; 0 once destroyed.
        /// </summary>
        public uint InstanceHandle { get; set; }

        /// <summary>
        /// Gets or sets the volume, 0 to 1.
        /// </summary>
        public float Volume { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the sound loops.
        /// </summary>
        public bool Loop { get; set; }

        /// <summary>
        /// Gets or sets the id of the sound bank the instance belongs to.
        /// </summary>
        public int BankId { get; set; }

        /// <summary>
        /// Gets a value indicating whether the instance has not been destroyed.
        /// </summary>
        public bool IsValidInstance
        {
            get
            {
                return this.InstanceHandle != 0;
            }
        }

        /// <summary>
        /// Gets the state; a destroyed instance is stopped.
        /// </summary>
        public SoundState State
        {
            get
            {
                return this.IsValidInstance ? this.Parent.InstanceState(this) : SoundState.Stopped;
            }
        }

        /// <summary>
        /// Plays the instance.
        /// </summary>
        public void Play()
        {
            if (this.IsValidInstance)
            {
                this.Parent.PlayInstance(this);
            }
        }

        /// <summary>
        /// Pauses the instance.
        /// </summary>
        public void Pause()
        {
            if (this.IsValidInstance)
            {
                this.Parent.PauseInstance(this);
            }
        }

        /// <summary>
        /// Destroys the instance.
        /// </summary>
        public void Dispose()
        {
            if (this.IsValidInstance)
            {
                this.Parent.DestroyInstance(this);
            }
        }
    }
}
