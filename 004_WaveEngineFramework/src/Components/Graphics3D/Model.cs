using System.Collections.Generic;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Graphics.VertexFormats;
using WaveEngine.Common.Math;
using WaveEngine.Graphics;

namespace WaveEngine.Components.Graphics3D
{
    /// <summary>
    /// A static model, loaded from a model asset or built as a primitive.
    /// </summary>
    public class Model : BaseModel
    {
        /// <summary>
        /// Number of models created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// The model data.
        /// </summary>
        internal InternalModel InternalModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="Model"/> class.
        /// </summary>
        /// <param name="modelPath">The model asset path.</param>
        public Model(string modelPath)
            : base("Model" + instances++)
        {
            this.ModelPath = modelPath;
        }

        /// <summary>
        /// Gets the number of meshes.
        /// </summary>
        public override int MeshCount
        {
            get { return this.InternalModel.Meshes.Count; }
        }

        /// <summary>
        /// Creates a cube centred on the origin.
        /// </summary>
        /// <param name="size">The length of its sides.</param>
        /// <returns>The cube model.</returns>
        public static Model CreateCube(float size)
        {
            var vertices = new VertexPositionNormalTexture[24];
            var indices = new ushort[36];
            for (int face = 0; face < 6; face++)
            {
                // The three axes taken in turn, each both ways; side1 x side2 points against the normal.
                float sign = face < 3 ? 1 : -1;
                Vector3 normal = new Vector3(face % 3 == 0 ? sign : 0, face % 3 == 1 ? sign : 0, face % 3 == 2 ? sign : 0);
                Vector3 side1 = new Vector3(normal.Y, normal.Z, normal.X);
                Vector3 side2 = new Vector3(normal.Z, normal.X, normal.Y) * sign;
                vertices[face * 4] = new VertexPositionNormalTexture((normal - side1 - side2) * (size / 2), normal, new Vector2(0, 0));
                vertices[(face * 4) + 1] = new VertexPositionNormalTexture((normal - side1 + side2) * (size / 2), normal, new Vector2(1, 0));
                vertices[(face * 4) + 2] = new VertexPositionNormalTexture((normal + side1 + side2) * (size / 2), normal, new Vector2(1, 1));
                vertices[(face * 4) + 3] = new VertexPositionNormalTexture((normal + side1 - side2) * (size / 2), normal, new Vector2(0, 1));
                ushort[] quad = { 0, 1, 2, 0, 2, 3 };
                for (int i = 0; i < 6; i++)
                {
                    indices[(face * 6) + i] = (ushort)((face * 4) + quad[i]);
                }
            }

            return CreatePrimitive(vertices, indices);
        }

        /// <summary>
        /// Creates a square plane on XZ, facing up, centred on the origin.
        /// </summary>
        /// <param name="scale">The length of its sides.</param>
        /// <returns>The plane model.</returns>
        public static Model CreatePlane(float scale = 1f)
        {
            float half = scale / 2;
            var vertices = new VertexPositionNormalTexture[]
            {
                new VertexPositionNormalTexture(new Vector3(-half, 0, -half), Vector3.Up, new Vector2(0, 0)),
                new VertexPositionNormalTexture(new Vector3(half, 0, -half), Vector3.Up, new Vector2(1, 0)),
                new VertexPositionNormalTexture(new Vector3(half, 0, half), Vector3.Up, new Vector2(1, 1)),
                new VertexPositionNormalTexture(new Vector3(-half, 0, half), Vector3.Up, new Vector2(0, 1)),
            };

            return CreatePrimitive(vertices, new ushort[] { 0, 2, 1, 0, 3, 2 });
        }

        /// <summary>
        /// Gets the positions of all the meshes.
        /// </summary>
        /// <returns>The vertices.</returns>
        public override Vector3[] GetVertices()
        {
            var vertices = new List<Vector3>();
            foreach (StaticMesh mesh in this.InternalModel.Meshes)
            {
                vertices.AddRange(mesh.CollisionVertices);
            }

            return vertices.ToArray();
        }

        /// <summary>
        /// Gets the triangle indices of all the meshes, into <see cref="GetVertices"/>.
        /// </summary>
        /// <returns>The indices.</returns>
        public override int[] GetIndices()
        {
            var indices = new List<int>();
            int offset = 0;
            foreach (StaticMesh mesh in this.InternalModel.Meshes)
            {
                foreach (ushort index in mesh.CollisionIndices)
                {
                    indices.Add(offset + index);
                }

                offset += mesh.CollisionVertices.Length;
            }

            return indices.ToArray();
        }

        /// <summary>
        /// Loads the model asset, unless the model is a primitive.
        /// </summary>
        protected override void Initialize()
        {
            if (this.InternalModel == null)
            {
                this.InternalModel = this.Assets.LoadAsset<InternalModel>(this.ModelPath);
            }

            this.BoundingBox = this.InternalModel.BoundingBox;
        }

        /// <summary>
        /// Creates a model of one mesh without material name.
        /// </summary>
        /// <param name="vertices">The vertices.</param>
        /// <param name="indices">The indices.</param>
        /// <returns>The model.</returns>
        private static Model CreatePrimitive(VertexPositionNormalTexture[] vertices, ushort[] indices)
        {
            var model = new Model(null) { InternalModel = new InternalModel() };
            model.InternalModel.AddMesh(string.Empty, vertices, indices);
            return model;
        }
    }
}
