/*
 * Moves a camera in equal per-update steps from a start position and look-at to a target pair,
 * then stops and raises completed. The path is split into camera_step equal increments, computed
 * up front. Reset snaps the camera back to the start, and setting Activated to true calls Reset,
 * so each run begins at the start. SetNewPosition replaces the path and leaves the behavior
 * inactive, so Activated must be set afterwards to run the move.
 */
namespace SaveThePrincessProject.Cameras
{
    using System;
    using WaveEngine.Common.Math;
    using WaveEngine.Framework;
    using WaveEngine.Framework.Graphics;

    public class MoveToBehavior : Behavior
    {
        [RequiredComponent]
        public Camera camera;

        private Vector3 InitialPosition;
        private Vector3 InitialLookAt;
        private Vector3 finalPosition;
        private Vector3 finalLookAt;
        private Vector3 incrementPosition;
        private Vector3 incrementLookAt;

        private Vector3 distance;
        private bool activated;
        private bool positionCompleted;
        private bool lookAtCompleted;

        public event EventHandler completed;

        public bool Activated
        {
            get
            {
                return this.activated;
            }

            set
            {
                this.activated = value;

                if (this.activated)
                {
                    this.Reset();
                }
            }
        }

        public MoveToBehavior(Vector3 initialPosition, Vector3 initialLookAt, Vector3 finalPosition, Vector3 finalLookAt, float camera_step)
            : base("PathBehavior")
        {
            this.InitialPosition = initialPosition;
            this.InitialLookAt = initialLookAt;
            this.finalPosition = finalPosition;
            this.finalLookAt = finalLookAt;
            
            // For example, a start of (0,0,0), an end of (10,0,0) and camera_step 5 give an
            // increment of (2,0,0), which arrives in about five updates.
            this.incrementPosition = (finalPosition - initialPosition) / camera_step;
            this.incrementLookAt = (finalLookAt - this.InitialLookAt) / camera_step;

            this.activated = false;
        }

        protected override void ResolveDependencies()
        {
            base.ResolveDependencies();

            // Once the camera component is resolved, Reset places it at the start point straight
            // away.
            this.Reset();
        }

        /// <summary>
        /// New position
        /// </summary>
        public void SetNewPosition(Vector3 finalPosition, Vector3 finalLookAt, float camera_step)
        {
            // This short form starts the path from wherever the camera currently sits.
            this.SetNewPosition(this.camera.Position, this.camera.LookAt, finalPosition, finalLookAt, camera_step);
        }

        /// <summary>
        /// Complete form, start form new position
        /// </summary>
        public void SetNewPosition(Vector3 initialPosition, Vector3 initialLookAt, Vector3 finalPosition, Vector3 finalLookAt, float camera_step)
        {
            this.InitialPosition = initialPosition;
            this.InitialLookAt = initialLookAt;
            this.finalPosition = finalPosition;
            this.finalLookAt = finalLookAt;

            this.incrementPosition = (finalPosition - initialPosition) / camera_step;
            this.incrementLookAt = (finalLookAt - this.InitialLookAt) / camera_step;

            this.activated = false;

            this.Reset();
        }

        public void Reset()
        {
            // Before dependencies resolve, camera is still null, so Reset can only clear the
            // completion flags at that point.
            if (this.camera != null)
            {
                this.camera.Position = this.InitialPosition;
                this.camera.LookAt = this.InitialLookAt;
            }

            this.positionCompleted = false;
            this.lookAtCompleted = false;
        }

        protected override void Update(TimeSpan gameTime)
        {
            if (!this.activated)
            {
                return;
            }

            this.distance = this.finalPosition - this.camera.Position;

            // The check compares squared length, so the position counts as arrived once it is
            // within about 0.707 units of the target, since the square root of 0.5 is about 0.707.
            if (this.distance.LengthSquared() > 0.5f)
            {
                this.camera.Position += this.incrementPosition;
            }
            else
            {
                this.positionCompleted = true;
            }

            this.distance = this.finalLookAt - this.camera.LookAt;
 
            if (this.distance.LengthSquared() > 0.5f)
            {
                this.camera.LookAt += this.incrementLookAt;
            }
            else
            {
                this.lookAtCompleted = true;
            }

            // Position and look-at finish independently. Each flag stays set until Reset, so the
            // event fires when the slower of the two arrives.
            if (this.positionCompleted && this.lookAtCompleted)
            {
                // Clearing activated first means the event fires once per run. It is raised with
                // null event args.
                this.activated = false;
                if (this.completed != null)
                {
                    this.completed(this, null);
                }
            }
        }
    }
}
