using WaveEngine.Common.Math;
using WaveEngine.Graphics;

namespace Tests.Physics
{
    /// <summary>
    /// A unit cube model, centred on its entity, for the 3D colliders to size themselves by.
    /// </summary>
    public class CubeModel : BaseModel
    {
        public CubeModel()
        {
            this.BoundingBox = new BoundingBox { Min = new Vector3(-0.5f), Max = new Vector3(0.5f) };
        }

        public override int MeshCount
        {
            get { return 1; }
        }

        public override Vector3[] GetVertices()
        {
            return new Vector3[0];
        }

        public override int[] GetIndices()
        {
            return new int[0];
        }
    }
}
