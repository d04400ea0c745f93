/*
 * Each frame, eases the camera toward a point on a circle around the tower. The point sits at the
 * player's angle around the tower and at a height taken from the player's behavior. The player
 * comes in through the constructor, and its BasePlayerBehavior is looked up when dependencies
 * resolve. That behavior supplies towerDegree and cameraHeight, which Update reads every frame.
 * Nothing moves until Activated is set to true.
 */
namespace SaveThePrincessProject.Cameras
{
    using System;
    using WaveEngine.Common.Math;
    using WaveEngine.Components.Cameras;
    using WaveEngine.Framework;
    using WaveEngine.Framework.Graphics;
    using SaveThePrincessProject.Players;
    using SaveThePrincessProject.Towers;

    public class FollowingBehavior : Behavior
    {
        private const float cameraOffsetXZ = 40f;
        private const float cameraOffsetY = 10f;
        private const float cameraPositionStep = 10f;
        private const float cameraLookatStep = 10f;

        private SaveThePrincessProject.Players.BasePlayer player;
        private BasePlayerBehavior playerBehavior;
        private Vector3 idealPosition = Vector3.Zero;
        private Vector3 distance = Vector3.Zero;

        [RequiredComponent]
        public Camera Camera;

        private bool activated;
        public bool Activated
        {
            get => this.activated;
            set => this.activated = value;
        }

        public FollowingBehavior(ref SaveThePrincessProject.Players.BasePlayer player) : base("followingBehavior")
        {
            this.player = player;
            this.activated = false;
        }

        protected override void ResolveDependencies()
        {
            base.ResolveDependencies();
            // The player's entity is expected to carry a BasePlayerBehavior, because Update reads
            // it every frame without any check.
            this.playerBehavior = this.player.Entity.FindComponentOfType<BasePlayerBehavior>();
        }

        protected override void Update(TimeSpan gameTime)
        {
            if (!this.activated)
            {
                // Silence
                return;
            }

            // X and Z trace a circle of radius Segment.radio plus 40. For example, at towerDegree
            // 90 the sine is 1 and the cosine is 0, so X is the full radius and Z is 0. Degree 0
            // therefore lies on the positive Z axis.
            var positionX = (float)Math.Sin(MathHelper.ToRadians(this.playerBehavior.towerDegree))
                                     * (Segment.radio + cameraOffsetXZ);
            var positionZ = (float)Math.Cos(MathHelper.ToRadians(this.playerBehavior.towerDegree))
                                     * (Segment.radio + cameraOffsetXZ);
            var positionY = cameraOffsetY + this.playerBehavior.cameraHeight;

            this.idealPosition.X = positionX;
            this.idealPosition.Y = positionY;
            this.idealPosition.Z = positionZ;
            // The camera moves one tenth of the remaining gap per update, so it approaches quickly
            // at first and slows as it closes in. The step ignores gameTime, so the easing speed
            // depends on how often Update runs.
            this.distance = this.idealPosition - this.Camera.Position;
            this.Camera.Position += this.distance / cameraPositionStep;
            // Only the look-at height follows the vertical gap, so the camera tilts with height
            // changes but its horizontal aim is left alone.
            this.Camera.LookAt.Y += this.distance.Y / cameraLookatStep;
        }
    }
}
