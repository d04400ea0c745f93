// Stands in for the physics engine's 3D joint: the Jitter2 constraints that make it up.
using System.Collections.Generic;
using Jitter2.Dynamics.Constraints;
using WaveEngine.Common.Math;

namespace WaveEngine.Physics
{
    /// <summary>A joint of a <see cref="Simulation3D"/>, made of Jitter2 constraints.</summary>
    public class PhysicsJoint3D
    {
        /// <summary>The constraints, in the order the simulation created them.</summary>
        internal readonly List<Constraint> Constraints = new List<Constraint>();

        /// <summary>Initializes a new instance of the <see cref="PhysicsJoint3D"/> class.</summary>
        internal PhysicsJoint3D(params Constraint[] constraints)
        {
            this.Constraints.AddRange(constraints);
        }

        /// <summary>Sets the world point a grab spring pulls its body toward.</summary>
        public Vector3 GrabLocation
        {
            set { ((LinearServo)this.Constraints[0]).Anchor1 = JitterConvert.ToJitter(value); }
        }
    }
}
