using WaveEngine.Common.Math;
using WaveEngine.Framework;

namespace WaveEngine.Graphics
{
    /// <summary>
    /// Base class for 3D models
    /// </summary>
    public abstract class BaseModel : Component
    {
        /// <summary>
        /// This is the number of all created Model instances.
        /// </summary>
        private static int instances = 0;

        /// <summary>
        /// The bounding box of the model.
        /// </summary>
        public BoundingBox BoundingBox;

        /// <summary>
        /// Initializes a new instance of the Model class.
        /// </summary>
        protected BaseModel()
            : this("BaseModel" + instances)
        {
        }

        /// <summary>
        /// Initializes a new instance of the Model class.
        /// </summary>
        /// <param name="name">The element's name.</param>
        protected BaseModel(string name)
            : base(name)
        {
            // The count includes named instances, and a default name uses the value before this
            // increment. The first default-named model created is "BaseModel0".
            instances++;
        }

        /// <summary>
        /// Gets the meshes number.
        /// </summary>
        public abstract int MeshCount { get; }

        /// <summary>
        /// Is the bounding box calculated.
        /// </summary>
        public bool BoundingBoxRefreshed { get; set; }

        /// <summary>
        /// Gets or sets the model path.
        /// </summary>
        protected string ModelPath { get; set; }

        /// <summary>
        /// Get the vertices of the model
        /// </summary>
        /// <returns>Vertices of the model</returns>
        public abstract Vector3[] GetVertices();

        /// <summary>
        /// Get the indices of the model
        /// </summary>
        /// <returns>Indices of the model</returns>
        public abstract int[] GetIndices();
    }
}
