/*
 * Holds the spawn settings of one brick (table row, hp, index, shape, type, extra byte, animation,
 * equip and prop), filled by BrickComponent after taking an instance from EntityData.Acquire.
 */
using System;
using UnityEngine;
using App.Scripts.Custom.Manager.Level;
using App.Scripts.Custom.Manager.Prop;
using App.Scripts.Custom.Manager.Statistic;

namespace App.Scripts.Custom.Manager.Brick
{
	[Serializable]
	public class BrickData : EntityData
	{
		public DRBrick EntityBrick { get; set; }

		public BrickAnim BrickAnim;

		public int Index;
		public int MaxHp;

		public bool IsDead;
		public bool IsAnim;

		public bool UseTweenShow;

		public byte ExtraData;

		public BrickType  BrickType;
		public BrickShape BrickShape;

		public EquipStat Equip;
		public PropEnum  Prop;

		/// <summary>
		/// Puts the brick fields back to their defaults so a pooled instance starts like a new one.
		/// </summary>
		public override void Clear()
		{
			base.Clear();

			Index     = 0;
			MaxHp     = 0;
			IsAnim    = false;
			ExtraData = 0;
			IsDead    = false;
			UseTweenShow = false;

			Equip = EquipStat.None;
			Prop  = PropEnum.None;

			BrickType    = BrickType.Normal;
			BrickShape   = BrickShape.Rect;
			BrickAnim = default;
		}
	}
}
