/*
 * Builds the three kinds of player (local hero, AI opponent and remote opponent) as BasePlayer
 * instances that all start at the same position, then attaches the behavior component that drives
 * each one. The hero also gets a SendRemoteDecorator. The AI behavior is picked from the player
 * type. The remote player's behavior is handed to the MultiplayerServer singleton.
 */
namespace SaveThePrincessProject.Players
{
    using System;
    using WaveEngine.Common.Attributes;
    using WaveEngine.Common.Graphics;
    using WaveEngine.Common.Math;
    using WaveEngine.Framework;
    using WaveEngine.Framework.Graphics;
    using WaveEngine.Framework.Managers;
    using WaveEngine.Components.Graphics2D;
    using SaveThePrincessProject.Players.Concrete;
    using SaveThePrincessProject.Players.Decorator;
    using SaveThePrincessProject.Multiplayer;

    public class PlayerFactory
    {
        /// <summary>
        /// Each factory method passes one of these names to its BasePlayer.
        /// </summary>
        public static readonly String heroName = "Arturus";
        public static readonly String aiName = "Diavoulus";
        public static readonly String remotePlayerName = "Remotulus";

        public static BasePlayer CreateHeroPlayer(BasePlayer.PlayerType playerType)
        {
            Vector3 pos = new Vector3(0, 4, 10);
            // The hero is opaque red; the AI and remote players are opaque green.
            Color myColor = new Color(1f, 0f, 0f, 1f);
            BasePlayer player = new BasePlayer(heroName, myColor, pos, playerType);

            //Player Behavior
            player.Entity.AddComponent(new LocalPlayerBehavior(player, pos.Y, -40));
            // The hero gets SendRemoteDecorator alongside its local behavior. Neither the AI nor
            // the remote player gets it.
            player.Entity.AddComponent(new SendRemoteDecorator());

            return player;
        }

        public static BasePlayer CreateAIPlayer(BasePlayer.PlayerType playerType)
        {
            Vector3 pos = new Vector3(0, 4, 10);
            Color myColor = new Color(0f, 1f, 0f, 1f);
            BasePlayer player = new BasePlayer(aiName, myColor, pos, playerType);

            // A Grinch type gets an EASY chasing AI; every other type gets a MEDIUM winner AI.
            if (playerType == BasePlayer.PlayerType.Grinch)
            {
                ChaserAIPlayerBehavior playerBehavior = new ChaserAIPlayerBehavior(player, pos.Y, 40, BaseAIPlayerBehavior.AILEVEL.EASY);
                player.Entity.AddComponent(playerBehavior);
            }
            else
            {
                WinnerAIPlayerBehavior playerBehavior = new WinnerAIPlayerBehavior(player, pos.Y, 40, BaseAIPlayerBehavior.AILEVEL.MEDIUM);
                player.Entity.AddComponent(playerBehavior);
            }
            return player;
        }

        public static BasePlayer CreateRemotePlayer(BasePlayer.PlayerType playerType)
        {
            Vector3 pos = new Vector3(0, 4, 10);
            Color myColor = new Color(0f, 1f, 0f, 1f);
            BasePlayer player = new BasePlayer(remotePlayerName, myColor, pos, playerType);

            //Player Behavior
            player.Entity.AddComponent(new RemotePlayerBehavior(player, pos.Y, -40));
            // This must come after AddComponent, or FindComponent would find no
            // RemotePlayerBehavior to store on the server.
            MultiplayerServer.Instance.RemotePlayer = player.Entity.FindComponent<RemotePlayerBehavior>();

            return player;
        }
    }
}
