using System;
using System.Runtime.InteropServices;
using OpenTK.Graphics.ES20;
using WaveEngine.Adapter.Graphics;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Graphics.VertexFormats;
using WaveEngine.Common.Math;
using Xunit;

namespace Tests.Adapter
{
    public class GraphicsTests
    {
        private Graphics graphics = (Graphics)TestApplication.Launch().Adapter.Graphics;

        [Fact]
        public void SpritesAreSortedByDepthAndDrawnOneBatchPerTexture()
        {
            Texture a = this.Upload(), b = this.Upload();
            int drawCalls = GL.DrawCalls;

            this.graphics.Begin();
            this.DrawSprite(a, 10, 0.5f);
            this.DrawSprite(b, 20, 0.2f);
            this.DrawSprite(a, 30, 0.4f);
            this.graphics.End();

            // a's two sprites (depths 0.5 and 0.4) go first in one call, then b's; b's quad is what
            // the vertex buffer holds last.
            Assert.Equal(2, GL.DrawCalls - drawCalls);
            Assert.Equal(this.TextureName(b), GL.Bound(All.Texture2D));
            var vertices = MemoryMarshal.Cast<byte, VertexPositionColorTexture>(GL.Contents(GL.Bound(All.ArrayBuffer)));
            Assert.Equal(4, vertices.Length);
            Assert.Equal(new Vector3(20, 5, 0.2f), vertices[0].Position);
            Assert.Equal(new Vector2(1, 1), vertices[2].TexCoord);
        }

        [Fact]
        public void TextureUploadsItsPixelsAndBindsToItsSlot()
        {
            var pixels = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
            var texture = new TestTexture { Width = 2, Height = 1, Levels = 1, Format = PixelFormat.R8G8B8A8, Data = new[] { new[] { pixels } } };

            this.graphics.TextureManager.UploadTexture(texture);
            this.graphics.ShaderManager.SetTexture(texture, 0);

            Assert.Null(texture.Data);
            Assert.Equal(pixels, GL.Contents(GL.Bound(All.Texture2D)));
            Assert.Equal(this.TextureName(texture), GL.Bound(All.Texture2D));
        }

        [Fact]
        public void VertexAndIndexBuffersDrawWithTheEffectsTechnique()
        {
            var effect = new TestEffect();
            this.graphics.ShaderManager.CreateTechnique(effect, "Plain", "attribute vec3 Position0; void main() { }", "void main() { }", VertexPositionColor.VertexFormat);
            var vertices = new VertexBuffer(VertexPositionColor.VertexFormat);
            vertices.SetData(new[] { new VertexPositionColor(Vector3.Zero, Color.White), new VertexPositionColor(new Vector3(1, 0, 0), Color.White), new VertexPositionColor(new Vector3(0, 1, 0), Color.White) }, 3);
            var indices = new IndexBuffer(new ushort[] { 0, 1, 2 });
            int drawCalls = GL.DrawCalls;

            this.graphics.BindVertexBuffer(vertices);
            this.graphics.BindIndexBuffer(indices);
            this.graphics.ShaderManager.ApplyEffect(effect, false);
            this.graphics.DrawVertexBuffer(3, 1, PrimitiveType.TrinagleList, vertices, indices);

            Assert.True(this.graphics.ShaderManager.TechniqueExists(effect, "Plain"));
            Assert.Equal(1, GL.DrawCalls - drawCalls);
            Assert.Equal(3 * 16, GL.Contents(GL.Bound(All.ArrayBuffer)).Length);
            Assert.Equal(3 * 2, GL.Contents(GL.Bound(All.ElementArrayBuffer)).Length);
            Assert.Throws<InvalidOperationException>(() => this.graphics.ShaderManager.CreateTechnique(effect, "Broken", "void main() { }", "", VertexPositionColor.VertexFormat));
        }

        [Fact]
        public void RenderTargetTakesTheDrawingAndFlipsSpritesVertically()
        {
            var renderTargets = (RenderTargetManager)this.graphics.RenderTargetManager;
            RenderTarget target = renderTargets.CreateRenderTarget(64, 32);
            Texture sprite = this.Upload();

            renderTargets.SetRenderTarget(target);
            uint framebuffer = GL.Bound(All.Framebuffer);
            this.graphics.Begin();
            this.DrawSprite(sprite, 0, 0.5f);
            this.graphics.End();
            float flippedY = this.FirstVertex().Position.Y;
            renderTargets.SetRenderTarget(null);
            this.graphics.Begin();
            this.DrawSprite(sprite, 0, 0.5f);
            this.graphics.End();

            Assert.NotEqual(0u, framebuffer);
            Assert.Equal(0u, GL.Bound(All.Framebuffer));
            Assert.Equal(720 - 5, flippedY);
            Assert.Equal(5, this.FirstVertex().Position.Y);
        }

        private Texture Upload()
        {
            var texture = new TestTexture { Width = 1, Height = 1, Levels = 1, Format = PixelFormat.R8G8B8A8, Data = new[] { new[] { new byte[4] } } };
            this.graphics.TextureManager.UploadTexture(texture);
            return texture;
        }

        private void DrawSprite(Texture texture, float x, float depth)
        {
            this.graphics.Draw(texture, new Vector2(x, 5), null, Color.White, 0, Vector2.Zero, Vector2.One, SpriteEffects.None, depth);
        }

        private uint TextureName(Texture texture)
        {
            return ((TextureManager)this.graphics.TextureManager).TextureFromHandle<uint>(texture.TextureHandle);
        }

        private VertexPositionColorTexture FirstVertex()
        {
            return MemoryMarshal.Cast<byte, VertexPositionColorTexture>(GL.Contents(GL.Bound(All.ArrayBuffer)))[0];
        }

        private class TestEffect : Effect
        {
            public override string CurrentTechnique
            {
                get { return "Plain"; }
            }

            public override void SetParameters(bool cached)
            {
            }
        }
    }
}
