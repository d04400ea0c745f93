/*
 * Loads every sound effect and music track once into arrays indexed by the SOUNDS and MUSICS
 * enums, and plays them through the engine's sound and music players. Sounds are registered with a
 * sound bank without being loaded up front, while music entries only hold their file info.
 * Ducking, muting and pausing are applied directly to the engine players. The ducking restore uses
 * a named timer, so overlapping calls share one restore.
 */
using WaveEngine.Common;
using WaveEngine.Common.Media;
using WaveEngine.Framework.Sound;
using WaveEngine.Framework.Services;
using WaveEngine.Framework.Managers;
using WaveEngine.Common.Graphics;
using System;

namespace SaveThePrincessProject.Managers {
    public class SoundsManager {
        private static SoundsManager instance;

        /// <summary>
        /// The sounds registered with the running game's sound player. A relaunched activity has a
        /// new player, so they are loaded and registered again.
        /// </summary>
        public static SoundsManager Instance {
            get {
                if (instance == null || instance.player != WaveServices.SoundPlayer) {
                    instance = new SoundsManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Captured when the instance is created, so Instance can compare it with the current
        /// player to detect a new one.
        /// </summary>
        private SoundPlayer player = WaveServices.SoundPlayer;

        private const string path = "Content/Sounds/";

        private float defaultVolume = 1;
        private SoundInfo[] sounds;
        private SoundBank soundsBank;
        private MusicInfo[] musics;

        private SoundsManager() {
            this.soundsBank = new SoundBank();
            // At most 10 sounds from this bank play at once.
            this.soundsBank.MaxConcurrentSounds = 10;
            WaveServices.SoundPlayer.RegisterSoundBank(this.soundsBank);

            //load sounds
            this.sounds = new SoundInfo[(int)SOUNDS.LAST];
            // The MUSICS.None slot stays null, so PlayMusic skips it.
            this.musics = new MusicInfo[(int)MUSICS.LAST];

			string extension = ".wpk";

            //foots
            for (int i = 1; i <= 13; i++) {
                string file = path + "jump_foot" + i + extension;
				LoadSound((SOUNDS)(i-1), file);
            }
			LoadSound(SOUNDS.Jump_Wood, path + "jump_wood" + extension);
			LoadSound(SOUNDS.Jump_Dirt, path + "jump_dirt" + extension);
			LoadSound(SOUNDS.Jump_Shoe, path + "jump_shoe" + extension);
			//Coins
			for (int i = 0; i < 5; i++) {
				string file = path + "coin" + (i + 1) + extension;
				// Coin1 and the next four members must be consecutive, since coin3.wpk goes to
				// Coin1 + 2.
				LoadSound((SOUNDS)((int)SOUNDS.Coin1 + i), file);
			}
            LoadSound(SOUNDS.Coin_Combo, path + "coin_combo" + extension);

            LoadSound(SOUNDS.Falling, path + "falling" + extension);
            LoadSound(SOUNDS.EvilGuy, path + "evil_guy" + extension);
            LoadSound(SOUNDS.Broken, path + "broken" + extension);
            LoadSound(SOUNDS.Power, path + "power" + extension);
            LoadSound(SOUNDS.Punch, path + "punch" + extension);
            LoadSound(SOUNDS.IceImpact, path + "ice_impact" + extension);
            LoadSound(SOUNDS.Splash, path + "splash" + extension);
            LoadSound(SOUNDS.Congratulation, path + "break_record" + extension);
            LoadSound(SOUNDS.Positive_Sound_1, path + "positive_sound_1" + extension);
            LoadSound(SOUNDS.ReadyGo, path + "ready_steady_go" + extension);
            LoadSound(SOUNDS.Teleport, path + "teleport" + extension);
            LoadSound(SOUNDS.Yahoo, path + "yahoo" + extension);
            LoadSound(SOUNDS.Warning, path + "warning" + extension);
            LoadSound(SOUNDS.Bells, path + "bells" + extension);

            LoadSound(SOUNDS.Blablabla, path + "blablabla" + extension);
			LoadSound(SOUNDS.Grinch_Jump, path + "grinch_jump" + extension);

			//load musics
			LoadMusic(MUSICS.MainLoop, path+"main_loop.mp3");
            LoadMusic(MUSICS.MenuLoop, path + "menu_loop.mp3");
        }

		public SoundInstance PlaySound(SOUNDS sound)
		{
            return PlaySound(sound, this.defaultVolume);
		}

        public SoundInstance PlaySound(SOUNDS sound, float volume)
		{
            int soundPos = (int)sound;

            // Out-of-range values such as LAST, and slots that were never loaded, return null
            // instead of playing.
            if (soundPos >= 0 && soundPos < this.sounds.Length && this.sounds[soundPos] != null) {
                return WaveServices.SoundPlayer.Play(this.sounds[soundPos], volume);
			}

            return null;
        }

		/// <summary>
		/// While music is audible, it drops to a quarter of its volume. The old timer is removed
		/// before a new one is created, so a second call restarts the countdown and full volume
		/// returns time seconds after the latest call. When music is muted, only the sound plays.
		/// </summary>
		public SoundInstance PlaySoundWithoutMusic(SOUNDS sound, float time) {
			//play sound with music at lower volume
			if (!WaveServices.MusicPlayer.IsMuted) {
                WaveServices.MusicPlayer.Volume = 0.25f;

				WaveServices.TimerFactory.RemoveTimer("restore-music-volume");

				WaveServices.TimerFactory.CreateTimer("restore-music-volume", TimeSpan.FromSeconds(time), () => {
                    WaveServices.MusicPlayer.Volume = 1f;
				}, false);
			}

            return PlaySound(sound);
		}

        public SoundInstance PlaySoundWithoutMusic(SOUNDS sound) {
            return PlaySoundWithoutMusic(sound, 1.5f);
        }

        public void PlayMusic(MUSICS music)
		{
			MusicPlayer player = WaveServices.MusicPlayer;
			int musicPos = (int)music;
			// A track is started and set to loop only when the music player is not muted;
			// otherwise the call does nothing.
			if (musicPos >= 0 && musicPos < this.musics.Length && this.musics[musicPos] != null) {
				if (!player.IsMuted) {
					player.Play(this.musics[musicPos]);
					player.IsRepeat = true;
				}
			}
		}

        /// <summary>
        /// Flips the mute state, sets the volume to match and restarts the given track when
        /// unmuting. Returns true when music is now muted.
        /// </summary>
        public bool ToggleMusic(MUSICS resume)
		{
			MusicPlayer player = WaveServices.MusicPlayer;
			bool isMuted = !player.IsMuted;
			player.Volume = isMuted ? 0 : 1;
			player.IsMuted = isMuted;

			if (!isMuted) {
                PlayMusic(resume);
			}

            return isMuted;
		}

        public void ToggleSound() {
            var soundPlayer = WaveServices.SoundPlayer;
            // Pausing and unpausing both stop every sound that is already playing.
            soundPlayer.IsPaused = !soundPlayer.IsPaused;
            soundPlayer.StopAllSounds();
        }

        private void LoadSound(SOUNDS sound, string file)
		{
			int soundPos = (int)sound;
            this.sounds[soundPos] = new SoundInfo(file);
            // Registers the sound with the bank without loading it now.
            this.soundsBank.AddWithoutLoad(this.sounds[soundPos]);
		}

		private void LoadMusic(MUSICS music, string file)
		{
			int musicPos = (int)music;
            this.musics[musicPos] = new MusicInfo(file);
		}
    }
}
