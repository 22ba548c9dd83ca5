/*
 * Two state sets: one tracks a player's ship lifecycle, the other overall game flow.
 */
namespace MitaNex.SpaceShooter
{
    public enum PlayerState { None = 0, Playing, Exploding, Respawning, BeingCaptured, Captured, BeingRescued, DoublingUp }

    public enum GameState { None = 0, SplashScreen, Instructions, Starting, Playing, BetweenWaves, CutScene, Paused, GameOver }
}
