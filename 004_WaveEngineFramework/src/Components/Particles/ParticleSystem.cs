using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Services;

namespace WaveEngine.Components.Particles
{
    /// <summary>
    /// Base of the particle systems: a fixed set of particles, each born while <see cref="Emit"/>
    /// is on and dead at the end of its life. Velocities, gravity and rotation speeds are per
    /// frame of 1/60 s.
    /// </summary>
    public abstract class ParticleSystem : Behavior
    {
        /// <summary>
        /// The particles; those with no life are dead.
        /// </summary>
        internal Particle[] Particles = new Particle[0];

        /// <summary>
        /// Particles due to be born.
        /// </summary>
        private float toEmit;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParticleSystem"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        protected ParticleSystem(string name)
            : base(name)
        {
            this.NumParticles = 1;
            this.MinLife = this.MaxLife = TimeSpan.FromSeconds(1);
            this.MinSize = this.MaxSize = 1;
            this.Emit = true;
        }

        /// <summary>
        /// Gets or sets the number of particles.
        /// </summary>
        public int NumParticles { get; set; }

        /// <summary>
        /// Gets or sets the shortest life.
        /// </summary>
        public TimeSpan MinLife { get; set; }

        /// <summary>
        /// Gets or sets the longest life.
        /// </summary>
        public TimeSpan MaxLife { get; set; }

        /// <summary>
        /// Gets or sets the smallest size.
        /// </summary>
        public float MinSize { get; set; }

        /// <summary>
        /// Gets or sets the largest size.
        /// </summary>
        public float MaxSize { get; set; }

        /// <summary>
        /// Gets or sets the lowest rotation speed, in radians per frame.
        /// </summary>
        public float MinRotateSpeed { get; set; }

        /// <summary>
        /// Gets or sets the highest rotation speed, in radians per frame.
        /// </summary>
        public float MaxRotateSpeed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether particles are born.
        /// </summary>
        public bool Emit { get; set; }

        /// <summary>
        /// Gets the particles born per second.
        /// </summary>
        protected abstract float Rate { get; }

        /// <summary>
        /// Gets the gravity, per frame.
        /// </summary>
        protected abstract Vector3 Acceleration { get; }

        /// <summary>
        /// Ages, moves, kills and gives birth to the particles.
        /// </summary>
        /// <param name="gameTime">The elapsed time.</param>
        protected override void Update(TimeSpan gameTime)
        {
            if (this.Particles.Length != this.NumParticles)
            {
                this.Particles = new Particle[this.NumParticles];
            }

            float seconds = (float)gameTime.TotalSeconds;
            float step = seconds * 60;
            this.toEmit = this.Emit ? Math.Min(this.toEmit + (this.Rate * seconds), this.NumParticles) : 0;
            for (int i = 0; i < this.Particles.Length; i++)
            {
                Particle p = this.Particles[i];
                p.Age += seconds;
                if (p.Age >= p.Life && this.toEmit >= 1)
                {
                    this.toEmit--;
                    p = new Particle
                    {
                        Life = Next((float)this.MinLife.TotalSeconds, (float)this.MaxLife.TotalSeconds),
                        Size = Next(this.MinSize, this.MaxSize),
                        RotateSpeed = Next(this.MinRotateSpeed, this.MaxRotateSpeed),
                        Color = Color.White,
                    };
                    this.Born(ref p);
                }

                if (p.Age < p.Life)
                {
                    p.Velocity += this.Acceleration * step;
                    p.Position += p.Velocity * step;
                    p.Angle += p.RotateSpeed * step;
                    p.CurrentSize = p.Size;
                    p.CurrentColor = p.Color;
                    this.Grow(ref p, p.Age / p.Life);
                }

                this.Particles[i] = p;
            }
        }

        /// <summary>
        /// Places a particle being born and gives it its velocity.
        /// </summary>
        /// <param name="particle">The particle.</param>
        protected abstract void Born(ref Particle particle);

        /// <summary>
        /// Sets the current size and colour of a living particle.
        /// </summary>
        /// <param name="particle">The particle.</param>
        /// <param name="age">Its age, as a fraction of its life.</param>
        protected virtual void Grow(ref Particle particle, float age)
        {
        }

        /// <summary>
        /// Gets a random number in a range.
        /// </summary>
        /// <param name="min">The lower end.</param>
        /// <param name="max">The upper end.</param>
        /// <returns>The number.</returns>
        protected static float Next(float min, float max)
        {
            return min + ((max - min) * (float)WaveServices.Random.NextDouble());
        }

        /// <summary>
        /// One particle.
        /// </summary>
        protected internal struct Particle
        {
            /// <summary>
            /// The position, the velocity.
            /// </summary>
            public Vector3 Position, Velocity;

            /// <summary>
            /// The age and life in seconds, the size, angle and rotation speed.
            /// </summary>
            public float Age, Life, Size, Angle, RotateSpeed, CurrentSize;

            /// <summary>
            /// The colour at birth and now.
            /// </summary>
            public Color Color, CurrentColor;
        }
    }
}
