/*
 * Tests the global services reached through WaveServices: timers, the task scheduler, storage,
 * asset containers, viewport virtual resolution, sound banks and music transitions. Each test runs
 * against a freshly launched application, writes the files it needs into the assets folder through
 * WriteAsset, advances frames, and checks counts, handles or values. The timing assertions imply
 * 1/60 s per frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using WaveEngine.Common;
using WaveEngine.Common.Media;
using SoundPool = Android.Media.SoundPool;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using WaveEngine.Framework.Sound;
using Xunit;
using StretchMode = WaveEngine.Framework.Services.ViewportManager.StretchMode;
using TextureManager = WaveEngine.Adapter.Graphics.TextureManager;

namespace Tests.Framework
{
    public class ServiceTests
    {
        private EngineApplication application = EngineApplication.Launch();

        [Fact]
        public void TimersFireOnceOrRepeatedly()
        {
            int once = 0;
            int repeated = 0;
            int renamed = 0;

            WaveServices.TimerFactory.CreateTimer("once", TimeSpan.FromSeconds(0.09), () => once++, false);
            WaveServices.TimerFactory.CreateTimer("repeated", TimeSpan.FromSeconds(0.09), () => repeated++);
            WaveServices.TimerFactory.CreateTimer("twice", TimeSpan.FromSeconds(0.09), () => renamed--, false);
            // Reusing the name "twice" replaces the first timer, so only the incrementing callback
            // runs and the count ends at 1.
            WaveServices.TimerFactory.CreateTimer("twice", TimeSpan.FromSeconds(0.09), () => renamed++, false);
            // 0.09 s is 5.4 frames. Five firings in 33 frames match a timer that restarts each
            // time it fires, so it fires every sixth frame; the one-shot timer fires once.
            this.application.Frames(33);

            Assert.Equal(1, once);
            Assert.Equal(5, repeated);
            Assert.Equal(1, renamed);
        }

        [Fact]
        public void TasksRunInOrderAndCompleteAfterTheirInterval()
        {
            var log = new List<string>();
            var scheduler = WaveServices.GetService<TaskScheduler>();

            Task first = scheduler.CreateTask(TimeSpan.FromSeconds(0.05), () => log.Add("first"));
            first.Completed += (s, e) => log.Add("first completed");
            first.ContinueWith(() => log.Add("first continued"));
            Task second = scheduler.CreateTask(() => log.Add("second"));
            second.Completed += (s, e) => log.Add("second completed");
            // This waits up to 5000 ms for the second task to reach Waiting, so the frame below
            // finds both tasks queued.
            Assert.True(SpinWait.SpinUntil(() => second.TaskState == TaskState.Waiting, 5000));
            this.application.Frames(1);
            // After one frame both actions have run in creation order. The first task is not yet
            // complete, because its 0.05 s interval is longer than one 1/60 s frame.
            Assert.Equal(new[] { "first", "second", "second completed" }, log);
            this.application.Frames(3);

            // Four frames, about 0.067 s, pass the interval. The Completed handler logs before the
            // ContinueWith action.
            Assert.Equal(new[] { "first", "second", "second completed", "first completed", "first continued" }, log);
        }

        [Fact]
        public void AStorageFileRoundTrips()
        {
            WaveServices.Storage.Write("framework-test.xml", new List<int> { 3, 1, 4 });

            Assert.True(WaveServices.Storage.ExistsStorageFile("framework-test.xml"));
            Assert.Equal(new[] { 3, 1, 4 }, WaveServices.Storage.Read<List<int>>("framework-test.xml"));
            // BestScore is registered as a known type, so a value written as Score can be of the
            // derived class. These calls name no file.
            WaveServices.Storage.SetKnownTypes(new[] { typeof(BestScore) });
            WaveServices.Storage.Write<Score>(new BestScore { Value = 7 });
            Assert.Equal(7, WaveServices.Storage.Read<Score>().Value);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AnAssetLoadsOncePerContainerAndUnloadsWithIt(bool compressed)
        {
            this.WriteAsset("pixel.wpk", typeof(Texture2D), compressed, w =>
            {
                w.Write(1);
                w.Write(1);
                w.Write(0);
                w.Write(1);
                w.Write(4);
                w.Write(new byte[] { 255, 255, 255, 255 });
            });
            var textures = (TextureManager)this.application.Adapter.Graphics.TextureManager;
            AssetsContainer container = WaveServices.Assets.CreateContainer("test");

            Texture2D texture = container.LoadAsset<Texture2D>("pixel.wpk");
            // A container returns the same instance for a repeated path, while the Global
            // container loads its own copy.
            Assert.Same(texture, container.LoadAsset<Texture2D>("pixel.wpk"));
            Assert.NotSame(texture, WaveServices.Assets.Global.LoadAsset<Texture2D>("pixel.wpk"));
            Assert.True(textures.TextureHandles.ContainsKey(texture.TextureHandle));
            // Removing the container unloads its texture and releases its GL handle.
            WaveServices.Assets.RemoveContainer("test");

            Assert.False(textures.TextureHandles.ContainsKey(texture.TextureHandle));
        }

        [Theory]
        [InlineData(StretchMode.Fill, 0, 0, 1280, 720)]
        [InlineData(StretchMode.Uniform, 424, 0, 856, 720)]
        [InlineData(StretchMode.UniformToFill, 0, -706.667f, 1280, 1426.667f)]
        public void VirtualResolutionStretchModesMapToTheScreen(StretchMode mode, float left, float top, float right, float bottom)
        {
            ViewportManager viewport = WaveServices.ViewportManager;
            var topLeft = Vector2.Zero;
            var bottomRight = new Vector2(480, 800);

            viewport.Activate(480, 800, mode);
            viewport.TranslatePosition(ref topLeft);
            viewport.TranslatePosition(ref bottomRight);
            // The Fill row shows a 1280 × 720 screen. Uniform scales by min(1280/480, 720/800) =
            // 0.9, giving a 432-wide image that starts at (1280 − 432) / 2 = 424. UniformToFill
            // scales by 1280/480 ≈ 2.667, so 800 becomes 2133.33 and the top sits at (720 −
            // 2133.33) / 2 = −706.667.
            Assert.Equal(new[] { left, top, right, bottom }, new[] { topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y }, new Near());
            // RecoverPosition maps screen coordinates back to virtual ones, returning the corner
            // to (480, 800).
            viewport.RecoverPosition(ref bottomRight);

            Assert.Equal(new[] { 480f, 800f }, new[] { bottomRight.X, bottomRight.Y }, new Near());
        }

        [Fact]
        public void ASoundBankRegistersAndItsSoundLoadsFromItsHeaderedFileAndPlaysUpToTheBankCap()
        {
            this.WriteAsset("beep.wpk", typeof(SoundEffect), false, w => w.Write("RIFF\0\0\0\0WAVEfmt "u8.ToArray()));
            var bank = new SoundBank { MaxConcurrentSounds = 1 };
            var beep = new SoundInfo("beep.wpk");
            int plays = SoundPool.Plays;

            WaveServices.SoundPlayer.RegisterSoundBank(bank);
            bank.AddWithoutLoad(beep);
            Assert.NotNull(WaveServices.SoundPlayer.Play(beep));
            // With MaxConcurrentSounds at 1, a second play while the first is active returns null
            // and never reaches SoundPool.
            Assert.Null(WaveServices.SoundPlayer.Play(beep));
            this.application.Frames(1);
            // After one frame the bank accepts a play again, so SoundPool counts 2 plays in all.
            SoundInstance instance = WaveServices.SoundPlayer.Play(beep);
            Assert.NotNull(instance);
            int playing = SoundPool.Playing;
            WaveServices.SoundPlayer.StopAllSounds();

            Assert.Equal(2, SoundPool.Plays - plays);
            // StopAllSounds stops the one playing instance and marks it invalid.
            Assert.Equal((playing - 1, false), (SoundPool.Playing, instance.IsValidInstance));
        }

        [Fact]
        public void MusicFadesOutLinearlyOverItsTransition()
        {
            File.WriteAllBytes(Path.Combine(this.application.AssetsFolder, "song.mp3"), new byte[64]);
            var music = WaveServices.MusicPlayer;
            music.Play(new MusicInfo("song.mp3"));
            music.SetTransitionTime(TimeSpan.FromSeconds(0.5));

            music.Play(new MusicInfo("song.mp3"));
            this.application.Frames(15);
            // 15 frames is 0.25 s, halfway through the 0.5 s transition, so the volume is 0.5.
            Assert.Equal(0.5f, music.Volume, 2);
            this.application.Frames(46);
            music.Stop();
            // The 46 frames let the switch finish. Stop then fades over the same transition and
            // again reaches 0.5 after 15 frames.
            this.application.Frames(15);

            Assert.Equal(0.5f, music.Volume, 2);
        }

        /// <summary>Writes an asset package: header, type and version, compressed flag, then the data.</summary>
        private void WriteAsset(string name, Type type, bool compressed, Action<BinaryWriter> data)
        {
            using (var writer = new BinaryWriter(File.Create(Path.Combine(this.application.AssetsFolder, name))))
            {
                writer.Write(0x4B5057);
                writer.Write(type.FullName + " v1.0.0.0");
                writer.Write(compressed);
                // The header stays uncompressed; when compressed is true, only the payload goes
                // through gzip.
                Stream payload = compressed ? new Ionic.Zlib.GZipStream(writer.BaseStream, Ionic.Zlib.CompressionMode.Compress) : writer.BaseStream;
                using (var body = new BinaryWriter(payload))
                {
                    // Disposing body finishes the gzip stream and writes its trailer before the
                    // outer writer closes the file.
                    data(body);
                }
            }
        }

        public class Score
        {
            public int Value { get; set; }
        }

        public class BestScore : Score
        {
        }

        private class Near : IEqualityComparer<float>
        {
            public bool Equals(float x, float y)
            {
                // Values within 0.01 count as equal, which absorbs rounding in values such as
                // −706.667.
                return Math.Abs(x - y) < 0.01f;
            }

            public int GetHashCode(float value)
            {
                // A constant hash keeps near values, which must compare equal, in the same bucket.
                return 0;
            }
        }
    }
}
