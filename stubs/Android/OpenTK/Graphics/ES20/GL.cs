// Stands in for OpenTK's OpenTK.Graphics.ES20.GL, the OpenGL ES 2.0 driver of the device. It hands out
// object names, keeps what is bound, the bytes uploaded to buffers, textures and renderbuffers, the
// framebuffer attachments, the shader programs and their uniform values, and counts draw calls and the
// indices they draw. It draws no pixels, so the calls that only shape pixels (clears, blending, depth,
// attribute pointers) change nothing.
// Its state belongs to the calling thread, as a GL context is current on one thread.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace OpenTK.Graphics.ES20
{
    /// <summary>OpenGL ES 2.0 entry points.</summary>
    public static class GL
    {
        [ThreadStatic]
        private static Context state;

        private static Context S
        {
            get { return state ?? (state = new Context()); }
        }

        /// <summary>Gets the number of draw calls made on this thread's context.</summary>
        public static int DrawCalls
        {
            get { return S.DrawCalls; }
        }

        /// <summary>Gets the number of indices those draw calls drew.</summary>
        public static int Elements
        {
            get { return S.Elements; }
        }

        /// <summary>Gets the program in use on this thread's context.</summary>
        public static int Program
        {
            get { return S.Program; }
        }

        /// <summary>Gets the values last uploaded to a uniform location of the program in use; null if none.</summary>
        public static float[] Uniform(int location)
        {
            float[] values;
            S.Uniforms.TryGetValue(Tuple.Create(S.Program, location), out values);
            return values;
        }

        /// <summary>Gets the name bound to a target (for texture targets, on the active unit); 0 if none.</summary>
        public static uint Bound(All target)
        {
            uint name;
            S.Bindings.TryGetValue(Key(target), out name);
            return name;
        }

        /// <summary>Gets the bytes held by a buffer, a texture's level 0 or a renderbuffer; null if none.</summary>
        public static byte[] Contents(uint name)
        {
            byte[] bytes;
            S.Contents.TryGetValue(name, out bytes);
            return bytes;
        }

        #region Buffers
        /// <summary>glGenBuffers.</summary>
        public static void GenBuffers(int n, out uint buffer)
        {
            buffer = ++S.LastName;
        }

        /// <summary>glBindBuffer.</summary>
        public static void BindBuffer(All target, uint buffer)
        {
            S.Bindings[Key(target)] = buffer;
        }

        /// <summary>glBufferData from unmanaged memory.</summary>
        public static void BufferData(All target, IntPtr size, IntPtr data, All usage)
        {
            var bytes = new byte[(int)size];
            if (data != IntPtr.Zero)
            {
                Marshal.Copy(data, bytes, 0, bytes.Length);
            }

            S.Contents[Bound(target)] = bytes;
        }

        /// <summary>glBufferData from an array.</summary>
        public static void BufferData<T>(All target, IntPtr size, T[] data, All usage) where T : struct
        {
            S.Contents[Bound(target)] = MemoryMarshal.AsBytes(data.AsSpan()).Slice(0, (int)size).ToArray();
        }

        /// <summary>glBufferSubData; the range must lie inside the buffer's store.</summary>
        public static void BufferSubData<T>(All target, IntPtr offset, IntPtr size, T[] data) where T : struct
        {
            MemoryMarshal.AsBytes(data.AsSpan()).Slice(0, (int)size).CopyTo(S.Contents[Bound(target)].AsSpan((int)offset));
        }

        /// <summary>glDeleteBuffers.</summary>
        public static void DeleteBuffers(int n, ref uint buffers)
        {
            S.Contents.Remove(buffers);
        }
        #endregion

        #region Textures
        /// <summary>glActiveTexture.</summary>
        public static void ActiveTexture(All texture)
        {
            S.Unit = texture - All.Texture0;
        }

        /// <summary>glGenTextures.</summary>
        public static void GenTextures(int n, out uint texture)
        {
            texture = ++S.LastName;
        }

        /// <summary>glGenTextures into an array.</summary>
        public static void GenTextures(int n, int[] textures)
        {
            for (int i = 0; i < n; i++)
            {
                textures[i] = (int)++S.LastName;
            }
        }

        /// <summary>glBindTexture.</summary>
        public static void BindTexture(All target, uint texture)
        {
            S.Bindings[Key(target)] = texture;
        }

        /// <summary>glBindTexture.</summary>
        public static void BindTexture(All target, int texture)
        {
            BindTexture(target, (uint)texture);
        }

        /// <summary>glTexParameteri (sampling only).</summary>
        public static void TexParameter(All target, All pname, int param)
        {
        }

        /// <summary>glTexImage2D from unmanaged memory; allocates RGBA storage, the one format it is given.</summary>
        public static void TexImage2D(All target, int level, int internalformat, int width, int height, int border, All format, All type, IntPtr pixels)
        {
            var bytes = new byte[width * height * 4];
            if (pixels != IntPtr.Zero)
            {
                Marshal.Copy(pixels, bytes, 0, bytes.Length);
            }

            TexLevel(target, level, bytes);
        }

        /// <summary>glTexImage2D from an array.</summary>
        public static void TexImage2D<T>(All target, int level, int internalformat, int width, int height, int border, All format, All type, T[] pixels) where T : struct
        {
            TexLevel(target, level, MemoryMarshal.AsBytes(pixels.AsSpan()).ToArray());
        }

        /// <summary>glCompressedTexImage2D.</summary>
        public static void CompressedTexImage2D<T>(All target, int level, All internalformat, int width, int height, int border, int imageSize, T[] data) where T : struct
        {
            TexLevel(target, level, MemoryMarshal.AsBytes(data.AsSpan()).Slice(0, imageSize).ToArray());
        }

        /// <summary>glGenerateMipmap (levels below 0 are not kept).</summary>
        public static void GenerateMipmap(All target)
        {
        }

        /// <summary>glDeleteTextures.</summary>
        public static void DeleteTextures(int n, ref uint textures)
        {
            S.Contents.Remove(textures);
        }
        #endregion

        #region Framebuffers and renderbuffers
        /// <summary>glGenFramebuffers.</summary>
        public static void GenFramebuffers(int n, out uint framebuffer)
        {
            framebuffer = ++S.LastName;
        }

        /// <summary>glGenFramebuffers.</summary>
        public static void GenFramebuffers(int n, out int framebuffer)
        {
            framebuffer = (int)++S.LastName;
        }

        /// <summary>glBindFramebuffer; 0 binds the window's framebuffer.</summary>
        public static void BindFramebuffer(All target, uint framebuffer)
        {
            S.Bindings[Key(target)] = framebuffer;
        }

        /// <summary>glBindFramebuffer.</summary>
        public static void BindFramebuffer(All target, int framebuffer)
        {
            BindFramebuffer(target, (uint)framebuffer);
        }

        /// <summary>glGenRenderbuffers.</summary>
        public static void GenRenderbuffers(int n, out uint renderbuffer)
        {
            renderbuffer = ++S.LastName;
        }

        /// <summary>glGenRenderbuffers.</summary>
        public static void GenRenderbuffers(int n, out int renderbuffer)
        {
            renderbuffer = (int)++S.LastName;
        }

        /// <summary>glBindRenderbuffer.</summary>
        public static void BindRenderbuffer(All target, uint renderbuffer)
        {
            S.Bindings[Key(target)] = renderbuffer;
        }

        /// <summary>glBindRenderbuffer.</summary>
        public static void BindRenderbuffer(All target, int renderbuffer)
        {
            BindRenderbuffer(target, (uint)renderbuffer);
        }

        /// <summary>glRenderbufferStorage, for 16-bit depth.</summary>
        public static void RenderbufferStorage(All target, All internalformat, int width, int height)
        {
            S.Contents[Bound(target)] = new byte[width * height * 2];
        }

        /// <summary>glFramebufferTexture2D.</summary>
        public static void FramebufferTexture2D(All target, All attachment, All textarget, uint texture, int level)
        {
            S.Attachments[Tuple.Create(Bound(target), attachment)] = texture;
        }

        /// <summary>glFramebufferRenderbuffer.</summary>
        public static void FramebufferRenderbuffer(All target, All attachment, All renderbuffertarget, uint renderbuffer)
        {
            S.Attachments[Tuple.Create(Bound(target), attachment)] = renderbuffer;
        }

        /// <summary>glFramebufferRenderbuffer.</summary>
        public static void FramebufferRenderbuffer(All target, All attachment, All renderbuffertarget, int renderbuffer)
        {
            FramebufferRenderbuffer(target, attachment, renderbuffertarget, (uint)renderbuffer);
        }

        /// <summary>glCheckFramebufferStatus: complete when the window's framebuffer or a colour attachment is bound.</summary>
        public static All CheckFramebufferStatus(All target)
        {
            uint framebuffer = Bound(target);
            return framebuffer == 0 || ColorAttachment(framebuffer) != 0 ? All.FramebufferComplete : All.FramebufferIncompleteMissingAttachment;
        }

        /// <summary>glReadPixels: copies the bytes of the bound framebuffer's colour texture.</summary>
        public static void ReadPixels<T>(int x, int y, int width, int height, All format, All type, T[] pixels) where T : struct
        {
            byte[] source = Contents(ColorAttachment(Bound(All.Framebuffer)));
            Span<byte> target = MemoryMarshal.AsBytes(pixels.AsSpan());
            source.AsSpan(0, Math.Min(source.Length, target.Length)).CopyTo(target);
        }

        /// <summary>glDeleteRenderbuffers.</summary>
        public static void DeleteRenderbuffers(int n, ref uint renderbuffers)
        {
            S.Contents.Remove(renderbuffers);
        }

        /// <summary>glDeleteRenderbuffers.</summary>
        public static void DeleteRenderbuffers(int n, ref int renderbuffers)
        {
            S.Contents.Remove((uint)renderbuffers);
        }

        /// <summary>glDeleteFramebuffers.</summary>
        public static void DeleteFramebuffers(int n, ref uint framebuffers)
        {
            S.Attachments.Remove(Tuple.Create(framebuffers, All.ColorAttachment0));
        }

        /// <summary>glDeleteFramebuffers.</summary>
        public static void DeleteFramebuffers(int n, ref int framebuffers)
        {
            S.Attachments.Remove(Tuple.Create((uint)framebuffers, All.ColorAttachment0));
        }
        #endregion

        #region Shaders
        /// <summary>glCreateShader.</summary>
        public static int CreateShader(All type)
        {
            return (int)++S.LastName;
        }

        /// <summary>glShaderSource.</summary>
        public static void ShaderSource(int shader, string source)
        {
            S.Sources[shader] = source;
        }

        /// <summary>glCompileShader: the stand-in accepts a source that has a main function.</summary>
        public static void CompileShader(int shader)
        {
            if (S.Sources[shader].Contains("void main"))
            {
                S.Compiled.Add(shader);
            }
        }

        /// <summary>glCreateProgram.</summary>
        public static int CreateProgram()
        {
            int program = (int)++S.LastName;
            S.Programs[program] = new List<int>();
            return program;
        }

        /// <summary>glAttachShader.</summary>
        public static void AttachShader(int program, int shader)
        {
            S.Programs[program].Add(shader);
        }

        /// <summary>glBindAttribLocation (vertex fetch only).</summary>
        public static void BindAttribLocation(int program, int index, string name)
        {
        }

        /// <summary>glLinkProgram: links when every attached shader compiled.</summary>
        public static void LinkProgram(int program)
        {
            if (S.Programs[program].TrueForAll(S.Compiled.Contains))
            {
                S.Compiled.Add(program);
            }
        }

        /// <summary>glGetProgramiv for GL_LINK_STATUS.</summary>
        public static void GetProgram(int program, All pname, out int param)
        {
            param = S.Compiled.Contains(program) ? 1 : 0;
        }

        /// <summary>glGetProgramInfoLog.</summary>
        public static string GetProgramInfoLog(int program)
        {
            return S.Compiled.Contains(program) ? string.Empty : "a shader did not compile: it has no main function";
        }

        /// <summary>glUseProgram.</summary>
        public static void UseProgram(int program)
        {
            S.Program = program;
        }

        /// <summary>glGetUniformLocation: the index of the uniform among those the program's shaders declare, or -1.</summary>
        public static int GetUniformLocation(int program, string name)
        {
            var names = new List<string>();
            foreach (int shader in S.Programs[program])
            {
                foreach (Match match in Regex.Matches(S.Sources[shader], @"\buniform\s+(?:\w+\s+)?\w+\s+(\w+)"))
                {
                    if (!names.Contains(match.Groups[1].Value))
                    {
                        names.Add(match.Groups[1].Value);
                    }
                }
            }

            return names.IndexOf(name);
        }

        /// <summary>glUniform1i.</summary>
        public static void Uniform1(int location, int value)
        {
        }

        /// <summary>glUniform4fv.</summary>
        public static void Uniform4(int location, int count, float[] value)
        {
            S.Uniforms[Tuple.Create(S.Program, location)] = (float[])value.Clone();
        }

        /// <summary>glUniformMatrix4fv.</summary>
        public static void UniformMatrix4(int location, int count, bool transpose, float[] value)
        {
            S.Uniforms[Tuple.Create(S.Program, location)] = (float[])value.Clone();
        }

        /// <summary>glEnableVertexAttribArray.</summary>
        public static void EnableVertexAttribArray(int index)
        {
        }

        /// <summary>glVertexAttribPointer.</summary>
        public static void VertexAttribPointer(int index, int size, All type, bool normalized, int stride, IntPtr pointer)
        {
        }
        #endregion

        #region Drawing
        /// <summary>glClear.</summary>
        public static void Clear(ClearBufferMask mask)
        {
        }

        /// <summary>glClearColor.</summary>
        public static void ClearColor(float red, float green, float blue, float alpha)
        {
        }

        /// <summary>glClearDepthf.</summary>
        public static void ClearDepth(float depth)
        {
        }

        /// <summary>glEnable.</summary>
        public static void Enable(All cap)
        {
        }

        /// <summary>glDisable.</summary>
        public static void Disable(All cap)
        {
        }

        /// <summary>glBlendFunc.</summary>
        public static void BlendFunc(All sfactor, All dfactor)
        {
        }

        /// <summary>glDepthMask.</summary>
        public static void DepthMask(bool flag)
        {
        }

        /// <summary>glDepthFunc.</summary>
        public static void DepthFunc(All func)
        {
        }

        /// <summary>glCullFace.</summary>
        public static void CullFace(All mode)
        {
        }

        /// <summary>glViewport.</summary>
        public static void Viewport(int x, int y, int width, int height)
        {
        }

        /// <summary>glScissor.</summary>
        public static void Scissor(int x, int y, int width, int height)
        {
        }

        /// <summary>glDrawElements with indices from the bound element buffer; counts the draw call.</summary>
        public static void DrawElements(All mode, int count, All type, IntPtr indices)
        {
            byte[] elements = Contents(Bound(All.ElementArrayBuffer));
            int size = type == All.UnsignedShort ? 2 : 1;
            if (!S.Compiled.Contains(S.Program) || elements == null || (int)indices + (count * size) > elements.Length)
            {
                throw new InvalidOperationException("GL_INVALID_OPERATION: no linked program in use, or the indices lie outside the bound element buffer");
            }

            S.DrawCalls++;
            S.Elements += count;
        }
        #endregion

        private static int Key(All target)
        {
            if (target >= All.TextureCubeMapPositiveX && target <= All.TextureCubeMapNegativeZ)
            {
                target = All.TextureCubeMap;
            }

            bool texture = target == All.Texture2D || target == All.TextureCubeMap || target == All.TextureExternalOes;
            return texture ? (int)target | (S.Unit << 16) : (int)target;
        }

        private static void TexLevel(All target, int level, byte[] bytes)
        {
            if (level == 0)
            {
                S.Contents[Bound(target)] = bytes;
            }
        }

        private static uint ColorAttachment(uint framebuffer)
        {
            uint texture;
            S.Attachments.TryGetValue(Tuple.Create(framebuffer, All.ColorAttachment0), out texture);
            return texture;
        }

        /// <summary>The objects and bindings of one thread's context.</summary>
        private class Context
        {
            public uint LastName;
            public int Unit;
            public int Program;
            public int DrawCalls;
            public int Elements;
            public Dictionary<int, uint> Bindings = new Dictionary<int, uint>();
            public Dictionary<uint, byte[]> Contents = new Dictionary<uint, byte[]>();
            public Dictionary<Tuple<uint, All>, uint> Attachments = new Dictionary<Tuple<uint, All>, uint>();
            public Dictionary<int, string> Sources = new Dictionary<int, string>();
            public Dictionary<int, List<int>> Programs = new Dictionary<int, List<int>>();
            public HashSet<int> Compiled = new HashSet<int>();
            public Dictionary<Tuple<int, int>, float[]> Uniforms = new Dictionary<Tuple<int, int>, float[]>();
        }
    }
}
