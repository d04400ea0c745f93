/*
 * Renders scenes through a GL ES 2.0 layer whose counters and buffers the tests read back.
 * GL.DrawCalls and GL.Elements count what was drawn. GL.Bound and GL.Contents return the last
 * bound object and its bytes, which MemoryMarshal casts to vertex or index structs. Start adds a
 * TestScene built by a callback to ScreenLayers. Each check runs frames and compares a counter
 * with its value from before them. The asserted numbers imply a 1280x720 screen.
 */
#define PROFILE
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using OpenTK.Graphics.ES20;
using Tests.Framework;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Graphics.VertexFormats;
using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Diagnostic;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using WaveEngine.Framework.UI;
using Xunit;

namespace Tests.Services
{
    public class RenderingTests
    {
        private EngineApplication application = EngineApplication.Launch();

        /// <summary>
        /// On the 1280x720 screen the centered 100-wide box sits at x = (1280 - 100) / 2 = 590 and
        /// y = 720 - 50 - 10 = 660. On the 480x800 virtual screen it sits at (480 - 100) / 2 = 190
        /// and 800 - 50 - 10 = 740.
        /// </summary>
        [Theory]
        [InlineData(false, 590, 660)]
        [InlineData(true, 190, 740)]
        public void TheLayoutPlacesControlsOnTheScreenOrOnTheActivatedVirtualScreen(bool virtualScreen, float x, float y)
        {
            var box = new Box { Width = 100, Height = 50, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Bottom, Margin = new Thickness(0, 0, 0, 10) };
            var transform = new Transform2D();
            if (virtualScreen)
            {
                // Once activated, layout works in virtual-screen units rather than device pixels.
                WaveServices.ViewportManager.Activate(480, 800, ViewportManager.StretchMode.Uniform);
            }

            this.Start(s => s.EntityManager.Add(new Entity("box").AddComponent(transform).AddComponent(box)));

            Assert.Equal((x, y), (transform.X, transform.Y));
        }

        [Fact]
        public void ASceneDrawsIntoARenderTargetThatAnotherSceneSamples()
        {
            // The first scene renders into this 64x32 target, and the second draws the target as a
            // texture.
            RenderTarget target = WaveServices.GraphicsDevice.RenderTargets.CreateRenderTarget(64, 32);
            var pixel = new Texture2D { Width = 1, Height = 1, Levels = 1, Data = new[] { new[] { new byte[4] } } };
            // A single-pixel texture is uploaded so the first scene has something to draw into the
            // target.
            WaveServices.GraphicsDevice.Textures.UploadTexture(pixel);
            var into = new TextureDrawable(pixel);
            var sampler = new TextureDrawable(target);

            WaveServices.ScreenLayers
                .AddScene(new TestScene(s => { s.RenderManager.RenderTarget = target; s.EntityManager.Add(new Entity("into").AddComponent(new Transform2D()).AddComponent(into)); }))
                .AddScene(new TestScene(s => s.EntityManager.Add(new Entity("sampler").AddComponent(new Transform2D()).AddComponent(sampler))))
                .Apply();
            this.application.Frames(1);

            // The first drawable saw a nonzero framebuffer, the target's. The second drew into the
            // default framebuffer 0. The last bound texture is the target's, so the second scene
            // sampled it.
            Assert.NotEqual(0u, into.Framebuffer);
            Assert.Equal(0u, sampler.Framebuffer);
            Assert.Equal(target.TextureHandle, GL.Bound(All.Texture2D));
        }

        [Theory]
        [InlineData(-1, 4)]
        [InlineData(1, 0)]
        public void ALensFlareDrawsItsFlaresOnlyWhileTheLightIsAheadOfTheCamera(float lightDirectionZ, int drawCalls)
        {
            // Writes each flare texture as a small asset file: a header value, the Texture2D type
            // name with a version, a flag, then integers that include the R8G8B8A8 pixel format.
            foreach (string name in new[] { "glow", "flare1", "flare2", "flare3" })
            {
                using (var writer = new BinaryWriter(File.Create(Path.Combine(this.application.AssetsFolder, name + ".wpk"))))
                {
                    writer.Write(0x4B5057);
                    writer.Write(typeof(Texture2D).FullName + " v1.0.0.0");
                    writer.Write(false);
                    Array.ForEach(new[] { 1, 1, (int)PixelFormat.R8G8B8A8, 1, 4, 0 }, writer.Write);
                }
            }

            // With the light along -Z the glow and three flares give 4 draw calls. Along +Z the
            // light is behind the camera and nothing is drawn.
            var flare = new LensFlare { GlowTexturePath = "glow.wpk", Flare1Path = "flare1.wpk", Flare2Path = "flare2.wpk", Flare3Path = "flare3.wpk", LightDirection = new Vector3(0, 0, lightDirectionZ) };
            this.Start(s =>
            {
                s.EntityManager.Add(new Entity("camera").AddComponent(new Camera { NearPlane = 0.1f }));
                s.EntityManager.Add(new Entity("flare").AddComponent(flare));
            });
            int calls = GL.DrawCalls;
            this.application.Frames(1);

            Assert.Equal(drawCalls, GL.DrawCalls - calls);
        }

        [Fact]
        public void CameraFrustumAndLightsDrawTheirDebugLinesTwoIndicesALine()
        {
            this.Start(s =>
            {
                // Debug lines are drawn only with this flag on. Without it the frame adds no
                // elements.
                s.RenderManager.DebugLines = true;
                s.EntityManager.Add(new Entity("camera").AddComponent(new Camera()).AddComponent(new CameraFrustum()));
                s.EntityManager.Add(new PointLight("point", Vector3.Zero));
                s.EntityManager.Add(new DirectionalLight("sun", new Vector3(0, -1, 0)));
            });
            int elements = GL.Elements;
            this.application.Frames(1);

            // The frustum's edges, the point light's sphere and cross, the directional light's line twice.
            Assert.Equal(2 * (12 + 75 + 3 + 2), GL.Elements - elements);
        }

        [Fact]
        public void TwoDimensionalLinesDrawWhereTheyAreQueuedEachFrame()
        {
            TestScene scene = this.Start(s => { });
            int elements = GL.Elements;

            // The two circles add 100 indices, 50 lines in all at two indices a line. The first
            // vertex of the first circle lies 10 along +X from its centre, at (110,100,0).
            scene.RenderManager.LineBatch2D.DrawCircle(new Vector2(100, 100), 10, Color.Red);
            scene.RenderManager.LineBatch2D.DrawCircle(new Vector2(200, 100), 10, Color.Red);
            this.application.Frames(1);
            Assert.Equal((100, new Vector3(110, 100, 0)), (GL.Elements - elements, this.FirstLineVertex()));
            scene.RenderManager.LineBatch2D.DrawLine(new Vector2(5, 6), new Vector2(7, 8), Color.Red);
            this.application.Frames(1);

            // The next frame adds only 2 indices, and the buffer now starts at (5,6). Queued lines
            // are drawn for one frame and then dropped.
            Assert.Equal((102, new Vector3(5, 6, 0)), (GL.Elements - elements, this.FirstLineVertex()));
            scene.RenderManager.LineBatch2D.DrawLine(new Vector2(5, 6), new Vector2(7, 8), Color.Green);
            this.application.Frames(1);
            // The same line queued in green shows the color comes from each queued line, not from
            // the previous frame's buffer.
            Assert.Equal(Color.Green, MemoryMarshal.Cast<byte, VertexPositionColor>(GL.Contents(GL.Bound(All.ArrayBuffer)))[0].Color);
        }

        [Fact]
        public void ATriangleOnTheActivatedVirtualScreenJoinsItsEdgesAtItsCorners()
        {
            WaveServices.ViewportManager.Activate(480, 800, ViewportManager.StretchMode.Uniform);
            TestScene scene = this.Start(s => { });

            // The three edges upload as vertex pairs (0,1), (2,3) and (4,5). After the
            // virtual-screen transform, each edge's end must equal the next edge's start.
            scene.RenderManager.LineBatch2D.DrawTriangleVM(new Vector2(0, 0), new Vector2(100, 0), new Vector2(0, 100), Color.Red);
            this.application.Frames(1);

            Vector3[] ends = MemoryMarshal.Cast<byte, VertexPositionColor>(GL.Contents(GL.Bound(All.ArrayBuffer))).ToArray().Select(v => v.Position).ToArray();
            Assert.Equal(new[] { ends[1], ends[3], ends[5] }, new[] { ends[2], ends[4], ends[0] });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LinesPastWhatSixteenBitIndicesReachDrawFromIndicesThatDoNotWrap(bool threeDimensional)
        {
            TestScene scene = this.Start(s => s.EntityManager.Add(new Entity("camera").AddComponent(new Camera())));
            // 40000 lines need 80000 indices. The first 32768 lines alone use all 65536 values a
            // ushort holds. i / 32768 is 0 for those and 1 afterwards, so later lines end at 2
            // instead of 1.
            for (int i = 0; i < 40000; i++)
            {
                if (threeDimensional)
                {
                    scene.RenderManager.LineBatch3D.DrawLine(Vector3.Zero, Vector3.One * (1 + (i / 32768)), Color.Red);
                }
                else
                {
                    scene.RenderManager.LineBatch2D.DrawLine(Vector2.Zero, Vector2.One * (1 + (i / 32768)), Color.Red);
                }
            }

            int elements = GL.Elements;
            this.application.Frames(1);

            // When the distinct count equals the length, no index in the last index buffer
            // repeats, so the indices were not wrapped past 65535.
            ushort[] indices = MemoryMarshal.Cast<byte, ushort>(GL.Contents(GL.Bound(All.ElementArrayBuffer))).ToArray();
            Assert.Equal((80000, indices.Length), (GL.Elements - elements, indices.Distinct().Count()));
            // The second draw uploads the lines past the first 32768, which end at 2.
            Assert.Equal(2, MemoryMarshal.Cast<byte, VertexPositionColor>(GL.Contents(GL.Bound(All.ArrayBuffer)))[1].Position.Y);
        }

        [Fact]
        public void ThreeDimensionalLinesQueuedWithoutACameraAreDroppedAndEachParaboleTakesItsLength()
        {
            TestScene scene = this.Start(s => { });
            LineBatch3D lines = scene.RenderManager.LineBatch3D;
            // Queued while the scene has no camera, this line must not reappear once a camera is
            // added.
            lines.DrawLine(Vector3.Zero, Vector3.One, Color.Red);
            this.application.Frames(1);
            scene.EntityManager.Add(new Entity("camera").AddComponent(new Camera()));
            Vector3 at = Vector3.Zero;
            Matrix transform = Matrix.Identity;
            Color color = Color.Red;
            float radius = 0.5f, length = 1;
            // Each parabole uploads 26 vertices, 52 indices in all. The second, with length 1
            // instead of 0.5, must rise exactly twice as high as the first.
            lines.DrawParabole(ref at, 0, 0, ref transform, ref color, ref radius, ref radius);
            lines.DrawParabole(ref at, 0, 0, ref transform, ref color, ref radius, ref length);
            int elements = GL.Elements;
            this.application.Frames(1);

            float[] heights = MemoryMarshal.Cast<byte, VertexPositionColor>(GL.Contents(GL.Bound(All.ArrayBuffer))).ToArray().Select(v => v.Position.Y).ToArray();
            Assert.Equal((52, 2 * heights[..26].Max()), (GL.Elements - elements, heights[26..].Max()));
        }

        [Fact]
        public void RemovingACameraThatIsNotTheActiveOneKeepsTheActiveCamera()
        {
            var active = new Camera();
            Entity other = new Entity("other").AddComponent(new Camera());
            TestScene scene = this.Start(s =>
            {
                s.EntityManager.Add(new Entity("active").AddComponent(active));
                s.EntityManager.Add(other);
            });

            // Removing the camera that is not active must leave the render manager on the active
            // one.
            scene.EntityManager.Remove(other);

            Assert.Same(active, scene.RenderManager.Camera);
        }

        [Fact]
        public void DiagnosticsDrawTheFrameRateTheCountersAndTheTimersOverTheScenes()
        {
            Timers.BeginTimer("update");
            Timers.EndTimer("update");
            WaveServices.ScreenLayers.SetDiagnosticsActive(true);
            // Seventy frames pass more than one second at 60 frames a second, so the frame-rate
            // text reads "FPS: 60".
            this.application.Frames(70);

            // The last batch is the dark panels behind the three texts, each sized to its text.
            var panels = MemoryMarshal.Cast<byte, VertexPositionColorTexture>(GL.Contents(GL.Bound(All.ArrayBuffer))).ToArray()
                .Select(v => v.Position).Chunk(4).Select(q => new RectangleF(q.Min(p => p.X), q.Min(p => p.Y), q.Max(p => p.X) - q.Min(p => p.X), q.Max(p => p.Y) - q.Min(p => p.Y))).ToList();
            // Panels are found by position: the frame rate at (10,10), the counters at y 40, and
            // the timers as the only panel right of x 640.
            RectangleF fps = panels.Single(p => p.X == 10 && p.Y == 10), labels = panels.Single(p => p.Y == 40), timers = panels.Single(p => p.X > 640);

            // Seven characters of "FPS: 60" give one glyph's width, against which the other panels
            // are measured. The counters panel is four frame-rate lines high, and the timers panel
            // ends 10 from the 1280-wide screen's edge.
            float glyph = fps.Width / "FPS: 60".Length;
            Assert.Equal((glyph * "Visible meshes: 0".Length, fps.Height * 4), (labels.Width, labels.Height));
            Assert.Equal((glyph * "update: 0.000 ms".Length, 1280 - 10), (timers.Width, timers.Right));
        }

        /// <summary>
        /// Returns the scene so tests can queue lines on its render manager after it starts.
        /// </summary>
        private TestScene Start(Action<TestScene> build)
        {
            var scene = new TestScene(build);
            WaveServices.ScreenLayers.AddScene(scene).Apply();
            return scene;
        }

        private Vector3 FirstLineVertex()
        {
            // Reads the first vertex of the last bound array buffer, which holds the lines drawn
            // in the latest frame.
            return MemoryMarshal.Cast<byte, VertexPositionColor>(GL.Contents(GL.Bound(All.ArrayBuffer)))[0].Position;
        }

        /// <summary>A control that only takes the size it is given.</summary>
        private class Box : Control
        {
            public Box()
                : base("box")
            {
            }
        }

        /// <summary>Draws a texture at its transform and notes the framebuffer it drew into.</summary>
        private class TextureDrawable : Drawable2D
        {
            private Texture texture;

            public TextureDrawable(Texture texture)
                : base(DefaultLayers.GUI)
            {
                this.texture = texture;
            }

            public uint Framebuffer { get; private set; }

            /// <summary>
            /// Records the framebuffer bound at draw time, before drawing, so the test can tell a
            /// render target from the screen.
            /// </summary>
            protected override void DrawBasicUnit(int parameter)
            {
                this.Framebuffer = GL.Bound(All.Framebuffer);
                this.spriteBatch.Draw(this.texture, Vector2.Zero, Color.White);
            }

            /// <summary>
            /// Empty, so disposing the drawable leaves its texture untouched.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
            }
        }
    }
}
