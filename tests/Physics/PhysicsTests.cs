/*
 * Checks the engine's 2D and 3D physics components in small scenes: bodies falling onto static
 * ground, collision groups and categories, joints that hold or release a body, and collider bounds
 * and containment after a turn. Body3D and Body2D build entities with a transform, a collider and,
 * where needed, a rigid body; Run launches a fresh application and adds them all to one test
 * scene. Each test then advances frames and reads positions, collision events or collider queries.
 * Changes made after Run, such as removing an entity or a joint, act on the live scene.
 */
using System;
using System.Collections.Generic;
using Tests.Framework;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Physics2D;
using WaveEngine.Framework.Physics3D;
using WaveEngine.Framework.Services;
using Xunit;
using Physic2DCategory = WaveEngine.Physics.Physic2DCategory;

namespace Tests.Physics
{
    public class PhysicsTests
    {
        [Theory]
        [InlineData("they collide")]
        [InlineData("their groups ignore each other")]
        [InlineData("the box was removed")]
        public void SphereFallsOntoAStaticBoxAndRaisesACollisionUnless(string situation)
        {
            // The ball starts 3 above the box, which is kinematic and widened to 4 by 4 under it.
            Entity ball = Body3D("ball", new Vector3(0, 3, 0), 1, new SphereCollider(), false);
            Entity box = Body3D("box", Vector3.Zero, 1, new BoxCollider(), true);
            box.FindComponent<Transform3D>().Scale = new Vector3(4, 1, 4);
            var ballBody = ball.FindComponent<RigidBody3D>();
            var boxBody = box.FindComponent<RigidBody3D>();
            if (situation == "their groups ignore each other")
            {
                // Fresh groups on both bodies, with the ball's group ignoring the box's.
                ballBody.CollisionGroup = new Physic3DCollisionGroup();
                boxBody.CollisionGroup = new Physic3DCollisionGroup();
                ballBody.CollisionGroup.IgnoreCollisionWith(boxBody.CollisionGroup);
            }

            var hits = new List<Physic3DCollisionEventArgs>();
            // Collision events are gathered from the ball's body only.
            ballBody.OnPhysic3DCollision += (sender, args) => hits.Add(args);
            EngineApplication game = Run(ball, box);
            if (situation == "the box was removed")
            {
                // Removed after Run, so the box leaves a live scene.
                box.Scene.EntityManager.Remove(box);
            }

            game.Frames(120);

            float y = ball.FindComponent<Transform3D>().Position.Y;
            if (situation == "they collide")
            {
                // Exactly one event over 120 frames, naming the two bodies in either order.
                Physic3DCollisionEventArgs hit = Assert.Single(hits);
                Assert.Equal(new HashSet<RigidBody3D> { ballBody, boxBody }, new HashSet<RigidBody3D> { hit.Body3DA, hit.Body3DB });
                // The contact normal is vertical to two decimals and the contact point lies
                // between 0.25 and 0.75 in height.
                Assert.Equal(1, Math.Abs(hit.Normal.Y), 2);
                Assert.InRange(hit.Position.Y, 0.25f, 0.75f);
                Assert.Equal(1, y, 1);
            }
            else
            {
                Assert.Empty(hits);
                // Without a collision the ball keeps falling through all 120 frames and ends below
                // -10.
                Assert.True(y < -10);
            }
        }

        [Fact]
        public void SphereComesToRestOnAStaticMeshThatStaysWhereItsEntityWasPlaced()
        {
            // The ground's body is not marked kinematic, yet the test expects its entity to stay
            // at (2, 0, 1), with a mesh collider built from the cube model.
            Entity ground = new Entity("ground")
                .AddComponent(new Transform3D { Position = new Vector3(2, 0, 1), Scale = new Vector3(4, 1, 4) })
                .AddComponent(Model.CreateCube(1))
                .AddComponent(new MeshCollider())
                .AddComponent(new RigidBody3D());
            // The ball drops from 3 above the ground's centre, directly over it.
            Entity ball = Body3D("ball", new Vector3(2, 3, 1), 1, new SphereCollider(), false);
            EngineApplication game = Run(ground, ball);

            game.Frames(120);

            Vector3 place = ground.FindComponent<Transform3D>().Position;
            Assert.Equal(new[] { 2f, 0f, 1f }, new[] { place.X, place.Y, place.Z });
            // It comes to rest near 1, as the sphere did on the box collider.
            Assert.Equal(1, ball.FindComponent<Transform3D>().Position.Y, 1);
        }

        [Theory]
        [InlineData("hinge", "")]
        [InlineData("universal", "")]
        [InlineData("universal", "joint")]
        [InlineData("hinge", "holder")]
        public void JointKeepsTheBodyAtItsAnchorUntilRemoved(string joint, string removed)
        {
            // The anchor sits halfway between the holder at x 0 and the swing at x 2, one unit
            // from each.
            var anchor = new Vector3(1, 5, 0);
            Entity holder = Body3D("holder", new Vector3(0, 5, 0), 0.5f, new BoxCollider(), true);
            Entity swing = Body3D("swing", new Vector3(2, 5, 0), 0.5f, new BoxCollider(), false);
            // A hinge turns about the z axis through the anchor; a universal joint gets only the
            // anchor.
            holder.AddComponent(joint == "hinge" ? new HingeJoint(swing, anchor, new Vector3(0, 0, 1)) : new UniversalJoint(swing, anchor));
            EngineApplication game = Run(holder, swing);
            if (removed == "joint")
            {
                // Only the universal data row removes the joint.
                holder.RemoveComponent<UniversalJoint>();
            }
            else if (removed == "holder")
            {
                holder.Scene.EntityManager.Remove(holder);
            }

            game.Frames(120);

            Vector3 position = swing.FindComponent<Transform3D>().Position;
            float distance = (float)Math.Sqrt((position - anchor).LengthSquared());
            if (removed == string.Empty)
            {
                // Held by the joint, the swing stays one unit from the anchor and has swung below
                // 4.5 from its start at 5; once released it ends more than 10 away.
                Assert.Equal(1, distance, 1);
                Assert.True(position.Y < 4.5f);
            }
            else
            {
                Assert.True(distance > 10);
            }
        }

        [Theory]
        [InlineData(false, false)]
        [InlineData(false, true)]
        [InlineData(true, false)]
        [InlineData(true, true)]
        public void ColliderBoundsFollowAnOffCentreModelTurnedInPlaceAndAfterItsBoundsAreRefreshed(bool mesh, bool refreshed)
        {
            var transform = new Transform3D();
            // The model's box runs from x 1 to 3, so the bar lies off its entity's centre; the box
            // is set by hand.
            var model = new CubeModel { BoundingBox = new BoundingBox { Min = new Vector3(1, -0.1f, -0.1f), Max = new Vector3(3, 0.1f, 0.1f) } };
            Collider3D collider = mesh ? new MeshCollider() : new BoxCollider();
            EngineApplication game = Run(new Entity("bar").AddComponent(transform).AddComponent(model).AddComponent(collider));
            // One frame builds the collider, then a quarter turn about z and two more frames let
            // it follow.
            game.Frames(1);
            transform.Rotation = new Vector3(0, 0, MathHelper.PiOver2);
            game.Frames(2);
            if (refreshed)
            {
                // Raised for one frame and lowered again for one more, so the refresh runs once
                // before the check.
                model.BoundingBoxRefreshed = true;
                game.Frames(1);
                model.BoundingBoxRefreshed = false;
                game.Frames(1);
            }

            // A point near the far end of the turned bar.
            var end = new BoundingSphere(Vector3.Transform(new Vector3(2.9f, 0, 0), transform.LocalWorld), 0.05f);
            // A frustum made from a 0.1-unit box around that point lets the mesh collider be
            // tested with ContainIn.
            var camera = new Camera { BoundingFrustum = new BoundingOrientedBox(end.Center, new Vector3(0.05f), Quaternion.Identity).ConvertToFrustum() };
            // A box collider is checked by intersecting the small sphere, a mesh collider by
            // whether it lies in the camera's frustum.
            Assert.True(collider is BoxCollider box ? box.Intersects(ref end) : collider.ContainIn(camera));
        }

        [Fact]
        public void AFixedOrPrismaticJointTakesTheBreakPointSetBeforeItStartsAndAnUnstartedBodyDisposes()
        {
            // Ball at (100, 0) and box at (300, 0), each 20 wide; the kinematic ground at (100,
            // 100) is 200 wide.
            Entity ball = Body2D("ball", 100, 0, 20, new RigidBody2D());
            Entity ground = Body2D("ground", 100, 100, 200, new RigidBody2D { IsKinematic = true });
            Entity box = Body2D("box", 300, 0, 20, new RigidBody2D());
            // Both break points are set before the bodies join the scene.
            var joint = new WaveEngine.Framework.Physics2D.FixedJoint(ground) { BreakPoint = 5 };
            var slide = new PrismaticJoint2D(ground, Vector2.Zero, Vector2.Zero, new Vector2(1, 0)) { BreakPoint = 6 };
            ball.AddComponent(joint);
            box.AddComponent(slide);
            EngineApplication game = Run(ball, ground, box);
            game.Frames(1);

            // After one frame, both joints still report the break points given before the start.
            Assert.Equal(5, joint.BreakPoint);
            Assert.Equal(6, slide.BreakPoint);
            // A body never added to an entity disposes without error.
            new RigidBody2D().Dispose();
        }

        [Theory]
        [InlineData(Physic2DCategory.Cat1)]
        [InlineData((Physic2DCategory)2)]
        public void BodyFallsOntoTheGroundAndRaisesACollisionWhenItCollidesWithTheGroundsCategory(Physic2DCategory groundCategory)
        {
            // The ball collides only with Cat1, so the ground with category 2 is not hit.
            Entity ball = Body2D("ball", 100, 0, 20, new RigidBody2D { CollidesWith = Physic2DCategory.Cat1 });
            Entity ground = Body2D("ground", 100, 100, 200, new RigidBody2D { IsKinematic = true, CollisionCategories = groundCategory });
            var hits = new List<Physic2DCollisionEventArgs>();
            ball.FindComponent<RigidBody2D>().OnPhysic2DCollision += (sender, args) => hits.Add(args);
            EngineApplication game = Run(ball, ground);

            game.Frames(120);

            float y = ball.FindComponent<Transform2D>().Y;
            if (groundCategory == Physic2DCategory.Cat1)
            {
                Assert.NotEmpty(hits);
                Assert.Same(ball.FindComponent<RigidBody2D>(), hits[0].Body2DA);
                Assert.Same(ground.FindComponent<RigidBody2D>(), hits[0].Body2DB);
                // It rests at y 80: the ground's y of 100 minus the ball's height of 20.
                Assert.Equal(80, y, 0);
            }
            else
            {
                Assert.Empty(hits);
                // Missing the ground, the ball falls past 150 in 120 frames.
                Assert.True(y > 150);
            }
        }

        [Fact]
        public void CollidersContainThePointsInsideTheirTurnedShape()
        {
            // The button covers x 50 to 150 and y 50 to 90; the coin's circle is centred at (220,
            // 70) with radius 20.
            var button = new Transform2D { X = 50, Y = 50, Rectangle = new RectangleF(0, 0, 100, 40) };
            var coin = new Transform2D { X = 200, Y = 50, Rectangle = new RectangleF(0, 0, 40, 40) };
            var rectangle = new RectangleCollider();
            var circle = new CircleCollider();
            EngineApplication game = Run(new Entity("button").AddComponent(button).AddComponent(rectangle), new Entity("coin").AddComponent(coin).AddComponent(circle));
            game.Frames(1);

            Assert.True(rectangle.Contain(new Vector2(60, 60)));
            Assert.False(rectangle.Contain(new Vector2(160, 60)));
            // (220, 89) is 19 from the centre and inside; (240, 70) is exactly 20 away, on the
            // rim, and counts as outside.
            Assert.True(circle.Contain(new Vector2(220, 89)));
            Assert.False(circle.Contain(new Vector2(240, 70)));

            // A quarter turn about its centre (100, 70) makes it 40 wide and 100 high.
            button.Rotation = MathHelper.PiOver2;
            game.Frames(1);
            // The turned button spans x 80 to 120 and y 20 to 120, so (100, 110) is now inside and
            // (60, 60) is outside.
            Assert.True(rectangle.Contain(new Vector2(100, 110)));
            Assert.False(rectangle.Contain(new Vector2(60, 60)));
        }

        /// <summary>
        /// Every 3D body gets a cube model, a uniform scale and the given collider; isKinematic
        /// marks the static ones.
        /// </summary>
        private static Entity Body3D(string name, Vector3 position, float scale, Collider3D collider, bool isKinematic)
        {
            return new Entity(name)
                .AddComponent(new Transform3D { Position = position, Scale = new Vector3(scale) })
                .AddComponent(new CubeModel())
                .AddComponent(collider)
                .AddComponent(new RigidBody3D { IsKinematic = isKinematic });
        }

        private static Entity Body2D(string name, float x, float y, float width, RigidBody2D body)
        {
            // All 2D bodies are 20 high, with the rectangle starting at the transform's X and Y.
            return new Entity(name)
                .AddComponent(new Transform2D { X = x, Y = y, Rectangle = new RectangleF(0, 0, width, 20) })
                .AddComponent(new RectangleCollider())
                .AddComponent(body);
        }

        /// <summary>
        /// Each call launches a new application and adds all the entities to one test scene before
        /// returning it; the caller then advances frames.
        /// </summary>
        private static EngineApplication Run(params Entity[] entities)
        {
            EngineApplication application = EngineApplication.Launch();
            WaveServices.ScreenLayers.AddScene(new TestScene(scene => Array.ForEach(entities, scene.EntityManager.Add))).Apply();
            return application;
        }
    }
}
