/*
 * Plain ball type that adds nothing to the shared base behaviour.
 */
namespace App.Scripts.Custom.Manager.Ball.Entity
{
    public class BallBasic : BaseBallEntity
    {
    }
}
