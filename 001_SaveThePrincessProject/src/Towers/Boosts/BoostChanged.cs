/*
 * Event handler signature taking a sender and a BoostChangedEventArg.
 */
using SaveThePrincessProject.Towers;
using SaveThePrincessProject.Towers.Coins;

namespace SaveThePrincessProject.Towers.Boosts
{
    public delegate void BoostChanged(object sender, BoostChangedEventArg e);
}
