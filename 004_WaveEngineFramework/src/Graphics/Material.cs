using System;
using System.Linq;
using WaveEngine.Common;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Services;
using WaveEngine.Common.Attributes;
using System.Reflection;
using WaveEngine.Common.IO;
using WaveEngine.Common.Math;
using WaveEngine.Common.Graphics;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Class that represents a material that can be applied to an object and allows to render any geometry. The shader techniques of a material
    /// are loaded from the embedded shader resources of the material's assembly. The material is applied to the graphics device
    /// through the method "Apply", via device.ApplyEffect
    /// </summary>
    public abstract class Material : Effect, IEquatable<Material>
    {
        /// <summary>
        /// maximun number of texture supported.
        /// </summary>
        private const int MaxTextures = 8;

        /// <summary>
        /// The renderManager
        /// </summary>
        protected RenderManager renderManager;

        /// <summary>
        /// The graphicsDevice
        /// </summary>
        protected GraphicsDevice graphicsDevice;

        /// <summary>
        /// The shader folder
        /// </summary>
        private static string shaderFolder;

        /// <summary>
        /// The vertex shader extension
        /// </summary>
        private static string vertexShaderExtension;

        /// <summary>
        /// The pixel shader extension
        /// </summary>
        private static string pixelShaderExtension;

        /// <summary>
        /// The techniques of the material, created on the device it is applied on.
        /// </summary>
        private ShaderTechnique[] techniques;

        /// <summary>
        /// Perform user initialization.
        /// </summary>
        /// <param name="assets">Assets container</param>
        public abstract void Initialize(AssetsContainer assets);

        /// <summary>
        /// Gets the type of the layer
        /// </summary>
        /// <value>
        /// The type of the layer
        /// </value>
        public Type LayerType { get; private set; }

        /// <summary>
        /// The path of this Asset
        /// </summary>
        /// <value>
        /// The asset path.
        /// </value>
        public string AssetPath { get; set; }

        /// <summary>
        /// Inits the <see cref="Material"/> class.
        /// </summary>
        static Material()
        {
            // The shader folder and file extensions are fixed once per process from the adapter
            // type, so every material loads shaders for the same API. SDX uses compiled HLSL
            // objects, and every other adapter uses GLSL source split into vertex and fragment
            // files.
            if (WaveServices.Platform.AdapterType == AdapterType.SDX)
            {
                shaderFolder = "Shaders.HLSL";
                vertexShaderExtension = ".fxo";
                pixelShaderExtension = ".fxo";
            }
            else
            {
                shaderFolder = "Shaders.GLSL";
                vertexShaderExtension = ".vert";
                pixelShaderExtension = ".frag";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Material"/> class.
        /// </summary>
        /// <param name="layerType">The type of the layer.</param>
        /// <exception cref="System.ArgumentException">layerType isn't a valid layer</exception>
        public Material(Type layerType)
        {
            // Only Layer types and their subclasses are accepted, so LayerType can later be used
            // to look up the layer a material draws in.
            if (!typeof(Layer).IsAssignableFrom(layerType))
            {
                throw new ArgumentException("layerType isn't a valid layer");
            }

            this.LayerType = layerType;
            // New materials default to linear filtering with wrapped texture addressing. Sampler
            // mode is also part of equality, so two materials with the same asset path but
            // different modes are never equal.
            this.SamplerMode = AddressMode.LinearWrap;
        }

        /// <summary>
        /// Sets the parameters.
        /// </summary>
        /// <param name="cached">if set to <c>true</c> [cached].</param>
        public override void SetParameters(bool cached)
        {
            // Set the matrices to use in the shader
            Camera currentCamera = this.renderManager.Camera;
            // World is combined with the current camera's view-projection, so renderManager must
            // already be set by Apply before this runs.
            Matrix.Multiply(ref this.Matrices.World, ref currentCamera.ViewProjection, out this.Matrices.WorldViewProj);
            Matrix worldInverse;
            // The inverse-transpose of World keeps normals perpendicular under non-uniform scale.
            // A singular World, for example one with a zero scale, gives a meaningless result
            // here.
            Matrix.Invert(ref this.Matrices.World, out worldInverse);
            Matrix.Transpose(ref worldInverse, out this.Matrices.WorldInverseTranspose);
        }

        /// <summary>
        /// Applies this material to the specified render manager.
        /// </summary>
        /// <param name="renderManager">The render manager.</param>
        public virtual void Apply(RenderManager renderManager)
        {
            // The render manager and device are captured on every Apply, so SetParameters, which
            // the device may call from inside ApplyEffect, sees the current camera.
            this.renderManager = renderManager;
            this.graphicsDevice = WaveServices.GraphicsDevice;

            // A material made while an earlier device was current (a relaunched activity keeps
            // static materials) creates its techniques on this one first.
            if (this.techniques != null && !this.graphicsDevice.TechniqueExists(this, this.CurrentTechnique))
            {
                this.InitializeTechniques(this.techniques);
            }

            // Take the effect technique and apply it against the device
            this.graphicsDevice.ApplyEffect(this);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator !=(Material a, Material b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator ==(Material a, Material b)
        {
            bool result = object.ReferenceEquals(a, null) && object.ReferenceEquals(b, null);
            // If only one side is null the result is false, and null == null is true. A material
            // with a null AssetPath throws when compared with another material.
            if (!object.ReferenceEquals(a, null) &&
                !object.ReferenceEquals(b, null))
            {
                // Identity is the asset path plus the sampler mode and never the instance.
                // Equals(object) and GetHashCode below still use reference identity, so hash-based
                // collections do not follow this rule.
                result = a.AssetPath.Equals(b.AssetPath, StringComparison.CurrentCulture) && a.SamplerMode == b.SamplerMode;
            }

            return result;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.
        /// </returns>
        public bool Equals(Material other)
        {
            return this == other;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Initializes the techniques.
        /// </summary>
        /// <param name="techniques">The techniques.</param>
        protected void InitializeTechniques(ShaderTechnique[] techniques)
        {
            this.techniques = techniques;

            // A last technique named "...Video" is only created when the device has video support.
            int lastCommonTechnique = techniques.Length;
            // Callers must put the video-only technique last in the array, because it is skipped
            // simply by shortening the loop bound by one.
            if (!WaveServices.GraphicsDevice.HasVideoSupport && techniques[lastCommonTechnique - 1].Name.EndsWith("Video"))
            {
                lastCommonTechnique--;
            }

            Type materialType = this.GetType();
            Assembly materialAssembly = this.GetTypeAssembly();

            // Create the techniques if they don't exists yet
            for (int i = 0; i < lastCommonTechnique; i++)
            {
                // Null entries are skipped, and a technique is created only once per material type
                // and name on the device.
                if (techniques[i] != null &&
                    !WaveServices.GraphicsDevice.TechniqueExists(this, techniques[i].Name))
                {
                    // The embedded resource name has the form "<assembly>.<folder>.<material
                    // class>.<shader><ext>". For example, in assembly "Game" on GLSL, class
                    // "BasicMaterial" with vertex shader "vsMain" gives
                    // "Game.Shaders.GLSL.BasicMaterial.vsMain.vert".
                    string vertexShaderResource = materialAssembly.GetName().Name + "." + shaderFolder + "." + materialType.Name + "." + techniques[i].VertexShader + vertexShaderExtension;
                    string pixelShaderResource = materialAssembly.GetName().Name + "." + shaderFolder + "." + materialType.Name + "." + techniques[i].PixelShader + pixelShaderExtension;
                    // Compiled HLSL is read as raw bytes, while GLSL is read as text for the
                    // device to compile.
                    if (WaveServices.Platform.AdapterType == AdapterType.SDX)
                    {
                        byte[] vs = ResourceLoader.GetEmbeddedResourceData(materialAssembly, vertexShaderResource);
                        byte[] ps = ResourceLoader.GetEmbeddedResourceData(materialAssembly, pixelShaderResource);

                        WaveServices.GraphicsDevice.CreateTechnique(this, techniques[i].Name, vs, ps, techniques[i].VertexFormat);
                    }
                    else
                    {
                        var vs = ResourceLoader.GetEmbeddedTextFile(materialAssembly, vertexShaderResource);
                        var ps = ResourceLoader.GetEmbeddedTextFile(materialAssembly, pixelShaderResource);

                        WaveServices.GraphicsDevice.CreateTechnique(this, techniques[i].Name, vs, ps, techniques[i].VertexFormat);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the type of the assembly.
        /// </summary>
        /// <returns>The assembly that defines the material type.</returns>
        private Assembly GetTypeAssembly()
        {
            return Assembly.GetAssembly(this.GetType());
        }
    }
}
