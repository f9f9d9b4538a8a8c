/*
 * Spawns brick entities for the level, either from a level config or with a randomly rolled
 * special type, and keeps live bricks in two lists, metal bricks apart from all others. Bricks
 * register through AddBrick and RemoveBrick, and CheckAllClear looks only at the non-metal list,
 * so metal bricks never hold back a clear. In level mode a clear runs a coroutine that releases
 * the metal bricks, pulls the balls to the origin, finishes the level, waits for the UI and then
 * switches to the result scene. Sprite and color lookups scale a brick's hp against the static
 * MaxHpInThisTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEC;
using UnityEngine;
using UnityGameFramework.Runtime;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Custom.Manager.Game.UI;
using App.Scripts.Custom.Manager.Level;
using App.Scripts.Custom.Manager.Level.Config;
using App.Scripts.Custom.Manager.Player;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Prop;
using App.Scripts.Custom.Manager.Statistic;
using App.Scripts.Utility;
using DG.Tweening;
using GameFramework.DataTable;
using Random = GameFramework.Utility.Random;

namespace App.Scripts.Custom.Manager.Brick
{
	public class BrickComponent : GFC
	{
		/// <summary>
		/// Every brick except metal ones; its count decides when the level is cleared and which
		/// brick GetRandomBrick may return.
		/// </summary>
		private readonly List<BaseBrickEntity> BrickList = new();

		private readonly List<BaseBrickEntity> MetalBrickList = new();

		private IDataTable<DRBrick> Table;

		/// <summary>
		/// Exclusive upper bounds for the random type roll, matched by position with
		/// BrickTypeValues; see GetRandomBrickType.
		/// </summary>
		private int[] BrickTypeGaps = {84, 88, 92, 96, 100};

		private BrickType[] BrickTypeValues =
			{BrickType.Normal, BrickType.Dynamite, BrickType.Laser, BrickType.Lightning, BrickType.Bullet,};

		private const int RowMaxCount    = 9;
		private const int ColumnMaxCount = 15;

		[SerializeField]
		private Sprite[] BrickSprites;

		[SerializeField]
		private Color[] BrickColors;

		[SerializeField]
		private BrickColors BrickColor;

		/// <summary>
		/// Shared by all instances and read by the sprite and color lookups; the all-clear
		/// coroutine resets it to 0.
		/// </summary>
		public static int MaxHpInThisTime;

		public BrickSpriteConf BrickSpriteConf;

		[SerializeField]
		private Sprite MetalBrick;
		private static BrickShape[] BrickShapes;
		private static BrickType[] BrickTypes;

		protected override void OnPreloadComplete()
		{
			Table = GameRoot.DataTable.GetDataTable<DRBrick>();
			// Copies the inspector colors into the BrickColor asset, so its Colors array must be
			// at least as long as BrickColors.
			for (var i = 0; i < BrickColors.Length; i++)
			{
				BrickColor.Colors[i] = BrickColors[i];
			}

			// Caches the enum values once so GetBrickShape can index them on each spawn.
			BrickShapes = Enum.GetValues(typeof(BrickShape)).Cast<BrickShape>().ToArray();
			BrickTypes  = Enum.GetValues(typeof(BrickType)).Cast<BrickType>().ToArray();
		}

		/// <summary>
		/// Picks count distinct values from 0 to total-1 by a partial Fisher-Yates shuffle: each
		/// pick takes a random live slot and fills it with the last live value, shrinking the range
		/// by one. With total 5 and count 2, a first roll of 1 returns 1 and moves 4 into slot 1,
		/// so the second roll draws from 0, 4, 2, 3. count must not exceed total, or the arrays are
		/// indexed out of range.
		/// </summary>
		private int[] GetRandomSequence(int total, int count)
		{
			var source = new int[total];
			var result = new int[count];
			for (var i = 0; i < total; i++) source[i] = i;
			var max = total - 1;
			for (var i = 0; i < count; i++)
			{
				var value = Random.GetRandom(0, max + 1);
				result[i] = source[value];
				source[value] = source[max];
				max -= 1;
			}

			return result;
		}

		public void ShowBrick(int           index,
							  int           hp,
							  Vector3       position,
							  EquipStat     equipStat = EquipStat.None,
							  PropEnum      propEnum  = PropEnum.None)
		{
			// With no index GetBrickShape returns the first BrickShape value, so this overload
			// always spawns that shape; the shape's byte value is the row id looked up in the
			// brick table.
			var brickShape = GetBrickShape();
			var entityBrick = Table[(byte) brickShape];

			var brickData = EntityData.Acquire<BrickData>();
			brickData.EntityBrick = entityBrick;
			brickData.EntityPath  = entityBrick.EntityPath;
			// Resolves the entity class from the type name stored in the table row.
			brickData.EntityType  = Type.GetType(entityBrick.EntityType);

			brickData.Index           = index;
			brickData.MaxHp           = hp;
			brickData.IsAnim          = false;
			brickData.UseTweenShow    = true;
			if (brickData.IsAnim)
				brickData.BrickAnim = new BrickAnim();

			brickData.BrickShape = brickShape;
			brickData.BrickType  = GetRandomBrickType();
			brickData.ExtraData  = 0;
			brickData.Position   = position;
			brickData.Rotation   = Quaternion.identity;
			brickData.Scale      = Vector3.one;
			brickData.Equip      = equipStat;
			brickData.Prop       = propEnum;

			GameRoot.Entity.ShowBrick(brickData);
		}

		/// <summary>
		/// Builds the brick wholly from a level config; the animation is attached only when the
		/// config marks the brick animated, and equip and prop stay empty.
		/// </summary>
		public void ShowBrick(BrickConfig brickConfig, BrickAnim brickAnim)
		{
			var entityBrick = Table[(byte) brickConfig.Shape];

			var brickData = EntityData.Acquire<BrickData>();
			brickData.EntityBrick = entityBrick;
			brickData.EntityPath  = entityBrick.EntityPath;
			brickData.EntityType  = Type.GetType(entityBrick.EntityType);

			brickData.Index           = brickConfig.Index;
			brickData.MaxHp           = brickConfig.Hp;
			brickData.IsAnim          = brickConfig.IsAnim;
			if (brickData.IsAnim)
				brickData.BrickAnim = brickAnim;

			brickData.BrickShape = brickConfig.Shape;
			brickData.BrickType  = brickConfig.Type;
			brickData.ExtraData  = brickConfig.ExtraData;
			brickData.Position   = brickConfig.Position;
			brickData.Rotation   = brickConfig.Rotation;
			brickData.Scale      = brickConfig.Scale;
			brickData.Equip      = EquipStat.None;
			brickData.Prop       = PropEnum.None;

			GameRoot.Entity.ShowBrick(brickData);
		}

		/// <summary>
		/// Metal bricks go to their own list so they are left out of CountBrick, GetRandomBrick and
		/// the all-clear check.
		/// </summary>
		public void AddBrick(BaseBrickEntity brick)
		{
			if (brick.Data.BrickType == BrickType.Metal)
			{
				MetalBrickList.Add(brick);
				return;
			}

			BrickList.Add(brick);
		}

		public void RemoveBrick(BaseBrickEntity brick)
		{
			if (brick.Data.BrickType == BrickType.Metal)
			{
				MetalBrickList.Remove(brick);
				return;
			}

			BrickList.Remove(brick);
		}

		public BaseBrickEntity GetRandomBrick()
		{
			// Returns null when no non-metal brick is left; metal bricks are never picked.
			var count = CountBrick();
			if (count == 0) return null;
			var random = Random.GetRandom(CountBrick());
			return BrickList[random];
		}

		public int CountBrick()
		{
			return BrickList.Count;
		}

		public int GetIndex(int row, int column)
		{
			return row * RowMaxCount + column;
		}

		public void CheckAllClear()
		{
			// Does nothing while any non-metal brick remains, and only level mode reacts to a
			// clear.
			if (BrickList.Count > 0) return;
			switch (GameManager.Mode)
			{
				case GameMode.LevelMode:
					Timing.RunCoroutine(OnLevelModeAllClear());
					break;
			}
		}

		private IEnumerator<float> OnLevelModeAllClear()
		{
			MaxHpInThisTime = 0;

			// Walks backward so the loop stays valid even if Release takes the entry out of this
			// list; the list is then cleared either way.
			for (var index = MetalBrickList.Count - 1; index >= 0; index--)
			{
				MetalBrickList[index].Release();
			}

			MetalBrickList.Clear();

			yield return Timing.WaitForSeconds(0.1f);


			var balls = GameRoot.Ball.GetBalls();
			for (var i = 0; i < balls.Length; i++)
			{
				var ball = balls[i];
				// Each ball glides to the world origin over 1 second and is released when it
				// arrives.
				ball.CachedTransform.DOMove(Vector3.zero, 1f).OnComplete(() => { ball.Release(); });
			}

			GameRoot.Level.FinishLevel();

			// Waits 1.1 seconds, a little longer than the 1-second ball tweens, before the UI
			// clear animation starts.
			yield return Timing.WaitForSeconds(1.1f);

			yield return Timing.WaitUntilDone(MonoSingleton<UIManager>.Instance.AllClear());

			ChangeSceneEventArgs
				.Acquire(SceneType.Result)
				.Fire();
		}

		/// <summary>
		/// Maps hp 1..MaxHpInThisTime linearly onto the sprite array. For example, with MaxHp 5 and
		/// 4 sprites, hp 3 gives t 0.5 and index 1. If MaxHpInThisTime is 1, every brick takes the first.
		/// </summary>
		public Sprite GetBrickSprite(int current)
		{
			var t     = MaxHpInThisTime > 1 ? (float) (current - 1) / (MaxHpInThisTime - 1) : 0f;
			var index = (int) Mathf.Lerp(0, BrickSprites.Length - 1, t);
			return BrickSprites[index];
		}

		public Color GetBrickSprite2(int current)
		{
			// Same hp mapping as GetBrickSprite, applied to the color array; Mathf.Lerp clamps t,
			// so hp above MaxHpInThisTime gives the last color and hp below 1 the first.
			float t     = MaxHpInThisTime > 1 ? (float) (current     - 1) / (MaxHpInThisTime - 1) : 0f;
			int   index = (int) Mathf.Lerp(0, BrickColors.Length - 1, t);
			return BrickColors[index];
		}

		public Sprite GetShapeSprite(BrickShape shape)
		{
			return BrickSpriteConf.BrickShapeDictionary[shape].Brick;
		}

		public Sprite GetMetalSprite()
		{
			return MetalBrick;
		}

		private BrickShape GetBrickShape(int index = -1)
		{
			// -1 is the default and selects the first shape.
			if (index == -1)
				return BrickShapes[0];
			return BrickShapes[index];
		}

		BrickType GetRandomBrickType()
		{
			// Rolls 1 to 100. With gaps 84, 88, 92, 96, 100: 1-83 gives Normal, 84-87 Dynamite,
			// 88-91 Laser, 92-95 Lightning and 96-99 Bullet, 4 in 100 each; 100 passes every check
			// and also gives Normal.
			var value = Random.GetRandom(1, 101);
			if (value < BrickTypeGaps[0])
			{
				return BrickTypeValues[0];
			}

			if (value < BrickTypeGaps[1])
			{
				return BrickTypeValues[1];
			}

			if (value < BrickTypeGaps[2])
			{
				return BrickTypeValues[2];
			}

			if (value < BrickTypeGaps[3])
			{
				return BrickTypeValues[3];
			}

			if (value < BrickTypeGaps[4])
			{
				return BrickTypeValues[4];
			}

			return BrickType.Normal;
		}
	}
}
