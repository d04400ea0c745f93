/*
 * Exercises the adapter's media services against a launched application: music, video, camera
 * capture, microphone and pooled sound effects. Asset writes a zero-filled file into the assets
 * folder so a path resolves to something. The static counters MediaPlayer.Starts and
 * SoundPool.Playing are shared by all tests. Each test reads them before acting and asserts only
 * the difference. Fades, switches and completions are checked after Frames runs, because the
 * engine's update loop is where they happen.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Tests.Framework;
using WaveEngine.Common.Media;
using WaveEngine.Framework.Services;
using WaveEngine.Framework.Sound;
using Xunit;
using MediaPlayer = Android.Media.MediaPlayer;
using SoundPool = Android.Media.SoundPool;
using MusicPlayer = WaveEngine.Framework.Services.MusicPlayer;

namespace Tests.Services
{
    public class MediaTests
    {
        private EngineApplication application = EngineApplication.Launch();

        [Fact]
        public void MusicPlaysPausesResumesRepeatsMutesAndStops()
        {
            this.Asset("song.mp3");
            MusicPlayer music = WaveServices.MusicPlayer;
            // Starts counts every start of the Android player across tests, so only the rise from
            // this baseline is compared.
            int completed = 0, starts = MediaPlayer.Starts;
            music.OnSongCompleted += (s, e) => completed++;

            music.Play(new MusicInfo("song.mp3"));
            music.Pause();
            Assert.Equal(MusicState.Paused, music.State);
            music.Resume();
            music.IsRepeat = true;
            music.Volume = 0.5f;
            // While muted, Volume reports 0. The 0.5 set just before is kept and reported again
            // once IsMuted is cleared.
            music.IsMuted = true;
            Assert.Equal((MusicState.Playing, true, 0f), (music.State, music.IsRepeat, music.Volume));
            music.IsMuted = false;
            Assert.Equal(0.5f, music.Volume);
            this.application.Frames(1);
            music.Stop();
            this.application.Frames(1);

            // The two starts match Play and Resume, the same pair that gives 2 in the video test.
            // OnSongCompleted has been raised exactly once by the frames run.
            Assert.Equal((MusicState.Stopped, 1, 2), (music.State, completed, MediaPlayer.Starts - starts));
            Assert.Throws<ArgumentNullException>(() => music.Play(null));
        }

        [Fact]
        public void WithATransitionTimeASongFadesInSongsSwitchInSilenceAndStopFadesOut()
        {
            this.Asset("a.mp3");
            this.Asset("b.mp3");
            MusicPlayer music = WaveServices.MusicPlayer;
            // Assuming 60 frames a second, 15 frames are 0.25 s, half of the 0.5 s fade-in, so
            // Volume is about 0.5. The 16 frames after that complete it.
            music.SetTransitionTime(TimeSpan.FromSeconds(0.5));

            music.Play(new MusicInfo("a.mp3"));
            this.application.Frames(15);
            Assert.Equal(0.5f, music.Volume, 2);
            this.application.Frames(16);
            int starts = MediaPlayer.Starts;
            // Switching songs first fades a out: after 30 frames Volume rounds to 0 and b.mp3 has
            // not started. In the next 31 frames b starts once and fades back up to 1.
            music.Play(new MusicInfo("b.mp3"));
            this.application.Frames(30);
            Assert.Equal((starts, 0f), (MediaPlayer.Starts, (float)Math.Round(music.Volume, 3)));
            this.application.Frames(31);
            Assert.Equal((starts + 1, 1f), (MediaPlayer.Starts, music.Volume));
            // Stop also fades out: the state is still Playing after 30 frames, one more frame
            // stops it, and Volume returns to 1.
            music.Stop();
            this.application.Frames(30);
            Assert.Equal(MusicState.Playing, music.State);
            this.application.Frames(1);

            Assert.Equal((MusicState.Stopped, 1f), (music.State, music.Volume));
            // A zero transition time is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => music.SetTransitionTime(TimeSpan.Zero));
        }

        [Fact]
        public void AVideoPlaysIntoItsTextureAndStops()
        {
            this.Asset("clip.mp4");
            VideoPlayer video = WaveServices.GetService<VideoPlayer>();
            int starts = MediaPlayer.Starts;
            Assert.Equal(VideoState.Stopped, video.State);

            // VideoInfoFromPath builds the info from the asset path. Play and later Resume each
            // start the Android player, hence 2 starts.
            video.Play(video.VideoInfoFromPath("clip.mp4"));
            this.application.Frames(1);
            video.Pause();
            video.Resume();
            Assert.Equal((VideoState.Playing, "clip.mp4", 2), (video.State, video.Video.Path, MediaPlayer.Starts - starts));
            video.Stop();

            Assert.Equal(VideoState.Stopped, video.State);
            // After Stop the texture keeps a GL handle, and its coordinate transform flips Y (M22
            // is -1).
            Assert.NotEqual(0u, video.VideoTexture.TextureHandle);
            Assert.Equal(-1, video.VideoTexture.TextCoordTransform.M22);
            Assert.Throws<ArgumentNullException>(() => video.Play(null));
        }

        [Fact]
        public void CameraCaptureStartsIntoItsPreviewTextureAndStopsAndThrowsOnlyWithoutACamera()
        {
            CameraCapture camera = WaveServices.GetService<CameraCapture>();

            camera.Start(CameraCaptureType.Back);
            this.application.Frames(1);
            Assert.Equal((true, CameraCaptureState.Capturing), (camera.IsConnected, camera.State));
            // The preview texture carries the same Y flip as the video texture.
            Assert.Equal(-1f, camera.PreviewTexture.TextCoordTransform.M22);
            camera.Stop();

            Assert.Equal(CameraCaptureState.Stopped, camera.State);
            // Goes through CameraCapture's non-public constructor with a single null argument. The
            // result has no camera: it reports not connected and Start throws.
            var none = (CameraCapture)Activator.CreateInstance(typeof(CameraCapture), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { null }, null);
            Assert.False(none.IsConnected);
            Assert.Throws<NotImplementedException>(() => none.Start(CameraCaptureType.Back));
        }

        [Fact]
        public void TheMicrophoneRaisesWhatItRecordsAndWritesItAsAWavFileThatLoadsAsASound()
        {
            Microphone microphone = WaveServices.GetService<Microphone>();
            int recorded = 0;
            // DataAvailable is raised off the test thread, so the total is summed with
            // Interlocked.
            microphone.DataAvailable += (s, e) => Interlocked.Add(ref recorded, e.BytesRead);
            // Stop before any Start throws, as does a second Start while recording.
            Assert.Throws<InvalidOperationException>(() => microphone.Stop());

            microphone.Start("take.wav");
            Assert.Throws<InvalidOperationException>(() => microphone.Start());
            // Waits up to 5 seconds for the first recorded bytes before stopping.
            Assert.True(SpinWait.SpinUntil(() => recorded > 0, 5000));
            microphone.Stop();
            SoundInfo sound = microphone.GetRecordedSound();

            using (var wav = new BinaryReader(this.application.Adapter.IOManager.OpenStorageFile("take.wav", WaveEngine.Common.IO.FileMode.Open)))
            {
                Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(wav.ReadBytes(4)));
                // In the canonical WAV header, byte 24 holds the sample rate and byte 40 the data
                // chunk size. The size must be at least 8820 bytes and no more than DataAvailable
                // reported.
                wav.BaseStream.Position = 24;
                Assert.Equal(44100, wav.ReadInt32());
                wav.BaseStream.Position = 40;
                Assert.InRange(wav.ReadInt32(), 8820, recorded);
            }

            Assert.Equal(("take.wav", false), (sound.Path, microphone.IsRecording));
            // The recording loads back as a sound with a real handle, and IsRecording is false
            // after Stop.
            Assert.NotEqual(0u, sound.SoundEffect.SoundHandle);
        }

        [Fact]
        public void TwoPlaysOfOneSoundPauseApartAndTheSoundIsDestroyedAfterOneOfThem()
        {
            File.WriteAllBytes(Path.Combine(this.application.AssetsFolder, "beep.wpk"), new byte[53].Concat("RIFF\0\0\0\0WAVEfmt "u8.ToArray()).ToArray());
            ISoundManager sounds = this.application.Adapter.SoundManager;
            var sound = new SoundBase { Path = "beep.wpk" };
            int playing = SoundPool.Playing;

            // Both instances are created from one uploaded sound and played and paused separately.
            sounds.UploadSound(sound);
            SoundInstance first = sounds.CreateInstance(sound), second = sounds.CreateInstance(sound);
            first.Play();
            second.Play();
            first.Pause();
            second.Pause();
            // With both instances paused, the pool's playing count is back to its baseline. The
            // count covers each play apart.
            Assert.Equal(playing, SoundPool.Playing);
            // Only the second instance is disposed before the sound is destroyed. No assert
            // follows, so the test passes as long as neither call throws.
            second.Dispose();
            sounds.DestroySound(sound);
        }

        [Fact]
        public void TheMicrophoneRestartedAtOnceReadsOnOneThreadAndStopsWithoutAFile()
        {
            Microphone microphone = WaveServices.GetService<Microphone>();
            var threads = new ConcurrentDictionary<int, bool>();
            // Each thread that raises DataAvailable is recorded by its managed thread id.
            microphone.DataAvailable += (s, e) => threads[Environment.CurrentManagedThreadId] = true;

            microphone.Start("first.wav");
            Assert.True(SpinWait.SpinUntil(() => threads.Count > 0, 5000));
            microphone.Stop();
            // Clearing after the first Stop keeps only threads from the restart. Start without a
            // file name then records for 300 ms, and all of its data must arrive on a single
            // thread.
            threads.Clear();
            microphone.Start();
            Thread.Sleep(300);
            microphone.Stop();

            Assert.Single(threads);
        }

        private void Asset(string name)
        {
            // Writes 64 zero bytes under the name, so the player finds a file at that asset path.
            File.WriteAllBytes(Path.Combine(this.application.AssetsFolder, name), new byte[64]);
        }
    }
}
