/*
 * Fakes a network link. Each state sent while a remote player exists reaches DispatchPlayerData
 * after a one-shot timer of 200 ms plus a random 0 to 49 ms, for example 237 ms.
 */
using System;
using WaveEngine.Framework.Services;

namespace SaveThePrincessProject.Multiplayer
{
	public class MultiplayerMockupServer : MultiplayerServer
	{
		public static readonly int LAG = 200;
		public static readonly int LAG_VARIANCE = 50;

		private int tick;
		private int timers;

		public MultiplayerMockupServer ()
		{
			this.tick = 0;
		}

		public void FakeSendData(RemotePlayerState ps) {
			if (RemotePlayer != null) {
				this.tick++;

				if (LAG == 0) {
					DispatchPlayerData(ps);
					return;
				}

				int variance = WaveServices.Random.Next(LAG_VARIANCE);
				var lag = System.TimeSpan.FromMilliseconds(LAG + variance);

				timers++;
				// The counter keeps timer names unique, so pending dispatches do not clash.
				WaveServices.TimerFactory.CreateTimer("dispatch_net" + timers.ToString(),
					lag, () => {
						DispatchPlayerData(ps);
					}, false
				);
			}
		}
		public override void SendData (RemotePlayerState ps)
		{
			FakeSendData (ps);
		}
	}
}
