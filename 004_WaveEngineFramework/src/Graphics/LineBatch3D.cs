using System;
using System.Collections.Generic;
using System.Linq;

using WaveEngine.Common;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Graphics.VertexFormats;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Services;
using WaveEngine.Common.IO;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Collects coloured line segments during a frame and renders them in one or more LineList
    /// draws. GPU resources are created lazily on the first DrawLine, not in the constructor. Every
    /// shape helper is built only from DrawLine calls.
    /// </summary>
    public sealed class LineBatch3D : IDisposable
    {
        /// <summary>
        /// Numero de puntos/lineas que se calculan para cada parabola
        /// </summary>
        private const int SphereResolution = 25;

        /// <summary>
        /// Numero de lineas que se calculan para una esfera
        /// </summary>
        private const int SphereLineCount = (SphereResolution * 3);

        /// <summary>
        /// Valor de 2 PI en float
        /// </summary>
        private const float TwoPI = (float)Math.PI * 2;

        /// <summary>
        /// Maximo numero de primitivas que puede dibujar el linebatch en cada
        /// llamada a Draw
        /// </summary>
        private const int MaxPrimitivePerDraw = (ushort.MaxValue + 1) / 2;

        /// <summary>
        /// Lineas que componen una esfera
        /// </summary>
        private static Vector3[] unitSphere;

        /// <summary>
        /// Puntos/Lineas correspondientes a un semicirculo
        /// </summary>
        private static Vector3[] unitSemicircle;

        /// <summary>
        /// Numero de puntos del semicirculo
        /// </summary>
        private static int semiCirclePoints = 0;

        /// <summary>
        /// Radio y largo con los que se calculo el semicirculo
        /// </summary>
        private static Vector2 semicircleSize;

        /// <summary>
        /// The graphics device
        /// </summary>
        private GraphicsDevice graphicsDevice;

        /// <summary>
        /// The lines.
        /// </summary>
        private int numOfLines = 0;

        /// <summary>
        /// The lines.
        /// </summary>
        private int numOfPrimitives = 0;

        /// <summary>
        /// The lines to draw.
        /// </summary>
        private List<Line> lines;

        /// <summary>
        /// Indica que es necesario calcular el buffer de vertices
        /// </summary>
        private bool buildVertexBuffer;

        /// <summary>
        /// Dynamic VertexBuffer
        /// </summary>
        private DynamicVertexBuffer vertexBuffer;

        /// <summary>
        /// Buffer de vertices
        /// </summary>
        private VertexPositionColor[] vertexBufferData;

        /// <summary>
        /// Buffer de indices
        /// </summary>
        private IndexBuffer indexBuffer;

        /// <summary>
        /// LineBatchEffect
        /// </summary>
        private LineBatchEffect effect;

        /// <summary>
        /// Indica si se ha inicializado el linebatch.
        /// Si no es asi, no se realizan operaciones en Render y Dispose
        /// </summary>
        private bool isInitialize;

        /// <summary>
        /// Máximo número de líneas
        /// </summary>
        private int maxNumOfLines = 64;

        /// <summary>
        /// Radio de un semi-circulo, si no se introduce ninguno
        /// </summary>
        private float defaultSemicircleRadius = 0.5f;

        /// <summary>
        /// Initializes a new instance of the <see cref="LineBatch3D"/> class.
        /// </summary>
        /// <param name="graphicsDevice">The graphics device.</param>
        public LineBatch3D(GraphicsDevice graphicsDevice)
        {
            // No GPU work happens here; buffers and the effect are created on the first DrawLine.
            this.graphicsDevice = graphicsDevice;

            this.buildVertexBuffer = false;
            this.isInitialize = false;
        }

        /// <summary>
        /// Draws a Line on the screen.
        /// </summary>
        /// <param name="start">on screen location of the start of the line.</param>
        /// <param name="end">on screen location if the end of the line.</param>
        /// <param name="color">The color of the line.</param>
        public void DrawLine(Vector3 start, Vector3 end, Color color)
        {
            this.DrawLine(ref start, ref end, ref color);
        }

        /// <summary>
        /// Draws a Line on the screen.
        /// </summary>
        /// <param name="start">on screen location of the start of the line.</param>
        /// <param name="end">on screen location if the end of the line.</param>
        /// <param name="color">The color of the line.</param>
        public void DrawLine(ref Vector3 startPoint, ref Vector3 endPoint, ref Color color)
        {
            Line line = new Line(startPoint, endPoint, color);
            this.DrawLine(ref line);
        }

        /// <summary>
        /// Dibuja un línea en pantalla
        /// </summary>
        /// <param name="line">Line.</param>
        public void DrawLine(ref Line line)
        {
            if (!this.isInitialize)
            {
                this.Initialize();
            }

            // Slots below lines.Count are reused from earlier frames. A slot is overwritten, and
            // the vertex buffer marked dirty, only when the new line differs. An unchanged frame
            // therefore skips the vertex rebuild.
            if (this.lines.Count > this.numOfLines)
            {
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

            // numOfLines counts the lines submitted this frame, not the list size. Render brings
            // it back to zero, so the next frame writes from slot 0 again.
            this.numOfLines++;
        }

        /// <summary>
        /// Dibuja un triangulo
        /// </summary>
        /// <param name="a">Vertice</param>
        /// <param name="b">Vertice</param>
        /// <param name="c">Vertice</param>
        /// <param name="color">Color</param>
        public void DrawTriangle(Vector3 a, Vector3 b, Vector3 c, Color color)
        {
            this.DrawTriangle(ref a, ref b, ref c, ref color);
        }

        /// <summary>
        /// Dibuja un triangulo
        /// </summary>
        /// <param name="a">Vertice</param>
        /// <param name="b">Vertice</param>
        /// <param name="c">Vertice</param>
        /// <param name="color">Color</param>
        public void DrawTriangle(ref Vector3 a, ref Vector3 b, ref Vector3 c, ref Color color)
        {
            this.DrawLine(ref a, ref b, ref color);
            this.DrawLine(ref b, ref c, ref color);
            this.DrawLine(ref c, ref a, ref color);
        }

        /// <summary>
        /// Dibuja un triangulo transformado
        /// </summary>
        /// <param name="a">Vertice</param>
        /// <param name="b">Vertice</param>
        /// <param name="c">Vertice</param>
        /// <param name="transform">Transformación</param>
        /// <param name="color">Color</param>
        public void DrawTriangle(Vector3 a, Vector3 b, Vector3 c, Matrix transform, Color color)
        {
            this.DrawTriangle(ref a, ref b, ref c, ref transform, ref color);
        }

        /// <summary>
        /// Dibuja un triangulo transformado
        /// </summary>
        /// <param name="a">Vertice</param>
        /// <param name="b">Vertice</param>
        /// <param name="c">Vertice</param>
        /// <param name="transform">Transformación</param>
        /// <param name="color">Color</param>
        public void DrawTriangle(ref Vector3 a, ref Vector3 b, ref Vector3 c, ref Matrix transform, ref Color color)
        {
            Vector3 transformedA;
            Vector3.Transform(ref a, ref transform, out transformedA);

            Vector3 transformedB;
            Vector3.Transform(ref b, ref transform, out transformedB);

            Vector3 transformedC;
            Vector3.Transform(ref c, ref transform, out transformedC);

            this.DrawLine(ref transformedA, ref transformedB, ref color);
            this.DrawLine(ref transformedB, ref transformedC, ref color);
            this.DrawLine(ref transformedC, ref transformedA, ref color);
        }

        /// <summary>
        /// Dibuja una caja
        /// </summary>
        /// <param name="min">Mínimo vertice</param>
        /// <param name="max">Máximo vertice</param>
        /// <param name="color">Color</param>
        public void DrawBox(Vector3 min, Vector3 max, Color color)
        {
            this.DrawBox(ref min, ref max, ref color);
        }

        /// <summary>
        /// Dibuja una caja
        /// </summary>
        /// <param name="min">Mínimo vertice</param>
        /// <param name="max">Máximo vertice</param>
        /// <param name="color">Color</param>
        public void DrawBox(ref Vector3 min, ref Vector3 max, ref Color color)
        {
            // Draws one rectangle, not a full box. Its corners are min, (max.X, min.Y, max.Z), max
            // and (min.X, max.Y, min.Z).
            Vector3 a = new Vector3(min.X, max.Y, min.Z);
            Vector3 b = new Vector3(max.X, min.Y, max.Z);

            this.DrawLine(ref min, ref b, ref color);
            this.DrawLine(ref b, ref max, ref color);
            this.DrawLine(ref max, ref a, ref color);
            this.DrawLine(ref a, ref min, ref color);
        }

        /// <summary>
        /// Dibuja un box transformado
        /// </summary>
        /// <param name="min">Mínimo vertice</param>
        /// <param name="max">Máximo vertice</param>
        /// <param name="transform">Transform</param>
        /// <param name="color">Color</param>
        public void DrawBox(Vector3 min, Vector3 max, Matrix transform, Color color)
        {
            this.DrawBox(ref min, ref max, ref transform, ref color);
        }

        /// <summary>
        /// Dibuja un box transformado
        /// </summary>
        /// <param name="min">Mínimo vertice</param>
        /// <param name="max">Máximo vertice</param>
        /// <param name="transform">Transform</param>
        /// <param name="color">Color</param>
        public void DrawBox(ref Vector3 min, ref Vector3 max, ref Matrix transform, ref Color color)
        {
            // The same four-corner rectangle as the untransformed overload, with each corner
            // transformed before the edges are drawn.
            Vector3 a = new Vector3(min.X, max.Y, min.Z);
            Vector3 b = new Vector3(max.X, min.Y, max.Z);

            Vector3 transformedA;
            Vector3.Transform(ref min, ref transform, out transformedA);
            Vector3 transformedB;
            Vector3.Transform(ref b, ref transform, out transformedB);
            Vector3 transformedC;
            Vector3.Transform(ref max, ref transform, out transformedC);
            Vector3 transformedD;
            Vector3.Transform(ref a, ref transform, out transformedD);

            this.DrawLine(ref transformedA, ref transformedB, ref color);
            this.DrawLine(ref transformedB, ref transformedC, ref color);
            this.DrawLine(ref transformedC, ref transformedD, ref color);
            this.DrawLine(ref transformedD, ref transformedA, ref color);
        }

        /// <summary>
        /// Dibuja un círculo
        /// </summary>
        /// <param name="center">Centro</param>
        /// <param name="radius">Radio</param>
        /// <param name="color">Color</param>
        public void DrawCircle(Vector3 center, float radius, Color color)
        {
            this.DrawCircle(ref center, radius, ref color);
        }

        /// <summary>
        /// Dibuja un círculo
        /// </summary>
        /// <param name="center">Centro</param>
        /// <param name="radius">Radio</param>
        /// <param name="color">Color</param>
        public void DrawCircle(ref Vector3 center, float radius, ref Color color)
        {
            if (unitSphere == null)
            {
                InitializeSphere();
            }

            Vector3 p0;
            Vector3 p1;

            // Only the first 50 points are used, which is the XY circle; the circle is always
            // drawn in the XY plane unless the transform overload rotates it.
            int numberPoints = SphereResolution * 2;

            for (int j = 1; j < numberPoints; j += 2)
            {
                p0 = (unitSphere[j - 1] * radius) + center;
                p1 = (unitSphere[j] * radius) + center;

                DrawLine(ref p0, ref p1, ref color);
            }
        }

        /// <summary>
        /// Dibuja un círculo transformado
        /// </summary>
        /// <param name="center">Centro</param>
        /// <param name="radius">Radio</param>
        /// <param name="transform">Transformación</param>
        /// <param name="color">Color</param>
        public void DrawCircle(Vector3 center, float radius, Matrix transform, Color color)
        {
            this.DrawCircle(ref center, radius, ref transform, ref color);
        }

        /// <summary>
        /// Dibuja un círculo transformado
        /// </summary>
        /// <param name="center">Centro</param>
        /// <param name="radius">Radio</param>
        /// <param name="transform">Transformación</param>
        /// <param name="color">Color</param>
        public void DrawCircle(ref Vector3 center, float radius, ref Matrix transform, ref Color color)
        {
            if (unitSphere == null)
            {
                InitializeSphere();
            }

            Vector3 p0;
            Vector3 p1;

            int numberPoints = SphereResolution * 2;

            for (int j = 1; j < numberPoints; j += 2)
            {
                p0 = (unitSphere[j - 1] * radius) + center;
                p1 = (unitSphere[j] * radius) + center;

                Vector3 transformedP0;
                Vector3.Transform(ref p0, ref transform, out transformedP0);

                Vector3 transformedP1;
                Vector3.Transform(ref p1, ref transform, out transformedP1);
                DrawLine(ref transformedP0, ref transformedP1, ref color);
            }
        }

        /// <summary>
        /// Draws a Semicircle on screen.
        /// </summary>
        /// <param name="translateVector">Desplazamiento</param>
        /// <param name="xAngle">Ángulo x</param>
        /// <param name="yAngle">Ángulo y</param>
        /// <param name="transform">Transformación</param>
        /// <param name="color">Color</param>
        public void DrawSemicircle(Vector3 translateVector, float xAngle, float yAngle, Matrix transform, Color color)
        {
            this.DrawSemicircle(ref translateVector, xAngle, yAngle, ref transform, ref color);
        }

        /// <summary>
        /// Draws a Semicircle on screen.
        /// </summary>
        /// <param name="translateVector">Desplazamiento</param>
        /// <param name="xAngle">Ángulo x</param>
        /// <param name="yAngle">Ángulo y</param>
        /// <param name="transform">Transformación</param>
        /// <param name="color">Color</param>
        public void DrawSemicircle(ref Vector3 translateVector, float xAngle, float yAngle, ref Matrix transform, ref Color color)
        {
            DrawParabole(ref translateVector, xAngle, yAngle, ref transform, ref color, ref defaultSemicircleRadius, ref defaultSemicircleRadius);
        }

        /// <summary>
        /// Draws a Semicircle on screen.
        /// </summary>
        /// <param name="translateVector">Desplazamiento</param>
        /// <param name="xAngle">Ángulo x</param>
        /// <param name="yAngle">Ángulo y</param>
        /// <param name="transform">Transformación</param>
        /// <param name="color">Color</param>
        /// <param name="radius">Radio</param>
        /// <param name="length">Largo</param>
        public void DrawParabole(ref Vector3 translateVector, float xAngle, float yAngle, ref Matrix transform, ref Color color, ref float radius, ref float length)
        {
            // The semicircle points are rebuilt whenever the radius or length differs from the
            // last build.
            if (unitSemicircle == null || semicircleSize != new Vector2(radius, length))
            {                
                InitializeSemicircle(ref radius, ref length);
            }

            Matrix translatedMatrix = Matrix.Identity;
            Matrix auxiliaryMatrix = Matrix.Identity;
            // The yaw uses yAngle and the pitch uses xAngle, with no roll.
            Matrix.CreateFromYawPitchRoll(yAngle, xAngle, 0, out auxiliaryMatrix);
            Matrix.CreateTranslation(ref translateVector, out translatedMatrix);
            // The points are rotated first, then translated, then the caller's transform is
            // applied, in that order.
            Matrix.Multiply(ref auxiliaryMatrix, ref translatedMatrix, out auxiliaryMatrix);
            Matrix.Multiply(ref auxiliaryMatrix, ref transform, out auxiliaryMatrix);            

            Vector3 p0, p1;

            // Reads the points two at a time, so semiCirclePoints is kept even.
            for (int j = 0; j < semiCirclePoints; j += 2)
            {
                Vector3.Transform(ref unitSemicircle[j], ref auxiliaryMatrix, out p0);
                Vector3.Transform(ref unitSemicircle[j + 1], ref auxiliaryMatrix, out p1);                
                this.DrawLine(ref p0, ref p1, ref color);
            }
        }

        /// <summary>
        /// Dibuja un cubo
        /// </summary>
        /// <param name="min">Mínimo vertice</param>
        /// <param name="max">Máximo vertice</param>
        /// <param name="color">Color</param>
        public void DrawCube(Vector3 min, Vector3 max, Color color)
        {
            this.DrawCube(ref min, ref max, ref color);
        }

        /// <summary>
        /// Dibuja un cubo
        /// </summary>
        /// <param name="min">Mínimo vertice</param>
        /// <param name="max">Máximo vertice</param>
        /// <param name="color">Color</param>
        public void DrawCube(ref Vector3 min, ref Vector3 max, ref Color color)
        {
            // Twelve line segments are drawn, each from one of a..l to the matching point among
            // m..x.
            Vector3 a = new Vector3(max.X, min.Y, max.Z);
            Vector3 b = new Vector3(max.X, min.Y, max.Z);
            Vector3 c = new Vector3(min.X, min.Y, max.Z);
            Vector3 d = new Vector3(min.X, min.Y, min.Z);
            Vector3 e = new Vector3(max.X, min.Y, max.Z);
            Vector3 f = new Vector3(min.X, min.Y, max.Z);
            Vector3 g = new Vector3(max.X, min.Y, min.Z);
            Vector3 h = new Vector3(min.X, min.Y, min.Z);
            Vector3 i = new Vector3(max.X, max.Y, max.Z);
            Vector3 j = new Vector3(max.X, max.Y, max.Z);
            Vector3 k = new Vector3(min.X, max.Y, max.Z);
            Vector3 l = new Vector3(min.X, max.Y, min.Z);
            Vector3 m = new Vector3(max.X, min.Y, min.Z);
            Vector3 n = new Vector3(min.X, min.Y, max.Z);
            Vector3 o = new Vector3(min.X, min.Y, min.Z);
            Vector3 p = new Vector3(max.X, min.Y, min.Z);
            Vector3 q = new Vector3(max.X, max.Y, max.Z);
            Vector3 r = new Vector3(min.X, max.Y, max.Z);
            Vector3 s = new Vector3(max.X, max.Y, min.Z);
            Vector3 t = new Vector3(min.X, max.Y, min.Z);
            Vector3 u = new Vector3(max.X, max.Y, min.Z);
            Vector3 v = new Vector3(min.X, max.Y, max.Z);
            Vector3 w = new Vector3(min.X, max.Y, min.Z);
            Vector3 x = new Vector3(max.X, max.Y, min.Z);

            this.DrawLine(ref a, ref m, ref color);
            this.DrawLine(ref b, ref n, ref color);
            this.DrawLine(ref c, ref o, ref color);
            this.DrawLine(ref d, ref p, ref color);
            this.DrawLine(ref e, ref q, ref color);
            this.DrawLine(ref f, ref r, ref color);
            this.DrawLine(ref g, ref s, ref color);
            this.DrawLine(ref h, ref t, ref color);
            this.DrawLine(ref i, ref u, ref color);
            this.DrawLine(ref j, ref v, ref color);
            this.DrawLine(ref k, ref w, ref color);
            this.DrawLine(ref l, ref x, ref color);
        }

        /// <summary>
        /// Dibuja un cubo transformado
        /// </summary>
        /// <param name="min">Mínimo vertice</param>
        /// <param name="max">Máximo vertice</param>
        /// <param name="transform">Transformación</param>
        /// <param name="color">Color</param>
        public void DrawCube(Vector3 min, Vector3 max, Matrix transform, Color color)
        {
            this.DrawCube(ref min, ref max, ref transform, ref color);
        }

        /// <summary>
        /// Dibuja un cubo transformado
        /// </summary>
        /// <param name="min">Mínimo vertice</param>
        /// <param name="max">Máximo vertice</param>
        /// <param name="transform">Transformación</param>
        /// <param name="color">Color</param>
        public void DrawCube(ref Vector3 min, ref Vector3 max, ref Matrix transform, ref Color color)
        {
            // The eight corners of an axis-aligned box in local space. a–d lie on min.Y, e–h on
            // max.Y, and e–h lie above a–d in order.
            Vector3 a = new Vector3(max.X, min.Y, max.Z);
            Vector3 b = new Vector3(max.X, min.Y, min.Z);
            Vector3 c = new Vector3(min.X, min.Y, max.Z);            
            Vector3 d = new Vector3(min.X, min.Y, min.Z);
            Vector3 e = new Vector3(max.X, max.Y, max.Z);
            Vector3 f = new Vector3(min.X, max.Y, max.Z);
            Vector3 g = new Vector3(max.X, max.Y, min.Z);
            Vector3 h = new Vector3(min.X, max.Y, min.Z);

            Vector3 transformedA;
            Vector3.Transform(ref a, ref transform, out transformedA);
            Vector3 transformedB;
            Vector3.Transform(ref b, ref transform, out transformedB);
            Vector3 transformedC;
            Vector3.Transform(ref c, ref transform, out transformedC);
            Vector3 transformedD;
            Vector3.Transform(ref d, ref transform, out transformedD);
            Vector3 transformedE;
            Vector3.Transform(ref e, ref transform, out transformedE);
            Vector3 transformedF;
            Vector3.Transform(ref f, ref transform, out transformedF);
            Vector3 transformedG;
            Vector3.Transform(ref g, ref transform, out transformedG);
            Vector3 transformedH;
            Vector3.Transform(ref h, ref transform, out transformedH);

            // Four bottom edges, then four verticals, then four top edges, making twelve edges in
            // all.
            this.DrawLine(ref transformedA, ref transformedB, ref color);
            this.DrawLine(ref transformedA, ref transformedC, ref color);
            this.DrawLine(ref transformedC, ref transformedD, ref color);
            this.DrawLine(ref transformedD, ref transformedB, ref color);

            this.DrawLine(ref transformedA, ref transformedE, ref color);
            this.DrawLine(ref transformedC, ref transformedF, ref color);
            this.DrawLine(ref transformedB, ref transformedG, ref color);
            this.DrawLine(ref transformedD, ref transformedH, ref color);

            this.DrawLine(ref transformedE, ref transformedG, ref color);
            this.DrawLine(ref transformedE, ref transformedF, ref color);
            this.DrawLine(ref transformedF, ref transformedH, ref color);
            this.DrawLine(ref transformedH, ref transformedG, ref color);
        }

        /// <summary>
        /// Draws a BoundingBox on the screen.
        /// </summary>
        /// <param name="boundingBox">BoundingBox.</param>
        /// <param name="color">Color.</param>
        public void DrawBoundingBox(BoundingBox boundingBox, Color color)
        {
            this.DrawBoundingBox(ref boundingBox, ref color);            
        }

        /// <summary>
        /// Draws a BoundingBox on the screen.
        /// </summary>
        /// <param name="boundingBox">BoundingBox.</param>
        /// <param name="color">Color.</param>
        public void DrawBoundingBox(ref BoundingBox boundingBox, ref Color color)
        {
            // A new 8-corner array is allocated on every call. The edges assume corners 0–3 and
            // 4–7 form the two faces, with i joined to i+4.
            Vector3[] corners = new Vector3[8];
            boundingBox.GetCorners(corners);

            this.DrawLine(ref corners[0], ref corners[1], ref color);
            this.DrawLine(ref corners[1], ref corners[2], ref color);
            this.DrawLine(ref corners[2], ref corners[3], ref color);
            this.DrawLine(ref corners[3], ref corners[0], ref color);
            this.DrawLine(ref corners[4], ref corners[5], ref color);
            this.DrawLine(ref corners[5], ref corners[6], ref color);
            this.DrawLine(ref corners[6], ref corners[7], ref color);
            this.DrawLine(ref corners[7], ref corners[4], ref color);
            this.DrawLine(ref corners[0], ref corners[4], ref color);
            this.DrawLine(ref corners[1], ref corners[5], ref color);
            this.DrawLine(ref corners[2], ref corners[6], ref color);
            this.DrawLine(ref corners[3], ref corners[7], ref color);
        }

        /// <summary>
        /// Draws a BoundingOrientedBox on the screen.
        /// </summary>
        /// <param name="boundingOrientedBox">BoundingOrientedBox.</param>
        /// <param name="color">Color.</param>
        public void DrawBoundingOrientedBox(BoundingOrientedBox boundingOrientedBox, Color color)
        {
            this.DrawBoundingOrientedBox(ref boundingOrientedBox, ref color);
        }

        /// <summary>
        /// Draws a BoundingOrientedBox on the screen.
        /// </summary>
        /// <param name="boundingOrientedBox">BoundingOrientedBox.</param>
        /// <param name="color">Color.</param>
        public void DrawBoundingOrientedBox(ref BoundingOrientedBox boundingOrientedBox, ref Color color)
        {
            // The corner order used here is different: the faces are 0-1-5-4 and 3-2-6-7, joined
            // 0-3, 1-2, 5-6 and 4-7.
            Vector3[] corners = new Vector3[8];
            boundingOrientedBox.GetCorners(corners, 0);

            this.DrawLine(ref corners[0], ref corners[1], ref color);
            this.DrawLine(ref corners[1], ref corners[5], ref color);
            this.DrawLine(ref corners[5], ref corners[4], ref color);
            this.DrawLine(ref corners[4], ref corners[0], ref color);
            this.DrawLine(ref corners[3], ref corners[2], ref color);
            this.DrawLine(ref corners[2], ref corners[6], ref color);
            this.DrawLine(ref corners[6], ref corners[7], ref color);
            this.DrawLine(ref corners[7], ref corners[3], ref color);
            this.DrawLine(ref corners[0], ref corners[3], ref color);
            this.DrawLine(ref corners[1], ref corners[2], ref color);
            this.DrawLine(ref corners[5], ref corners[6], ref color);
            this.DrawLine(ref corners[4], ref corners[7], ref color);
        }

        /// <summary>
        /// Draws a BoundingSphere on the screen.
        /// </summary>
        /// <param name="boundingSphere">BoundingSphere.</param>
        /// <param name="color">Color.</param>
        public void DrawBoundingSphere(BoundingSphere boundingSphere, Color color)
        {
            this.DrawBoundingSphere(ref boundingSphere, ref color);                 
        }

        /// <summary>
        /// Draws a BoundingSphere on the screen.
        /// </summary>
        /// <param name="boundingSphere">BoundingSphere.</param>
        /// <param name="color">Color.</param>
        public void DrawBoundingSphere(ref BoundingSphere boundingSphere, ref Color color)
        {
            if (unitSphere == null)
            {
                InitializeSphere();
            }

            Vector3 p0;
            Vector3 p1;

            // Uses all three stored circles, drawing 75 segments per sphere.
            for (int j = 1; j < unitSphere.Length; j += 2)
            {
                p0 = (unitSphere[j - 1] * boundingSphere.Radius) + boundingSphere.Center;
                p1 = (unitSphere[j] * boundingSphere.Radius) + boundingSphere.Center;

                DrawLine(ref p0, ref p1, ref color);
            }
        }

        /// <summary>
        /// Draws a BoundingSphere on the screen.
        /// </summary>
        /// <param name="boundingSphere">BoundingSphere.</param>
        /// <param name="transform">Matrix to transform BoundingSphere.</param>
        /// <param name="color">Color.</param>
        public void DrawBoundingSphere(BoundingSphere boundingSphere, Matrix transform, Color color)
        {
            this.DrawBoundingSphere(ref boundingSphere, ref transform, ref color);
        }

        /// <summary>
        /// Draws a BoundingSphere on the screen.
        /// </summary>
        /// <param name="boundingSphere">BoundingSphere.</param>
        /// <param name="transform">Matrix to transform BoundingSphere.</param>
        /// <param name="color">Color.</param>
        public void DrawBoundingSphere(ref BoundingSphere boundingSphere, ref Matrix transform, ref Color color)
        {
            if (unitSphere == null)
            {
                InitializeSphere();
            }

            Vector3 p0;
            Vector3 p1;

            for (int j = 1; j < unitSphere.Length; j += 2)
            {
                p0 = (unitSphere[j - 1] * boundingSphere.Radius) + boundingSphere.Center;
                p1 = (unitSphere[j] * boundingSphere.Radius) + boundingSphere.Center;

                Vector3 transformedP0;
                Vector3.Transform(ref p0, ref transform, out transformedP0);

                Vector3 transformedP1;
                Vector3.Transform(ref p1, ref transform, out transformedP1);
                DrawLine(ref transformedP0, ref transformedP1, ref color);
            }
        }

        /// <summary>
        /// Draws a BoundingFrustum on the screen.
        /// </summary>
        /// <param name="boundingFrustum">BoundingFrustum.</param>
        /// <param name="color">Color.</param>
        public void DrawBoundingFrustum(BoundingFrustum boundingFrustum, Color color)
        {
            this.DrawBoundingFrustum(ref boundingFrustum, ref color);
        }

        /// <summary>
        /// Draws a BoundingFrustum on the screen.
        /// </summary>
        /// <param name="boundingFrustum">BoundingFrustum.</param>
        /// <param name="color">Color.</param>
        public void DrawBoundingFrustum(ref BoundingFrustum boundingFrustum, ref Color color)
        {
            // Corners 0–3 are one end of the frustum and 4–7 are the other; the edges join i to
            // i+4.
            Vector3[] corners = boundingFrustum.GetCorners();

            this.DrawLine(ref corners[0], ref corners[1], ref color);
            this.DrawLine(ref corners[1], ref corners[2], ref color);
            this.DrawLine(ref corners[2], ref corners[3], ref color);
            this.DrawLine(ref corners[3], ref corners[0], ref color);

            this.DrawLine(ref corners[4], ref corners[5], ref color);
            this.DrawLine(ref corners[5], ref corners[6], ref color);
            this.DrawLine(ref corners[6], ref corners[7], ref color);
            this.DrawLine(ref corners[7], ref corners[4], ref color);

            this.DrawLine(ref corners[0], ref corners[4], ref color);
            this.DrawLine(ref corners[1], ref corners[5], ref color);
            this.DrawLine(ref corners[2], ref corners[6], ref color);
            this.DrawLine(ref corners[3], ref corners[7], ref color);
        }

        /// <summary>
        /// Renders the batch drawing.
        /// </summary>
        /// <param name="camera">The camera.</param>
        public void Render(Camera camera)
        {
            // Si se necesita rebuindear el Vertex Buffer, lo hacemos al principio de todo
            if (this.buildVertexBuffer || this.numOfPrimitives != this.numOfLines)
            {
                this.UpdateVertexBuffer();
            }

            // The vertex data is still brought up to date when no camera is given; the drawing is
            // skipped and this frame's lines are dropped.
            if (camera == null)
            {
                this.numOfLines = 0;
                return;
            }

            if (this.numOfPrimitives > 0)
            {
                // The camera's view-projection is the whole transform, so line points are expected
                // in world space.
                this.effect.Matrices.WorldViewProj = camera.ViewProjection;
                this.graphicsDevice.ApplyEffect(this.effect);

                uint startIndex = 0;

                // The loop reduces numOfLines to zero, which is what resets the per-frame counter.
                while (numOfLines > 0)
                {
                    // Each draw holds at most 32768 lines, 65536 16-bit indices. With 40000 lines,
                    // the first draw covers 32768 lines and the second covers 7232 lines, starting
                    // at vertex 65536.
                    int numLinesToDraw = Math.Min(numOfLines, MaxPrimitivePerDraw);
                    int numVertexToDraw = numLinesToDraw * 2;
                    this.vertexBuffer.SetData(this.vertexBufferData, numVertexToDraw, (int)startIndex);
                    this.graphicsDevice.BindVertexBuffer(this.vertexBuffer);
                    this.graphicsDevice.DrawVertexBuffer(numVertexToDraw, numLinesToDraw, PrimitiveType.LineList, this.vertexBuffer, (int)startIndex, this.indexBuffer, 0);
                    this.graphicsDevice.UnsetBuffers();

                    startIndex += (uint)numVertexToDraw;
                    numOfLines -= numLinesToDraw;
                }
            }
        }

        /// <summary>
        /// Destroy all resources.
        /// </summary>
        public void Dispose()
        {
            // Nothing was created before the first DrawLine, so there is nothing to release.
            if (!this.isInitialize)
            {
                return;
            }

            // Both GPU buffers are released through the device that created them.
            this.graphicsDevice.DestroyIndexBuffer(this.indexBuffer);
            this.graphicsDevice.DestroyVertexBuffer(this.vertexBuffer);
            this.lines.Clear();
        }

        /// <summary>
        /// Inicializa instancias miembro. Si no se ha llamado a este método no se dibuja nada
        /// </summary>
        private void Initialize()
        {
            // Lista de lineas
            this.lines = new List<Line>();

            // Index Buffer
            this.UpdateIndexBufferSize(this.maxNumOfLines * 2);

            // Vertex Buffer
            this.vertexBufferData = new VertexPositionColor[this.maxNumOfLines * 2];
            // The initial capacity is maxNumOfLines * 2 = 128 vertices. The index buffer is
            // created above with the same size.
            this.vertexBuffer = new DynamicVertexBuffer(VertexPositionColor.VertexFormat);
            this.vertexBuffer.SetData(this.vertexBufferData, this.maxNumOfLines * 2);
            this.graphicsDevice.BindVertexBuffer(this.vertexBuffer);

            // Crear efecto
            this.effect = new LineBatchEffect();

            // Set last, so DrawLine only calls Initialize again if this point was not reached.
            this.isInitialize = true;
        }

        /// <summary>
        /// Updates the index buffer.
        /// </summary>
        /// <param name="numIndices">NumIndices.</param>
        private void UpdateIndexBufferSize(int numIndices)
        {
            // The index buffer is only ever replaced by a larger one, never shrunk. Its contents
            // are the identity sequence 0..numIndices-1, since LineList consumes vertices in pairs
            // in order.
            if (this.indexBuffer == null || this.indexBuffer.IndexCount < numIndices)
            {
                // Actualizamos el buffer de índices
                ushort[] indices = new ushort[numIndices];
                for (int i = 0; i < numIndices; i++)
                {
                    indices[i] = (ushort)i;
                }

                // Creamos y asignamos los indices
                this.indexBuffer = new IndexBuffer(indices);
                this.graphicsDevice.BindIndexBuffer(this.indexBuffer);
            }
        }

        /// <summary>
        /// Inicializa la esfera
        /// </summary>
        private static void InitializeSphere()
        {
            // Holds three unit circles in the XY, XZ and YZ planes. Each circle has
            // SphereResolution segments stored as consecutive start/end pairs: 25 segments * 2
            // points * 3 circles = 150 points.
            unitSphere = new Vector3[2 * SphereLineCount];

            // Each segment spans 2π/25 radians, about 0.251 radians.
            float angle = TwoPI / SphereResolution;

            int numPoints = 0;

            for (float a = 0.0f; a < TwoPI; a += angle)
            {
                unitSphere[numPoints++] = new Vector3((float)Math.Cos(a), (float)Math.Sin(a), 0.0f);
                // Both endpoints are stored for every segment, so readers take pairs (j-1, j) with
                // no wrap-around logic.
                unitSphere[numPoints++] = new Vector3((float)Math.Cos(a + angle), (float)Math.Sin(a + angle), 0.0f);
            }

            for (float a = 0.0f; a < TwoPI; a += angle)
            {
                unitSphere[numPoints++] = new Vector3((float)Math.Cos(a), 0.0f, (float)Math.Sin(a));
                unitSphere[numPoints++] = new Vector3((float)Math.Cos(a + angle), 0.0f, (float)Math.Sin(a + angle));
            }

            for (float a = 0.0f; a < TwoPI; a += angle)
            {
                unitSphere[numPoints++] = new Vector3(0.0f, (float)Math.Cos(a), (float)Math.Sin(a));
                unitSphere[numPoints++] = new Vector3(0.0f, (float)Math.Cos(a + angle), (float)Math.Sin(a + angle));
            }
        }

        /// <summary>
        /// Inicializa un semicírculo
        /// </summary>
        /// <param name="radius">Radio</param>
        /// <param name="length">Largo</param>
        private static void InitializeSemicircle(ref float radius, ref float length)
        {
            bool first = true;
            // The angular step equals half the radius in radians. With the default radius 0.5, the
            // step is 0.25, and (int)(π/0.25) * 2 + 2 = 26 points are allocated.
            double resolution = radius / 2;
            Vector3 vector = Vector3.Zero, point = Vector3.Zero, initpoint = Vector3.Zero, endPoint = Vector3.Zero;
            // The shape is stored in a static array with the radius and length it was built for.
            semicircleSize = new Vector2(radius, length);
            semiCirclePoints = ((int)(Math.PI / resolution)) * 2 + 2;
            unitSemicircle = new Vector3[semiCirclePoints];
            float x, y;
            int count = 0;

            for (double angle = 0; angle < Math.PI; angle += resolution)
            {
                point.X = 0;
                point.Y = 0;
                point.Z = 0;

                x = radius * (float)Math.Cos(angle);
                y = length * (float)Math.Sin(angle);

                point.X += x;
                point.Y += y;

                initpoint.X = point.X;
                initpoint.Y = point.Y;
                initpoint.Z = point.Z;

                // The angle advances twice per iteration, once for the segment end and once to
                // move to the next start, so each pass covers two steps.
                angle += resolution;

                x = radius * (float)Math.Cos(angle);
                y = length * (float)Math.Sin(angle);

                endPoint.X = point.X;
                endPoint.Y = point.Y;
                endPoint.Z = point.Z;

                endPoint.X += x;
                endPoint.Y += y;

                // After the first pass, two extra points are written before the current pair, so
                // the array is filled in pairs that DrawParabole reads as segment endpoints.
                if (first != true)
                {
                    unitSemicircle[count] = vector;
                    ++count;
                    unitSemicircle[count] = point;
                    ++count;
                }

                vector = endPoint - initpoint;

                unitSemicircle[count] = point;
                ++count;
                unitSemicircle[count] = vector;
                ++count;

                first = false;

                angle += resolution;
            }
        }

        /// <summary>
        /// Updates the vertex buffer.
        /// </summary>
        private void UpdateVertexBuffer()
        {
            // With no lines, numOfPrimitives becomes 0 and Render draws nothing.
            if (this.numOfLines == 0 || this.lines.Count < this.numOfLines)
            {
                this.numOfPrimitives = 0;
                return;
            }

            // Calculamos el nuevo número de líneas, duplicando tamaño si se supera la capacidad del array
            int newNumOfVertex = this.numOfLines * 2;
            // Growth doubles the needed size. The buffer also grows when it is exactly full. For
            // example, 64 lines need 128 vertices; 128 <= 128, so a 256-entry buffer is created.
            if (this.vertexBufferData.Length <= newNumOfVertex)
            {
                int newMaximo = newNumOfVertex * 2;
                this.vertexBufferData = new VertexPositionColor[newMaximo];

                // El vertex buffer se destruye y se vuelve a crear
                this.graphicsDevice.DestroyVertexBuffer(this.vertexBuffer);
                this.vertexBuffer = new DynamicVertexBuffer(VertexPositionColor.VertexFormat);
                this.vertexBuffer.SetData(this.vertexBufferData, newMaximo);
                this.graphicsDevice.BindVertexBuffer(this.vertexBuffer);

                // IndexBuffer
                int numIndicesToUpdate = Math.Min(newMaximo, MaxPrimitivePerDraw * 2);
                this.UpdateIndexBufferSize(numIndicesToUpdate);
            }

            //Rellenamos el vertex buffer
            for (int i = 0; i < this.numOfLines; i++)
            {
                Line line = this.lines[i];
                // Line i occupies vertices 2i (start) and 2i+1 (end), matching the identity index
                // buffer and LineList topology.
                int positionArray = i * 2;

                // Start
                this.vertexBufferData[positionArray].Color = line.Color;
                this.vertexBufferData[positionArray].Position = line.StartPoint;

                // End
                this.vertexBufferData[positionArray + 1].Color = line.Color;
                this.vertexBufferData[positionArray + 1].Position = line.EndPoint;
            }

            // Recording the built count lets Render detect a change in line count on the next
            // frame.
            this.numOfPrimitives = this.numOfLines;
            this.buildVertexBuffer = false;
        }
    }
}
