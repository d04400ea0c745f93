using System;

namespace SaveThePrincessProject.Towers.Boosts
{
    /// <summary>
    /// A player's boost after a change: the type taken, how many pickups count toward it, and
    /// whether it is running.
    /// </summary>
    public class BoostChangedEventArg : EventArgs
    {
        public BoostType type;
        public int count;
        public bool isBoosting;

        public BoostChangedEventArg(BoostType type, int count, bool isBoosting)
        {
            this.type = type;
            this.count = count;
            this.isBoosting = isBoosting;
        }
    }
}
