// Stands in for the physics engine's 2D simulation that PhysicsManager and the framework's Physics2D components call.
// A plain world in metres: it integrates bodies under gravity, velocities, impulses and torque, pushes overlapping
// bodies apart (without spin), reports overlaps whose categories match as collisions, and keeps joints unsolved.
using System;
using System.Collections.Generic;
using WaveEngine.Common.Math;

namespace WaveEngine.Physics
{
    /// <summary>The 2D simulation, stepped at most 1/60 s at a time.</summary>
    public class Simulation2D
    {
        private readonly List<PhysicsBody2D> bodies = new List<PhysicsBody2D>();

        private readonly List<PhysicsJoint2D> joints = new List<PhysicsJoint2D>();

        private HashSet<(PhysicsBody2D, PhysicsBody2D)> touching = new HashSet<(PhysicsBody2D, PhysicsBody2D)>();

        /// <summary>Gets the state of the world.</summary>
        public Simulation2DStatusEnum Status { get; private set; }

        /// <summary>Gets or sets the gravity in metres a second squared.</summary>
        public Vector2 Gravity { get; set; }

        /// <summary>Gets or sets how many times a step resolves the contacts' velocities.</summary>
        public int VelocityIterations { get; set; }

        /// <summary>Gets or sets how many times a step pushes overlapping bodies apart.</summary>
        public int PositionIterations { get; set; }

        /// <summary>Gets or sets the sweep's velocity iterations; the stand-in does not sweep.</summary>
        public int TOIVelocityIterations { get; set; }

        /// <summary>Gets or sets the sweep's position iterations; the stand-in does not sweep.</summary>
        public int TOIPositionIterations { get; set; }

        /// <summary>Creates the world.</summary>
        public void CreatePhysicsWorld()
        {
            this.Status = Simulation2DStatusEnum.Running;
        }

        /// <summary>Destroys the world with all its bodies and joints.</summary>
        public void DestroyWorld()
        {
            this.bodies.Clear();
            this.joints.Clear();
            this.touching.Clear();
            this.Status = Simulation2DStatusEnum.NonInitialized;
        }

        /// <summary>Stops a running world.</summary>
        public void Pause()
        {
            if (this.Status == Simulation2DStatusEnum.Running)
            {
                this.Status = Simulation2DStatusEnum.Paused;
            }
        }

        /// <summary>Restarts a paused world.</summary>
        public void Resume()
        {
            if (this.Status == Simulation2DStatusEnum.Paused)
            {
                this.Status = Simulation2DStatusEnum.Running;
            }
        }

        /// <summary>Advances a running world by the elapsed time, then raises the collisions that began.</summary>
        public void Update(TimeSpan elapsed)
        {
            if (this.Status != Simulation2DStatusEnum.Running)
            {
                return;
            }

            var began = new List<Collision2DEventArgs>();
            int steps = (int)Math.Ceiling(elapsed.TotalSeconds * 60);
            for (int i = 0; i < steps; i++)
            {
                this.Step((float)elapsed.TotalSeconds / steps, began);
            }

            foreach (var args in began)
            {
                args.Body2DA.RaiseCollision(args);
                args.Body2DB.RaiseCollision(args);
            }
        }

        /// <summary>Creates a circle body; centre and radius in display units.</summary>
        public PhysicsBody2D CreateCircle(Vector2 center, float radius)
        {
            return this.Add(new PhysicsBody2D(Physic2DConvertUnits.ToSimUnits(center), Physic2DConvertUnits.ToSimUnits(radius), Vector2.Zero));
        }

        /// <summary>Creates a rectangle body; centre and size in display units.</summary>
        public PhysicsBody2D CreateRectangle(Vector2 position, float width, float height)
        {
            return this.Add(new PhysicsBody2D(Physic2DConvertUnits.ToSimUnits(position), 0, Physic2DConvertUnits.ToSimUnits(new Vector2(width, height)) / 2));
        }

        /// <summary>Removes a body and the joints attached to it.</summary>
        public void RemoveRigidBody(PhysicsBody2D body)
        {
            this.bodies.Remove(body);
            this.joints.RemoveAll(joint => joint.BodyA == body || joint.BodyB == body);
        }

        /// <summary>Creates a joint that keeps the angle between two bodies.</summary>
        public PhysicsJoint2D CreateAngleJoint(PhysicsBody2D a, PhysicsBody2D b, float breakpoint)
        {
            return this.Add(new PhysicsJoint2D(a, b, breakpoint));
        }

        /// <summary>Creates a joint that keeps the distance between two anchors; the length starts as their present distance.</summary>
        public PhysicsJoint2D CreateDistanceJoint(PhysicsBody2D a, PhysicsBody2D b, Vector2 localAnchorA, Vector2 localAnchorB, float breakpoint)
        {
            var joint = this.Add(new PhysicsJoint2D(a, b, breakpoint) { LocalAnchorA = localAnchorA, LocalAnchorB = localAnchorB });
            joint.Length = Vector2.Distance(a.Position + localAnchorA, b.Position + localAnchorB);
            return joint;
        }

        /// <summary>Creates a joint that holds two bodies together.</summary>
        public PhysicsJoint2D CreateFixedJoint(PhysicsBody2D a, PhysicsBody2D b)
        {
            return this.Add(new PhysicsJoint2D(a, b, float.MaxValue));
        }

        /// <summary>Creates a joint that pulls a body toward a world point.</summary>
        public PhysicsJoint2D CreateFixedMouseJoint(PhysicsBody2D a, Vector2 worldAnchor, float breakpoint)
        {
            return this.Add(new PhysicsJoint2D(a, null, breakpoint) { WorldAnchorB = worldAnchor });
        }

        /// <summary>Creates a joint that lets two bodies slide along an axis.</summary>
        public PhysicsJoint2D CreatePrismaticJoint(PhysicsBody2D a, PhysicsBody2D b, Vector2 localAnchorA, Vector2 localAnchorB, Vector2 axis)
        {
            return this.Add(new PhysicsJoint2D(a, b, float.MaxValue) { LocalAnchorA = localAnchorA, LocalAnchorB = localAnchorB, Axis = axis });
        }

        /// <summary>Creates a joint that lets two bodies turn about a shared point.</summary>
        public PhysicsJoint2D CreateRevoluteJoint(PhysicsBody2D a, PhysicsBody2D b, Vector2 localAnchorA, Vector2 localAnchorB, float breakpoint)
        {
            return this.Add(new PhysicsJoint2D(a, b, breakpoint) { LocalAnchorA = localAnchorA, LocalAnchorB = localAnchorB });
        }

        /// <summary>Removes a joint.</summary>
        public void RemoveJoint(PhysicsJoint2D joint)
        {
            this.joints.Remove(joint);
        }

        /// <summary>Finds whether two bodies overlap and, if so, the axis of least overlap (from A toward B) and its depth.</summary>
        private static bool Overlap(PhysicsBody2D a, PhysicsBody2D b, out Vector2 normal, out float depth)
        {
            var axes = new List<Vector2>();
            a.AddAxes(axes, b);
            b.AddAxes(axes, a);
            normal = Vector2.Zero;
            depth = float.MaxValue;
            foreach (var axis in axes)
            {
                float distance = PhysicsBody2D.Dot(b.Position - a.Position, axis);
                float overlap = a.Extent(axis) + b.Extent(axis) - Math.Abs(distance);
                if (overlap <= 0)
                {
                    return false;
                }

                if (overlap < depth)
                {
                    depth = overlap;
                    normal = distance < 0 ? axis * -1 : axis;
                }
            }

            return true;
        }

        private PhysicsBody2D Add(PhysicsBody2D body)
        {
            this.bodies.Add(body);
            return body;
        }

        private PhysicsJoint2D Add(PhysicsJoint2D joint)
        {
            this.joints.Add(joint);
            return joint;
        }

        private void Step(float dt, List<Collision2DEventArgs> began)
        {
            foreach (var body in this.bodies)
            {
                if (body.Enabled && body.InverseMass > 0)
                {
                    if (!body.IgnoreGravity)
                    {
                        body.LinearVelocity += this.Gravity * dt;
                    }

                    body.AngularVelocity += body.Torque * body.InverseInertia * dt;
                    body.LinearVelocity *= 1 / (1 + (dt * body.Damping));
                }

                if (body.Enabled)
                {
                    body.Position += body.LinearVelocity * dt;
                    body.Rotation += body.FixedRotation ? 0 : body.AngularVelocity * dt;
                }

                body.Torque = 0;
            }

            var now = new HashSet<(PhysicsBody2D, PhysicsBody2D)>();
            int passes = Math.Max(1, Math.Max(this.VelocityIterations, this.PositionIterations));
            for (int pass = 0; pass < passes; pass++)
            {
                for (int i = 0; i < this.bodies.Count; i++)
                {
                    for (int j = i + 1; j < this.bodies.Count; j++)
                    {
                        PhysicsBody2D a = this.bodies[i], b = this.bodies[j];
                        if (!a.Enabled || !b.Enabled || (a.CollisionCategories & b.CollidesWith) == 0 || (b.CollisionCategories & a.CollidesWith) == 0
                            || !Overlap(a, b, out Vector2 normal, out float depth))
                        {
                            continue;
                        }

                        if (now.Add((a, b)) && !this.touching.Contains((a, b)))
                        {
                            began.Add(new Collision2DEventArgs
                            {
                                Normal = normal,
                                PointA = Physic2DConvertUnits.ToDisplayUnits(a.Support(normal)),
                                PointB = Physic2DConvertUnits.ToDisplayUnits(b.Support(normal * -1)),
                                Body2DA = a,
                                Body2DB = b,
                            });
                        }

                        this.Resolve(a, b, normal, pass < this.PositionIterations ? depth : 0, pass < this.VelocityIterations);
                    }
                }
            }

            this.touching = now;
        }

        /// <summary>Pushes two overlapping bodies apart by their inverse masses and removes their closing speed, with bounce and friction.</summary>
        private void Resolve(PhysicsBody2D a, PhysicsBody2D b, Vector2 normal, float depth, bool velocities)
        {
            float inverseMasses = a.InverseMass + b.InverseMass;
            if (inverseMasses <= 0)
            {
                return;
            }

            Vector2 correction = normal * (depth / inverseMasses);
            a.Position -= correction * a.InverseMass;
            b.Position += correction * b.InverseMass;

            Vector2 relative = b.LinearVelocity - a.LinearVelocity;
            float closing = PhysicsBody2D.Dot(relative, normal);
            if (!velocities || closing >= 0)
            {
                return;
            }

            float push = -(1 + Math.Max(a.Restitution, b.Restitution)) * closing / inverseMasses;
            Vector2 impulse = normal * push;
            Vector2 slide = relative - (normal * closing);
            float slideSpeed = (float)Math.Sqrt(PhysicsBody2D.Dot(slide, slide));
            if (slideSpeed > 1e-6f)
            {
                float friction = Math.Min(slideSpeed / inverseMasses, (float)Math.Sqrt(a.Friction * b.Friction) * push);
                impulse -= slide * (friction / slideSpeed);
            }

            a.LinearVelocity -= impulse * a.InverseMass;
            b.LinearVelocity += impulse * b.InverseMass;
        }
    }
}
