/*
 * Named screens the game switches between via the static Game1.gameState.
 */
namespace Teritori
{
    public enum GameState
    {
        Menu,
        Tutorial,
        Options,
        Credits,
        Game,
        GameOver,
        ExitGame
    }
}
