using App.Scripts.Custom.Manager.Board;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Utility;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Prop
{
    /// <summary>
    /// Machine gun on the paddle, shown while its prop is active: fires a bullet straight up from
    /// just above the paddle every Interval seconds.
    /// </summary>
    public class MachineGun : MonoSingleton<MachineGun>
    {
        public float Interval = 0.2f;

        private float time;

        private void Awake()
        {
            m_Instance = this;
            this.Hide();
        }

        private void OnEnable()
        {
            time = 0;
        }

        private void Update()
        {
            time += Time.deltaTime;
            if (time < Interval) return;
            time -= Interval;
            Fire();
        }

        private void Fire()
        {
            if (BoardComponent.CurBoard == null) return;
            var position = BoardComponent.CurBoard.CachedTransform.position;
            // Raised 0.3 so the shot starts above the paddle rather than inside it.
            position.y += 0.3f;
            GameRoot.Pool.Spawn(PoolId.MachineGunMuzzle, position, 0.5f);
            var bullet = GameRoot.Pool.Spawn(PoolId.MachineGunBullet, position, 0)
                .GetComponent<MachineGunBullet>();
            bullet.Direction = Vector2.up;
            bullet.HitId = PoolId.MachineGunHit;
            bullet.HitRotation = Quaternion.identity;
            bullet.Shoot();
        }
    }
}
