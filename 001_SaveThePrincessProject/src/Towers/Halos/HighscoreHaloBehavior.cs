/*
 * When the best-score halo is reached, confetti bursts from both bottom corners of the virtual
 * screen, 100 units in from each side. The music is turned down to 0.1 for 1.8 s while a
 * congratulation sound plays. The halo then sets destroyed at once, so the next Update hides it
 * before any Explosion growth runs.
 */
using System;
using WaveEngine.Common.Math;
using SaveThePrincessProject.Scenes.Entities;
using WaveEngine.Framework.Services;

namespace SaveThePrincessProject.Towers.Halos
{
    public class HighscoreHaloBehavior : HaloBehavior
    {
        Confetti confettiLeft;
        Confetti confettiRight;

        public HighscoreHaloBehavior()
            :base(amplitude: 0.5f, velocity: 3.0f)
        {
        }

        public override void HaloReached()
        {
            base.HaloReached();

            float virtualWidth = WaveServices.ViewportManager.VirtualWidth;
            float virtualHeight = WaveServices.ViewportManager.VirtualHeight;
            confettiLeft = new Confetti(new Vector2(100, virtualHeight), "confetti.wpk");
            this.EntityManager.Add(confettiLeft);
            confettiRight = new Confetti(new Vector2(virtualWidth - 100, virtualHeight), "confetti.wpk");
            this.EntityManager.Add(confettiRight);

            confettiLeft.Launch();
            confettiRight.Launch();

            // This ducks the music while the congratulation sound plays, then a one-shot timer
            // sets the volume back to full.
            WaveServices.MusicPlayer.Volume = 0.1f;
            WaveServices.TimerFactory.CreateTimer("hiscore-restore-music-volume", TimeSpan.FromSeconds(1.8), () => WaveServices.MusicPlayer.Volume = 1f, false);
            Managers.SoundsManager.Instance.PlaySound(Managers.SOUNDS.Congratulation);

            this.destroyed = true;
        }
    }
}
