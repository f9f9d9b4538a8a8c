/*
 * Prop kinds; None is 0, and the rest count up to PenetrationBall = 8.
 */
namespace App.Scripts.Custom.Manager.Prop
{
    public enum PropEnum
    {
        None,

        BombBall,
        LaserBoard,
        StickyBoard,
        SplitBall,

        LightningChain,
        MachineGun,

        SaverBoard,

        PenetrationBall
    }
}
