using System;
using WaveEngine.Common.Input;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Services
{
    /// <summary>
    /// Something the <see cref="TouchPanel"/> hands touches to.
    /// </summary>
    public interface ITouchable
    {
        /// <summary>
        /// Raised when <see cref="TouchOrder"/> changes.
        /// </summary>
        event EventHandler TouchOrderChanged;

        /// <summary>
        /// Gets the touch order: higher orders are tested first.
        /// </summary>
        int TouchOrder { get; }

        /// <summary>
        /// Gets a value indicating whether it takes touches.
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// Tests whether a point falls on it.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns>Whether it contains the point.</returns>
        bool Contains(Vector2 point);

        /// <summary>
        /// Hands it a touch.
        /// </summary>
        /// <param name="touch">The touch.</param>
        /// <param name="isNew">Whether the touch began this frame.</param>
        void AddTouch(TouchLocation touch, bool isNew);
    }
}
