/*
 * Keys for object pools of effects, projectiles, bricks and UI popups. Numbering starts at
 * FxBlockHit = 1, and each later member takes the next integer, so UIComboScore is 40. No member
 * is 0, so a default PoolId matches none of them.
 */
namespace App.Scripts.Custom.Manager.Pool
{
    public enum PoolId
    {
        /// <summary>
        /// Inserting a member in the middle shifts every later value, which breaks any integers
        /// that were stored earlier.
        /// </summary>
        FxBlockHit = 1,
        FxBlockBoom,
        FxBoardPop,
        LightningChain,
        LightningBall,
        MachineGunMuzzle,
        MachineGunHit,
        MachineGunBullet,
        FxCritical,
        FxEquip_Critical2,
        FxEquip_SizeCritical,
        FxDynamiteBrickExplosion,
        FxLightningBrickLightning,
        Missile,
        MissileMuzzle,
        MissileHit,
        UIDamageText,
        BallHit,
        BrickLaser,
        BrickLightning,
        BrickDynamite,
        BrickBullet,
        BrickBulletHit,
        BrickBulletBullet,
        BrickBallGen,
        UIBrickHealth,
        BallBomb,
        BallLightning,
        BallPenetration,
        FxDamageBoard,
        FxCriticalBoard,
        GuideLine,
        FxBallPulse,
        FxBallLaser,
        FxBallDynamite,
        FxBallDynamiteExplosion,
        FxDamage2Lightning,
        FxDamageSizeLaser,
        UIComboHit,
        UIComboScore
    }
}
