using WaveEngine.Common.Math;

namespace WaveEngine.Components.Cameras
{
    /// <summary>
    /// A camera that the pad's left stick moves: up and down go forward and back, left and right
    /// sideways.
    /// </summary>
    public class FreeCamera : FixedCamera
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FreeCamera"/> class.
        /// </summary>
        /// <param name="name">The entity name.</param>
        /// <param name="position">The camera position.</param>
        /// <param name="lookAt">The point the camera looks at.</param>
        public FreeCamera(string name, Vector3 position, Vector3 lookAt)
            : base(name, position, lookAt)
        {
            this.entity.AddComponent(new FreeCameraBehavior());
        }

        /// <summary>
        /// Sets the speed, in units per second at full stick.
        /// </summary>
        public float Speed
        {
            set { this.entity.FindComponent<FreeCameraBehavior>().Speed = value; }
        }
    }
}
