/*
 * Keeps the skybox entity centred on the camera by copying the camera position into its transform
 * on every update.
 */
using System;
using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;

namespace SaveThePrincessProject.Skybox
{
    public class SkyBoxBehavior : Behavior
    {
        private static int instances =  0;

        [RequiredComponent]
        public Transform3D Transform;

        /// <summary>
        /// A static counter gives each instance a distinct name: Skybox0, then Skybox1.
        /// </summary>
        public SkyBoxBehavior() : base("Skybox" + instances)
        {
            instances++;
        }
        protected override void Update(TimeSpan gameTime)
        {
            this.Transform.Position = this.RenderManager.Camera.Position;
        }
    }
}
