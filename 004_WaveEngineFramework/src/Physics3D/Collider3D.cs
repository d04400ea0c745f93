/*
 * Abstract base for 3D colliders that requires a Transform3D and optionally uses a model.
 * Subclasses supply the camera visibility test, debug line drawing and creation of the simulation
 * body.
 */
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Graphics;
using WaveEngine.Physics;

namespace WaveEngine.Framework.Physics3D
{
    public abstract class Collider3D : Behavior
    {
        internal BoundingOrientedBox InitialBoundingBox;

        [RequiredComponent]
        public Transform3D Transform3D { get; set; }

        [RequiredComponent(false)]
        public BaseModel Model { get; set; }

        public abstract bool ContainIn(Camera camera);

        public abstract void DrawDebugLines(LineBatch3D lineBatch);

        protected internal abstract PhysicsBody3D CreatePhysicObject(Simulation3D simulation);

        public Collider3D(string name)
            : base(name)
        {
        }
    }
}
