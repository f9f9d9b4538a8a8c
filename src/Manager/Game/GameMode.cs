/*
 * Selects between the level mode and the infinite mode of play.
 */
namespace App.Scripts.Custom.Manager.Game
{
    public enum GameMode
    {
        LevelMode,
        InfiniteMode,
    }
}
