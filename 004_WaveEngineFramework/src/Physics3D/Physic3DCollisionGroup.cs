using WaveEngine.Common.Attributes;
using WaveEngine.Physics;

namespace WaveEngine.Framework.Physics3D
{
    /// <summary>
    /// Represents a collision group that allows user to configure collision between bodies.
    /// </summary>
    public class Physic3DCollisionGroup
    {
        /// <summary>
        /// Created lazily on first access and then shared by every caller.
        /// </summary>
        private static Physic3DCollisionGroup defaultGroup;

        internal Collision3DGroup InternalGroup;

        /// <summary>
        /// Gets the  DefaultCollisionGroup.
        /// </summary>
        /// <value>The default collision group.</value>
        public static Physic3DCollisionGroup DefaultCollisionGroup
        {
            get
            {
                if (defaultGroup == null)
                {
                    defaultGroup = new Physic3DCollisionGroup(Collision3DGroup.DefaulCollisionGroup);
                }

                return defaultGroup;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Physic3DCollisionGroup" /> class.
        /// </summary>
        public Physic3DCollisionGroup()
        {
            this.InternalGroup = new Collision3DGroup();

            // By default collide with itself and with DefaultCollisionGroup.
            this.DefineCollisionWith(this);
            // The default group is fetched here, so constructing any group also creates the shared
            // default one.
            this.DefineCollisionWith(DefaultCollisionGroup);
        }

        /// <summary>
        /// Wraps an existing group without adding any collision rules.
        /// </summary>
        private Physic3DCollisionGroup(Collision3DGroup initialGroup)
        {
            this.InternalGroup = initialGroup;
        }

        /// <summary>
        /// Defines  not colliding with  a specific collision group.
        /// </summary>
        /// <param name="ignoreGroup">The group to ignore.</param>
        public void IgnoreCollisionWith(Physic3DCollisionGroup ignoreGroup)
        {
            // Null groups or missing internal groups are silently ignored rather than throwing.
            if (this.InternalGroup != null && ignoreGroup != null && ignoreGroup.InternalGroup != null)
            {
                this.InternalGroup.IgnoreCollisionWith(ignoreGroup.InternalGroup);
            }
        }

        /// <summary>
        /// Defines  colliding  with  a specific collision group.
        /// </summary>
        /// <param name="collisionGroup">The group to collide.</param>
        public void DefineCollisionWith(Physic3DCollisionGroup collisionGroup)
        {
            // Null arguments are silently skipped, so calling this with null changes nothing.
            if (this.InternalGroup != null && collisionGroup != null && collisionGroup.InternalGroup != null)
            {
                this.InternalGroup.DefineCollisionWith(collisionGroup.InternalGroup);
            }
        }
    }
}
