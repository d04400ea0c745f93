namespace WaveEngine.Common.Media
{
    /// <summary>
    /// Loads sounds and plays their instances.
    /// </summary>
    public interface ISoundManager
    {
        /// <summary>
        /// Loads the sound and sets its handle.
        /// </summary>
        void UploadSound(SoundBase sound);

        /// <summary>
        /// Unloads the sound and destroys its instances.
        /// </summary>
        void DestroySound(SoundBase sound);

        /// <summary>
        /// Creates a playable instance of the sound.
        /// </summary>
        SoundInstance CreateInstance(SoundBase sound);

        /// <summary>
        /// Plays the instance.
        /// </summary>
        void PlayInstance(SoundInstance instance);

        /// <summary>
        /// Pauses the instance.
        /// </summary>
        void PauseInstance(SoundInstance instance);

        /// <summary>
        /// Gets the state of the instance.
        /// </summary>
        SoundState InstanceState(SoundInstance instance);

        /// <summary>
        /// Destroys the instance.
        /// </summary>
        void DestroyInstance(SoundInstance instance);
    }
}
