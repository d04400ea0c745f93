using System.Collections.Generic;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Components.Particles
{
    /// <summary>
    /// Particles in world space, born around the entity's position at a rate that keeps all of them
    /// alive.
    /// </summary>
    public class ParticleSystem3D : ParticleSystem
    {
        /// <summary>
        /// Number of systems created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// The transform.
        /// </summary>
        [RequiredComponent]
        private Transform3D transform;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParticleSystem3D"/> class.
        /// </summary>
        public ParticleSystem3D()
            : base("ParticleSystem3D" + instances++)
        {
            this.EndDeltaScale = 1;
            this.MinColor = this.MaxColor = Color.White;
        }

        /// <summary>
        /// The shapes particles are born in.
        /// </summary>
        public enum Shape
        {
            /// <summary>
            /// A sphere of diameter EmitterSize.X.
            /// </summary>
            Sphere,

            /// <summary>
            /// A horizontal rectangle of EmitterSize.
            /// </summary>
            FillRectangle
        }

        /// <summary>
        /// Gets or sets the velocity at birth.
        /// </summary>
        public Vector3 LocalVelocity { get; set; }

        /// <summary>
        /// Gets or sets the largest random change to the velocity at birth, per axis.
        /// </summary>
        public Vector3 RandomVelocity { get; set; }

        /// <summary>
        /// Gets or sets the gravity.
        /// </summary>
        public Vector3 Gravity { get; set; }

        /// <summary>
        /// Gets or sets the size at the end of life, as a multiple of the size at birth.
        /// </summary>
        public float EndDeltaScale { get; set; }

        /// <summary>
        /// Gets or sets the largest angle at birth.
        /// </summary>
        public float InitialAngle { get; set; }

        /// <summary>
        /// Gets or sets the size of the emitter.
        /// </summary>
        public Vector2 EmitterSize { get; set; }

        /// <summary>
        /// Gets or sets the shape of the emitter.
        /// </summary>
        public Shape EmitterShape { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the colour goes through
        /// <see cref="InterpolationColors"/> over the life.
        /// </summary>
        public bool LinearColorEnabled { get; set; }

        /// <summary>
        /// Gets or sets the colours a particle goes through.
        /// </summary>
        public List<Color> InterpolationColors { get; set; }

        /// <summary>
        /// Gets or sets one end of the range of colours at birth.
        /// </summary>
        public Color MinColor { get; set; }

        /// <summary>
        /// Gets or sets the other end of the range of colours at birth.
        /// </summary>
        public Color MaxColor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether particles fade out over their life.
        /// </summary>
        public bool AlphaEnabled { get; set; }

        /// <summary>
        /// Gets the particles born per second.
        /// </summary>
        protected override float Rate
        {
            get { return this.NumParticles / (float)this.MaxLife.TotalSeconds; }
        }

        /// <summary>
        /// Gets the gravity.
        /// </summary>
        protected override Vector3 Acceleration
        {
            get { return this.Gravity; }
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
                offset = new Vector3(Next(-1, 1), Next(-1, 1), Next(-1, 1));
            }
            while (this.EmitterShape == Shape.Sphere && offset.LengthSquared() > 1);

            offset = this.EmitterShape == Shape.Sphere ? offset * (this.EmitterSize.X / 2) : new Vector3(offset.X * this.EmitterSize.X / 2, 0, offset.Z * this.EmitterSize.Y / 2);
            particle.Position = this.transform.Position + offset;
            particle.Velocity = this.LocalVelocity + (this.RandomVelocity * new Vector3(Next(-1, 1), Next(-1, 1), Next(-1, 1)));
            particle.Angle = Next(0, this.InitialAngle);
            particle.Color = Lerp(this.MinColor, this.MaxColor, Next(0, 1));
        }

        /// <summary>
        /// Scales the particle towards its end size and sets its colour.
        /// </summary>
        /// <param name="particle">The particle.</param>
        /// <param name="age">Its age, as a fraction of its life.</param>
        protected override void Grow(ref Particle particle, float age)
        {
            particle.CurrentSize = particle.Size * (1 + ((this.EndDeltaScale - 1) * age));
            if (this.LinearColorEnabled && this.InterpolationColors != null && this.InterpolationColors.Count > 0)
            {
                float position = age * (this.InterpolationColors.Count - 1);
                int index = (int)position;
                particle.CurrentColor = Lerp(this.InterpolationColors[index], this.InterpolationColors[System.Math.Min(index + 1, this.InterpolationColors.Count - 1)], position - index);
            }

            if (this.AlphaEnabled)
            {
                particle.CurrentColor = particle.CurrentColor * (1 - age);
            }
        }

        /// <summary>
        /// Mixes two colours.
        /// </summary>
        /// <param name="a">The first colour.</param>
        /// <param name="b">The second colour.</param>
        /// <param name="amount">The share of the second, from 0 to 1.</param>
        /// <returns>The mix.</returns>
        private static Color Lerp(Color a, Color b, float amount)
        {
            return new Color((int)(a.R + ((b.R - a.R) * amount)), (int)(a.G + ((b.G - a.G) * amount)), (int)(a.B + ((b.B - a.B) * amount)), (int)(a.A + ((b.A - a.A) * amount)));
        }
    }
}
