/*
 * Drives engine components end to end. Each test writes the asset packages it needs into the
 * application's assets folder with WriteAsset, builds a TestScene through Start, advances frames,
 * and then reads results from the components and from GL's draw call counter and buffer contents.
 * DrawCalls and LastQuad turn that GL state into numbers to compare, and Touch feeds the touch
 * panel one frame at a time. The timing assertions imply that each frame advances 1/60 s, which is
 * how the frame counts below relate to seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Views;
using OpenTK.Graphics.ES20;
using Tests.Framework;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Input;
using WaveEngine.Common.Math;
using WaveEngine.Components.Animation;
using WaveEngine.Components.Cameras;
using WaveEngine.Components.Gestures;
using WaveEngine.Components.Graphics2D;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Components.Particles;
using WaveEngine.Components.UI;
using WaveEngine.Framework;
using WaveEngine.Framework.Animation;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Physics2D;
using WaveEngine.Framework.Physics3D;
using WaveEngine.Framework.Services;
using WaveEngine.Framework.UI;
using WaveEngine.Materials;
using Xunit;

namespace Tests.Components
{
    public class ComponentTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts from a freshly launched
        /// application.
        /// </summary>
        private EngineApplication application = EngineApplication.Launch();

        [Fact]
        public void AModelLoadsAndDrawsItsNamedMeshWithItsMaterialOnlyInsideTheFrustum()
        {
            var model = new Model("model.wpk");
            var transform = new Transform3D();
            // Two meshes are written, but the materials map names only "brick", so one draw call
            // per frame is expected. The camera sits at z = 10 and looks at the origin.
            this.StartModel(model, transform, "brick", "unmapped");

            int inside = this.DrawCalls(1);
            // At z = 50 the model is behind the camera at z = 10 and outside the frustum, so no
            // draw call is made.
            transform.Position = new Vector3(0, 0, 50);
            int behind = this.DrawCalls(1);

            // The triangle corners (-1,-1,0), (1,-1,0) and (0,1,0) have their maxima at (1, 1, 0).
            Assert.Equal(new Vector3(1, 1, 0), model.BoundingBox.Max);
            Assert.Equal(1, inside);
            Assert.Equal(0, behind);
        }

        [Fact]
        public void AModelFreesItsUploadedBuffersWhenItsSceneEnds()
        {
            var graphics = (WaveEngine.Adapter.Graphics.Graphics)this.application.Adapter.Graphics;
            // Taking a snapshot of every vertex and index buffer name before the scene starts
            // means that Except later leaves only the names this model uploads.
            Func<IEnumerable<uint>> buffers = () => graphics.VertexBufferHandles.Values.Concat(graphics.IndexBufferHandles.Values).Cast<uint>().ToList();
            IEnumerable<uint> before = buffers();
            this.StartModel(new Model("model.wpk"), new Transform3D(), "brick");
            this.application.Frames(1);
            List<uint> uploaded = buffers().Except(before).ToList();

            // After Apply, the model's scene has ended, and each name it uploaded must read back
            // no contents from GL.
            WaveServices.ScreenLayers.Apply();

            // One mesh gives one vertex buffer and one index buffer, hence 2 new names.
            Assert.Equal(2, uploaded.Count);
            Assert.All(uploaded, name => Assert.Null(GL.Contents(name)));
        }

        [Fact]
        public void ASpriteAndAnAtlasRegionDrawAtTheirTransformAndTextureNameSwitchesTheRegion()
        {
            this.WriteAsset("pixel.wpk", typeof(Texture2D), w => WriteTexture(w, 2, 2));
            this.WriteAsset("atlas.wpk", typeof(TextureAtlas), w =>
            {
                w.Write(2);
                w.Write("A");
                Array.ForEach(new[] { 0, 0, 4, 2 }, w.Write);
                w.Write("B");
                Array.ForEach(new[] { 1, 2, 2, 8 }, w.Write);
                // The atlas texture is 4 × 10 pixels, and region positions are divided by this
                // size to give texture coordinates.
                WriteTexture(w, 4, 10);
            });
            Entity sprite = new Entity("sprite").AddComponent(new Transform2D { X = 10, Y = 20 }).AddComponent(new Sprite("pixel.wpk")).AddComponent(new SpriteRenderer(DefaultLayers.GUI));
            var atlas = new SpriteAtlas("atlas.wpk", "A");
            Entity region = new Entity("region").AddComponent(new Transform2D { X = 30, Y = 40 }).AddComponent(atlas).AddComponent(new SpriteAtlasRenderer(DefaultLayers.GUI));
            this.Start(s =>
            {
                s.EntityManager.Add(sprite);
                s.EntityManager.Add(region);
            });

            // Only one renderer is left visible per frame, so LastQuad reads the quad of the
            // entity under test.
            region.IsVisible = false;
            this.application.Frames(1);
            float[] spriteQuad = LastQuad();
            region.IsVisible = true;
            sprite.IsVisible = false;
            this.application.Frames(1);
            float[] regionQuad = LastQuad();
            atlas.TextureName = "B";
            this.application.Frames(1);

            // The 2 × 2 sprite at (10, 20) spans to (12, 22). Region A is 4 × 2 at (30, 40), so it
            // spans to (34, 42). Both start at texture coordinate (0, 0).
            Assert.Equal(new[] { 10f, 20f, 0, 0, 12, 22 }, spriteQuad);
            Assert.Equal(new[] { 30f, 40f, 0, 0, 34, 42 }, regionQuad);
            // Region B starts at (1, 2) in the 4 × 10 texture, so its first texture coordinate is
            // (1/4, 2/10) = (0.25, 0.2). Its 2 × 8 size puts the third corner at (32, 48).
            Assert.Equal(new[] { 30f, 40f, 0.25f, 0.2f, 32, 48 }, LastQuad());
            // Switching regions also resizes the entity's Transform2D rectangle to region B's 2 ×
            // 8.
            Assert.Equal(new RectangleF(0, 0, 2, 8), region.FindComponent<Transform2D>().Rectangle);
        }

        [Fact]
        public void ATouchInsideTheRectangleRaisesTouchPressedAndOneOutsideDoesNot()
        {
            var gestures = new TouchGestures();
            int pressed = 0;
            gestures.TouchPressed += (s, o) => pressed++;
            // The 50 × 50 rectangle sits at (100, 100), so (120, 130) falls inside it and (300,
            // 300) falls outside.
            this.Start(s => s.EntityManager.Add(new Entity("button")
                .AddComponent(new Transform2D { X = 100, Y = 100, Rectangle = new RectangleF(0, 0, 50, 50) })
                .AddComponent(new RectangleCollider())
                .AddComponent(gestures)));
            this.application.Frames(1);

            this.Touch(1, new Vector2(300, 300));
            this.Touch(0);
            int outside = pressed;
            this.Touch(2, new Vector2(120, 130));
            // A touch with no positions lifts the finger, so id 2 begins a new press. Moving it
            // within the rectangle must not raise a second TouchPressed.
            this.Touch(2, new Vector2(125, 130));

            Assert.Equal(0, outside);
            Assert.Equal(1, pressed);
        }

        [Fact]
        public void ParticlesAreBornOnlyWhileEmitIsOnAndDieAfterTheirLife()
        {
            var system = new ParticleSystem2D { NumParticles = 10, EmitRate = 120, MinLife = TimeSpan.FromSeconds(0.5), MaxLife = TimeSpan.FromSeconds(0.5), Emit = false };
            this.Start(s => s.EntityManager.Add(new Entity("confetti")
                .AddComponent(new Transform2D { X = 50, Y = 50 })
                .AddComponent(new Material2D(new BasicMaterial2D()))
                .AddComponent(system)
                .AddComponent(new ParticleSystemRenderer2D("confettiRender", DefaultLayers.GUI))));

            // With Emit off, ten frames must draw nothing. With Emit on, one draw call per frame
            // is expected.
            int off = this.DrawCalls(10);
            system.Emit = true;
            int on = this.DrawCalls(10);
            system.Emit = false;
            // Twenty frames is 0.333 s, short of the 0.5 s life, so the particles still draw every
            // frame after emitting stops.
            int dying = this.DrawCalls(20);
            this.application.Frames(15);
            // After 35 frames, about 0.583 s, even the last particles born have passed their 0.5 s
            // life.
            int dead = this.DrawCalls(5);

            Assert.Equal(0, off);
            Assert.Equal(10, on);
            Assert.Equal(20, dying);
            Assert.Equal(0, dead);
        }

        [Fact]
        public void ATextBlockMeasuresAndDrawsItsTextAndAGridLaysItIntoItsRowAndColumn()
        {
            this.WriteAsset("font.wpk", typeof(SpriteFont), w =>
            {
                Array.ForEach(new[] { 8, 8, 0, 256 }, w.Write);
                w.Write(new byte[256]);
                foreach (int count in new[] { 2, 2 })
                {
                    w.Write(count);
                    Array.ForEach(new[] { 0, 0, 4, 8, 4, 0, 4, 8 }, w.Write);
                }

                w.Write(2);
                w.Write('A');
                w.Write('*');
                w.Write(10);
                w.Write(0f);
                w.Write(2);
                Array.ForEach(new[] { 0f, 4, 0, 0, 4, 0 }, w.Write);
                w.Write(false);
            });
            var grid = new Grid { Width = 100, Height = 60 };
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20, GridUnitType.Fixed) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Fixed) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            var text = new TextBlock { Text = "A?", FontPath = "font.wpk", Margin = new Thickness(2, 3, 0, 0) };
            text.SetValue(GridControl.RowProperty, 1);
            text.SetValue(GridControl.ColumnProperty, 1);
            grid.Add(text);
            this.Start(s => s.EntityManager.Add(grid));

            int drawCalls = this.DrawCalls(1);

            // DesiredSize adds the margin's (2, 3) to the measured text, so the text itself
            // measures (8, 10).
            Assert.Equal(new Vector2(10, 13), text.Entity.FindComponentOfType<Control>().DesiredSize);
            Assert.Equal(1, drawCalls);
            // The fixed 30-wide column and 20-high row put cell (1, 1) at (30, 20). The margin
            // then moves the first corner to (32, 23).
            Assert.Equal(new[] { 32f, 23f }, LastQuad()[..2]);
        }

        [Fact]
        public void ANamedAnimationPlaysToItsEndAndReportsStoppedOrLoops()
        {
            this.WriteAsset("anim.wpk", typeof(AnimationData), w =>
            {
                w.Write(2);
                w.Write("Up");
                w.Write(0.5f);
                w.Write("Climb");
                w.Write(0.25f);
            });
            var animation = new Animation3D("anim.wpk");
            this.Start(s => s.EntityManager.Add(new Entity("player").AddComponent(animation)));

            animation.PlayAnimation("Up", false);
            // 15 frames is 0.25 s, halfway through the 0.5 written for "Up". The 20 further frames
            // pass its end, and with looping off the animation stops.
            this.application.Frames(15);
            AnimationState halfway = animation.State;
            this.application.Frames(20);
            AnimationState ended = animation.State;
            animation.PlayAnimation("Climb", true);
            // Forty frames, about 0.667 s, outlast the 0.25 written for "Climb", yet looping keeps
            // it Playing.
            this.application.Frames(40);

            Assert.Equal(AnimationState.Playing, halfway);
            Assert.Equal(AnimationState.Stopped, ended);
            Assert.Equal(AnimationState.Playing, animation.State);
        }

        [Fact]
        public void AFreeCameraMovesForwardUnderThePadStick()
        {
            var freeCamera = new FreeCamera("free", new Vector3(0, 0, 10), Vector3.Zero) { Speed = 60 };
            this.Start(s => s.EntityManager.Add(freeCamera));
            var stick = new MotionEvent(0, InputSourceType.Joystick, MotionEventActions.Move);
            stick.SetAxisValue(Axis.Y, -1);

            // Only one stick event is sent, yet the camera moves through all 30 frames, so the
            // axis value holds until another event arrives.
            this.application.OnGenericMotionEvent(stick);
            this.application.Frames(30);

            Camera camera = freeCamera.Entity.FindComponent<Camera>();
            // 30 frames at 1/60 s is 0.5 s, and at Speed 60 that is 30 units toward the target.
            // The camera goes from z = 10 to -20, and the look-at point moves with it from 0 to
            // -30.
            Assert.Equal(-20, camera.Position.Z, 3);
            Assert.Equal(-30, camera.LookAt.Z, 3);
        }

        /// <summary>Reads the first corner's position and texture coordinate and the third corner's position of the last quad uploaded.</summary>
        private static float[] LastQuad()
        {
            byte[] vertices = GL.Contents(GL.Bound(All.ArrayBuffer));
            Func<int, float> at = offset => BitConverter.ToSingle(vertices, offset);
            // The offsets fit a 24-byte vertex with its texture coordinate at byte 16, so the
            // third corner begins at 2 × 24 = 48.
            return new[] { at(0), at(4), at(16), at(20), at(48), at(52) };
        }

        private static void WriteTexture(BinaryWriter writer, int width, int height)
        {
            // The last int is the pixel byte count at four bytes per pixel, for example 16 for 2 ×
            // 2, and exactly that many zero bytes follow.
            Array.ForEach(new[] { width, height, 0, 1, width * height * 4 }, writer.Write);
            writer.Write(new byte[width * height * 4]);
        }

        private int DrawCalls(int frames)
        {
            // GL.DrawCalls is a running total, so the result is its growth across the frames run.
            int drawCalls = GL.DrawCalls;
            this.application.Frames(frames);
            return GL.DrawCalls - drawCalls;
        }

        /// <summary>Sets the touches the touch panel reads in the next frame, then runs it.</summary>
        private void Touch(int id, params Vector2[] positions)
        {
            // Reusing an id across calls continues one touch, while an empty positions array sends
            // no touch at all.
            EngineApplication.SetTouches(Array.ConvertAll(positions, p => new TouchLocation { Id = id, Position = p }));
            this.application.Frames(1);
        }

        /// <summary>Writes model.wpk with a triangle mesh of each name and starts a scene that draws it in red where the material name is "brick".</summary>
        private void StartModel(Model model, Transform3D transform, params string[] meshNames)
        {
            // The package is written before the scene starts, so model.wpk exists when the scene
            // takes in the model.
            this.WriteAsset("model.wpk", typeof(InternalModel), w =>
            {
                w.Write(meshNames.Length);
                foreach (string name in meshNames)
                {
                    w.Write(name);
                    w.Write(3);
                    // Each mesh is a single triangle, and each vertex writes its position followed
                    // by five more floats, eight in all.
                    foreach (float[] p in new[] { new[] { -1f, -1f, 0f }, new[] { 1f, -1f, 0f }, new[] { 0f, 1f, 0f } })
                    {
                        Array.ForEach(new[] { p[0], p[1], p[2], 0, 0, 1, 0, 0 }, w.Write);
                    }

                    w.Write(3);
                    Array.ForEach(new ushort[] { 0, 1, 2 }, w.Write);
                }
            });
            var materials = new Dictionary<string, Material> { { "brick", new BasicMaterial(Color.Red, DefaultLayers.Opaque) } };
            this.Start(s =>
            {
                s.EntityManager.Add(new FixedCamera("camera", new Vector3(0, 0, 10), Vector3.Zero));
                s.EntityManager.Add(new Entity("model").AddComponent(transform).AddComponent(model).AddComponent(new MaterialsMap(materials)).AddComponent(new BoxCollider()).AddComponent(new ModelRenderer()));
            });
        }

        private void Start(Action<TestScene> build)
        {
            WaveServices.ScreenLayers.AddScene(new TestScene(build)).Apply();
        }

        /// <summary>Writes an uncompressed asset package of a loader type under the assets folder.</summary>
        private void WriteAsset(string name, Type type, Action<BinaryWriter> data)
        {
            using (var writer = new BinaryWriter(File.Create(Path.Combine(this.application.AssetsFolder, name))))
            {
                // Only the uncompressed form is written here, so the payload follows the flag
                // directly.
                writer.Write(0x4B5057);
                writer.Write(type.FullName + " v1.0.0.0");
                writer.Write(false);
                data(writer);
            }
        }
    }
}
