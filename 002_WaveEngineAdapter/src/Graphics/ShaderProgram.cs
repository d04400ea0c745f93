using System;
using System.Runtime.InteropServices;
using OpenTK.Graphics.ES20;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;

namespace WaveEngine.Adapter.Graphics
{
    /// <summary>
    /// A linked GLSL ES program: one technique of an effect. Its shaders name what they read:
    /// attribute i of the vertex format is Usage + UsageIndex (Position0, Color0, TextureCoordinate0,
    /// Normal0...); the matrices are the mat4 uniforms World, WorldViewProj, WorldInverseTranspose and
    /// TextCoordTransform (each uploaded row by row, so a shader writes WorldViewProj * position); the
    /// effect's parameter struct is the vec4 array Parameters, its bytes in 16-byte rows; the sampler
    /// Texture[n] reads texture unit n.
    /// </summary>
    public class ShaderProgram
    {
        private static readonly string[] MatrixNames = { "World", "WorldViewProj", "WorldInverseTranspose", "TextCoordTransform" };

        private int program;
        private int[] matrixLocations;
        private int parametersLocation;
        private float[] matrix;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShaderProgram" /> class: compiles and links the
        /// sources, throwing InvalidOperationException with GL's log if they do not link.
        /// </summary>
        /// <param name="vsSource">The vertex shader source.</param>
        /// <param name="psSource">The fragment shader source.</param>
        /// <param name="vertexFormat">The vertex format the program reads.</param>
        public ShaderProgram(string vsSource, string psSource, VertexBufferFormat vertexFormat)
        {
            this.program = GL.CreateProgram();
            GL.AttachShader(this.program, Compile(All.VertexShader, vsSource));
            GL.AttachShader(this.program, Compile(All.FragmentShader, psSource));
            for (int i = 0; i < vertexFormat.VertexElements.Length; i++)
            {
                GL.BindAttribLocation(this.program, i, vertexFormat.VertexElements[i].Usage.ToString() + vertexFormat.VertexElements[i].UsageIndex);
            }

            GL.LinkProgram(this.program);
            int linked;
            GL.GetProgram(this.program, All.LinkStatus, out linked);
            if (linked == 0)
            {
                throw new InvalidOperationException(GL.GetProgramInfoLog(this.program));
            }

            // The eight samplers read the eight texture units that OpenGL ES 2.0 guarantees.
            GL.UseProgram(this.program);
            for (int i = 0; i < 8; i++)
            {
                GL.Uniform1(GL.GetUniformLocation(this.program, "Texture" + i), i);
            }

            this.matrixLocations = new int[MatrixNames.Length];
            for (int i = 0; i < MatrixNames.Length; i++)
            {
                this.matrixLocations[i] = GL.GetUniformLocation(this.program, MatrixNames[i]);
            }

            this.parametersLocation = GL.GetUniformLocation(this.program, "Parameters");
            this.matrix = new float[16];
        }

        /// <summary>
        /// Makes the program current and uploads the effect's matrices and parameters.
        /// </summary>
        /// <param name="effect">The effect.</param>
        public void Apply(Effect effect)
        {
            GL.UseProgram(this.program);
            this.SetMatrix(0, effect.Matrices.World);
            this.SetMatrix(1, effect.Matrices.WorldViewProj);
            this.SetMatrix(2, effect.Matrices.WorldInverseTranspose);
            this.SetMatrix(3, effect.Matrices.TextCoordTransform);

            if (effect.Parameters != null && this.parametersLocation >= 0)
            {
                var rows = new float[(Marshal.SizeOf(effect.Parameters) + 15) / 16 * 4];
                GCHandle pin = GCHandle.Alloc(rows, GCHandleType.Pinned);
                Marshal.StructureToPtr(effect.Parameters, pin.AddrOfPinnedObject(), false);
                pin.Free();
                GL.Uniform4(this.parametersLocation, rows.Length / 4, rows);
            }
        }

        /// <summary>
        /// Binds a vertex buffer and points the program's attributes at its elements.
        /// </summary>
        /// <param name="glBufferName">The GL name of the vertex buffer.</param>
        /// <param name="format">The format of its vertices.</param>
        public void SetVertexArrayObject(uint glBufferName, VertexBufferFormat format)
        {
            GL.BindBuffer(All.ArrayBuffer, glBufferName);
            for (int i = 0; i < format.VertexElements.Length; i++)
            {
                VertexElementProperties element = format.VertexElements[i];
                GL.EnableVertexAttribArray(i);
                switch (element.Format)
                {
                    case VertexElementFormat.Color:
                        GL.VertexAttribPointer(i, 4, All.UnsignedByte, true, format.Stride, new IntPtr(element.Offset));
                        break;
                    case VertexElementFormat.Byte4:
                        GL.VertexAttribPointer(i, 4, All.UnsignedByte, false, format.Stride, new IntPtr(element.Offset));
                        break;
                    case VertexElementFormat.Short2:
                    case VertexElementFormat.Short4:
                    case VertexElementFormat.NormalizedShort2:
                    case VertexElementFormat.NormalizedShort4:
                        bool normalized = element.Format == VertexElementFormat.NormalizedShort2 || element.Format == VertexElementFormat.NormalizedShort4;
                        GL.VertexAttribPointer(i, element.Size / 2, All.Short, normalized, format.Stride, new IntPtr(element.Offset));
                        break;
                    case VertexElementFormat.HalfVector2:
                    case VertexElementFormat.HalfVector4:
                        throw new NotSupportedException("OpenGL ES 2.0 has no half-float attributes.");
                    default:
                        GL.VertexAttribPointer(i, element.Size / 4, All.Float, false, format.Stride, new IntPtr(element.Offset));
                        break;
                }
            }
        }

        private static int Compile(All type, string source)
        {
            int shader = GL.CreateShader(type);
            GL.ShaderSource(shader, source);
            GL.CompileShader(shader);
            return shader;
        }

        private void SetMatrix(int index, Matrix value)
        {
            if (this.matrixLocations[index] >= 0)
            {
                value.ToAdapterMatrix(ref this.matrix);
                GL.UniformMatrix4(this.matrixLocations[index], 1, false, this.matrix);
            }
        }
    }
}
