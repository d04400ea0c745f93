using System;
using WaveEngine.Common.Math;
using SaveThePrincessProject.Commons;
using SaveThePrincessProject.Multiplayer;

namespace SaveThePrincessProject.Players
{
    /// <summary>
    /// Component that moves a player to the states a remote device sends: its height is the
    /// latest height received, and it turns toward the latest angle around the tower.
    /// </summary>
    public class RemotePlayerBehavior : BasePlayerBehavior, MultiplayerServer.RemotePlayerInterface
    {
        private RemotePlayerState target;

        public RemotePlayerBehavior(BasePlayer player, float initialGroundHeight, float initialTowerDegree)
            : base(player, initialGroundHeight, initialTowerDegree)
        {
            float rad = MathHelper.ToRadians(initialTowerDegree);
            this.target.Position = new Vector3((float)Math.Sin(rad), initialGroundHeight, (float)Math.Cos(rad));
        }

        /// <summary>
        /// Keeps the latest state received.
        /// </summary>
        public void UpdateTargets(RemotePlayerState pd)
        {
            this.target = pd;
        }

        public override float GetPlayerHeight(TimeSpan gameTime)
        {
            return this.target.Position.Y;
        }

        /// <summary>
        /// The whole turn to the received angle, which positions give as X = sin, Z = cos.
        /// </summary>
        public override float GetDeltaMovement(TimeSpan gameTime)
        {
            float targetDegree = (float)(Math.Atan2(this.target.Position.X, this.target.Position.Z) * 180 / Math.PI);
            return MathUtils.SignedAngleTo(this.towerDegree, targetDegree);
        }
    }
}
