// Stands in for the physics engine's 3D simulation that PhysicsManager and the framework's Physics3D components call:
// it hands bodies, joints, collision groups and contacts on to a Jitter2 world.
using System;
using System.Collections.Generic;
using System.Linq;
using Jitter2;
using Jitter2.Collision;
using Jitter2.Collision.Shapes;
using Jitter2.Dynamics;
using Jitter2.Dynamics.Constraints;
using Jitter2.LinearMath;
using WaveEngine.Common.Math;

namespace WaveEngine.Physics
{
    /// <summary>The 3D simulation: a Jitter2 world stepped at most 1/60 s at a time.</summary>
    public class Simulation3D : IBroadPhaseFilter
    {
        private World world;

        private List<Collision3DEventArgs> collisions = new List<Collision3DEventArgs>();

        /// <summary>Sets the gravity.</summary>
        public Vector3 Gravity
        {
            set { this.world.Gravity = JitterConvert.ToJitter(value); }
        }

        /// <summary>Sets the solver iterations per step.</summary>
        public int IterationLimit
        {
            set { this.world.SolverIterations = (value, this.world.SolverIterations.Item2); }
        }

        /// <summary>Creates the world.</summary>
        public void CreatePhysicsWorld()
        {
            this.world = new World();
            this.world.BroadPhaseFilter = this;
        }

        /// <summary>Destroys the world, if there is one, with all its bodies and joints.</summary>
        public void DestroyWorld()
        {
            if (this.world != null)
            {
                this.world.Dispose();
                this.world = null;
            }
        }

        /// <summary>Advances the simulation by the elapsed time, then raises the collisions that began.</summary>
        public void Update(TimeSpan elapsed)
        {
            int steps = (int)Math.Ceiling(elapsed.TotalSeconds * 60);
            for (int i = 0; i < steps; i++)
            {
                this.world.Step((float)elapsed.TotalSeconds / steps, false);
            }

            var began = this.collisions;
            this.collisions = new List<Collision3DEventArgs>();
            foreach (var args in began)
            {
                args.Body3DA.RaiseCollision(args);
                args.Body3DB.RaiseCollision(args);
            }
        }

        /// <summary>Creates a box body.</summary>
        public PhysicsBody3D CreateBox(Vector3 position, Quaternion orientation, Vector3 size)
        {
            return this.CreateBody(new BoxShape(JitterConvert.ToJitter(size)), position, orientation);
        }

        /// <summary>Creates a capsule body along its Y axis; the length includes both hemispheres.</summary>
        public PhysicsBody3D CreateCapsule(Vector3 position, Quaternion orientation, float length, float radius)
        {
            return this.CreateBody(new CapsuleShape(radius, Math.Max(0, length - (2 * radius))), position, orientation);
        }

        /// <summary>Creates a sphere body.</summary>
        public PhysicsBody3D CreateSphere(Vector3 center, float radius)
        {
            return this.CreateBody(new SphereShape(radius), center, Quaternion.Identity);
        }

        /// <summary>
        /// Creates a static body of triangles given in world space, standing at the centre of their bounds,
        /// where the framework's mesh collider places its body; degenerate triangles are skipped.
        /// </summary>
        public PhysicsBody3D CreateTriangleMesh(Vector3[] vertices, int[] indices)
        {
            JVector[] points = vertices.Select(JitterConvert.ToJitter).ToArray();
            JVector min = points[0];
            JVector max = points[0];
            foreach (JVector point in points)
            {
                min = JVector.Min(min, point);
                max = JVector.Max(max, point);
            }

            JVector center = (min + max) * 0.5f;
            var mesh = new TriangleMesh(points.Select(point => point - center).ToArray(), indices, true);
            RigidBody body = this.world.CreateRigidBody();
            body.AddShapes(TriangleShape.CreateAllShapes(mesh), MassInertiaUpdateMode.Preserve);
            body.MotionType = MotionType.Static;
            body.Position = center;
            return this.Track(body);
        }

        /// <summary>Removes a body and the joints attached to it.</summary>
        public void RemoveRigidBody(PhysicsBody3D body)
        {
            if (this.world != null && body.Body.IsValid)
            {
                this.world.Remove(body.Body);
            }
        }

        /// <summary>Joins two bodies at a point, at the midpoint of their centres when none is given.</summary>
        public PhysicsJoint3D CreateBallSocketJoint(PhysicsBody3D a, PhysicsBody3D b, Vector3? anchor)
        {
            JVector center = anchor.HasValue ? JitterConvert.ToJitter(anchor.Value) : (a.Body.Position + b.Body.Position) * 0.5f;
            return new PhysicsJoint3D(this.BallSocket(a, b, center));
        }

        /// <summary>Holds two bodies in their present relative position and orientation.</summary>
        public PhysicsJoint3D CreateFixedJoint(PhysicsBody3D a, PhysicsBody3D b)
        {
            return new PhysicsJoint3D(this.BallSocket(a, b, (a.Body.Position + b.Body.Position) * 0.5f), this.FixedAngle(a, b));
        }

        /// <summary>Joins two bodies at an anchor, turning only about the free axis; the motor starts off.</summary>
        public PhysicsJoint3D CreateHingeJoint(PhysicsBody3D a, PhysicsBody3D b, Vector3 anchor, Vector3 freeAxis)
        {
            JVector axis = JitterConvert.ToJitter(freeAxis);
            var angle = this.world.CreateConstraint<HingeAngle>(a.Body, b.Body);
            angle.Initialize(axis, AngularLimit.Full);
            var motor = this.world.CreateConstraint<AngularMotor>(a.Body, b.Body);
            motor.Initialize(axis);
            motor.IsEnabled = false;
            return new HingeJoint(angle, this.BallSocket(a, b, JitterConvert.ToJitter(anchor)), motor);
        }

        /// <summary>Keeps a point of B on a line of A, free to turn; the servo along the line starts off.</summary>
        public PhysicsJoint3D CreateLineSliderJoint(PhysicsBody3D a, PhysicsBody3D b, Vector3 lineAnchor, Vector3 lineDirection, Vector3 pointAnchor)
        {
            var servo = this.world.CreateConstraint<LinearAxisServo>(a.Body, b.Body);
            servo.Initialize(JitterConvert.ToJitter(lineDirection), JitterConvert.ToJitter(lineAnchor), JitterConvert.ToJitter(pointAnchor));
            servo.IsEnabled = false;
            return new LineSliderJoint(this.PointOnLine(a, b, lineAnchor, lineDirection, pointAnchor), servo);
        }

        /// <summary>Keeps a point of B on a plane of A; the plane's own axes are not needed without motors.</summary>
        public PhysicsJoint3D CreatePlaneSliderJoint(PhysicsBody3D a, PhysicsBody3D b, Vector3 planeAnchor, Vector3 planeNormal, Vector3 xAxis, Vector3 yAxis, Vector3 pointAnchor)
        {
            var plane = this.world.CreateConstraint<PointOnPlane>(a.Body, b.Body);
            plane.Initialize(JitterConvert.ToJitter(planeNormal), JitterConvert.ToJitter(planeAnchor), JitterConvert.ToJitter(pointAnchor));
            return new PhysicsJoint3D(plane);
        }

        /// <summary>Keeps a point of B on a line of A without turning.</summary>
        public PhysicsJoint3D CreatePrismaticJoint(PhysicsBody3D a, PhysicsBody3D b, Vector3 lineAnchor, Vector3 lineDirection, Vector3 pointAnchor)
        {
            return new PhysicsJoint3D(this.PointOnLine(a, b, lineAnchor, lineDirection, pointAnchor), this.FixedAngle(a, b));
        }

        /// <summary>Joins two bodies at an anchor, free to turn about the hinge axis and one axis across it, not to twist.</summary>
        public PhysicsJoint3D CreateSwivelHingeJoint(PhysicsBody3D a, PhysicsBody3D b, Vector3 anchor, Vector3 hingeAxis)
        {
            JVector axis = JitterConvert.ToJitter(hingeAxis);
            JVector across = JVector.Cross(axis, JVector.UnitX);
            if (across.LengthSquared() < 1e-6f)
            {
                across = JVector.Cross(axis, JVector.UnitY);
            }

            return new PhysicsJoint3D(this.BallSocket(a, b, JitterConvert.ToJitter(anchor)), this.TwistAngle(a, b, across));
        }

        /// <summary>Joins two bodies at an anchor, free to bend but not to twist about the line between their centres.</summary>
        public PhysicsJoint3D CreateUniversalJoint(PhysicsBody3D a, PhysicsBody3D b, Vector3 anchor)
        {
            return new PhysicsJoint3D(this.BallSocket(a, b, JitterConvert.ToJitter(anchor)), this.TwistAngle(a, b, b.Body.Position - a.Body.Position));
        }

        /// <summary>Pulls the centre of a body toward a world point.</summary>
        public PhysicsJoint3D CreateMotorizedGrabSpring(PhysicsBody3D a, Vector3 anchor)
        {
            var servo = this.world.CreateConstraint<LinearServo>(this.world.NullBody, a.Body);
            servo.Initialize(JitterConvert.ToJitter(anchor), a.Body.Position);
            servo.MaximumForce = float.PositiveInfinity;
            return new PhysicsJoint3D(servo);
        }

        /// <summary>Removes a joint's constraints that are still in the world (removing a body removes its own).</summary>
        public void RemoveJoint(PhysicsJoint3D joint)
        {
            foreach (var constraint in joint.Constraints)
            {
                if (this.world != null && constraint.IsValid)
                {
                    this.world.Remove(constraint);
                }
            }
        }

        /// <summary>Lets a pair of shapes collide unless their bodies' groups ignore each other.</summary>
        bool IBroadPhaseFilter.Filter(IDynamicTreeProxy proxyA, IDynamicTreeProxy proxyB)
        {
            var a = (proxyA as RigidBodyShape)?.RigidBody?.Tag as PhysicsBody3D;
            var b = (proxyB as RigidBodyShape)?.RigidBody?.Tag as PhysicsBody3D;
            return a == null || b == null || a.Group.CollidesWith(b.Group);
        }

        private PhysicsBody3D CreateBody(RigidBodyShape shape, Vector3 position, Quaternion orientation)
        {
            RigidBody body = this.world.CreateRigidBody();
            body.AddShape(shape);
            body.Position = JitterConvert.ToJitter(position);
            body.Orientation = JitterConvert.ToJitter(orientation);
            return this.Track(body);
        }

        /// <summary>Wraps a body and records, once per pair, each contact that begins.</summary>
        private PhysicsBody3D Track(RigidBody body)
        {
            body.BeginCollide += arbiter =>
            {
                if (arbiter.Body1 == body)
                {
                    ref ContactData data = ref arbiter.Handle.Data;
                    this.collisions.Add(new Collision3DEventArgs
                    {
                        Normal = JitterConvert.ToVector3(data.Contact0.Normal),
                        Position = JitterConvert.ToVector3(body.Position + data.Contact0.RelativePosition1),
                        Body3DA = (PhysicsBody3D)arbiter.Body1.Tag,
                        Body3DB = (PhysicsBody3D)arbiter.Body2.Tag,
                    });
                }
            };
            return new PhysicsBody3D(body);
        }

        private BallSocket BallSocket(PhysicsBody3D a, PhysicsBody3D b, JVector anchor)
        {
            var socket = this.world.CreateConstraint<BallSocket>(a.Body, b.Body);
            socket.Initialize(anchor);
            return socket;
        }

        private FixedAngle FixedAngle(PhysicsBody3D a, PhysicsBody3D b)
        {
            var angle = this.world.CreateConstraint<FixedAngle>(a.Body, b.Body);
            angle.Initialize();
            return angle;
        }

        private TwistAngle TwistAngle(PhysicsBody3D a, PhysicsBody3D b, JVector axis)
        {
            var twist = this.world.CreateConstraint<TwistAngle>(a.Body, b.Body);
            twist.Initialize(axis, axis, AngularLimit.Fixed);
            return twist;
        }

        private PointOnLine PointOnLine(PhysicsBody3D a, PhysicsBody3D b, Vector3 lineAnchor, Vector3 lineDirection, Vector3 pointAnchor)
        {
            var line = this.world.CreateConstraint<PointOnLine>(a.Body, b.Body);
            line.Initialize(JitterConvert.ToJitter(lineDirection), JitterConvert.ToJitter(lineAnchor), JitterConvert.ToJitter(pointAnchor));
            return line;
        }
    }
}
