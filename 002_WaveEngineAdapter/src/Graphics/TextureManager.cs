/*
 * Creates, reads back and deletes OpenGL ES 2.0 textures for engine Texture objects, and keeps a
 * map from the engine's own handles to GL texture names. UploadTexture generates a GL name, binds
 * it and sets sampling state. It then uploads every mip level for flat textures, or level 0 of six
 * faces for cube maps, and stores the GL name under a sequential counter. That counter is written
 * into texture.TextureHandle and the CPU pixel data is dropped. TextureFromHandle, DestroyTexture
 * and GetData all find the GL name through that handle, so each needs a texture that has been
 * uploaded and not yet destroyed. Like any GL call, they need a current GL context on the calling
 * thread.
 */
using System;
using System.Collections.Generic;
using OpenTK.Graphics;
using WaveEngine.Common.Graphics;

using GL = OpenTK.Graphics.ES20.GL;
using GLEnum = OpenTK.Graphics.ES20.All;

namespace WaveEngine.Adapter.Graphics
{
    /// <summary>
    /// Allows to create and destroy textures
    /// </summary>
    public class TextureManager : ITextureManager
    {
        #region Members
        /// <summary>
        /// OpenGL texture name (id)
        /// </summary>
        public Dictionary<uint, object> TextureHandles { get; private set; }

        /// <summary>
        /// Texture count
        /// </summary>
        private uint textureCount;

        /// <summary>
        /// Game adapter reference
        /// </summary>
        private Common.IAdapter adapter;

        #endregion

        #region Initialize
        /// <summary>
        /// Starts with an empty handle map and a counter of 0, so the first uploaded texture gets
        /// handle 0.
        /// </summary>
        public TextureManager(Common.IAdapter adapter)
        {
            this.TextureHandles = new Dictionary<uint, object>();
            this.textureCount = 0;
            this.adapter = adapter;
        }

        #endregion
        #region Methods

        public void UploadTexture(WaveEngine.Common.Graphics.Texture texture)
        {
            uint textureName;
            

            // Only the GL name is reserved here. The texture object itself takes its type when it
            // is first bound below.
            GL.GenTextures(1, out textureName);
            // Upload starts at full size, and each format loop halves these values after every
            // level.
            int mipWidth = texture.Width;
            int mipHeight = texture.Height;

            switch (texture.Type)
            {
                case TextureType.Flat:
                    GL.BindTexture(GLEnum.Texture2D, textureName);

                    // Clamp-to-edge wrapping is also what ES 2.0 requires for non-power-of-two
                    // texture sizes.
                    GL.TexParameter(GLEnum.Texture2D, GLEnum.TextureWrapS, (int)GLEnum.ClampToEdge);
                    GL.TexParameter(GLEnum.Texture2D, GLEnum.TextureWrapT, (int)GLEnum.ClampToEdge);
                    // Mipmap filtering only when more than one level is uploaded (ETC1 uploads level 0
                    // only). With a mipmap filter and missing levels the texture would be incomplete
                    // under ES 2.0.
                    if (texture.Levels > 1 && texture.Format != PixelFormat.ETC1_RGB8)
                    {
                        GL.TexParameter(GLEnum.Texture2D, GLEnum.TextureMinFilter, (int)GLEnum.LinearMipmapLinear);
                    }
                    else
                    {
                        GL.TexParameter(GLEnum.Texture2D, GLEnum.TextureMinFilter, (int)GLEnum.Linear);
                    }

                    GL.TexParameter(GLEnum.Texture2D, GLEnum.TextureMagFilter, (int)GLEnum.Linear);

                    switch (texture.Format)
                    {
                        case PixelFormat.A8:
                            // Level i takes its bytes from Data[0][i]. Flat textures use only the
                            // first slot of Data.
                            for (int i = 0; i < texture.Levels; i++)
                            {
                                GL.TexImage2D<byte>(GLEnum.Texture2D, i, (int)GLEnum.Alpha, mipWidth, mipHeight, 0, GLEnum.Alpha, GLEnum.UnsignedByte, texture.Data[0][i]);
                                mipWidth /= 2;
                                mipHeight /= 2;
                                // Each dimension stops at 1 once it gets there. A 64x16 texture
                                // with 7 levels is uploaded as 64x16, 32x8, 16x4, 8x2, 4x1, 2x1,
                                // 1x1.
                                if (mipWidth < 1)
                                {
                                    mipWidth = 1;
                                }

                                if (mipHeight < 1)
                                {
                                    mipHeight = 1;
                                }
                            }

                            break;

                        case PixelFormat.R8G8B8:
                            for (int i = 0; i < texture.Levels; i++)
                            {
                                // Same loop as A8, but with three bytes per pixel in RGB order.
                                GL.TexImage2D<byte>(GLEnum.Texture2D, i, (int)GLEnum.Rgb, mipWidth, mipHeight, 0, GLEnum.Rgb, GLEnum.UnsignedByte, texture.Data[0][i]);
                                mipWidth /= 2;
                                mipHeight /= 2;
                                if (mipWidth < 1)
                                {
                                    mipWidth = 1;
                                }

                                if (mipHeight < 1)
                                {
                                    mipHeight = 1;
                                }
                            }

                            break;

                        case PixelFormat.R8G8B8A8:
                            for (int i = 0; i < texture.Levels; i++)
                            {
                                // Same loop with four bytes per pixel in RGBA order.
                                GL.TexImage2D<byte>(GLEnum.Texture2D, i, (int)GLEnum.Rgba, mipWidth, mipHeight, 0, GLEnum.Rgba, GLEnum.UnsignedByte, texture.Data[0][i]);
                                mipWidth /= 2;
                                mipHeight /= 2;
                                if (mipWidth < 1)
                                {
                                    mipWidth = 1;
                                }

                                if (mipHeight < 1)
                                {
                                    mipHeight = 1;
                                }
                            }

                            break;

                        case PixelFormat.ETC1_RGB8:
                            // The loop runs once, so only level 0 is uploaded. lastIndex is still
                            // 0 when the else branch runs, so both branches upload Data[0][0]. An
                            // 8x8 texture takes the else branch and still sends the same bytes.
                            int lastIndex = 0;
                            for (int i = 0; i < 1; i++)
                            {
                                if (mipWidth > 16 && mipHeight > 16)
                                {
                                    // Compressed data is passed with its byte length as the image
                                    // size, so each level's array must hold exactly that level's
                                    // ETC1 blocks.
                                    GL.CompressedTexImage2D<byte>(GLEnum.Texture2D, 0, GLEnum.Etc1Rgb8Oes, mipWidth, mipHeight, 0, texture.Data[0][i].Length, texture.Data[0][i]);
                                    lastIndex = i;
                                }
                                else
                                {
                                    GL.CompressedTexImage2D<byte>(GLEnum.Texture2D, 0, GLEnum.Etc1Rgb8Oes, mipWidth, mipHeight, 0, texture.Data[0][lastIndex].Length, texture.Data[0][lastIndex]);
                                }

                                mipWidth /= 2;
                                mipHeight /= 2;
                                if (mipWidth < 1)
                                {
                                    mipWidth = 1;
                                }

                                if (mipHeight < 1)
                                {
                                    mipHeight = 1;
                                }
                            }

                            break;

                        case PixelFormat.R4G4B4A4:
                            for (int i = 0; i < texture.Levels; i++)
                            {
                                // Each pixel is one 16-bit value with 4 bits per channel, handed
                                // over as bytes, so every level holds two bytes per pixel.
                                GL.TexImage2D<byte>(GLEnum.Texture2D, i, (int)GLEnum.Rgba, mipWidth, mipHeight, 0, GLEnum.Rgba, GLEnum.UnsignedShort4444, texture.Data[0][i]);
                                mipWidth /= 2;
                                mipHeight /= 2;
                                if (mipWidth < 1)
                                {
                                    mipWidth = 1;
                                }

                                if (mipHeight < 1)
                                {
                                    mipHeight = 1;
                                }
                            }
                            break;

                        case PixelFormat.PVRTC_4BPP_RGBA:
                            lastIndex = 0;
                            for (int i = 0; i < texture.Levels; i++)
                            {
                                // Levels with both sides above 4 upload their own data and update
                                // lastIndex. Smaller levels reuse the data of the last such level.
                                // For 16x16 with 5 levels, 16x16 and 8x8 use Data[0][0] and
                                // Data[0][1], and 4x4, 2x2 and 1x1 all send Data[0][1].
                                if (mipWidth > 4 && mipHeight > 4)
                                {
                                    GL.CompressedTexImage2D<byte>(GLEnum.Texture2D, i, GLEnum.CompressedRgbaPvrtc4Bppv1Img, mipWidth, mipHeight, 0, texture.Data[0][i].Length, texture.Data[0][i]);
                                    lastIndex = i;
                                }
                                else
                                {
                                    GL.CompressedTexImage2D<byte>(GLEnum.Texture2D, i, GLEnum.CompressedRgbaPvrtc4Bppv1Img, mipWidth, mipHeight, 0, texture.Data[0][lastIndex].Length, texture.Data[0][lastIndex]);
                                }

                                mipWidth /= 2;
                                mipHeight /= 2;
                                if (mipWidth < 1)
                                {
                                    mipWidth = 1;
                                }

                                if (mipHeight < 1)
                                {
                                    mipHeight = 1;
                                }
                            }

                            break;

                        default:
                            // An unknown format throws before anything is recorded, so the texture
                            // keeps its Data and its previous TextureHandle.
                            throw new InvalidOperationException("Texture format " + texture.Format + " not supported");
                    }

                    // Leaves no texture bound on the 2D target once the upload is finished.
                    GL.BindTexture(GLEnum.Texture2D, 0);
                    break;

                case TextureType.Cube:
                    GL.BindTexture(GLEnum.TextureCubeMap, textureName);

                    // Upload mipmap level 0 for each face.
                    for (int i = 0; i < 6; i++)
                    {
                        // The width is read from texture.Width again for each face, so every face
                        // is uploaded at full size as a width-by-width square.
                        int width = texture.Width;

                        // TextureCubeMapPositiveX + i walks the six face targets, which GL numbers
                        // one after another in the order +X, -X, +Y, -Y, +Z, -Z. Face i takes its
                        // level 0 from Data[i][0].
                        GL.TexImage2D<byte>(GLEnum.TextureCubeMapPositiveX + i, 0, (int)GLEnum.Rgba, width, width, 0, GLEnum.Rgba, GLEnum.UnsignedByte, texture.Data[i][0]);
                        width /= 2;

                        if (width < 1)
                        {
                            width = 1;
                        }
                    }

                    GL.TexParameter(GLEnum.TextureCubeMap, GLEnum.TextureWrapS, (int)GLEnum.ClampToEdge);
                    GL.TexParameter(GLEnum.TextureCubeMap, GLEnum.TextureWrapT, (int)GLEnum.ClampToEdge);
                    GL.TexParameter(GLEnum.TextureCubeMap, GLEnum.TextureMinFilter, (int)GLEnum.Nearest);
                    GL.TexParameter(GLEnum.TextureCubeMap, GLEnum.TextureMagFilter, (int)GLEnum.Nearest);
                    // Builds the lower mip levels of every face from the level 0 uploaded above.
                    GL.GenerateMipmap(GLEnum.TextureCubeMap);

                    GL.BindTexture(GLEnum.TextureCubeMap, 0);
                    break;

                default:
                    throw new NotSupportedException("Texture type " + texture.Type + " not supported");
            }

            // The boxed GL name is stored under the counter. Because the counter only goes up and
            // DestroyTexture never lowers it, a handle freed by DestroyTexture is not given out
            // again.
            this.TextureHandles.Add(this.textureCount, textureName);
            texture.TextureHandle = this.textureCount;
            // Drops the CPU copy of the pixels, so the same Texture object cannot be uploaded
            // again, because UploadTexture reads Data.
            texture.Data = null;
            this.textureCount++;
        }

        public T TextureFromHandle<T>(uint handle)
        {
            // The stored value is a boxed uint, so T must be uint. Unboxing it as any other type
            // throws InvalidCastException, and an unknown handle throws KeyNotFoundException.
            return (T)this.TextureHandles[handle];
        }

        public void DestroyTexture(WaveEngine.Common.Graphics.Texture texture)
        {
            // The handle must still be in the map. After Remove, texture.TextureHandle keeps its
            // old value, so a second DestroyTexture on the same texture throws
            // KeyNotFoundException.
            uint name = (uint)this.TextureHandles[texture.TextureHandle];
            GL.DeleteTextures(1, ref name);
            this.TextureHandles.Remove(texture.TextureHandle);
        }

        public WaveEngine.Common.Graphics.Color[] GetData(Texture texture)
        {
            // One Color per pixel, filled in the row order that ReadPixels returns, which in GL
            // starts at the bottom-left corner.
            var result = new WaveEngine.Common.Graphics.Color[texture.Width * texture.Height];

            //begin color texture read
            int framebuffer;
            // A temporary framebuffer lets the texture be read as a colour attachment, because ES
            // 2.0 has no call that reads a texture's pixels directly.
            GL.GenFramebuffers(1, out framebuffer);
            GL.BindFramebuffer(GLEnum.Framebuffer, framebuffer);

            int depthRenderBuffer;
            GL.GenRenderbuffers(1, out depthRenderBuffer);
            // The texture is the color attachment. The renderbuffer made here serves as depth
            // storage only.
            GL.FramebufferTexture2D(GLEnum.Framebuffer, GLEnum.ColorAttachment0, GLEnum.Texture2D, (uint)TextureHandles[texture.TextureHandle], 0);
            GL.BindRenderbuffer(GLEnum.Renderbuffer, depthRenderBuffer);
            // The depth storage is sized to match the texture, because every attachment of a
            // complete framebuffer must have the same size.
            GL.RenderbufferStorage(GLEnum.Renderbuffer, GLEnum.DepthComponent16, texture.Width, texture.Height);
            GL.FramebufferRenderbuffer(GLEnum.Framebuffer, GLEnum.DepthAttachment, GLEnum.Renderbuffer, depthRenderBuffer);

            //we need to check that the gl status == gl_framebuffer_complete
            GLEnum status = GL.CheckFramebufferStatus(GLEnum.Framebuffer);
            // Returns null on an incomplete framebuffer, after deleting the temporary framebuffer
            // and renderbuffer and returning rendering to the default framebuffer.
            if (status != GLEnum.FramebufferComplete)
            {
                GL.DeleteRenderbuffers(1, ref depthRenderBuffer);
                GL.DeleteFramebuffers(1, ref framebuffer);
                GL.BindFramebuffer(GLEnum.Framebuffer, 0);
                return null;
            }

            // RGBA with unsigned bytes is the read format that ES 2.0 always accepts for
            // ReadPixels.
            GL.ReadPixels(0, 0, texture.Width, texture.Height, GLEnum.Rgba, GLEnum.UnsignedByte, result);

            // Detaches and deletes the temporary depth buffer and framebuffer, then binds
            // framebuffer 0 so later drawing goes to the default framebuffer again.
            GL.FramebufferRenderbuffer(GLEnum.Framebuffer, GLEnum.DepthAttachment, GLEnum.Renderbuffer, 0);
            GL.DeleteRenderbuffers(1, ref depthRenderBuffer);
            GL.DeleteFramebuffers(1, ref framebuffer);
            GL.BindFramebuffer(GLEnum.Framebuffer, 0);
            return result;
        }

        public void Dispose()
        {
            // Only suppresses finalization. GL textures still in TextureHandles are not deleted
            // here, so each one needs its own DestroyTexture call.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
