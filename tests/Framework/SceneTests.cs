/*
 * Exercises a scene's life cycle through TestScene, which the Start helper pushes on the screen
 * layers. The tests cover the update order of behaviors, drawing through layers, entities added or
 * removed while running, required-component checks, a property animation, and disposal without
 * starting. Logs and counts are read after running frames, and the animation assertions show that
 * each frame advances 1/60 s.
 */
using System;
using System.Collections.Generic;
using OpenTK.Graphics.ES20;
using WaveEngine.Framework;
using WaveEngine.Framework.Animation;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using Xunit;

namespace Tests.Framework
{
    public class SceneTests
    {
        private EngineApplication application = EngineApplication.Launch();

        [Fact]
        public void SceneStartsAndEachFrameUpdatesItsBehaviorsInOrderAndDrawsThroughItsLayers()
        {
            var log = new List<string>();
            // This is read before the scene starts because GL.DrawCalls is a running total. The
            // one drawable then adds one call per frame.
            int drawCalls = GL.DrawCalls;

            TestScene scene = this.Start(s =>
            {
                s.EntityManager.Add(new Entity("first").AddComponent(new LogBehavior("a", log)).AddComponent(new LogBehavior("b", log)));
                s.EntityManager.Add(new Entity("second").AddComponent(new PixelDrawable()).AddComponent(new Transform2D()).AddComponent(new LogBehavior("c", log)));
            });
            this.application.Frames(2);

            Assert.True(scene.IsInitialized && scene.IsStarted);
            // Behaviors run in the order their entities and components were added, once per frame.
            Assert.Equal(new[] { "a", "b", "c", "a", "b", "c" }, log);
            Assert.Equal(2, GL.DrawCalls - drawCalls);
        }

        [Fact]
        public void EntitiesAndChildrenAddedOrRemovedWhileRunningStartOrStopUpdating()
        {
            var log = new List<string>();
            TestScene scene = this.Start(s => s.EntityManager.Add(new Entity("root")));
            Entity late = new Entity("late").AddComponent(new LogBehavior("late", log));
            Entity root = scene.EntityManager.Find("root");

            scene.EntityManager.Add(late);
            root.AddChild(new Entity("child").AddComponent(new LogBehavior("child", log)));
            // Entities and children added to a running scene start updating in the next frame, and
            // each logs once.
            this.application.Frames(1);
            scene.EntityManager.Remove(late);
            root.RemoveChild("child");
            // After removal neither logs again, so the second frame adds nothing.
            this.application.Frames(1);

            Assert.Equal(new[] { "late", "child" }, log);
            Assert.Null(scene.EntityManager.Find("late"));
        }

        [Fact]
        public void RequiredComponentsAreFoundBeforeInitializeOrTheirAbsenceIsReported()
        {
            var needs = new NeedsTransform();
            var transform = new Transform2D();
            // NeedsTransform is added before the Transform2D it needs, yet it sees it at
            // Initialize, so required components are resolved only after the whole entity is
            // assembled.
            TestScene scene = this.Start(s => s.EntityManager.Add(new Entity("ok").AddComponent(needs).AddComponent(transform)));

            // On a running scene, adding an entity that lacks the required component throws at
            // once from Add.
            var error = Assert.Throws<InvalidOperationException>(() => scene.EntityManager.Add(new Entity("bad").AddComponent(new NeedsTransform())));

            Assert.Same(transform, needs.SeenAtInitialize);
            Assert.Contains("Transform2D", error.Message);
        }

        [Fact]
        public void AnAnimationDrivesAPropertyToItsEndValueAndRaisesCompleted()
        {
            var transform = new Transform2D();
            var animation = new AnimationUI();
            var fade = new SingleAnimation(1, 0.25f, new Duration(TimeSpan.FromSeconds(0.5)));
            int completed = 0;
            fade.Completed += (s, e) => completed++;
            this.Start(s => s.EntityManager.Add(new Entity("animated").AddComponent(transform).AddComponent(animation)));

            animation.BeginAnimation(Transform2D.OpacityProperty, fade);
            this.application.Frames(15);
            // 15 frames is 0.25 s, half of 0.5 s, so opacity is 1 + (0.25 − 1) × 0.5 = 0.625.
            Assert.Equal(0.625f, transform.Opacity, 3);
            Assert.Equal(AnimationState.Playing, animation.State);
            this.application.Frames(20);

            // After 35 frames the animation has passed its end, holds exactly the end value, and
            // has raised Completed once.
            Assert.Equal(0.25f, transform.Opacity);
            Assert.Equal(1, completed);
            Assert.Equal(AnimationState.Stopped, animation.State);
        }

        [Fact]
        public void ASceneNeverStartedDisposes()
        {
            var scene = new TestScene(s => { });
            scene.Dispose();

            Assert.True(scene.IsDisposed);
        }

        private TestScene Start(Action<TestScene> build)
        {
            var scene = new TestScene(build);
            WaveServices.ScreenLayers.AddScene(scene).Apply();
            return scene;
        }
    }
}
