/*
 * Turns on the saver board when equipped. After the equipment's board is hit, a 10-second
 * countdown is shown, and the board is turned on again when it ends. The state is static, so every
 * instance shares one timer and one countdown.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Prop;
using App.Scripts.Custom.Manager.Timer;
using App.Scripts.Utility;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UIElements;

namespace App.Scripts.Custom.Manager.Equip.Merged
{
    public class Width2 : AEquipCallback
    {
        private static Timer.Timer timer;
        private static bool hasHit;

        private static GameObject go;

        private const float duration = 10;

        public override void OnEquip()
        {
            MonoSingleton<SaverBoard>.Instance.OnSaverBoardHit += OnSaverBoardHit;
            MonoSingleton<SaverBoard>.Instance.On(true);
        }

        private static void OnSaverBoardHit(bool isMadeByEquip)
        {
            // Hits not made by the equipment are ignored. While a countdown runs, hasHit blocks
            // further hits from starting another timer.
            if (isMadeByEquip && !hasHit)
            {
                hasHit = true;
                go = MonoSingleton<Game.UI.UIManager>.Instance.AddPropCountDown(PropEnum.SaverBoard, duration).gameObject;
                timer = Timer.Timer.Register(duration,
                    () =>
                    {
                        hasHit = false;
                        timer = null;
                        GameRoot.Pool.Despawn(go);
                        go = null;
                        MonoSingleton<SaverBoard>.Instance.On(true);
                    });
            }
        }

        public override void OnDequip()
        {
            MonoSingleton<SaverBoard>.Instance.OnSaverBoardHit -= OnSaverBoardHit;
            // Stops a running countdown and removes its display, so the callback cannot fire after
            // unequipping.
            if (timer != null)
            {
                timer.CancelUseRealTime();
                timer = null;
                hasHit = false;
                GameRoot.Pool.Despawn(go);
                go = null;
            }
        }
    }
}
