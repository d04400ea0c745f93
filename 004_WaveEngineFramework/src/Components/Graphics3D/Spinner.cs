using System;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Components.Graphics3D
{
    /// <summary>
    /// Turns its entity around the Y axis.
    /// </summary>
    public class Spinner : Behavior
    {
        /// <summary>
        /// Number of spinners created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// The transform.
        /// </summary>
        [RequiredComponent]
        private Transform3D transform;

        /// <summary>
        /// Initializes a new instance of the <see cref="Spinner"/> class.
        /// </summary>
        public Spinner()
            : base("Spinner" + instances++)
        {
        }

        /// <summary>
        /// Gets or sets the turn around Y, in radians per second.
        /// </summary>
        public float IncreaseY { get; set; }

        /// <summary>
        /// Turns the entity.
        /// </summary>
        /// <param name="gameTime">The elapsed time.</param>
        protected override void Update(TimeSpan gameTime)
        {
            this.transform.Rotation.Y += this.IncreaseY * (float)gameTime.TotalSeconds;
        }
    }
}
