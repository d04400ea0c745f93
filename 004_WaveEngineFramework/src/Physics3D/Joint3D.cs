/*
 * Base for 3D joints that tie the owner's required RigidBody3D (A) to a second body (B) set by
 * subclasses; names use a shared counter that starts at Joint0.
 */
using WaveEngine.Physics;

namespace WaveEngine.Framework.Physics3D
{
    public abstract class Joint3D : Component
    {
        private static int instances = 0;

        [RequiredComponent]
        public RigidBody3D RigidBodyA;

        public RigidBody3D RigidBodyB;

        internal PhysicsJoint3D PhysicsJoint3D;

        internal Joint3D()
            : base("Joint" + instances)
        {
            instances++;
        }
    }
}
