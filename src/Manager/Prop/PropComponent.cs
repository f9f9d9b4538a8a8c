/*
 * Creates prop entities from the DRProp table. A row becomes pooled PropData carrying its entity
 * path and resolved type. It is then either shown after a short random delay at speed 1.5, or
 * awaited directly at speed 0. Random props come from a fixed list of eight kinds, and sprites are
 * looked up by enum value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Utility;
using GameFramework.DataTable;
using MEC;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Prop
{
    public class PropComponent : GFC {
        public static readonly PropEnum[] PropEnums = new[] 
            {PropEnum.BombBall, PropEnum.LaserBoard, PropEnum.StickyBoard, PropEnum.SplitBall, PropEnum.LightningChain
                , PropEnum.MachineGun, PropEnum.SaverBoard, PropEnum.PenetrationBall};
        
        public IDataTable<DRProp> Table;
        
        [SerializeField]
        private Sprite[] PropSprites;

        protected override void OnPreloadComplete() {
            Table = GameRoot.DataTable.GetDataTable<DRProp>();
        }

        public IEnumerator<float> ShowProp(int index, Vector2 position) {
            // The table is indexed by the same int as the PropEnum, since ShowRandomProp passes
            // the enum cast to int.
            var prop = Table[index];
            var data = AcquireData(prop, position);
            // Overrides the speed of 0 set by AcquireData.
            data.Speed = 1.5f;
            // Waits GetRandomDouble times 0.5 seconds before showing.
            yield return Timing.WaitForSeconds((float) (GameFramework.Utility.Random.GetRandomDouble() * 0.5));
            GameRoot.Entity.ShowProp(data);
        }

        public async Task<BasePropEntity> AwaitShowProp(int index, Vector2 position) {
            var prop = Table[index];
            return await GameRoot.Entity.AwaitShowProp(AcquireData(prop, position));
        }
        
        private PropData AcquireData(DRProp entityProp, Vector2 position) {
            var data = EntityData.Acquire<PropData>();
            data.Speed = 0;
            data.EntityProp = entityProp;
            data.Position = position;
            data.EntityPath = entityProp.EntityPath;
            // Type.GetType returns null when the stored type name cannot be resolved.
            data.EntityType = System.Type.GetType(entityProp.EntityType);
            return data;
        }

        public void ShowRandomProp(Vector2 position)
        {
            Timing.RunCoroutine(ShowProp((int)GetRandomProp(), position));
        }
        
        public PropEnum GetRandomProp()
        {
            return PropEnums[GameFramework.Utility.Random.GetRandom(0, PropEnums.Length)];
        }
        
        public Sprite GetPropSprite(PropEnum prop) {
            if (prop == PropEnum.None)
                return null;
            // Sprites are ordered by enum value starting at 1, so a prop whose value is 1 uses
            // PropSprites[0].
            return PropSprites[(int)prop - 1];
        }
    }

}
