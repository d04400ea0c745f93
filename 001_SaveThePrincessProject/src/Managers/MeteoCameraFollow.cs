/*
 * On every update, moves its entity's Y to 40 units above the given game camera's Y and leaves X
 * and Z as they are, so anything attached to the entity rises with the view.
 */
using System;
using WaveEngine.Common;
using WaveEngine.Common.Attributes;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using WaveEngine.Components.Graphics2D;
using SaveThePrincessProject.Scenes;
using WaveEngine.Common.Attributes.Visible;
using SaveThePrincessProject.Cameras;
using WaveEngine.Common.PhysicEngine;
using WaveEngine.Components.Cameras;
using WaveEngine.Components.Particles;
using WaveEngine.Common.Media;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Sound;
using WaveEngine.Materials;

namespace SaveThePrincessProject.Managers
{
    public class MeteoCameraFollow : Behavior
    {
        private const int Offset = 40;

        [RequiredComponent]
        public Transform3D transform;
        private Camera camera;

        public MeteoCameraFollow(GameCamera2 gameCamera) : base("MeteoCameraFollow") {
            // The Camera is fetched once here, so the GameCamera2 entity must already carry one.
            this.camera = gameCamera.Entity.FindComponent<Camera>();
        }

        protected override void Update(TimeSpan gameTime)
        {
            // With the camera at Y 100, the entity sits at Y 140.
            this.transform.Position.Y = camera.Position.Y + Offset;
        }
    }
}
