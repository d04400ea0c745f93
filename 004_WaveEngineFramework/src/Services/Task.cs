#region Using Statements
using System;
using WaveEngine.Common;
#endregion

namespace WaveEngine.Framework.Services
{
    /// <summary>
    /// Task class.
    /// </summary>
    public class Task
    {
        /// <summary>
        /// Event that will be called when the task is completed.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// Gets the state of the task.
        /// </summary>
        public TaskState TaskState { get; internal set; }

        /// <summary>
        /// Gets or sets the task execution time.
        /// </summary>
        internal TimeSpan Time { get; set; }

        /// <summary>
        /// Gets or sets the task action.
        /// </summary>
        internal Action Action { get; set; }

        /// <summary>
        /// Gets or sets the next task's action.
        /// </summary>
        internal Action NextAction { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Task"/> class.
        /// </summary>
        /// <param name="minInterval">Minimum interval time to enter the task's action.</param>
        /// <param name="action">Action to perform once the task is called.</param>
        internal Task(TimeSpan minInterval, Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            // Time is a countdown. TaskScheduler.Update subtracts each frame's time, and the task
            // finishes once Time drops below zero.
            this.Time = minInterval;
            this.Action = action;
            // The state stays None until the scheduler starts the action.
            this.TaskState = TaskState.None;
        }

        /// <summary>
        /// Creates a task that will be executed after the main one.
        /// </summary>
        /// <param name="action">Task's action.</param>
        public void ContinueWith(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            // Only one continuation is kept, so a second call replaces the first.
            this.NextAction = action;
        }

        /// <summary>
        /// Called to rise the Completed event.
        /// </summary>
        internal void OnCompleted()
        {
            // Copying the handler to a local keeps an unsubscribe between the null check and the
            // call from clearing it.
            var handler = this.Completed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

            // The continuation runs after the Completed handlers, on the thread that called
            // Update.
            if (this.NextAction != null)
            {
                this.NextAction();
            }
        }
    }
}
