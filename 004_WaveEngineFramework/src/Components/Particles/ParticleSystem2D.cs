using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Components.Particles
{
    /// <summary>
    /// Particles in virtual screen coordinates, born around the entity's position at
    /// <see cref="EmitRate"/>.
    /// </summary>
    public class ParticleSystem2D : ParticleSystem
    {
        /// <summary>
        /// Number of systems created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// The transform.
        /// </summary>
        [RequiredComponent]
        private Transform2D transform;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParticleSystem2D"/> class.
        /// </summary>
        public ParticleSystem2D()
            : base("ParticleSystem2D" + instances++)
        {
        }

        /// <summary>
        /// The shapes particles are born in.
        /// </summary>
        public enum Shape
        {
            /// <summary>
            /// An ellipse of EmitterSize.
            /// </summary>
            Circle
        }

        /// <summary>
        /// Gets or sets the particles born per second.
        /// </summary>
        public float EmitRate { get; set; }

        /// <summary>
        /// Gets or sets the velocity at birth.
        /// </summary>
        public Vector2 LocalVelocity { get; set; }

        /// <summary>
        /// Gets or sets the largest random change to the velocity at birth, per axis.
        /// </summary>
        public Vector2 RandomVelocity { get; set; }

        /// <summary>
        /// Gets or sets the gravity.
        /// </summary>
        public Vector2 Gravity { get; set; }

        /// <summary>
        /// Gets or sets the largest angle at birth, in degrees.
        /// </summary>
        public float InitialAngleVariation { get; set; }

        /// <summary>
        /// Gets or sets the size of the emitter.
        /// </summary>
        public Vector2 EmitterSize { get; set; }

        /// <summary>
        /// Gets or sets the shape of the emitter.
        /// </summary>
        public Shape EmitterShape { get; set; }

        /// <summary>
        /// Gets the particles born per second.
        /// </summary>
        protected override float Rate
        {
            get { return this.EmitRate; }
        }

        /// <summary>
        /// Gets the gravity.
        /// </summary>
        protected override Vector3 Acceleration
        {
            get { return new Vector3(this.Gravity.X, this.Gravity.Y, 0); }
        }

        /// <summary>
        /// Places a particle in the emitter.
        /// </summary>
        /// <param name="particle">The particle.</param>
        protected override void Born(ref Particle particle)
        {
            Vector3 offset;
            do
            {
                offset = new Vector3(Next(-1, 1), Next(-1, 1), 0);
            }
            while (offset.LengthSquared() > 1);

            particle.Position = new Vector3(this.transform.X + (offset.X * this.EmitterSize.X / 2), this.transform.Y + (offset.Y * this.EmitterSize.Y / 2), 0);
            particle.Velocity = new Vector3(this.LocalVelocity.X + (this.RandomVelocity.X * Next(-1, 1)), this.LocalVelocity.Y + (this.RandomVelocity.Y * Next(-1, 1)), 0);
            particle.Angle = MathHelper.ToRadians(Next(0, this.InitialAngleVariation));
        }
    }
}
