// Stands in for the physics engine's 3D collision groups: pairs of groups whose bodies collide or not.
using System.Collections.Generic;

namespace WaveEngine.Physics
{
    /// <summary>A collision group; two groups collide unless one was told to ignore the other.</summary>
    public class Collision3DGroup
    {
        private static Collision3DGroup defaultGroup;

        private readonly HashSet<Collision3DGroup> ignored = new HashSet<Collision3DGroup>();

        /// <summary>Gets the group bodies belong to until they are given another.</summary>
        public static Collision3DGroup DefaulCollisionGroup
        {
            get
            {
                if (defaultGroup == null)
                {
                    defaultGroup = new Collision3DGroup();
                }

                return defaultGroup;
            }
        }

        /// <summary>Makes the bodies of both groups collide.</summary>
        public void DefineCollisionWith(Collision3DGroup group)
        {
            this.ignored.Remove(group);
            group.ignored.Remove(this);
        }

        /// <summary>Makes the bodies of both groups pass through each other.</summary>
        public void IgnoreCollisionWith(Collision3DGroup group)
        {
            this.ignored.Add(group);
            group.ignored.Add(this);
        }

        /// <summary>Tells whether bodies of this group collide with bodies of the other.</summary>
        internal bool CollidesWith(Collision3DGroup group)
        {
            return !this.ignored.Contains(group);
        }
    }
}
