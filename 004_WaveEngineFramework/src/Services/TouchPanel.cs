#region Using Statements
using System;
using System.Collections.Generic;
using WaveEngine.Common;
using WaveEngine.Common.Math;
using WaveEngine.Common.Input;
#endregion

namespace WaveEngine.Framework.Services
{
    /// <summary>
    /// TouchPanel class.
    /// </summary>
    public sealed class TouchPanel : UpdatableService, IDisposable
    {
        /// <summary>
        /// Entities collection.
        /// </summary>
        private List<ITouchable> touchableEntities;

        /// <summary>
        /// Last TouchPanelState.
        /// </summary>
        private TouchPanelState lastTouchState;

        /// <summary>
        /// Current TouchPanelState.
        /// </summary>
        private TouchPanelState currentTouchState;

        /// <summary>
        /// To dirty the array.
        /// </summary>
        private bool lastTouchesSelected;

        /// <summary>
        /// The last touch list.
        /// </summary>
        private Dictionary<int, ITouchable> lastTouches0;

        /// <summary>
        /// The last touch list.
        /// </summary>
        private Dictionary<int, ITouchable> lastTouches1;

        /// <summary>
        /// Used to compare two instance of ITouchable.
        /// </summary>
        private readonly Comparison<ITouchable> touchComparison;

        /// <summary>
        /// Input reference.
        /// </summary>
        private Input inputManager;

        /// <summary>
        /// Object dispose status.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Viewport manager instance.
        /// </summary>
        private ViewportManager viewportManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="TouchPanel" /> class.
        /// </summary>
        /// <param name="inputManager">The input reference.</param>
        internal TouchPanel(Input inputManager)
        {
            this.inputManager = inputManager;
            this.touchableEntities = new List<ITouchable>();
            // The sort is by descending TouchOrder, so the hit test below tries the entity with
            // the highest order first.
            this.touchComparison = (x, y) => y.TouchOrder.CompareTo(x.TouchOrder);
            this.lastTouches0 = new Dictionary<int, ITouchable>();
            this.lastTouches1 = new Dictionary<int, ITouchable>();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="TouchPanel" /> class.
        /// </summary>
        ~TouchPanel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Subscribes an entity to be notified when a touch event occurs.
        /// </summary>
        /// <param name="touchable">Touchable instance.</param>
        /// <exception cref="System.ObjectDisposedException">The object is disposed.</exception>
        /// <exception cref="System.ArgumentNullException">Touchable cannot be null.</exception>
        public void Subscribe(ITouchable touchable)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("TouchPanel");
            }

            if (touchable == null)
            {
                throw new ArgumentNullException("touchable");
            }

            // A duplicate subscription is ignored, which keeps the order-changed handler from
            // being attached twice.
            if (this.touchableEntities.Contains(touchable))
            {
                return;
            }

            // The list is sorted again whenever an entity's TouchOrder changes, keeping hit-test
            // priority current.
            touchable.TouchOrderChanged += this.OnTouchOrderChanged;

            this.touchableEntities.Add(touchable);
            this.touchableEntities.Sort(this.touchComparison);
        }

        /// <summary>
        /// Unsubscribes an entity to be notified when a touch event occurs.
        /// </summary>
        /// <param name="touchable">Touchable instance.</param>
        /// <exception cref="System.ObjectDisposedException">The object is disposed.</exception>
        /// <exception cref="System.ArgumentNullException">Touchable cannot be null.</exception>
        public void Unsubscribe(ITouchable touchable)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("TouchPanel");
            }

            if (touchable == null)
            {
                throw new ArgumentNullException("touchable");
            }

            touchable.TouchOrderChanged -= this.OnTouchOrderChanged;
            this.touchableEntities.Remove(touchable);
            this.touchableEntities.Sort(this.touchComparison);
        }

        /// <summary>
        /// Sorts the collection of touchable entities.
        /// </summary>
        public void SortTouchableEntities()
        {
            if (this.touchableEntities.Count > 0)
            {
                this.touchableEntities.Sort(this.touchComparison);
            }
        }

        /// <summary>
        /// The update method for this service.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Update(TimeSpan gameTime)
        {
            // The two dictionaries swap roles each frame. One holds last frame's touch id to
            // entity map, and the other is filled for this frame, without allocating a new map.
            this.lastTouchesSelected = !this.lastTouchesSelected;

            this.currentTouchState = this.inputManager.TouchPanelState;

            if (this.currentTouchState.Count > 0 && this.touchableEntities.Count > 0)
            {
                foreach (var t in this.currentTouchState)
                {
                    TouchLocation loc = t;

                    // Recover original pointer position before translate calculation
                    if (this.viewportManager.IsActivated)
                    {
                        // The screen position is converted back to virtual coordinates before the
                        // hit test against entities.
                        this.viewportManager.RecoverPosition(ref loc.Position);
                    }

                    // A touch id seen last frame stays with the same entity even after it leaves
                    // the entity's bounds.
                    if (this.lastTouchesSelected)
                    {
                        if (this.lastTouches0.ContainsKey(loc.Id))
                        {
                            var touchable = this.lastTouches0[loc.Id];
                            touchable.AddTouch(loc, false);
                            this.lastTouches1.Add(loc.Id, touchable);
                            continue;
                        }
                    }
                    else
                    {
                        if (this.lastTouches1.ContainsKey(loc.Id))
                        {
                            var touchable = this.lastTouches1[loc.Id];
                            touchable.AddTouch(loc, false);
                            this.lastTouches0.Add(loc.Id, touchable);
                            continue;
                        }
                    }

                    // For a new touch, the first active entity containing the point wins. If none
                    // does, the touch is not tracked.
                    for (int i = 0; i < this.touchableEntities.Count; i++)
                    {
                        ITouchable touchable = this.touchableEntities[i];
                        if (touchable.IsActive && touchable.Contains(loc.Position))
                        {
                            if (this.lastTouchesSelected)
                            {
                                this.lastTouches1.Add(loc.Id, touchable);
                            }
                            else
                            {
                                this.lastTouches0.Add(loc.Id, touchable);
                            }

                            // True is passed when this id was absent from last frame's state.
                            bool isNew = !this.lastTouchState.Contains(loc.Id);
                            touchable.AddTouch(loc, isNew);
                            break;
                        }
                    }
                }
            }

            // Last frame's map is emptied so it is ready to be filled next frame. If there are no
            // touches or no entities, this frame's map stays empty and every capture is dropped.
            if (this.lastTouchesSelected)
            {
                if (this.lastTouches0.Count > 0)
                {
                    this.lastTouches0.Clear();
                }
            }
            else
            {
                if (this.lastTouches1.Count > 0)
                {
                    this.lastTouches1.Clear();
                }
            }

            this.lastTouchState = this.currentTouchState;
        }

        /// <summary>
        /// Dispose this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Initialize the touch panel.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">The object is disposed.</exception>
        protected override void Initialize()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("TouchPanel");
            }

            // Update uses this reference without a null check, so Initialize must run before the
            // first Update.
            this.viewportManager = WaveServices.ViewportManager;
        }

        /// <summary>
        /// Finds the TouchOrder changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event args.</param>
        private void OnTouchOrderChanged(object sender, EventArgs e)
        {
            this.SortTouchableEntities();
        }

        /// <summary>
        /// Dispose this object.
        /// </summary>
        /// <param name="disposing">A value of true to disposing; otherwise, false.</param>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.touchableEntities.Clear();
                }

                this.disposed = true;
            }
        }
    }
}
