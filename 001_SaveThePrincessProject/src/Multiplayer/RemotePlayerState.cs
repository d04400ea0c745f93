/*
 * Serializable snapshot of a remote player: a tick value plus position and rotation vectors.
 */
using System;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Services;

namespace SaveThePrincessProject.Multiplayer
{
    [Serializable]
    public struct RemotePlayerState
    {
        public float tick;
        public Vector3 Position;
        public Vector3 Rotation;
    }
}
