using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Components.Graphics3D
{
    /// <summary>
    /// Draws each mesh of the entity's model with its material from the entity's materials map.
    /// </summary>
    public class ModelRenderer : Drawable3D
    {
        /// <summary>
        /// The transform.
        /// </summary>
        [RequiredComponent]
        private Transform3D transform;

        /// <summary>
        /// The model.
        /// </summary>
        [RequiredComponent]
        private Model model;

        /// <summary>
        /// The materials.
        /// </summary>
        [RequiredComponent]
        private MaterialsMap materialsMap;

        /// <summary>
        /// Queues each mesh that has a material in its material's layer.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Draw(TimeSpan gameTime)
        {
            for (int i = 0; i < this.model.MeshCount; i++)
            {
                Material material = this.materialsMap.GetMaterial(this.model.InternalModel.Meshes[i].Name);
                if (!object.ReferenceEquals(material, null))
                {
                    this.RenderManager.FindLayer(material.LayerType).AddDrawable(i, this, this.SortId);
                }
            }
        }

        /// <summary>
        /// Draws a mesh.
        /// </summary>
        /// <param name="parameter">The mesh index.</param>
        protected internal override void DrawBasicUnit(int parameter)
        {
            StaticMesh mesh = this.model.InternalModel.Meshes[parameter];
            Material material = this.materialsMap.GetMaterial(mesh.Name);
            material.Matrices.World = this.transform.LocalWorld;
            material.Apply(this.RenderManager);

            // Buffers upload on their first bind; the draw call binds them by handle.
            if (!mesh.VertexBuffer.Bound)
            {
                this.GraphicsDevice.BindVertexBuffer(mesh.VertexBuffer);
            }

            if (!mesh.IndexBuffer.Bound)
            {
                this.GraphicsDevice.BindIndexBuffer(mesh.IndexBuffer);
            }

            this.GraphicsDevice.DrawVertexBuffer(mesh.NumVertices, mesh.PrimitiveCount, PrimitiveType.TrinagleList, mesh.VertexBuffer, mesh.IndexBuffer);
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
