/*
 * Plays back another player's recorded run. The constructor asks PhantomManager for the record
 * with the given ID and keeps its list of states when the callback arrives, so waypoints is null
 * until then. Height and input movement are always 0.
 */
using System;
using System.Collections.Generic;
using WaveEngine.Framework;
using WaveEngine.Framework.Services;
using WaveEngine.Common.Math;
using SaveThePrincessProject.Multiplayer;
using SaveThePrincessProject.Managers;
using SaveThePrincessProject.Towers;

namespace SaveThePrincessProject.Players.Concrete
{
    public class PhantomPlayerBehavior: BasePlayerBehavior
    {
        private List<RemotePlayerState> waypoints;

        public PhantomPlayerBehavior(string phantomID, BasePlayer player, float initialGroundHeight, float initialTowerDegree)
            : base(player, initialGroundHeight, initialTowerDegree)
        {
            this.waypoints = null;
            PhantomManager.Instance.GetRecord(phantomID, data=>
            {
                this.waypoints = data.waypoints;
            });
        }

        public override float GetPlayerHeight(TimeSpan gameTime)
        {
            return 0f;
        }
        public override float GetDeltaMovement(TimeSpan gameTime)
        {
            return 0f;
        }
    }
}
