using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Components.Cameras
{
    /// <summary>
    /// An entity holding a camera at a position looking at a point.
    /// </summary>
    public class FixedCamera : BaseDecorator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FixedCamera"/> class.
        /// </summary>
        /// <param name="name">The entity name.</param>
        /// <param name="position">The camera position.</param>
        /// <param name="lookAt">The point the camera looks at.</param>
        public FixedCamera(string name, Vector3 position, Vector3 lookAt)
        {
            this.entity = new Entity(name)
                .AddComponent(new Camera { Position = position, LookAt = lookAt });
        }
    }
}
