/*
 * Allocates an OpenGL ES 2.0 framebuffer whose color output is an RGBA texture and whose depth
 * output is a 16-bit renderbuffer, both sized to the given texture's width and height. The
 * constructor creates and configures the texture first, then creates the framebuffer and
 * renderbuffer and attaches both. The three GL names are exposed as read-only properties. Dispose
 * deletes all three objects at most once.
 */
using System;
using WaveEngine.Common.Graphics;
using OpenTK.Graphics.ES20;

namespace WaveEngine.Adapter.Graphics
{
    /// <summary>
    /// Class that represents the buffers used when rendering it a render target.
    /// </summary>
    internal class GLRenderTarget : IDisposable
    {
        #region Variables

        /// <summary>
        /// Set after the first Dispose so that later calls never delete the same GL names again.
        /// </summary>
        private bool disposed;
        private uint framebuffer;
        private uint depthRenderbuffer;
        private uint textureHandle;

        #endregion

        #region Properties

        /// <summary>
        /// Gets FrameBuffer buffer
        /// </summary>
        public uint Framebuffer
        {
            get
            {
                return this.framebuffer;
            }
        }

        /// <summary>
        /// Gets DepthBuffer.
        /// </summary>
        public uint DepthRenderbuffer
        {
            get
            {
                return this.depthRenderbuffer;
            }
        }

        /// <summary>
        /// Gets Texture.
        /// </summary>
        public uint TextureHandle
        {
            get
            {
                return this.textureHandle;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the GLRenderTarget class.
        /// </summary>
        /// <param name="graphics">Graphics instance.</param>
        /// <param name="texture">Texture.</param>
        public GLRenderTarget(IGraphics graphics, Texture texture)
        {
            this.disposed = false;
            this.framebuffer = 0;
            this.depthRenderbuffer = 0;
            this.textureHandle = 0;

            // Create a texture object and apply properties to it
            GL.GenTextures(1, out this.textureHandle);
            GL.BindTexture(All.Texture2D, this.textureHandle);
            GL.TexParameter(All.Texture2D, All.TextureWrapS, (int)All.ClampToEdge);
            GL.TexParameter(All.Texture2D, All.TextureWrapT, (int)All.ClampToEdge);
            GL.TexParameter(All.Texture2D, All.TextureMinFilter, (int)All.Linear);
            GL.TexParameter(All.Texture2D, All.TextureMagFilter, (int)All.Linear);
            // Passing IntPtr.Zero allocates storage without uploading pixels, so contents are
            // undefined until rendered; a 512x256 texture takes 512*256*4 = 524288 bytes.
            GL.TexImage2D(All.Texture2D, 0, (int)All.Rgba, texture.Width, texture.Height, 0, All.Rgba, All.UnsignedByte, IntPtr.Zero);

            // Unbind the texture
            GL.BindTexture(All.Texture2D, 0);

            GL.GenFramebuffers(1, out this.framebuffer);
            GL.GenRenderbuffers(1, out this.depthRenderbuffer);

            GL.BindTexture(All.Texture2D, this.TextureHandle);
            GL.BindRenderbuffer(All.Renderbuffer, this.depthRenderbuffer);
            // Depth storage uses the same width and height as the color texture, because
            // attachments of differing sizes leave an ES 2.0 framebuffer incomplete.
            GL.RenderbufferStorage(All.Renderbuffer, All.DepthComponent16, texture.Width, texture.Height);
            // This framebuffer is still bound when the constructor returns, so later draws target
            // it until another framebuffer is bound.
            GL.BindFramebuffer(All.Framebuffer, this.framebuffer);
            GL.FramebufferTexture2D(All.Framebuffer, All.ColorAttachment0, All.Texture2D, this.TextureHandle, 0);
            GL.FramebufferRenderbuffer(All.Framebuffer, All.DepthAttachment, All.Renderbuffer, this.depthRenderbuffer);
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Release the assets.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// GL objects are deleted only when disposing is true; with false, only the flag is set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // dispose-only, i.e. non-finalizer, logic
                    GL.DeleteRenderbuffers(1, ref this.depthRenderbuffer);
                    GL.DeleteFramebuffers(1, ref this.framebuffer);
                    GL.DeleteTextures(1, ref this.textureHandle);
                }

                // The flag is set on both paths, so any later Dispose call returns without
                // touching GL.
                this.disposed = true;
            }
        }

        #endregion
    }
}
