#region Using Statements
using System;
using System.Collections.Generic;
using WaveEngine.Common;
#endregion

namespace WaveEngine.Framework.Services
{
    /// <summary>
    /// TimerFactory class.
    /// </summary>
    public sealed class TimerFactory : UpdatableService, IDisposable
    {
        /// <summary>
        /// Timers collection.
        /// </summary>
        private Dictionary<string, Timer> activeTimers;

        /// <summary>
        /// Object dispose status.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Inactive timers.
        /// </summary>
        private List<Timer> deletedTimers;

        /// <summary>
        /// Timer to add.
        /// </summary>
        private List<Timer> addTimers;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimerFactory" /> class.
        /// </summary>
        internal TimerFactory()
        {
            // Timers are keyed by name. Additions and deletions are staged in the two lists and
            // applied at the end of Update, so activeTimers never changes while Update enumerates
            // it.
            this.activeTimers = new Dictionary<string, Timer>();
            this.deletedTimers = new List<Timer>();
            this.addTimers = new List<Timer>();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="TimerFactory" /> class.
        /// </summary>
        ~TimerFactory()
        {
            Dispose(false);
        }

        /// <summary>
        /// Creates a timer and starts it.
        /// </summary>
        /// <param name="name">The name of the timer.</param>
        /// <param name="interval">The interval to wait until the timer will be activated.</param>
        /// <param name="action">The action to perform when the timer is activated.</param>
        /// <returns><see cref="Timer" /> object that represents the thread started.</returns>
        /// <exception cref="System.ObjectDisposedException">The object is disposed.</exception>
        /// <exception cref="System.ArgumentNullException">Name argument cannot be null or empty.</exception>
        public Timer CreateTimer(string name, TimeSpan interval, Action action)
        {
            return this.CreateTimer(name, interval, action, true);
        }

        /// <summary>
        /// Creates a timer and starts it.
        /// </summary>
        /// <param name="name">The name of the timer.</param>
        /// <param name="interval">The interval to wait until the timer will be activated.</param>
        /// <param name="action">The action to perform when the timer is activated.</param>
        /// <param name="looped">A value indicating whether the timer will be looped or not.</param>
        /// <returns><see cref="Timer" /> object that represents the thread started.</returns>
        public Timer CreateTimer(string name, TimeSpan interval, Action action, bool looped)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("TimerFactory");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            Timer timer;

            // A live timer with this name is reused. Its fields are overwritten and its countdown
            // restarts from the new interval.
            if (this.activeTimers.TryGetValue(name, out timer) && !timer.MarkedToDelete)
            {
                timer.Name = name;
                timer.InitialInterval = interval;
                timer.Interval = interval;
                timer.Looped = looped;
                timer.Action = action;
            }
            else
            {
                timer = new Timer()
                {
                    Name = name,
                    InitialInterval = interval,
                    Interval = interval,
                    Looped = looped,
                    Action = action
                };

                // A new timer only becomes active at the end of the next Update. Until then,
                // UpdateTimer cannot see it, because it searches only activeTimers.
                this.addTimers.Add(timer);
            }

            return timer;
        }

        /// <summary>
        /// Removes a timer.
        /// </summary>
        /// <param name="timer">The timer to remove.</param>
        /// <returns>True if the timer was removed, false otherwise.</returns>
        /// <exception cref="System.ObjectDisposedException">The object is disposed.</exception>
        /// <exception cref="System.ArgumentNullException">Timer cannot be null.</exception>
        public bool RemoveTimer(Timer timer)
        {
            if (timer == null)
            {
                throw new ArgumentNullException("Timer cannot be null.");
            }

            // Removal goes by name, so it removes whichever timer currently holds that name.
            return this.RemoveTimer(timer.Name);
        }

        /// <summary>
        /// Removes a timer.
        /// </summary>
        /// <param name="name">The name of the timer to remove.</param>
        /// <returns>True if the timer was removed, false otherwise.</returns>
        /// <exception cref="System.ObjectDisposedException">The object is disposed.</exception>
        /// <exception cref="System.ArgumentNullException">Name argument cannot be null or empty.</exception>
        public bool RemoveTimer(string name)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("TimerFactory");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            bool success = false;

            // An active timer is only marked here. MarkedToDelete stops it firing, and it leaves
            // the dictionary during the next Update.
            if (this.activeTimers.ContainsKey(name))
            {
                lock (this.deletedTimers)
                {
                    Timer timer = this.activeTimers[name];
                    timer.MarkedToDelete = true;
                    this.deletedTimers.Add(timer);

                    success = true;
                }
            }
            else
            {
                // A timer still waiting to be added is dropped outright and never fires.
                Timer timer = this.addTimers.Find(t => t.Name == name);
                if (timer != null)
                {
                    lock (this.addTimers)
                    {
                        this.addTimers.Remove(timer);

                        success = true;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Remove all timers in the TimerFactory.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">The object is disposed.</exception>
        public void RemoveAllTimers()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("TimerFactory");
            }

            lock (this.deletedTimers)
            {
                // Only active timers are marked. Timers still waiting to be added are not
                // affected.
                foreach (Timer timer in this.activeTimers.Values)
                {
                    timer.MarkedToDelete = true;
                    this.deletedTimers.Add(timer);
                }
            }
        }

        /// <summary>
        /// Update the timer interval that is going to wait until restart.
        /// </summary>
        /// <param name="name">The timer name.</param>
        /// <param name="interval">The new interval.</param>
        /// <exception cref="System.ObjectDisposedException">The object is disposed.</exception>
        /// <exception cref="System.ArgumentNullException">Name argument cannot be null or empty.</exception>
        public void UpdateTimer(string name, TimeSpan interval)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("TimerFactory");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            Timer timer;
            if (this.activeTimers.TryGetValue(name, out timer))
            {
                // Only InitialInterval changes. The running countdown keeps going, and the new
                // value applies from the next restart of a looped timer.
                timer.InitialInterval = interval;
            }
        }

        /// <summary>
        /// Update a timer's interval and action that is going to wait until restart after finish.
        /// </summary>
        /// <param name="name">The timer name.</param>
        /// <param name="interval">The new interval.</param>
        /// <param name="action">The new action.</param>
        /// <exception cref="System.ObjectDisposedException">The object is disposed.</exception>
        /// <exception cref="System.ArgumentNullException">Name argument cannot be null or empty or Action cannot be null.</exception>
        public void UpdateTimer(string name, TimeSpan interval, Action action)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("TimerFactory");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            Timer timer;
            if (this.activeTimers.TryGetValue(name, out timer))
            {
                timer.InitialInterval = interval;
                timer.Action = action;
            }
        }

        /// <summary>
        /// The update method for this service.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Update(TimeSpan gameTime)
        {
            foreach (Timer timer in this.activeTimers.Values)
            {
                lock (timer)
                {
                    // A paused timer skips its countdown, so time spent paused does not count.
                    if (timer.IsPaused)
                    {
                        continue;
                    }

                    // A timer fires only when Interval is strictly below zero. With a 1s interval
                    // and 0.4s frames, it fires on the third frame at -0.2s.
                    timer.Interval -= gameTime;

                    if (timer.Interval < TimeSpan.Zero && !timer.MarkedToDelete)
                    {
                        if (!timer.Looped)
                        {
                            timer.MarkedToDelete = true;
                            this.deletedTimers.Add(timer);
                        }
                        else
                        {
                            // The reset drops the overshoot. In that example the next countdown
                            // starts at 1s, not 0.8s.
                            timer.Interval = timer.InitialInterval;
                        }

                        // The action runs after the timer is rescheduled or marked. Removals or
                        // creations made inside the action go to the staged lists, not into the
                        // dictionary being enumerated.
                        timer.Action();
                    }
                }
            }

            if (this.deletedTimers.Count > 0)
            {
                // Deletions are applied before additions, so a name removed and recreated in the
                // same frame ends up with the new timer.
                foreach (Timer timer in this.deletedTimers)
                {
                    this.activeTimers.Remove(timer.Name);
                }

                this.deletedTimers.Clear();
            }

            if (this.addTimers.Count > 0)
            {
                lock (this.addTimers)
                {
                    for (int i = 0; i < this.addTimers.Count; i++)
                    {
                        Timer timer = this.addTimers[i];
                        // A name created twice before this Update keeps the timer created last.
                        this.activeTimers[timer.Name] = timer;
                    }

                    this.addTimers.Clear();
                }
            }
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
        /// Initializes the timer service.
        /// </summary>
        protected override void Initialize()
        {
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
                    // Only the explicit Dispose path touches the managed dictionary. The finalizer
                    // only sets the flag.
                    this.activeTimers.Clear();
                }

                // After this, the public methods throw ObjectDisposedException. Update does not
                // check the flag.
                this.disposed = true;
            }
        }
    }
}
