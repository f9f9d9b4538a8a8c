/*
 * Marks whether a level is the current one, completed, or unlocked.
 */
using SRF;

namespace App.Scripts.Custom.Manager.Level
{
    public enum LevelState
    {
        Current,
        Complete,
        Unlock,
    }
}
