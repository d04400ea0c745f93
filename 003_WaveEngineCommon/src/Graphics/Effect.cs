/*
 * Abstract base for shader effects: subclasses report their current technique and apply
 * parameters. The constructor starts the world and texture-coordinate matrices at identity.
 */
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;

namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// Effect that control shader logic
    /// </summary>
    public abstract class Effect
    {
        public ShaderMatrices Matrices;

        public abstract string CurrentTechnique { get; }

        public abstract void SetParameters(bool cached);

        public AddressMode SamplerMode { get; set; }

        public object Parameters { get; protected set; }

        public Effect()
        {
            // Identity leaves geometry and texture coordinates untransformed until a caller sets
            // other matrices.
            this.Matrices = new ShaderMatrices();
            this.Matrices.World = Matrix.Identity;
            this.Matrices.TextCoordTransform = Matrix.Identity;
        }
    }
}
