using System;
using System.Collections.Generic;
using WaveEngine.Framework;
using WaveEngine.Framework.Services;
using WaveEngine.Common.Math;
using SaveThePrincessProject.Multiplayer;
using SaveThePrincessProject.Managers;
using SaveThePrincessProject.Towers;
using SaveThePrincessProject.Commons;

namespace SaveThePrincessProject.Players.Concrete
{
    /// <summary>
    /// Ghost of a recorded run. waypoints stays null until PhantomManager's callback supplies them;
    /// until then, and before the first waypoint's time, the ghost stays where it starts.
    /// </summary>
    public class PhantomPlayerBehavior: BasePlayerBehavior
    {
        private List<RemotePlayerState> waypoints;

        public PhantomPlayerBehavior(string phantomID, BasePlayer player, float initialGroundHeight, float initialTowerDegree)
            : base(player, initialGroundHeight, initialTowerDegree)
        {
            this.waypoints = null;
            // The callback may run after the constructor returns, so readers of waypoints must
            // allow null.
            PhantomManager.Instance.GetRecord(phantomID, data=>
            {
                this.waypoints = data.waypoints;
            });
        }

        public override float GetPlayerHeight(TimeSpan gameTime)
        {
            RemotePlayerState? waypoint = this.GetWaypoint();
            return waypoint.HasValue ? waypoint.Value.Position.Y : this.initialGroundHeight;
        }
        public override float GetDeltaMovement(TimeSpan gameTime)
        {
            RemotePlayerState? waypoint = this.GetWaypoint();
            if (!waypoint.HasValue)
            {
                return 0f;
            }

            // Positions lie on the ring at X = sin, Z = cos of the angle around the tower.
            float degree = (float)(Math.Atan2(waypoint.Value.Position.X, waypoint.Value.Position.Z) * 180 / Math.PI);
            return MathUtils.SignedAngleTo(this.towerDegree, degree);
        }

        /// <summary>
        /// The last waypoint recorded at or before the current time of the run, if any.
        /// </summary>
        private RemotePlayerState? GetWaypoint()
        {
            RemotePlayerState? waypoint = null;
            List<RemotePlayerState> recorded = this.waypoints;
            if (recorded != null)
            {
                foreach (RemotePlayerState state in recorded)
                {
                    if (state.tick <= this.currentTime)
                    {
                        waypoint = state;
                    }
                }
            }

            return waypoint;
        }
    }
}
