/*
 * A brick with only the base brick behaviour.
 */
namespace App.Scripts.Custom.Manager.Brick.Entity
{
    public class NormalBrick : BaseBrickEntity
    {
    }
}
