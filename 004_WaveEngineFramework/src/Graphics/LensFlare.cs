using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework.Graphics
{
    #region LensFlare 2D
    /// <summary>
    /// Lens flare effect
    /// </summary>
    public class LensFlare : Drawable2D
    {
        private class Flare
        {
            public float Position;
            public float Scale;
            public Color Color;
            public String TextureName;
            public Texture2D Texture;
            public Vector3 Origin;

            public Flare(float position, float scale, Color color, String textureName)
            {
                this.Position = position;
                this.Scale = scale;
                this.Color = color;
                this.TextureName = textureName;
            }
        }

        private Vector3 lightDirection;
        private Vector2 lightPosition;
        private Flare[] flares;
        private Matrix identity;

        /// <summary>
        /// Gets or sets the light direction.
        /// </summary>
        /// <value>
        /// The light direction.
        /// </value>
        public Vector3 LightDirection
        {
            get
            {
                return this.lightDirection;
            }

            set
            {
                this.lightDirection = value;
            }
        }

        /// <summary>
        /// Gets or sets the glow texture path.
        /// </summary>
        /// <value>
        /// The glow texture path.
        /// </value>
        public String GlowTexturePath
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the flare1 path.
        /// </summary>
        /// <value>
        /// The flare1 path.
        /// </value>
        public String Flare1Path
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the flare2 path.
        /// </summary>
        /// <value>
        /// The flare2 path.
        /// </value>
        public String Flare2Path
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the flare3 path.
        /// </summary>
        /// <value>
        /// The flare3 path.
        /// </value>
        public String Flare3Path
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LensFlare" /> class.
        /// </summary>
        public LensFlare()
            : base("lensFlare", DefaultLayers.Additive)
        {
            // Default direction, normalized; the setter does not normalize, and the value is
            // negated when drawn to find where the light appears.
            this.lightDirection = Vector3.Normalize(new Vector3(1, -0.2f, 0.3f));
            this.identity = Matrix.Identity;
        }

        /// <summary>
        /// Initializes this LensFlare.
        /// </summary>
        protected override void Initialize()
        {
            // All four paths are required because each one loads a flare texture; an empty path
            // fails here instead of at load time.
            if (String.IsNullOrEmpty(this.GlowTexturePath) || String.IsNullOrEmpty(this.Flare1Path) || String.IsNullOrEmpty(this.Flare2Path) || String.IsNullOrEmpty(this.Flare3Path))
            {
                throw new InvalidOperationException("GlowTexturePath, Flare1Path, Flare2Path, Flare3Path cannot be null.");
            }

            this.spriteBatch = RenderManager.SpriteBatch;
            // Position is a fraction along the line from the light to the screen center: 0 sits on
            // the light, 1 on the center, and values past 1 or below 0 extend beyond it.
            this.flares = new[]
                          {
                              new Flare(.0f, 1.0f, new Color(1f, 1f, 1f), this.GlowTexturePath),
                              new Flare(-.5f, 0.7f, new Color(.25f / 1.28f, .125f / 1.28f, .25f / 1.28f), this.Flare1Path),
                              new Flare(-.5f, 0.7f, new Color(.25f / 1.28f, .125f / 1.28f, .25f / 1.28f), this.Flare1Path),
                              new Flare(.3f, 0.4f, new Color(.5f / 1.28f, 1.275f / 1.28f, 1.0f / 1.28f), this.Flare1Path),
                              new Flare(1.2f, 1f, new Color(0.5f / 1.28f, .25f / 1.28f, .25f / 1.28f), this.Flare1Path),
                              new Flare(1.5f, 1.5f, new Color(.25f / 1.28f, .5f / 1.28f, .25f / 1.28f), this.Flare1Path),
                              new Flare(-.3f, 0.7f, new Color(1f / 1.28f, .25f / 1.28f, .25f / 1.28f), this.Flare2Path),
                              new Flare(.6f, 0.9f, new Color(.25f / 1.28f, .5f / 1.28f, .25f / 1.28f), this.Flare2Path),
                              new Flare(.7f, 0.4f, new Color(.25f / 1.28f, 1.0f / 1.28f, 1.0f / 1.28f), this.Flare2Path),
                              new Flare(-.7f, 0.7f, new Color(.25f / 1.28f, .5f / 1.28f, .125f / 1.28f), this.Flare3Path),
                              new Flare(.0f, 0.6f, new Color(.125f / 1.28f, .125f / 1.28f, .125f / 1.28f), this.Flare3Path),
                              new Flare(2f, 1.4f, new Color(.125f / 1.28f, .25f / 1.28f, .5f / 1.28f), this.Flare3Path)
                          };

            foreach (Flare flare in this.flares)
            {
                flare.Texture = WaveServices.Assets.Global.LoadAsset<Texture2D>(flare.TextureName);
                // The texture center is stored as Origin.
                flare.Origin = new Vector3(flare.Texture.Width / 2, flare.Texture.Height / 2,  1f);
            }
        }

        /// <summary>
        /// Adds itself to the render manager
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Draw(TimeSpan gameTime)
        {
            Layer layer = RenderManager.FindLayer(this.LayerType);
            layer.AddDrawable(0, this, this.SortId);
        }

        /// <summary>
        /// Draws the basic unit.
        /// </summary>
        /// <param name="parameter">Not used.</param>
        protected internal override void DrawBasicUnit(int parameter)
        {
            Camera camera = RenderManager.Camera;
            Matrix lightView = camera.View;
            // Removing translation makes the projection depend only on camera orientation, so the
            // light behaves as if infinitely far away.
            lightView.Translation = Vector3.Zero;
            Vector3 unitLightDirection = -this.lightDirection;
            Vector3 source = camera.Project(ref unitLightDirection, ref lightView, ref camera.Projection, ref identity);
            // A depth outside 0..1 means the light point lies outside the near-far range, so no
            // flares are drawn.
            if ((source.Z < 0) || (source.Z > 1))
            {
                return;
            }
            
            this.lightPosition = new Vector2(source.X, source.Y);
            // With a 1280x720 screen and the light at (200,100), flareVector is (440,260), so a
            // flare at position 0.5 lands at (420,230).
            Vector2 screenCenter = new Vector2(WaveServices.Platform.ScreenWidth, WaveServices.Platform.ScreenHeight) / 2;
            Vector2 flareVector = screenCenter - this.lightPosition;
            Vector2 flarePos;
            Vector4 flareColor;
            foreach (Flare flare in this.flares)
            {
                flarePos = this.lightPosition + (flareVector * flare.Position);
                // This vector is filled in but the draw below uses flare.Color directly.
                flareColor = new Vector4();
                flareColor.X = flare.Color.R;
                flareColor.Y = flare.Color.G;
                flareColor.Z = flare.Color.B;
                flareColor.W = 1;
                this.spriteBatch.Draw(flare.Texture, flarePos, flare.Color);
            }
        }

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected internal override void Dispose(bool disposing)
        {
        }
    }
    #endregion
    /// <summary>
    /// Line structure
    /// </summary>
    public struct Line
    {
        #region Fields

        /// <summary>
        /// The start point of the Line.
        /// </summary>
        public Vector3 StartPoint;

        /// <summary>
        /// The end point of the Line.
        /// </summary>
        public Vector3 EndPoint;

        /// <summary>
        /// The Color of the Line.
        /// </summary>
        public Color Color;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Line"/> struct.
        /// </summary>
        /// <param name="startPoint">The start point.</param>
        /// <param name="endPoint">The end point.</param>
        /// <param name="color">The color.</param>
        public Line(Vector2 startPoint, Vector2 endPoint, Color color)
        {
            this.StartPoint = new Vector3(startPoint.X, startPoint.Y, 0);
            this.EndPoint = new Vector3(endPoint.X, endPoint.Y, 0);
            this.Color = color;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Line"/> struct.
        /// </summary>
        /// <param name="startPoint">The start point.</param>
        /// <param name="endPoint">The end point.</param>
        /// <param name="color">The color.</param>
        public Line(Vector3 startPoint, Vector3 endPoint, Color color)
        {
            this.StartPoint = startPoint;
            this.EndPoint = endPoint;
            this.Color = color;
        }

        /// <summary>
        /// Equalses to operator.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns>True if both objects are the same.</returns>
        public static bool operator ==(Line a, Line b)
        {
            // Equality compares the endpoints and the color.
            return a.StartPoint == b.StartPoint && a.EndPoint == b.EndPoint && a.Color == b.Color;
        }

        /// <summary>
        /// Not equals to operator.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns>True if both objects are not the same.</returns>
        public static bool operator !=(Line a, Line b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object">Object</see> is equal to this instance.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>True if both objects are the same.</returns>
        public override bool Equals(object obj)
        {
            return obj is Line && (Line)obj == this;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode()
        {
            // The constant hash stays consistent with the equality above, but every Line falls
            // into the same hash bucket.
            return 0;
        }
    }
}
