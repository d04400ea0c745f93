namespace WaveEngine.Adapter.Media
{
    using global::System;
    using global::System.IO;
    using global::System.Threading;
    using Android.Media;
    using WaveEngine.Common;
    using WaveEngine.Common.Media;
    using Java.IO;

    /// <summary>
    /// Microphone class.
    /// </summary>
    public class Microphone : IMicrophone
    {
        /// <summary>
        /// The recording is 44100 Hz, mono, 16-bit PCM; the WAV header and the uploaded sound must
        /// use the same values.
        /// </summary>
        private const int SAMPLERATE = 44100;
        private const ChannelIn CHANNELS = Android.Media.ChannelIn.Mono;
        private const Encoding ENCODING = Android.Media.Encoding.Pcm16bit;

        /// <summary>
        /// Occurs when there are [microphone data available].
        /// </summary>
        public event EventHandler<MicrophoneDataEventArgs> DataAvailable;

        private IAdapter adapter;
        private AudioRecord recorder;        
        private byte[] buffer;
        private WavFormat recordFormat;
        private WavFileWriter writer;
        private string recordSoundPath;
        private uint currentSoundHandle;
        private SoundBase recordedSound;
        private Thread readThread;
        /// <summary>
        /// This size is used only for the probe recorder in the constructor; Start replaces it with
        /// the platform minimum.
        /// </summary>
        private int bufferSize = SAMPLERATE * 16;
       
        /// <summary>
        /// Initializes a new instance of the <see cref="Microphone" /> class.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public Microphone(IAdapter adapter)
        {
            this.adapter = adapter;

            try
            {
                // A throwaway recorder is built only to find out whether a microphone can be
                // opened; any exception marks it as not connected.
                AudioRecord testRecorder = new AudioRecord(
                    AudioSource.Mic,
                    SAMPLERATE,
                    CHANNELS,
                    ENCODING,
                    bufferSize);
                this.IsConnected = true;
                testRecorder.Dispose();
            }
            catch (Exception)
            {
                this.IsConnected = false;
            }

            // 44100 samples per second, 2 bytes each, one channel gives 88200 bytes per second.
            recordFormat = new WavFormat(
                SAMPLERATE, // sampleRate
                16, // bitsPerSample
                1 // channels
                );
        }

        /// <summary>
        /// Gets a value indicating whether this instance is recording.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is recording; otherwise, <c>false</c>.
        /// </value>
        public bool IsRecording
        {
            get
            {
                return
                    recorder != null &&
                    recorder.RecordingState == RecordState.Recording;
            }
        }

        /// <summary>
        /// Gets the path of the sound recording.
        /// </summary>
        /// <value>
        /// The record sound path.
        /// </value>
        public string RecordSoundPath
        {
            get
            {
                return recordSoundPath;
            }
        }

        /// <summary>
        /// Gets the handle of the sound uploaded.
        /// </summary>
        /// <value>
        /// The current sound handle.
        /// </value>
        public uint CurrentSoundHandle
        {
            get
            {
                return this.currentSoundHandle;
            }
        }

        /// <summary>
        /// Gets a value indicating whether a microphone is available.
        /// </summary>
        /// <value>
        ///   <c>true</c> if a microphone is available; otherwise, <c>false</c>.
        /// </value>
        public bool IsConnected { get; private set; }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void Start()
        {
            // With no path, audio is only raised through DataAvailable and nothing is written to
            // storage.
            this.Start(null);
        }

        /// <summary>
        /// Starts the specified record sound path.
        /// </summary>
        /// <param name="recordSoundPath">The record sound path.</param>
        /// <exception cref="System.NotSupportedException">Microphone not found</exception>
        /// <exception cref="System.InvalidOperationException">Can't begin recording while recording</exception>
        public void Start(string recordSoundPath)
        {
            if (!this.IsConnected)
            {
                throw new NotSupportedException("Microphone not found");
            }

            if (this.IsRecording)
            {
                throw new InvalidOperationException("Can't begin recording while recording");
            }

            this.recordSoundPath = recordSoundPath;

            // The minimum buffer size for this format is used both for the recorder and for each
            // read in ReadLoop.
            bufferSize = AudioRecord.GetMinBufferSize(SAMPLERATE, CHANNELS, ENCODING);

            recorder = new AudioRecord(
                // source is default microphone device
                AudioSource.Mic,
                SAMPLERATE,
                CHANNELS,
                ENCODING,
                bufferSize);

            // Recording starts before the file writer is created, so the read thread is only
            // started once the writer exists.
            recorder.StartRecording();

            if (!string.IsNullOrEmpty(recordSoundPath))
            {
                var stream = this.adapter.IOManager.CreateStorageFile(recordSoundPath);
                writer = new WavFileWriter(stream, recordFormat);
            }
            
            // Each Start launches a new read thread, which ends when the recorder leaves the
            // recording state.
            this.readThread = new Thread(new ParameterizedThreadStart(this.ReadLoop));
            this.readThread.Start();
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        /// <exception cref="System.NotSupportedException">Microphone not found</exception>
        public void Stop()
        {
            if (!this.IsConnected)
            {
                throw new NotSupportedException("Microphone not found");
            }
            
            // Stopping the recorder makes the read loop finish after its current read.
            if (this.IsRecording)
            {
                recorder.Stop();

                // The read thread is waited for, unless Stop runs on it from a DataAvailable
                // handler, so it neither writes to a finished file nor reads the next recorder.
                if (Thread.CurrentThread != this.readThread)
                {
                    this.readThread.Join();
                }

                recorder.Release();

                if (writer != null)
                {
                    // Disposing the writer finishes the WAV file before it is uploaded as a sound
                    // with the same format.
                    writer.Dispose();
                    writer = null;

                    this.recordedSound = new SoundBase();
                    this.recordedSound.Path = this.RecordSoundPath;
                    this.recordedSound.SampleRate = SAMPLERATE;
                    this.recordedSound.BitsPerSample = 16;
                    this.recordedSound.Channels = 1;
                    this.adapter.SoundManager.UploadSound(this.recordedSound);
                    this.currentSoundHandle = this.recordedSound.SoundHandle;
                }
            }
        }

        public SoundBase GetRecordedSound()
        {
            return this.recordedSound;
        }

        /// <summary>
        /// Stops the recording if it is running.
        /// </summary>
        public void Dispose()
        {
            if (this.IsRecording)
            {
                this.Stop();
            }
        }

        /// <summary>
        /// Destroys the recorded sound.
        /// </summary>
        private void DestroyRecordedSound()
        {
            // Removes the recording file from storage when it exists.
            if (this.adapter.IOManager.ExistsStorageFile(this.RecordSoundPath))
            {
                this.adapter.IOManager.DeleteStorageFile(this.RecordSoundPath);
            }
        }

        /// <summary>
        /// Reads the loop.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void ReadLoop(object obj)
        {
            // The same buffer is reused for every read, so DataAvailable handlers must copy the
            // data before returning.
            buffer = new byte[bufferSize];
            int bytesRead = 0;

            do
            {
                bytesRead = recorder.Read(
                    // sampleBuffer
                    this.buffer,
                    // offsetInBytes
                    0,
                    // sizeInBytes
                    bufferSize);

                if (!string.IsNullOrEmpty(this.recordSoundPath))
                {
                    this.WriteToFile(this.buffer, bytesRead);
                }

                // The event is raised on the read thread, not the caller's thread.
                if (this.DataAvailable != null)
                {
                    this.DataAvailable(this, new MicrophoneDataEventArgs(this.buffer, bytesRead));
                }
            }
            while (recorder.RecordingState == RecordState.Recording);
        }

        private void WriteToFile(byte[] buffer, int bytesRead)
        {
            // The file is capped at 60 seconds of audio: 88200 bytes per second times 60 gives
            // 5292000 bytes.
            long maxLength = recordFormat.AverageBytesPerSecond * 60;

            if (this.IsRecording)
            {                
                // Only the part of the read that still fits under the cap is written; once the cap
                // is reached, further reads are dropped.
                var lengthWritten = (int)Math.Min(maxLength - writer.Length, bytesRead);
                if (lengthWritten > 0)
                {
                    writer.Write(buffer, 0, lengthWritten);
                }
            }
        }
    }
}
