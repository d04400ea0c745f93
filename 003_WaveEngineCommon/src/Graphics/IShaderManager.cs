namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// Compiles effect techniques and applies them.
    /// </summary>
    public interface IShaderManager
    {
        /// <summary>
        /// Makes the effect's current technique active and uploads its parameters.
        /// </summary>
        void ApplyEffect(Effect effect, bool cached);

        /// <summary>
        /// Builds a technique from shader sources.
        /// </summary>
        void CreateTechnique(Effect effect, string techniqueName, string vsSource, string psSource, VertexBufferFormat vertexFormat);

        /// <summary>
        /// Builds a technique from compiled shaders.
        /// </summary>
        void CreateTechnique(Effect effect, string techniqueName, byte[] vsSource, byte[] psSource, VertexBufferFormat vertexFormat);

        /// <summary>
        /// Binds the texture to the slot.
        /// </summary>
        void SetTexture(Texture texture, int slot);

        /// <summary>
        /// Tells whether the effect already has the technique.
        /// </summary>
        bool TechniqueExists(Effect effect, string techniqueName);
    }
}
