using System;
using System.Collections.Generic;
using System.IO;
using WaveEngine.Common;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Graphics.VertexFormats;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Services;

namespace WaveEngine.Components.Graphics3D
{
    /// <summary>
    /// The data of a model asset: its meshes, each named after its material, and its bounding box.
    /// After the asset header the stream holds (little-endian, strings as BinaryWriter writes them):
    /// Int32 mesh count, then for each mesh: String material name, Int32 vertex count, for each
    /// vertex 3 x Single position, 3 x Single normal and 2 x Single texture coordinate, Int32 index
    /// count and that many UInt16 indices (a triangle list into the mesh's own vertices).
    /// </summary>
    public class InternalModel : ILoadable<GraphicsDevice>
    {
        /// <summary>
        /// The meshes; their collision data keeps the positions and indices.
        /// </summary>
        internal List<StaticMesh> Meshes = new List<StaticMesh>();

        /// <summary>
        /// The bounding box of all the meshes.
        /// </summary>
        internal BoundingBox BoundingBox;

        /// <summary>
        /// The graphics device the meshes were loaded on.
        /// </summary>
        private GraphicsDevice graphicsDevice;

        /// <summary>
        /// Gets or sets the asset path.
        /// </summary>
        public string AssetPath { get; set; }

        /// <summary>
        /// Gets the reader version.
        /// </summary>
        public Version ReaderVersion
        {
            get { return new Version(1, 0, 0, 0); }
        }

        /// <summary>
        /// Loads the meshes.
        /// </summary>
        /// <param name="graphicsDevice">The graphics device.</param>
        /// <param name="stream">The stream.</param>
        public void Load(GraphicsDevice graphicsDevice, Stream stream)
        {
            this.graphicsDevice = graphicsDevice;
            using (BinaryReader reader = new BinaryReader(stream))
            {
                int meshCount = reader.ReadInt32();
                for (int i = 0; i < meshCount; i++)
                {
                    string name = reader.ReadString();
                    var vertices = new VertexPositionNormalTexture[reader.ReadInt32()];
                    for (int v = 0; v < vertices.Length; v++)
                    {
                        vertices[v] = new VertexPositionNormalTexture(reader.ReadVector3(), reader.ReadVector3(), new Vector2(reader.ReadSingle(), reader.ReadSingle()));
                    }

                    var indices = new ushort[reader.ReadInt32()];
                    for (int n = 0; n < indices.Length; n++)
                    {
                        indices[n] = reader.ReadUInt16();
                    }

                    this.AddMesh(name, vertices, indices);
                }
            }
        }

        /// <summary>
        /// Adds a mesh and grows the bounding box to hold it.
        /// </summary>
        /// <param name="name">The material name.</param>
        /// <param name="vertices">The vertices.</param>
        /// <param name="indices">The triangle list indices.</param>
        internal void AddMesh(string name, VertexPositionNormalTexture[] vertices, ushort[] indices)
        {
            var vertexBuffer = new VertexBuffer(VertexPositionNormalTexture.VertexFormat);
            vertexBuffer.SetData(vertices);
            var positions = new Vector3[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                positions[i] = vertices[i].Position;
                Vector3 min = this.Meshes.Count == 0 && i == 0 ? positions[i] : this.BoundingBox.Min;
                Vector3 max = this.Meshes.Count == 0 && i == 0 ? positions[i] : this.BoundingBox.Max;
                this.BoundingBox.Min = new Vector3(Math.Min(min.X, positions[i].X), Math.Min(min.Y, positions[i].Y), Math.Min(min.Z, positions[i].Z));
                this.BoundingBox.Max = new Vector3(Math.Max(max.X, positions[i].X), Math.Max(max.Y, positions[i].Y), Math.Max(max.Z, positions[i].Z));
            }

            var mesh = new StaticMesh(0, vertices.Length, 0, indices.Length / 3, vertexBuffer, new IndexBuffer(indices), true, positions, indices);
            mesh.Name = name;
            this.Meshes.Add(mesh);
        }

        /// <summary>
        /// Frees the buffers of the meshes that were uploaded, then drops the meshes.
        /// </summary>
        public void Unload()
        {
            foreach (StaticMesh mesh in this.Meshes)
            {
                if (mesh.VertexBuffer.Bound)
                {
                    this.graphicsDevice.DestroyVertexBuffer(mesh.VertexBuffer);
                }

                if (mesh.IndexBuffer.Bound)
                {
                    this.graphicsDevice.DestroyIndexBuffer(mesh.IndexBuffer);
                }
            }

            this.Meshes.Clear();
        }
    }
}
