/*
 * Records the decorated player's run for later playback as a phantom. Every framesBetweenPackets
 * frames, Update samples the base behavior's tick, position and rotation into states, but only
 * while the scene is InGame. When the scene switches to End, the list is sent through
 * PhantomManager under PhantomID on a new thread, so the scene's state-change handler returns
 * without waiting for the send.
 */
using System;
using System.Collections.Generic;
using WaveEngine.Common.Math;
using SaveThePrincessProject.Commons;
using SaveThePrincessProject.Multiplayer;
using SaveThePrincessProject.Managers;
using System.Threading;
using SaveThePrincessProject.Scenes;

namespace SaveThePrincessProject.Players.Decorator
{
    class PhantomRecordDecorator :PlayerDecorator
    {
        public string PhantomID { get; set; }
        
        private int framesSinceLastSend = 0;
        private float currentDelta;

        private List<RemotePlayerState> states;

        private BaseScene scene;

        public PhantomRecordDecorator(string phantomID)
        {
            this.states = new List<RemotePlayerState>();
            this.PhantomID = phantomID;
        }

        protected override void ResolveDependencies()
        {
            base.ResolveDependencies();

            this.scene = this.Owner.Scene as BaseScene;
            // This subscription is what triggers the send. It requires the owner's scene to be a
            // BaseScene.
            this.scene.ScreenStateChangedEvent += this.scene_ScreenStateChangedEvent;
        }

        public void scene_ScreenStateChangedEvent(ScreenStates oldState, ScreenStates newState, BaseScene scene)
        {
            if (newState == ScreenStates.End)
            {
                // Once the state is End, RecordData no longer appends, so the thread sends a list
                // that has stopped growing.
                Thread t = new Thread(this.SendRecord);
                t.Start();
            }
        }

        protected override void Update(TimeSpan gameTime)
        {
            base.Update(gameTime);
            this.framesSinceLastSend++;
            this.currentDelta = this.baseBehavior.GetDeltaMovement(gameTime);

            
            // For example, with framesBetweenPackets at 3, frames 3, 6, 9 and so on each record
            // one sample.
            if (this.framesSinceLastSend >= SaveThePrincessProject.Multiplayer.MultiplayerServer.framesBetweenPackets)
            {
                this.framesSinceLastSend = 0;
                this.RecordData();
            }
        }

        private void RecordData()
        {
            if (this.scene.state == ScreenStates.InGame)
            {
                RemotePlayerState state;
                state.tick = this.baseBehavior.currentTime;
                state.Position = this.baseBehavior.Transform3D.Position;
                state.Rotation = this.baseBehavior.Transform3D.Rotation;
                this.states.Add(state);
            }
        }

        public void SendRecord()
        {
            PhantomManager.Instance.SendRecord(this.PhantomID, 0, this.states);
        }
    }
}
