/*
 * Builds a small asset folder of texture packages, starts the game on the test GL, then drives
 * every material type through the same two helpers. Write lays down the package files that
 * constructors and Initialize load by their Content/ paths. Again wraps a constructor to show it
 * makes no GL object. Apply checks the current technique, applies the material with the shared
 * render manager and reads back the program, the uniforms and the texture bindings. Flag changes
 * made after an Apply are checked only through CurrentTechnique, without applying again.
 */
using System;
using System.IO;
using System.Linq;
using OpenTK.Graphics.ES20;
using Tests.Adapter;
using Tests.Framework;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Services;
using WaveEngine.Materials;
using Xunit;
using AdapterTextures = WaveEngine.Adapter.Graphics.TextureManager;

namespace Tests.Materials
{
    /// <summary>
    /// Each material on the adapter and the stand-in device: a second instance of a type compiles no
    /// program, the flags pick the technique, and Apply uses its program with the material's
    /// parameters (the vec4 rows of Parameters) and binds its textures to their units.
    /// </summary>
    [Collection("WaveServices")]
    public class MaterialTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test launches its own application
        /// before the constructor writes any assets.
        /// </summary>
        private TestApplication application = TestApplication.Launch();
        /// <summary>
        /// Used by every Apply in these tests; only the normal-mapping test also applies with a
        /// scene's own render manager.
        /// </summary>
        private RenderManager renderManager;

        public MaterialTests()
        {
            // Materials take paths such as Content/A.wpk, which resolve under this folder.
            Directory.CreateDirectory(Path.Combine(this.application.AssetsFolder, "Content"));
            foreach (string name in new[] { "A", "B", "C" })
            {
                // A, B and C share one 2D body: two 1s, the R8G8B8A8 format, another 1, then a
                // block of 4 zero bytes preceded by its length.
                this.Write(name, typeof(Texture2D), w => { w.Write(1); w.Write(1); w.Write((int)PixelFormat.R8G8B8A8); w.Write(1); w.Write(4); w.Write(new byte[4]); });
            }

            // The cube package holds one leading 1 and six faces, each a length of 4 followed by
            // four zero bytes.
            this.Write("Cube", typeof(TextureCube), w => { w.Write(1); for (int i = 0; i < 6; i++) { w.Write(4); w.Write(new byte[4]); } });
            // Game.Initialize brings up WaveServices, whose graphics device and global assets the
            // render manager and materials use below.
            new Game().Initialize(this.application);
            this.renderManager = new RenderManager(WaveServices.GraphicsDevice);
            // The camera is set once here, so every Apply in the tests runs with an active camera.
            this.renderManager.SetActiveCamera(new Entity("camera").AddComponent(new Camera()));
        }

        [Fact]
        public void BasicMaterial()
        {
            var plain = new BasicMaterial(Color.Red);
            plain.Initialize(WaveServices.Assets.Global);
            // Before any texture, the plain material's floats from index 7 are 1, then red's 1, 0,
            // 0, then 64.
            this.Apply(plain, "BasicEffectDiffuseColor", 7, new[] { 1f, 1, 0, 0, 64 });
            // Lighting appends its suffix; turning on image-based lighting then replaces Lighting
            // with IBL instead of adding to it.
            plain.LightingEnabled = true;
            Assert.Equal("BasicEffectDiffuseColorLighting", plain.CurrentTechnique);
            plain.ImageBasedLightingEnabled = true;
            Assert.Equal("BasicEffectDiffuseColorIBL", plain.CurrentTechnique);
            // With both flags set in the initializer and a cube map given, Initialize still ends
            // on the IBL technique.
            var lit = new BasicMaterial(Color.Red, "Content/Cube.wpk", DefaultLayers.Opaque) { LightingEnabled = true, ImageBasedLightingEnabled = true };
            lit.Initialize(WaveServices.Assets.Global);
            Assert.Equal("BasicEffectDiffuseColorIBL", lit.CurrentTechnique);

            var textured = this.Again(() => new BasicMaterial("Content/A.wpk"));
            // Until Initialize loads A.wpk, the technique carries no Texture part.
            Assert.Equal("BasicEffectDiffuseColor", textured.CurrentTechnique);
            textured.Initialize(WaveServices.Assets.Global);
            // A reference alpha of 0.5 adds Discard and is read as the single float at index 3;
            // the texture is checked on unit 0.
            textured.ReferenceAlpha = 0.5f;
            this.Apply(textured, "BasicEffectDiffuseColorTextureDiscard", 3, new[] { 0.5f }, textured.Texture);
            // VertexColor takes the place of DiffuseColor, and the parts keep the order
            // VertexColor, Texture, Lighting, Discard.
            textured.VertexColorEnabled = textured.LightingEnabled = true;
            Assert.Equal("BasicEffectVertexColorTextureLightingDiscard", textured.CurrentTechnique);
        }

        [Fact]
        public void BasicMaterial2D()
        {
            // Applied uninitialised with null parameters, so only the technique, the program
            // change and WorldViewProj are checked.
            this.Apply(new BasicMaterial2D(), "VertexColor", 0, null);
            var masked = this.Again(() => new BasicMaterial2D("Content/A.wpk", "Content/B.wpk"));
            masked.Initialize(WaveServices.Assets.Global);
            // The texture goes to unit 0 and the mask to unit 1, with 0.2 read at index 0.
            this.Apply(masked, "VertexColorTextureMask", 0, new[] { 0.2f }, masked.Texture, masked.MaskTexture);
            // Turning the texture off keeps the Mask part.
            masked.TextureEnabled = false;
            Assert.Equal("VertexColorMask", masked.CurrentTechnique);
        }

        [Fact]
        public void DualTextureMaterial()
        {
            var material = new DualTextureMaterial("Content/A.wpk", "Content/B.wpk");
            // The returned instance is dropped: the call only checks that a second material with
            // the same textures makes no GL object.
            this.Again(() => new DualTextureMaterial("Content/A.wpk", "Content/B.wpk"));
            material.Initialize(WaveServices.Assets.Global);
            material.PrimaryTexcoordOffset = new Vector2(0.5f, 0);
            material.EffectMode = DualTextureMode.Additive;
            // The first two floats are the primary offset set above, 0.5 and 0; the two textures
            // sit on units 0 and 1.
            this.Apply(material, "DualTextureEffectOffsetAdditive", 0, new[] { 0.5f, 0, 0, 0, 1, 1, 1, 1 }, material.PrimaryTexture, material.SecondaryTexture);
            material.VertexColorEnabled = true;
            material.EffectMode = DualTextureMode.Mask;
            Assert.Equal("DualTextureEffectVertexColorOffsetMask", material.CurrentTechnique);
        }

        [Fact]
        public void EnvironmentMapMaterial()
        {
            var material = new EnvironmentMapMaterial("Content/A.wpk", "Content/Cube.wpk");
            // Even with null textures, a second environment-map material makes no GL object.
            this.Again(() => new EnvironmentMapMaterial((Texture)null, null));
            material.Initialize(WaveServices.Assets.Global);
            // The 2D texture is checked on unit 0 and the cube map on unit 1 through the cube-map
            // binding.
            this.Apply(material, "EnvironmentMapFresnel", 7, new[] { 0.5f, 1, 1, 1, 64 }, material.Texture, material.EnvironmentMap);
            material.LightingEnabled = true;
            Assert.Equal("EnvironmentMapFresnelLighting", material.CurrentTechnique);
            // Without the Fresnel factor the Fresnel part drops out while Lighting stays.
            material.FresnelFactorEnabled = false;
            Assert.Equal("EnvironmentMapLighting", material.CurrentTechnique);
        }

        [Fact]
        public void NormalMappingMaterial()
        {
            // An empty diffuse path gives a material with only a normal map; the null entry leaves
            // unit 0 unchecked while the normal map is checked on unit 1.
            var plain = new NormalMappingMaterial(string.Empty, "Content/B.wpk");
            plain.Initialize(WaveServices.Assets.Global);
            this.Apply(plain, "NormalMapping", 8, new[] { 1f, 1, 1, 64 }, null, plain.NormalMap);
            // A scene with one point light at (1, 2, 3), sharing the test camera, gives the second
            // material a light to upload.
            var scene = new TestScene(s => s.EntityManager.Add(new PointLight("point", new Vector3(1, 2, 3))));
            scene.Initialize(WaveServices.GraphicsDevice);
            scene.RenderManager.SetActiveCamera(this.renderManager.Camera.Owner);
            var lit = new NormalMappingMaterial(string.Empty, "Content/B.wpk");
            lit.Initialize(WaveServices.Assets.Global);
            lit.Apply(scene.RenderManager);
            // Floats 12 to 14 of Parameters carry the point light's position.
            Assert.Equal(new[] { 1f, 2, 3 }, GL.Uniform(GL.GetUniformLocation(GL.Program, "Parameters")).Skip(12).Take(3));
            plain.NormalMappingEnabled = false;
            // With normal mapping off, the technique falls back to the diffuse map alone.
            Assert.Equal("DiffuseMap", plain.CurrentTechnique);

            var mapped = this.Again(() => new NormalMappingMaterial("Content/A.wpk", "Content/B.wpk", "Content/C.wpk"));
            mapped.Initialize(WaveServices.Assets.Global);
            // The three textures fill units 0 to 2 in diffuse, normal, light-map order.
            this.Apply(mapped, "NormalMappingTextureLightMap", 3, new[] { 1f }, mapped.DiffuseMap, mapped.NormalMap, mapped.LightMap);
            // An empty normal-map path is rejected at construction.
            Assert.Throws<ArgumentException>(() => new NormalMappingMaterial("Content/A.wpk", string.Empty));
        }

        [Fact]
        public void RimLightMaterial()
        {
            this.Apply(new RimLightMaterial(), "RimLight", 3, new[] { 1f, 1, 1, 1 });
            var textured = this.Again(() => new RimLightMaterial("Content/A.wpk"));
            textured.Initialize(WaveServices.Assets.Global);
            this.Apply(textured, "RimLightTexture", 10, new[] { 0.4f }, textured.Texture);
        }

        [Fact]
        public void ToonShadingMaterial()
        {
            var plain = new ToonShadingMaterial(string.Empty, "Content/B.wpk");
            plain.Initialize(WaveServices.Assets.Global);
            this.Apply(plain, "ToonShading", 3, new[] { 0.3f, 1, 1, 1, 1 }, null, plain.DiffuseRampTexture);
            var textured = this.Again(() => new ToonShadingMaterial("Content/A.wpk", "Content/B.wpk"));
            textured.Initialize(WaveServices.Assets.Global);
            this.Apply(textured, "ToonShadingTexture", 3, new[] { 0.3f }, textured.DiffuseTexture, textured.DiffuseRampTexture);
            // A null ramp texture is rejected, as the empty normal-map path was above.
            Assert.Throws<ArgumentException>(() => new ToonShadingMaterial("Content/A.wpk", null));
        }

        /// <summary>
        /// Checks the technique, applies the material and reads back what GL got: the floats of
        /// Parameters from index first, and the texture bound to each unit.
        /// </summary>
        private void Apply(Material material, string technique, int first, float[] parameters, params Texture[] textures)
        {
            // The technique is read before Apply, so it reflects the flags and loaded textures as
            // they stand.
            Assert.Equal(technique, material.CurrentTechnique);
            int program = GL.Program;
            material.Apply(this.renderManager);

            // Apply must switch GL to a program other than the one current before it.
            Assert.NotEqual(program, GL.Program);
            Assert.NotNull(GL.Uniform(GL.GetUniformLocation(GL.Program, "WorldViewProj")));
            if (parameters != null)
            {
                // Only a slice is compared, Skip(first).Take(length) of the whole Parameters
                // array, so the other floats may hold anything.
                Assert.Equal(parameters, GL.Uniform(GL.GetUniformLocation(GL.Program, "Parameters")).Skip(first).Take(parameters.Length));
            }

            // Texture i is expected on unit Texture0 + i; a null entry leaves that unit unchecked
            // but still uses up its index.
            for (int i = 0; i < textures.Length; i++)
            {
                if (textures[i] != null)
                {
                    GL.ActiveTexture(All.Texture0 + i);
                    // The engine texture's handle is turned into its GL name through the adapter's
                    // texture manager.
                    uint name = ((AdapterTextures)this.application.Adapter.Graphics.TextureManager).TextureFromHandle<uint>(textures[i].TextureHandle);
                    // Cube textures are looked up on the cube-map binding, all others on the 2D
                    // binding.
                    Assert.Equal(name, GL.Bound(textures[i].Type == TextureType.Cube ? All.TextureCubeMap : All.Texture2D));
                }
            }
        }

        /// <summary>
        /// Creates another material of a type whose techniques exist: no GL object may be made.
        /// </summary>
        private T Again<T>(Func<T> create)
        {
            // The two GenBuffers calls bracket create: if the test GL numbers its objects from one
            // counter, any object create made pushes after past before + 1.
            uint before, after;
            GL.GenBuffers(1, out before);
            T material = create();
            GL.GenBuffers(1, out after);
            Assert.Equal(before + 1, after);
            return material;
        }

        private void Write(string name, Type loader, Action<BinaryWriter> body)
        {
            // Packages go to Content/<name>.wpk under the application's assets folder, replacing
            // any earlier file of that name.
            using (var writer = new BinaryWriter(File.Create(Path.Combine(this.application.AssetsFolder, "Content", name + ".wpk"))))
            {
                // The header is a fixed int, the loader type's full name with a version suffix and
                // a false flag, written before the type-specific body.
                writer.Write(0x4B5057);
                writer.Write(loader.FullName + " v1.0.0.0");
                writer.Write(false);
                body(writer);
            }
        }
    }
}
