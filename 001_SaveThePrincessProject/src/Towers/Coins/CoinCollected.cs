/*
 * Handler signature for coin collection, taking a sender and CoinCollectedArgs.
 */
using SaveThePrincessProject.Towers.Ledges;
using SaveThePrincessProject.Towers;

namespace SaveThePrincessProject.Towers.Coins
{
    public delegate void CoinCollected(object sender, CoinCollectedArgs e);
}
