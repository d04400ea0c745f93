using System;
using System.Collections.Generic;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Graphics.VertexFormats;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Class to create 2D Line draws
    /// </summary>
    public sealed class LineBatch2D : IDisposable
    {
        #region Static Offsets

        /// <summary>
        /// The sphere resolution
        /// </summary>
        private const int SphereResolution = 25;

        /// <summary>
        /// The sphere line count
        /// </summary>
        private const int SphereLineCount = SphereResolution * 3;

        /// <summary>
        /// The two pi
        /// </summary>
        private const float TwoPI = 2 * (float)Math.PI;

        /// <summary>
        /// The maximum primitives per draw call
        /// </summary>
        private const int MaxPrimitivePerDraw = 32768;
        #endregion

        #region Attributes

        /// <summary>
        /// The maximum lines
        /// </summary>
        private int maxNumOfLines = 64;

        //Auxiliar
        /// <summary>
        /// All vertex for create a circle
        /// </summary>
        private static Vector2[] unitCircle;

        /// <summary>
        /// The screen position transformation matrix
        /// </summary>
        private Matrix spriteMatrix;

        /// <summary>
        /// The graphics device
        /// </summary>
        private GraphicsDevice graphicsDevice;

        /// <summary>
        /// The number of lines
        /// </summary>
        private int numOfLines;

        /// <summary>
        /// Num of primitives
        /// </summary>
        private int numOfPrimitives;

        /// <summary>
        /// The lines container
        /// </summary>
        private List<Line> lines;
        /// <summary>
        /// If is dirty
        /// </summary>
        private bool buildVertexBuffer;

        /// <summary>
        /// The vertex buffer
        /// </summary>
        private DynamicVertexBuffer vertexBuffer;

        /// <summary>
        /// The vertex buffer data
        /// </summary>
        private VertexPositionColor[] vertexBufferData;

        /// <summary>
        /// The index buffer
        /// </summary>
        private IndexBuffer indexBuffer;

        /// <summary>
        /// The line batch effect
        /// </summary>
        private LineBatchEffect effect;

        /// <summary>
        /// If is initialize
        /// </summary>
        private bool isInitialize;

        /// <summary>
        /// The viewport manager
        /// </summary>
        private ViewportManager viewportManager;
        #endregion

        #region Auxiliar Variables
        /// <summary>
        /// Scratch values reused by every draw call so that queuing shapes allocates nothing per
        /// call; each one is overwritten before it is read again.
        /// </summary>
        private Vector2 aux1;
        private Vector2 aux2;
        private Vector2 aux3;
        private Vector2 aux4;
        private Line newLine;
        private Vector3 lineStart;
        private Vector3 lineEnd;
        #endregion

        #region Initialize

        /// <summary>
        /// Initializes a new instance of the <see cref="LineBatch2D"/> class.
        /// </summary>
        /// <param name="graphicsDevice">The graphics device.</param>
        public LineBatch2D(GraphicsDevice graphicsDevice)
        {
            this.graphicsDevice = graphicsDevice;
            this.viewportManager = WaveServices.ViewportManager;
            this.buildVertexBuffer = false;
            this.isInitialize = false;

            // Maps pixel coordinates to clip space with the origin at the top left and Y growing
            // downward, so a 1280x720 screen maps (0,0) to the upper left corner and (1280,720) to
            // the lower right. It uses the screen size at construction time only.
            Matrix.CreateOrthographicOffCenter(0, WaveServices.Platform.ScreenWidth, WaveServices.Platform.ScreenHeight, 0, 0, -1, out this.spriteMatrix);

            //Aux
            this.aux1 = Vector2.Zero;
            this.aux2 = Vector2.Zero;
            this.aux3 = Vector2.Zero;
            this.aux4 = Vector2.Zero;
            this.newLine = new Line();
            this.lineStart = Vector3.Zero;
            this.lineEnd = Vector3.Zero;
        }
        #endregion

        #region DrawLine
        /// <summary>
        /// Method to draw a line and translate it
        /// </summary>
        /// <param name="start">The start of the line in x, y</param>
        /// <param name="end">The end of the line in x, y</param>
        /// <param name="color">The color</param>
        public void DrawLineVM(Vector2 start, Vector2 end, Color color)
        {
            this.DrawLineVM(ref start, ref end, ref color);
        }

        /// <summary>
        /// Method to draw a line
        /// </summary>
        /// <param name="start">The start of the line in x, y</param>
        /// <param name="end">The end of the line in x, y</param>
        /// <param name="color">The color</param>
        public void DrawLine(Vector2 start, Vector2 end, Color color)
        {
            this.DrawLine(ref start, ref end, ref color);
        }

        /// <summary>
        /// Method to draw a line and translate it
        /// </summary>
        /// <param name="startPoint">The start point of the line in x, y</param>
        /// <param name="endPoint">The end of the line in x, y</param>
        /// <param name="color">The color</param>
        public void DrawLineVM(ref Vector2 startPoint, ref Vector2 endPoint, ref Color color)
        {
            // Only when the virtual viewport is active are the points mapped into screen space.
            // Because the points arrive by ref, the caller's own variables are changed as well.
            if (this.viewportManager.IsActivated)
            {
                this.viewportManager.TranslatePosition(ref startPoint);
                this.viewportManager.TranslatePosition(ref endPoint);
            }

            // Z is forced to 0, which lies inside the 0 to -1 depth range of the orthographic
            // matrix.
            this.lineStart.X = startPoint.X;
            this.lineStart.Y = startPoint.Y;
            this.lineStart.Z = 0f;

            this.lineEnd.X = endPoint.X;
            this.lineEnd.Y = endPoint.Y;
            this.lineEnd.Z = 0f;

            this.newLine.StartPoint = this.lineStart;
            this.newLine.EndPoint = this.lineEnd;
            this.newLine.Color = color;

            this.DrawLine(ref newLine);
        }

        /// <summary>
        /// Method to draw a line
        /// </summary>
        /// <param name="startPoint">The start of the line in x, y</param>
        /// <param name="endPoint">The end of the line in x, y</param>
        /// <param name="color">The color in 0-255 format each one</param>
        public void DrawLine(ref Vector2 startPoint, ref Vector2 endPoint, ref Color color)
        {
            this.lineStart.X = startPoint.X;
            this.lineStart.Y = startPoint.Y;
            this.lineStart.Z = 0f;

            this.lineEnd.X = endPoint.X;
            this.lineEnd.Y = endPoint.Y;
            this.lineEnd.Z = 0f;

            this.newLine.StartPoint = this.lineStart;
            this.newLine.EndPoint = this.lineEnd;
            this.newLine.Color = color;

            this.DrawLine(ref newLine);
        }

        /// <summary>
        /// Method to create a line (with no transformations)
        /// </summary>
        private void DrawLine(ref Line line)
        {
            // The buffers, effect and line list are created lazily on the first queued line, so a
            // batch that never draws holds no GPU resources.
            if (!this.isInitialize)
            {
                this.Initialize();
            }

            // Slots in the list survive between frames. numOfLines is this frame's write position,
            // so a slot filled in an earlier frame is overwritten in place rather than appended.
            if (this.lines.Count > this.numOfLines)
            {
                // The vertex data is marked for rebuild only when the line in this slot differs
                // from last frame's. A scene that queues the same lines every frame therefore
                // skips the copy into the vertex array.
                if (this.lines[this.numOfLines] != line)
                {
                    this.lines[this.numOfLines] = line;
                    this.buildVertexBuffer = true;
                }
            }
            else
            {
                this.lines.Add(line);
                this.buildVertexBuffer = true;
            }

            // Counts the lines queued this frame. Render drains it back to zero, which starts the
            // next frame's writes at slot 0.
            this.numOfLines++;
        }
        #endregion

        #region Triangle

        /// <summary>
        /// Method to draw a triangle and translate it
        /// </summary>
        /// <param name="a">The first point of the triangle (x,y)</param>
        /// <param name="b">The second point of the triangle (x,y)</param>
        /// <param name="c">The third point of the triangle (x,y)</param>
        /// <param name="color">The triangle color 0-255</param>
        public void DrawTriangleVM(Vector2 a, Vector2 b, Vector2 c, Color color)
        {
            this.DrawTriangleVM(ref a, ref b, ref c, ref color);
        }

        /// <summary>
        /// Method to draw a triangle
        /// </summary>
        /// <param name="a">The first point of the triangle (x,y)</param>
        /// <param name="b">The second point of the triangle (x,y)</param>
        /// <param name="c">The third point of the triangle (x,y)</param>
        /// <param name="color">The triangle color 0-255</param>
        public void DrawTriangle(Vector2 a, Vector2 b, Vector2 c, Color color)
        {
            this.DrawTriangle(ref a, ref b, ref c, ref color);
        }

        /// <summary>
        /// Method to draw a triangle and translate it
        /// </summary>
        /// <param name="a">The first point of the triangle (x,y)</param>
        /// <param name="b">The second point of the triangle (x,y)</param>
        /// <param name="c">The third point of the triangle (x,y)</param>
        /// <param name="color">The triangle color 0-255</param>
        public void DrawTriangleVM(ref Vector2 a, ref Vector2 b, ref Vector2 c, ref Color color)
        {
            // Each corner is translated once, as two edges share it.
            if (this.viewportManager.IsActivated)
            {
                this.viewportManager.TranslatePosition(ref a);
                this.viewportManager.TranslatePosition(ref b);
                this.viewportManager.TranslatePosition(ref c);
            }

            this.DrawTriangle(ref a, ref b, ref c, ref color);
        }

        /// <summary>
        /// Method to draw a triangle
        /// </summary>
        /// <param name="a">The first point of the triangle (x,y)</param>
        /// <param name="b">The second point of the triangle (x,y)</param>
        /// <param name="c">The third point of the triangle (x,y)</param>
        /// <param name="color">The triangle color 0-255</param>
        public void DrawTriangle(ref Vector2 a, ref Vector2 b, ref Vector2 c, ref Color color)
        {
            this.DrawLine(ref a, ref b, ref color);
            this.DrawLine(ref b, ref c, ref color);
            this.DrawLine(ref c, ref a, ref color);
        }

        #endregion

        #region Rectangle

        /// <summary>
        /// Method to draw a rectangle from the bottom left to upper corner
        /// </summary>
        /// <param name="min">The min rectangle value</param>
        /// <param name="max">The max rectangle value</param>
        /// <param name="color">The color</param>
        public void DrawRectangle(Vector2 min, Vector2 max, Color color)
        {
            this.DrawRectangle(ref min, ref max, ref color);
        }

        /// <summary>
        /// Method to draw a rectangle
        /// </summary>
        /// <param name="min">The min rectangle value</param>
        /// <param name="max">The max rectangle value</param>
        /// <param name="color">The color</param>
        public void DrawRectangle(ref Vector2 min, ref Vector2 max, ref Color color)
        {
            // aux1 is the (min.X, max.Y) corner and aux2 the (max.X, min.Y) corner. The outline
            // runs min, aux2, max, aux1 and back to min.
            this.aux1.X = min.X;
            this.aux1.Y = max.Y;

            this.aux2.X = max.X;
            this.aux2.Y = min.Y;

            this.DrawLine(ref min, ref this.aux2, ref color);
            this.DrawLine(ref this.aux2, ref max, ref color);
            this.DrawLine(ref max, ref this.aux1, ref color);
            this.DrawLine(ref this.aux1, ref min, ref color);
        }

        /// <summary>
        /// Method to draw a rectangle
        /// </summary>
        /// <param name="rectangle">The rectangle</param>
        /// <param name="color">The color</param>
        public void DrawRectangleVM(RectangleF rectangle, Color color)
        {
            if (this.viewportManager.IsActivated)
            {
                this.viewportManager.Translate(ref rectangle);
            }

            this.DrawRectangle(ref rectangle, ref color);
        }

        /// <summary>
        /// Method to draw a rectangle
        /// </summary>
        /// <param name="rectangle">The rectangle</param>
        /// <param name="color">The color</param>
        public void DrawRectangle(RectangleF rectangle, Color color)
        {
            this.DrawRectangle(ref rectangle, ref color);
        }

        /// <summary>
        /// Method to draw a rectangle and translate it
        /// </summary>
        /// <param name="rectangle">The rectangle</param>
        /// <param name="color">The color</param>
        public void DrawRectangleVM(ref RectangleF rectangle, ref Color color)
        {
            if (this.viewportManager.IsActivated)
            {
                this.viewportManager.Translate(ref rectangle);
            }

            // The corners are walked clockwise on screen, starting at the top left: top edge,
            // right edge, bottom edge, left edge.
            this.aux1.X = rectangle.Left;
            this.aux1.Y = rectangle.Top;

            this.aux2.X = rectangle.Right;
            this.aux2.Y = rectangle.Top;

            this.aux3.X = rectangle.Right;
            this.aux3.Y = rectangle.Bottom;

            this.aux4.X = rectangle.Left;
            this.aux4.Y = rectangle.Bottom;

            this.DrawLine(ref aux1, ref aux2, ref color);
            this.DrawLine(ref aux2, ref aux3, ref color);
            this.DrawLine(ref aux3, ref aux4, ref color);
            this.DrawLine(ref aux4, ref aux1, ref color);
        }

        /// <summary>
        /// Method to draw a rectangle
        /// </summary>
        /// <param name="rectangle">The rectangle</param>
        /// <param name="color">The color</param>
        public void DrawRectangle(ref RectangleF rectangle, ref Color color)
        {
            this.aux1.X = rectangle.Left;
            this.aux1.Y = rectangle.Top;

            this.aux2.X = rectangle.Right;
            this.aux2.Y = rectangle.Top;

            this.aux3.X = rectangle.Right;
            this.aux3.Y = rectangle.Bottom;

            this.aux4.X = rectangle.Left;
            this.aux4.Y = rectangle.Bottom;

            this.DrawLine(ref aux1, ref aux2, ref color);
            this.DrawLine(ref aux2, ref aux3, ref color);
            this.DrawLine(ref aux3, ref aux4, ref color);
            this.DrawLine(ref aux4, ref aux1, ref color);
        }

        #endregion

        #region Point
        /// <summary>
        /// Method to draw a point and translate its position
        /// </summary>
        /// <param name="point">The point position in x,y</param>
        /// <param name="size">The size of the point (number of pixels)</param>
        /// <param name="color">The color</param>
        public void DrawPointVM(Vector2 point, float size, Color color)
        {
            this.DrawPointVM(ref point, size, ref color);
        }

        /// <summary>
        /// Method to draw a point
        /// </summary>
        /// <param name="point">The point position in x, y</param>
        /// <param name="size">The size of the point (number of pixels)</param>
        /// <param name="color">The color</param>
        public void DrawPoint(Vector2 point, float size, Color color)
        {
            this.DrawPoint(ref point, size, ref color);
        }

        /// <summary>
        /// Method to draw a point and translate its position
        /// </summary>
        /// <param name="point">The point position in x,y</param>
        /// <param name="size">The size of the point (number of pixels)</param>
        /// <param name="color">The color</param>
        public void DrawPointVM(ref Vector2 point, float size, ref Color color)
        {
            // The point is drawn as a cross of two lines, each reaching size pixels to either side
            // of the center. For example, size 3 at (10,10) gives a horizontal line from (7,10) to
            // (13,10) and a vertical line from (10,7) to (10,13).
            this.aux1.X = point.X - size;
            this.aux1.Y = point.Y;

            this.aux2.X = point.X + size;
            this.aux2.Y = point.Y;

            this.aux3.X = point.X;
            this.aux3.Y = point.Y - size;

            this.aux4.X = point.X;
            this.aux4.Y = point.Y + size;

            // These aux values are translated in place by DrawLineVM; they are rebuilt from the
            // point on every call.
            this.DrawLineVM(ref aux1, ref aux2, ref color);
            this.DrawLineVM(ref aux3, ref aux4, ref color);
        }

        /// <summary>
        /// Method to draw a point
        /// </summary>
        /// <param name="point">The point position in x, y</param>
        /// <param name="size">The size of the point (number of pixels)</param>
        /// <param name="color">The color</param>
        public void DrawPoint(ref Vector2 point, float size, ref Color color)
        {
            this.aux1.X = point.X - size;
            this.aux1.Y = point.Y;

            this.aux2.X = point.X + size;
            this.aux2.Y = point.Y;

            this.aux3.X = point.X;
            this.aux3.Y = point.Y - size;

            this.aux4.X = point.X;
            this.aux4.Y = point.Y + size;

            this.DrawLine(ref aux1, ref aux2, ref color);
            this.DrawLine(ref aux3, ref aux4, ref color);
        }

        #endregion

        #region Circle
        /// <summary>
        /// Method to draw a circle and translate it
        /// </summary>
        /// <param name="center">The center of the circle (x,y)</param>
        /// <param name="radius">The radius of the circle</param>
        /// <param name="color">The color of the circle</param>
        public void DrawCircleVM(Vector2 center, float radius, Color color)
        {
            this.DrawCircleVM(ref center, radius, ref color);
        }

        /// <summary>
        /// Method to draw a circle
        /// </summary>
        /// <param name="center">The center of the circle (x,y)</param>
        /// <param name="radius">The radius of the circle</param>
        /// <param name="color">The color of the circle</param>
        public void DrawCircle(Vector2 center, float radius, Color color)
        {
            this.DrawCircle(ref center, radius, ref color);
        }

        /// <summary>
        /// Method to draw a circle and translate it
        /// </summary>
        /// <param name="center">The center of the circle (x,y)</param>
        /// <param name="radius">The radius of the circle</param>
        /// <param name="color">The color of the circle</param>
        public void DrawCircleVM(ref Vector2 center, float radius, ref Color color)
        {
            // The unit circle is shared by all instances and built on first use.
            if (unitCircle == null)
            {
                InitializeCircle();
            }

            // 50 entries make 25 segments. Each pair (i-1, i) holds the start and end of one chord
            // of the unit circle, scaled by radius and then offset by center.
            int size = 50;

            Vector2 start;
            Vector2 end;

            // i steps over odd indices only, so every stored pair is read exactly once.
            for (int i = 1; i < size; i += 2)
            {
                start = unitCircle[i - 1] * radius + center;
                end = unitCircle[i] * radius + center;

                this.DrawLineVM(ref start, ref end, ref color);
            }
        }

        /// <summary>
        /// Method to draw a circle
        /// </summary>
        /// <param name="center">The center of the circle (x,y)</param>
        /// <param name="radius">The radius of the circle</param>
        /// <param name="color">The color of the circle</param>
        public void DrawCircle(ref Vector2 center, float radius, ref Color color)
        {
            if (unitCircle == null)
            {
                InitializeCircle();
            }

            int size = 50;

            Vector2 start;
            Vector2 end;

            for (int i = 1; i < size; i += 2)
            {
                start = unitCircle[i - 1] * radius + center;
                end = unitCircle[i] * radius + center;

                this.DrawLine(ref start, ref end, ref color);
            }
        }
        #endregion

        #region Render
        /// <summary>
        /// Method for render the info (the lines)
        /// </summary>
        public void Render()
        {
            // The vertex array is rebuilt when a slot changed, or when the number of lines queued
            // this frame differs from the number last uploaded. A frame that queues fewer lines
            // than before must still shrink the drawn count.
            if (this.buildVertexBuffer || numOfPrimitives != numOfLines)
            {
                this.UpdateVertexBuffer();
            }

            if (numOfPrimitives > 0)
            {
                // Lines are stored in screen pixels, so the projection is the screen-space
                // orthographic matrix alone, with no world or view transform.
                this.effect.Matrices.WorldViewProj = this.spriteMatrix;

                this.graphicsDevice.ApplyEffect(this.effect);

                int vertexOffsetStart = 0;

                // Each pass draws at most MaxPrimitivePerDraw lines, as many as 16-bit indices
                // reach. For example, 40000 lines are drawn as 32768 and then 7232, the second pass
                // starting at vertex 65536. This loop also brings numOfLines back to zero for the
                // next frame.
                while (this.numOfLines > 0)
                {
                    int primitiveToDraw = Math.Min(this.numOfLines, MaxPrimitivePerDraw);

                    int verticesPerDraw = primitiveToDraw * 2;

                    // Only the vertices of this chunk are uploaded, from vertexOffsetStart onward.
                    this.vertexBuffer.SetData<VertexPositionColor>(this.vertexBufferData, verticesPerDraw, vertexOffsetStart);

                    this.graphicsDevice.BindVertexBuffer(this.vertexBuffer);

                    // The index buffer always starts at 0. The vertex offset selects the chunk, so
                    // one index run of 0,1,2,... serves every chunk.
                    this.graphicsDevice.DrawVertexBuffer(
                        verticesPerDraw,
                        primitiveToDraw,
                        PrimitiveType.LineList,
                        this.vertexBuffer,
                        vertexOffsetStart,
                        this.indexBuffer,
                        0);

                    // Buffers are unbound after each chunk so the next SetData and bind start from
                    // a clean state.
                    this.graphicsDevice.UnsetBuffers();

                    vertexOffsetStart += verticesPerDraw;
                    this.numOfLines -= primitiveToDraw;
                }
            }
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Releases the buffers and the lines
        /// </summary>
        public void Dispose()
        {
            // Nothing was created before the first DrawLine, so there is nothing to release.
            if (!this.isInitialize)
            {
                return;
            }

            this.graphicsDevice.DestroyIndexBuffer(this.indexBuffer);
            this.graphicsDevice.DestroyVertexBuffer(this.vertexBuffer);

            this.lines.Clear();
        }

        #endregion

        #region Intialize Methods
        /// <summary>
        /// Method to intialize the info
        /// </summary>
        private void Initialize()
        {
            this.lines = new List<Line>();

            // Two indices per line, one for each endpoint. The starting capacity is 64 lines,
            // which gives 128 indices and 128 vertices.
            this.UpdateIndexBufferSize(this.maxNumOfLines * 2);

            this.vertexBufferData = new VertexPositionColor[this.maxNumOfLines * 2];
            this.vertexBuffer = new DynamicVertexBuffer(VertexPositionColor.VertexFormat);
            // The GPU buffer is sized from the zero-filled array up front; later frames upload
            // only the used part.
            this.vertexBuffer.SetData<VertexPositionColor>(this.vertexBufferData, this.maxNumOfLines * 2);

            this.graphicsDevice.BindVertexBuffer(this.vertexBuffer);

            this.effect = new LineBatchEffect();

            this.isInitialize = true;
        }

        /// <summary>
        /// Method to update the index buffer
        /// </summary>
        /// <param name="numIndices">The number of indices</param>
        private void UpdateIndexBufferSize(int numIndices)
        {
            // The index buffer is rebuilt only when it must grow, never when it shrinks. The
            // indices are simply 0..n-1, because a line list reads each vertex pair in order.
            if (this.indexBuffer == null || indexBuffer.IndexCount < numIndices)
            {
                ushort[] lineListIndices = new ushort[numIndices];
                for (int i = 0; i < numIndices; i++)
                {
                    lineListIndices[i] = (ushort)i;
                }

                indexBuffer = new IndexBuffer(lineListIndices);
                this.graphicsDevice.BindIndexBuffer(indexBuffer);
            }
        }

        /// <summary>
        /// Method to initialize all vertex for create a circle
        /// </summary>
        private static void InitializeCircle()
        {
            // The array has room for SphereLineCount pairs, but the loop fills only
            // SphereResolution of them. Each pair repeats the shared endpoint so that the circle
            // can be fed straight into line pairs.
            unitCircle = new Vector2[SphereLineCount * 2];
            // 25 steps around the circle, each 2π/25 ≈ 0.2513 radians, roughly 14.4 degrees.
            float stepSize = TwoPI / SphereResolution;

            int iter = 0;
            for (float i = 0.0f; i < TwoPI; i += stepSize)
            {
                unitCircle[iter] = new Vector2((float)Math.Cos(i), (float)Math.Sin(i));
                unitCircle[iter + 1] = new Vector2((float)Math.Cos(i + stepSize), (float)Math.Sin(i + stepSize));

                iter += 2;
            }
        }


        /// <summary>
        /// Method to update the vertex buffer
        /// </summary>
        private void UpdateVertexBuffer()
        {
            // With nothing queued, the drawn count is set to 0 so that Render issues no draw call.
            if (this.numOfLines == 0 || this.lines.Count < this.numOfLines)
            {
                this.numOfPrimitives = 0;
                return;
            }
            int verticesFill = this.numOfLines * 2;

            // The buffer grows once the used vertex count reaches its length, to twice the needed
            // size. For example, 64 lines need 128 vertices; against a 128-entry array this grows
            // the array to 256 entries, room for 128 lines.
            if (this.vertexBufferData.Length <= verticesFill)
            {
                int newBufferSize = verticesFill * 2;

                this.vertexBufferData = new VertexPositionColor[newBufferSize];

                // The old GPU buffer is destroyed before it is replaced, so only one vertex buffer
                // per batch is alive.
                this.graphicsDevice.DestroyVertexBuffer(this.vertexBuffer);
                this.vertexBuffer = new WaveEngine.Common.Graphics.DynamicVertexBuffer(VertexPositionColor.VertexFormat);
                this.vertexBuffer.SetData<VertexPositionColor>(this.vertexBufferData, newBufferSize);
                this.graphicsDevice.BindVertexBuffer(this.vertexBuffer);

                // The indices are capped at one draw call's worth (32768 lines, 65536 indices),
                // because the chunked draws in Render reuse the same index range.
                int numIndices = Math.Min(newBufferSize, MaxPrimitivePerDraw * 2);
                this.UpdateIndexBufferSize(numIndices);
            }

            // Line i becomes vertices 2i (start) and 2i+1 (end), matching the 0..n-1 index layout.
            for (int i = 0; i < this.numOfLines; i++)
            {
                Line line = this.lines[i];

                int index = i * 2;
                this.vertexBufferData[index].Color = line.Color;
                this.vertexBufferData[index].Position = line.StartPoint;

                ++index;

                this.vertexBufferData[index].Color = line.Color;
                this.vertexBufferData[index].Position = line.EndPoint;
            }

            // This records what the vertex array now holds, which is what Render compares against
            // numOfLines on the next frame.
            this.numOfPrimitives = this.numOfLines;

            this.buildVertexBuffer = false;
        }
        #endregion
    }
}
