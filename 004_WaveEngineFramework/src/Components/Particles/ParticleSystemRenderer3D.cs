using System;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Components.Particles
{
    /// <summary>
    /// Draws the living particles of the entity's 3D system as quads facing the camera, with the
    /// default material of the entity's materials map.
    /// </summary>
    public class ParticleSystemRenderer3D : Drawable3D
    {
        /// <summary>
        /// The particle system.
        /// </summary>
        [RequiredComponent]
        private ParticleSystem3D system;

        /// <summary>
        /// The materials.
        /// </summary>
        [RequiredComponent]
        private MaterialsMap materialsMap;

        /// <summary>
        /// The quads.
        /// </summary>
        private ParticleQuads quads = new ParticleQuads();

        /// <summary>
        /// Builds the quads of the living particles and queues them.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Draw(TimeSpan gameTime)
        {
            Matrix view = this.RenderManager.Camera.View;
            Vector3 right = new Vector3(view.M11, view.M21, view.M31);
            Vector3 up = new Vector3(view.M12, view.M22, view.M32);
            this.quads.Reset(this.system.Particles.Length);
            foreach (ParticleSystem.Particle p in this.system.Particles)
            {
                if (p.Age < p.Life)
                {
                    float cos = (float)Math.Cos(p.Angle) * p.CurrentSize / 2;
                    float sin = (float)Math.Sin(p.Angle) * p.CurrentSize / 2;
                    this.quads.Add(p.Position, (right * cos) + (up * sin), (up * cos) - (right * sin), p.CurrentColor);
                }
            }

            if (this.quads.Count > 0)
            {
                this.RenderManager.FindLayer(this.materialsMap.DefaultMaterial.LayerType).AddDrawable(0, this, this.SortId);
            }
        }

        /// <summary>
        /// Draws the quads.
        /// </summary>
        /// <param name="parameter">Not used.</param>
        protected internal override void DrawBasicUnit(int parameter)
        {
            this.quads.Draw(this.materialsMap.DefaultMaterial, this.RenderManager);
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
