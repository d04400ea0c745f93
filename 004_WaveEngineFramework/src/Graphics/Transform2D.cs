using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Position, scale, rotation, opacity and draw order of a 2D entity.
    /// </summary>
    public class Transform2D : Component
    {
        /// <summary>
        /// Identifies the <see cref="X"/> property.
        /// </summary>
        public static readonly DependencyProperty XProperty = DependencyProperty.Register(typeof(Transform2D), new PropertyMetadata(0f, (o, v) => ((Transform2D)o).X = (float)v));

        /// <summary>
        /// Identifies the <see cref="Y"/> property.
        /// </summary>
        public static readonly DependencyProperty YProperty = DependencyProperty.Register(typeof(Transform2D), new PropertyMetadata(0f, (o, v) => ((Transform2D)o).Y = (float)v));

        /// <summary>
        /// Identifies the <see cref="XScale"/> property.
        /// </summary>
        public static readonly DependencyProperty XScaleProperty = DependencyProperty.Register(typeof(Transform2D), new PropertyMetadata(1f, (o, v) => ((Transform2D)o).XScale = (float)v));

        /// <summary>
        /// Identifies the <see cref="YScale"/> property.
        /// </summary>
        public static readonly DependencyProperty YScaleProperty = DependencyProperty.Register(typeof(Transform2D), new PropertyMetadata(1f, (o, v) => ((Transform2D)o).YScale = (float)v));

        /// <summary>
        /// Identifies the <see cref="Opacity"/> property.
        /// </summary>
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.Register(typeof(Transform2D), new PropertyMetadata(1f, (o, v) => ((Transform2D)o).Opacity = (float)v));

        /// <summary>
        /// The origin, as a fraction of the size: (0.5, 0.5) is the centre.
        /// </summary>
        public Vector2 Origin;

        /// <summary>
        /// The size of what is drawn, set by the renderers.
        /// </summary>
        public RectangleF Rectangle;

        /// <summary>
        /// Number of instances created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// Initializes a new instance of the <see cref="Transform2D"/> class.
        /// </summary>
        public Transform2D()
            : base("Transform2D" + instances++)
        {
            this.XScale = 1;
            this.YScale = 1;
            this.Opacity = 1;
        }

        /// <summary>
        /// Gets or sets the X position.
        /// </summary>
        public float X { get; set; }

        /// <summary>
        /// Gets or sets the Y position.
        /// </summary>
        public float Y { get; set; }

        /// <summary>
        /// Gets or sets the horizontal scale.
        /// </summary>
        public float XScale { get; set; }

        /// <summary>
        /// Gets or sets the vertical scale.
        /// </summary>
        public float YScale { get; set; }

        /// <summary>
        /// Gets or sets the rotation, in radians.
        /// </summary>
        public float Rotation { get; set; }

        /// <summary>
        /// Gets or sets the opacity, from 0 to 1.
        /// </summary>
        public float Opacity { get; set; }

        /// <summary>
        /// Gets or sets the draw order within the layer.
        /// </summary>
        public float DrawOrder { get; set; }
    }
}
