using System;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Physics3D
{
    /// <summary>
    ///     Class Physic3DCollisionEventArgs, carry information about a colision.
    /// </summary>
    public class Physic3DCollisionEventArgs : EventArgs
    {
        /// <summary>
        ///     Gets or sets the normal.
        /// </summary>
        /// <value>The normal.</value>
        public Vector3 Normal { get; set; }

        /// <summary>
        ///     Gets or sets the position.
        /// </summary>
        /// <value>The position.</value>
        public Vector3 Position { get; set; }

        /// <summary>
        ///     Gets or sets the Body3DA.
        /// </summary>
        /// <value>The Body3D A.</value>
        public RigidBody3D Body3DA { get; set; }

        /// <summary>
        ///     Gets or sets the Body3D B.
        /// </summary>
        /// <value>The Body3D B.</value>
        public RigidBody3D Body3DB { get; set; }
    }
}
