/*
 * Four bullet directions, and three laser directions, one of which is Random.
 */
namespace App.Scripts.Custom.Manager.Brick.Entity
{
    public enum BulletDirection
    {
        Up,
        Down,
        Left,
        Right,
    }

    public enum LaserDirection
    {
        Horizontal,
        Vertical,
        Random,
    }
}
