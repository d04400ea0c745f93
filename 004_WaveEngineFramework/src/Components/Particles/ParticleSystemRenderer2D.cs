using System;
using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;

namespace WaveEngine.Components.Particles
{
    /// <summary>
    /// Draws the living particles of the entity's 2D system as quads on screen, with the entity's
    /// 2D material.
    /// </summary>
    public class ParticleSystemRenderer2D : Drawable2D
    {
        /// <summary>
        /// The particle system.
        /// </summary>
        [RequiredComponent]
        private ParticleSystem2D system;

        /// <summary>
        /// The material.
        /// </summary>
        [RequiredComponent]
        private Material2D material;

        /// <summary>
        /// The quads.
        /// </summary>
        private ParticleQuads quads = new ParticleQuads();

        /// <summary>
        /// Initializes a new instance of the <see cref="ParticleSystemRenderer2D"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="layerType">The layer type.</param>
        public ParticleSystemRenderer2D(string name, Type layerType)
            : base(name, layerType)
        {
        }

        /// <summary>
        /// Builds the quads of the living particles, mapped to the screen, and queues them.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Draw(TimeSpan gameTime)
        {
            ViewportManager viewport = WaveServices.ViewportManager;
            this.quads.Reset(this.system.Particles.Length);
            foreach (ParticleSystem.Particle p in this.system.Particles)
            {
                if (p.Age < p.Life)
                {
                    Vector2 center = new Vector2(p.Position.X, p.Position.Y);
                    Vector2 size = new Vector2(p.CurrentSize / 2);
                    if (viewport.IsActivated)
                    {
                        viewport.Translate(ref center, ref size);
                    }

                    float cos = (float)Math.Cos(p.Angle);
                    float sin = (float)Math.Sin(p.Angle);
                    this.quads.Add(new Vector3(center.X, center.Y, 0), new Vector3(cos * size.X, sin * size.X, 0), new Vector3(sin * size.Y, -cos * size.Y, 0), p.CurrentColor);
                }
            }

            if (this.quads.Count > 0)
            {
                base.Draw(gameTime);
            }
        }

        /// <summary>
        /// Draws the quads.
        /// </summary>
        /// <param name="parameter">Not used.</param>
        protected internal override void DrawBasicUnit(int parameter)
        {
            this.quads.Draw(this.material.Material, this.RenderManager);
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        /// <param name="disposing">Whether it is disposing.</param>
        protected internal override void Dispose(bool disposing)
        {
        }
    }
}
