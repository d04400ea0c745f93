/*
 * Screen states, from Initial through the menus and game to MultiplayerSetup.
 */
namespace SaveThePrincessProject.Scenes
{
    public enum ScreenStates
    {
        Initial,
        MenuPlay,
        MenuOptions,
        MenuStore,
        InGame,
        End,
        MultiplayerSetup
    }
}
