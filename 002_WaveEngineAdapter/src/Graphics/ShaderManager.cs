using System;
using System.Collections.Generic;
using OpenTK.Graphics.ES20;
using WaveEngine.Common.Graphics;

namespace WaveEngine.Adapter.Graphics
{
    /// <summary>
    /// Compiles the techniques of effects into GLSL programs, applies them and binds textures.
    /// A technique belongs to an effect class, so every instance of the class shares it.
    /// </summary>
    public class ShaderManager : IShaderManager
    {
        private Adapter adapter;
        private Dictionary<Tuple<Type, string>, ShaderProgram> techniques;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShaderManager" /> class.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public ShaderManager(Adapter adapter)
        {
            this.adapter = adapter;
            this.techniques = new Dictionary<Tuple<Type, string>, ShaderProgram>();
        }

        /// <summary>
        /// Gets the program of the effect applied last, which the next draw uses.
        /// </summary>
        public ShaderProgram ActiveShader { get; private set; }

        /// <summary>
        /// Lets the effect set its parameters, then makes its current technique's program active with
        /// the effect's matrices and parameters.
        /// </summary>
        /// <param name="effect">The effect.</param>
        /// <param name="cached">Whether the effect is the one applied last.</param>
        public void ApplyEffect(Effect effect, bool cached)
        {
            this.ActiveShader = this.techniques[Tuple.Create(effect.GetType(), effect.CurrentTechnique)];
            effect.SetParameters(cached);
            this.ActiveShader.Apply(effect);
        }

        /// <summary>
        /// Compiles and links a technique from GLSL ES sources.
        /// </summary>
        /// <param name="effect">The effect.</param>
        /// <param name="techniqueName">Name of the technique.</param>
        /// <param name="vsSource">The vertex shader source.</param>
        /// <param name="psSource">The fragment shader source.</param>
        /// <param name="vertexFormat">The vertex format the technique reads.</param>
        public void CreateTechnique(Effect effect, string techniqueName, string vsSource, string psSource, VertexBufferFormat vertexFormat)
        {
            this.techniques[Tuple.Create(effect.GetType(), techniqueName)] = new ShaderProgram(vsSource, psSource, vertexFormat);
        }

        /// <summary>
        /// Compiled shaders are for the SDX adapter; OpenGL ES takes GLSL sources.
        /// </summary>
        /// <param name="effect">The effect.</param>
        /// <param name="techniqueName">Name of the technique.</param>
        /// <param name="vsSource">The compiled vertex shader.</param>
        /// <param name="psSource">The compiled pixel shader.</param>
        /// <param name="vertexFormat">The vertex format.</param>
        public void CreateTechnique(Effect effect, string techniqueName, byte[] vsSource, byte[] psSource, VertexBufferFormat vertexFormat)
        {
            throw new NotSupportedException("OpenGL ES takes GLSL sources, not compiled shaders.");
        }

        /// <summary>
        /// Binds a texture to a texture unit, read by the sampler uniform Texture[slot].
        /// </summary>
        /// <param name="texture">The texture.</param>
        /// <param name="slot">The texture unit.</param>
        public void SetTexture(Texture texture, int slot)
        {
            GL.ActiveTexture(All.Texture0 + slot);
            switch (texture.Type)
            {
                case TextureType.Cube:
                    GL.BindTexture(All.TextureCubeMap, this.TextureName(texture));
                    break;
                case TextureType.External:
                case TextureType.Camera:
                    GL.BindTexture(All.TextureExternalOes, texture.TextureHandle);
                    break;
                default:
                    GL.BindTexture(All.Texture2D, texture is RenderTarget ? texture.TextureHandle : this.TextureName(texture));
                    break;
            }
        }

        /// <summary>
        /// Determines whether the effect's class has a technique.
        /// </summary>
        /// <param name="effect">The effect.</param>
        /// <param name="techniqueName">Name of the technique.</param>
        /// <returns><c>true</c> if the technique was created.</returns>
        public bool TechniqueExists(Effect effect, string techniqueName)
        {
            return this.techniques.ContainsKey(Tuple.Create(effect.GetType(), techniqueName));
        }

        private uint TextureName(Texture texture)
        {
            return ((TextureManager)this.adapter.Graphics.TextureManager).TextureFromHandle<uint>(texture.TextureHandle);
        }
    }
}
