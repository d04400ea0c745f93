using System;
using WaveEngine.Common.Input;
using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Physics2D;
using WaveEngine.Framework.Services;

namespace WaveEngine.Components.Gestures
{
    /// <summary>
    /// Receives the touches that fall on the entity's 2D collider from the touch panel.
    /// </summary>
    public class TouchGestures : Behavior, ITouchable
    {
        /// <summary>
        /// Number of instances created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// The collider that touches are tested against.
        /// </summary>
        [RequiredComponent(false)]
        private Collider2D collider;

        /// <summary>
        /// Whether a touch was received since the last update.
        /// </summary>
        private bool touched;

        /// <summary>
        /// Initializes a new instance of the <see cref="TouchGestures"/> class.
        /// </summary>
        public TouchGestures()
            : base("TouchGestures" + instances++)
        {
        }

        /// <summary>
        /// Occurs when a touch begins on the entity.
        /// </summary>
        public event EventHandler TouchPressed;

        /// <summary>
        /// Occurs when the touch order changes; it does not, entities are tested in subscription order.
        /// </summary>
        public event EventHandler TouchOrderChanged;

        /// <summary>
        /// Gets the touch order.
        /// </summary>
        public int TouchOrder
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets a value indicating whether the entity takes touches.
        /// </summary>
        public bool IsActive
        {
            get { return this.Owner.IsActive; }
        }

        /// <summary>
        /// Gets a value indicating whether a touch is on the entity in this frame.
        /// </summary>
        internal bool IsTouched { get; private set; }

        /// <summary>
        /// Tests a point in virtual screen coordinates against the collider; a child entity's
        /// transform is relative to its parents'.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns>Whether the collider contains it.</returns>
        public bool Contains(Vector2 point)
        {
            for (Entity parent = this.Owner.Parent; parent != null; parent = parent.Parent)
            {
                Transform2D transform = parent.FindComponent<Transform2D>();
                point = point - new Vector2(transform.X, transform.Y);
            }

            return this.collider.Contain(point);
        }

        /// <summary>
        /// Takes a touch; a new one raises <see cref="TouchPressed"/>.
        /// </summary>
        /// <param name="touch">The touch.</param>
        /// <param name="isNew">Whether it just began.</param>
        public void AddTouch(TouchLocation touch, bool isNew)
        {
            this.touched = true;
            if (isNew && this.TouchPressed != null)
            {
                this.TouchPressed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Subscribes to the touch panel.
        /// </summary>
        protected override void Initialize()
        {
            WaveServices.GetService<TouchPanel>().Subscribe(this);
        }

        /// <summary>
        /// Keeps whether the entity was touched in this frame.
        /// </summary>
        /// <param name="gameTime">The elapsed time.</param>
        protected override void Update(TimeSpan gameTime)
        {
            this.IsTouched = this.touched;
            this.touched = false;
        }

        /// <summary>
        /// Unsubscribes from the touch panel.
        /// </summary>
        protected internal override void DeleteDependencies()
        {
            WaveServices.GetService<TouchPanel>().Unsubscribe(this);
        }
    }
}
