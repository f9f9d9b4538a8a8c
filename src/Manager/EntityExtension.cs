/*
 * Wraps ShowEntity of an EntityComponent in one pair of typed methods per entity kind, and each
 * pair sends its data under the matching EntityGroup name. Every public method goes through Show.
 * The plain variants return at once and leave the task unread. The Await variants wait for the
 * task and cast the resulting logic to the base entity type of that kind. Bricks have only the
 * plain variant.
 */
using System.Threading.Tasks;
using App.Scripts.Custom.Common.Entity;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Board;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Manager.Equip;
using App.Scripts.Custom.Manager.Entity;
using App.Scripts.Custom.Manager.Prop;
using UnityGameFramework.Runtime;

namespace App.Scripts.Custom.Manager
{
    /// <summary>
    /// Shows the game's entities through GameRoot.Entity: the logic type and asset path come from
    /// the data, the data itself goes as user data, and every show gets a new serial id.
    /// </summary>
    public static class EntityExtension
    {
        /// <summary>
        /// EntityType and EntityPath are read from the data here, so they are set before the call.
        /// The same object then travels as user data, which BaseEntity.OnShow uses to place the
        /// entity.
        /// </summary>
        private static Task<EntityLogic> Show(EntityComponent entityComponent, EntityData data, string group)
        {
            return entityComponent.ShowEntity(EntitySerialId.Next(), data.EntityType, data.EntityPath, group, data);
        }

        public static void ShowBall(this EntityComponent entityComponent, BallData data)
        {
            Show(entityComponent, data, EntityGroup.Ball);
        }

        /// <summary>
        /// The cast throws InvalidCastException if the logic shown for the data's EntityType does
        /// not derive from BaseBallEntity. The other Await methods do the same with their own base
        /// types.
        /// </summary>
        public static async Task<BaseBallEntity> AwaitShowBall(this EntityComponent entityComponent, BallData data)
        {
            return (BaseBallEntity) await Show(entityComponent, data, EntityGroup.Ball);
        }

        public static void ShowBoard(this EntityComponent entityComponent, BoardData data)
        {
            Show(entityComponent, data, EntityGroup.Board);
        }

        public static async Task<BaseBoardEntity> AwaitShowBoard(this EntityComponent entityComponent, BoardData data)
        {
            return (BaseBoardEntity) await Show(entityComponent, data, EntityGroup.Board);
        }

        public static void ShowBrick(this EntityComponent entityComponent, BrickData data)
        {
            Show(entityComponent, data, EntityGroup.Brick);
        }

        public static void ShowProp(this EntityComponent entityComponent, PropData data)
        {
            Show(entityComponent, data, EntityGroup.Prop);
        }

        public static async Task<BasePropEntity> AwaitShowProp(this EntityComponent entityComponent, PropData data)
        {
            return (BasePropEntity) await Show(entityComponent, data, EntityGroup.Prop);
        }

        public static void ShowEquip(this EntityComponent entityComponent, EquipData data)
        {
            Show(entityComponent, data, EntityGroup.Equip);
        }

        public static async Task<BaseEquipEntity> AwaitShowEquip(this EntityComponent entityComponent, EquipData data)
        {
            return (BaseEquipEntity) await Show(entityComponent, data, EntityGroup.Equip);
        }
    }
}
