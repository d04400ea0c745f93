/*
 * Streams the decorated player to the multiplayer server. Every framesBetweenPackets frames it
 * copies the base behavior's position, rotation and tick into a reused RemotePlayerState and
 * passes it to MultiplayerServer.Instance.SendData.
 */
using System;
using WaveEngine.Common.Math;
using SaveThePrincessProject.Commons;
using SaveThePrincessProject.Multiplayer;

namespace SaveThePrincessProject.Players.Decorator
{
    class SendRemoteDecorator : PlayerDecorator
    {
        private int framesSinceLastSend = 0;
        private float syncEventDelay = 0;
        
        private RemotePlayerState playerState;
        private float currentDelta;

        protected override void Update(TimeSpan gameTime)
        {
            base.Update(gameTime);
            this.framesSinceLastSend++;
            this.currentDelta = this.baseBehavior.GetDeltaMovement(gameTime);

            
            // The counter restarts at 0 after each send, so sends are exactly framesBetweenPackets
            // frames apart.
            if (this.framesSinceLastSend >= SaveThePrincessProject.Multiplayer.MultiplayerServer.framesBetweenPackets)
            {
                this.framesSinceLastSend = 0;
                this.SendRemoteData(false);
            }
        }

        private void SendRemoteData(bool force = false)
        {
            this.playerState.Position = this.baseBehavior.Transform3D.Position;
            this.playerState.Rotation = this.baseBehavior.Transform3D.Rotation;
            this.playerState.tick = this.baseBehavior.currentTime;
            MultiplayerServer.Instance.SendData(this.playerState);
        }
    }
}
