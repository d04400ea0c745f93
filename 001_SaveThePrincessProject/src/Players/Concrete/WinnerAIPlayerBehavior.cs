/*
 * An AI player that always uses the HARD level: the base constructor receives HARD whatever
 * difficulty is passed. Construction also writes a line to the console.
 */
using System;
using SaveThePrincessProject.Scenes;
using SaveThePrincessProject.Towers;
using SaveThePrincessProject.Commons;
using SaveThePrincessProject.Managers;
using WaveEngine.Common.Math;

namespace SaveThePrincessProject.Players.Concrete
{
    class WinnerAIPlayerBehavior: BaseAIPlayerBehavior
    {
        public WinnerAIPlayerBehavior(BasePlayer player, float initialGroundHeight, float initialTowerDegree, BaseAIPlayerBehavior.AILEVEL difficulty = BaseAIPlayerBehavior.AILEVEL.MEDIUM)
            : base(player, initialGroundHeight, initialTowerDegree, BaseAIPlayerBehavior.AILEVEL.HARD)
        {
            Console.WriteLine("Winner AI");
        }
    }
}
