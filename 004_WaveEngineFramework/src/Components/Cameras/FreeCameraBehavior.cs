using System;
using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;

namespace WaveEngine.Components.Cameras
{
    /// <summary>
    /// Moves the entity's camera, and the point it looks at, with the pad's left stick.
    /// </summary>
    internal class FreeCameraBehavior : Behavior
    {
        /// <summary>
        /// Number of instances created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// The camera.
        /// </summary>
        [RequiredComponent]
        private Camera camera;

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeCameraBehavior"/> class.
        /// </summary>
        public FreeCameraBehavior()
            : base("FreeCameraBehavior" + instances++)
        {
            this.Speed = 1;
        }

        /// <summary>
        /// Gets or sets the speed, in units per second at full stick.
        /// </summary>
        public float Speed { get; set; }

        /// <summary>
        /// Moves the camera.
        /// </summary>
        /// <param name="gameTime">The elapsed time.</param>
        protected override void Update(TimeSpan gameTime)
        {
            Vector2 stick = WaveServices.Input.GamePadState.ThumbSticks.Left;
            Vector3 forward = Vector3.Normalize(this.camera.LookAt - this.camera.Position);
            Vector3 right = Vector3.Normalize(new Vector3(-forward.Z, 0, forward.X));
            Vector3 move = ((forward * stick.Y) + (right * stick.X)) * (this.Speed * (float)gameTime.TotalSeconds);
            this.camera.Position += move;
            this.camera.LookAt += move;
        }
    }
}
