#region Using Statements
using System;
using System.Threading;
using System.Collections.Generic;
using WaveEngine.Common;
using WaveEngine.Common.System;
#endregion

namespace WaveEngine.Framework.Services
{
    /// <summary>
    /// TaskScheduler class.
    /// </summary>
    public sealed class TaskScheduler : UpdatableService
    {
        /// <summary>
        /// List of pending tasks.
        /// </summary>
        private List<Task> pendingTasks;

        /// <summary>
        /// The system.
        /// </summary>
        private ISystem system;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskScheduler" /> class.
        /// </summary>
        /// <param name="system">The system.</param>
        internal TaskScheduler(ISystem system)
        {
            this.system = system;
            this.pendingTasks = new List<Task>();
        }

        /// <summary>
        /// Creates a task to made a job without an interval time.
        /// </summary>
        /// <param name="action">The action of the task.</param>
        /// <returns>The task.</returns>
        public Task CreateTask(Action action)
        {
            // With a zero interval, the task finishes on the first Update with a positive frame
            // time after its action has returned.
            Task task = new Task(TimeSpan.Zero, action);
            this.pendingTasks.Add(task);
            // The action runs on a thread pool thread. While it runs the state is Running, so
            // Update will not finish the task early.
            ThreadPool.QueueUserWorkItem(this.DoWork, task);
            return task;
        }

        /// <summary>
        /// Creates a task to made a job in an interval of time.
        /// </summary>
        /// <param name="minInterval">The minimum interval time to execute the task's action.</param>
        /// <param name="action">The action of the task.</param>
        /// <returns>The task.</returns>
        public Task CreateTask(TimeSpan minInterval, Action action)
        {
            Task task = new Task(minInterval, action);
            lock (this.pendingTasks)
            {
                this.pendingTasks.Add(task);
                // The action runs synchronously on the caller's thread while the list is locked.
                // Completed then waits until minInterval of game time has passed since creation.
                this.DoWork(task);
            }

            return task;
        }

        /// <summary>
        /// The frame update method for this service.
        /// </summary>
        /// <param name="gameTime">The current game time.</param>
        public override void Update(TimeSpan gameTime)
        {
            for (int i = 0; i < this.pendingTasks.Count; i++)
            {
                Task task = this.pendingTasks[i];
                // Time decreases in every state, so the interval counts from creation, not from
                // the end of the action. With minInterval 2s and an action that ends after 0.5s,
                // Completed fires at about 2s.
                task.Time -= gameTime;
                if (task.Time < TimeSpan.Zero && task.TaskState == TaskState.Waiting)
                {
                    // The task is marked Finished and removed before OnCompleted, so a handler
                    // that creates tasks appends them to the list, and the loop reaches them later
                    // in the same pass.
                    task.TaskState = TaskState.Finished;
                    this.pendingTasks.Remove(task);
                    // Removing the task shifts the next task into index i, so i is stepped back to
                    // visit it.
                    i--;
                    task.OnCompleted();
                }
                else if (task.TaskState == TaskState.Aborted)
                {
                    // Aborted tasks are dropped without raising Completed.
                    this.pendingTasks.Remove(task);
                    i--;
                }
            }
        }

        /// <summary>
        /// Initializes the timer service.
        /// </summary>
        protected override void Initialize()
        {
        }

        /// <summary>
        /// Executes the task's action.
        /// </summary>
        /// <param name="o">The task to do.</param>
        private void DoWork(object o)
        {
            Task task = o as Task;
            task.TaskState = TaskState.Running;
            // BeginTask and EndTask bracket the action on whichever thread runs it.
            this.system.BeginTask();
            task.Action();
            this.system.EndTask();
            // Waiting tells Update that the action has returned and the task may now finish.
            task.TaskState = TaskState.Waiting;
        }
    }
}
