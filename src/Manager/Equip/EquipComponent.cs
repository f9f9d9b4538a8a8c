/*
 * Creates equipment entities from rows of the DREquip table, either awaited and standing still or
 * after a random delay and moving. The table is fetched once preloading completes, so the show
 * methods depend on that having happened first. Also picks a random equipment stat and maps stats
 * to sprites.
 */
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Entity;
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Custom.Manager.Scene;
using App.Scripts.Custom.Manager.Statistic;
using App.Scripts.Utility;
using GameFramework.DataTable;
using GameFramework.Event;
using MEC;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Utility = GameFramework.Utility;

namespace App.Scripts.Custom.Manager.Equip
{
    public class EquipComponent : GFC
    {
        /// <summary>
        /// The stats a random drop can produce, with one entry per stat and so equal odds for each.
        /// </summary>
        public static EquipStat[] EquipStats =
        {
            EquipStat.Damage,
            EquipStat.Size,
            EquipStat.Critical,
            EquipStat.Width,
            EquipStat.Accuracy
        };

        public IDataTable<DREquip> Table;

        [SerializeField]
        private Sprite[] EquipSprites;

        protected override void OnPreloadComplete()
        {
            Table = GameRoot.DataTable.GetDataTable<DREquip>();
        }

        public async Task<BaseEquipEntity> AwaitShowEquip(int index, Vector2 position)
        {
            var drEquip = Table[index];
            // Builds data with speed 0, so an equipment shown this way does not move.
            return await GameRoot.Entity.AwaitShowEquip(AcquireData(drEquip, position));
        }

        private EquipData AcquireData(DREquip entityEquip, Vector2 position)
        {
            var data = EntityData.Acquire<EquipData>();
            data.Speed = 0;
            data.EntityEquip = entityEquip;
            data.Position = position;
            data.EntityPath = entityEquip.EntityPath;
            // Resolves the entity class from the type name stored in the row.
            data.EntityType = System.Type.GetType(entityEquip.EntityType);
            return data;
        }

        public IEnumerator<float> ShowEquip(int index, Vector2 position)
        {
            var entityEquip = Table[index];
            var data = AcquireData(entityEquip, position);
            data.Speed = 1.5f;

            //延时0-0.5秒移动
            yield return Timing.WaitForSeconds((float)GameFramework.Utility.Random.GetRandomDouble() * 0.5f);
            GameRoot.Entity.ShowEquip(data);
        }

        public void ShowRandomEquip(Vector2 position)
        {
            // The stat's numeric value is used directly as the table row index.
            Timing.RunCoroutine(ShowEquip((int)GetRandomEquip(), position));
        }

        public EquipStat GetRandomEquip() => EquipStats[GameFramework.Utility.Random.GetRandom(0, EquipStats.Length)];

        /// <summary>
        /// Sprites are stored from the first stat after None, so a stat with value 3 uses
        /// EquipSprites[2].
        /// </summary>
        public Sprite GetEquipSprite(EquipStat equipStat) => equipStat == EquipStat.None ? null : EquipSprites[(int)equipStat - 1];
    }
}
