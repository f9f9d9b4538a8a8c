// The editor's LevelMaker scene: the slot grid, the level number, hp and brick dropdowns, the five buttons, the brick art.
using System;
using App.Scripts.Custom;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Manager.Level;
using App.Scripts.Custom.Manager.Level.Config;
using App.Scripts.Custom.Manager.Level.Edit;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the level editor scene: a Columns by Rows grid of slots, plus the controls LevelMaker
    /// reads.
    /// </summary>
    public static class LevelMakerScene
    {
        /// <summary>
        /// 8 × 5 gives 40 slots, named Slot0 to Slot39.
        /// </summary>
        public const int Columns = 8, Rows = 5;

        public static void Register()
        {
            SceneManager.Register("LevelMaker", () =>
            {
                Scenes.Camera();
                GameObject root = Build.Root("LevelMaker");
                var maker = root.AddComponent<LevelMaker>();
                maker.BrickSpriteConf = SpriteConf();
                maker.BrickColors = new BrickColors { Colors = new[] { Color.white, Color.green, new Color(0f, 0f, 1f, 1f), Color.red, Color.black } };
                // The levels that GenerateAllBinary and LoadAllBinary walk: those of the level table.
                maker.StartLevel = 1;
                maker.EndLevel = 3;
                // The object names differ from the field names: Button1 is Save, Button2 Load,
                // Button3 Delete and Button4 ClearSlots.
                Build.Set(maker, "Button1", Build.Button("ButtonSave", root.transform, null, -2f, -4f));
                Build.Set(maker, "Button2", Build.Button("ButtonLoad", root.transform, null, -1f, -4f));
                Build.Set(maker, "Button3", Build.Button("ButtonDelete", root.transform, null, 0f, -4f));
                Build.Set(maker, "Button4", Build.Button("ButtonClearSlots", root.transform, null, 1f, -4f));
                Build.Set(maker, "ButtonStopAllAnim", Build.Button("ButtonStopAllAnim", root.transform, null, 2f, -4f));
                var level = Build.Child<TMP_InputField>("TextLevel", root.transform, -2f, -3f);
                // The field starts at level 1, the same as StartLevel.
                level.text = "1";
                Build.Set(maker, "TextLevel", level);
                Build.Set(maker, "TextHp", Build.Child<TMP_InputField>("TextHp", root.transform, -1f, -3f));
                Build.Set(maker, "DropDownType", Build.Child<TMP_Dropdown>("DropDownType", root.transform, 0f, -3f));
                Build.Set(maker, "DropDownShape", Build.Child<TMP_Dropdown>("DropDownShape", root.transform, 1f, -3f));

                GameObject parent = Build.Obj("BrickSlotParent", root.transform);
                Build.Set(maker, "BrickSlotParent", parent.transform);
                // Integer division gives the row and % the column. For example, i = 13 is column
                // 5, row 1, at x = -2.1 + 3.0 = 0.9 and y = 3.8 - 0.5 = 3.3. Columns run from x
                // -2.1 to 2.1, and rows from y 3.8 to 1.8.
                for (int i = 0; i < Columns * Rows; i++) Slot($"Slot{i}", parent.transform, -2.1f + 0.6f * (i % Columns), 3.8f - 0.5f * (i / Columns));
                Build.Done();
            });
        }

        /// <summary>A grid slot: its collider on the slot layer, the moving Position child and the slot's controls.</summary>
        private static void Slot(string name, Transform parent, float x, float y)
        {
            GameObject go = Build.Obj(name, parent, x, y);
            go.layer = Constant.Layer.Slot;
            // The 0.5 × 0.4 box is smaller than the 0.6 × 0.5 grid step, so neighbouring slots'
            // colliders never overlap.
            go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.4f);
            // The slot's animation fields: a move to the right and back.
            go.AddComponent<BrickSlot>().BrickAnim = new BrickAnim
            {
                LoopType = LoopType.YoYo,
                AnimConfs = new[] { new AnimConf { AnimType = AnimType.Move, LoopType = LoopType.YoYo, Duration = 2f, IsRelative = true, Vector3 = new Vector3(1.2f, 0f, 0f) } }
            };
            GameObject position = Build.Obj("Position", go.transform);
            var border = Build.Child<Image>("Border", position.transform);
            Build.Child<Image>("Brick", border.transform);
            Build.Child<TMP_Dropdown>("DropdownType", border.transform);
            Build.Child<TMP_Dropdown>("DropdownShape", border.transform);
            Build.Child<TMP_InputField>("InputFieldHp", border.transform);
            Build.Child<TMP_InputField>("InputFieldExtraData", border.transform);
        }

        /// <summary>Blank art: a brick and a border sprite a shape, a sprite a special type.</summary>
        private static BrickSpriteConf SpriteConf()
        {
            var conf = new BrickSpriteConf();
            // Every value of both enums gets an entry, so a lookup by any shape or type finds a
            // sprite.
            foreach (BrickShape shape in Enum.GetValues(typeof(BrickShape)))
            {
                conf.BrickShapeDictionary[shape] = new BrickSprite { Brick = Sprite.Create($"Brick{shape}"), Border = Sprite.Create($"Border{shape}") };
            }
            foreach (BrickType type in Enum.GetValues(typeof(BrickType)))
            {
                conf.BrickTypeDictionary[type] = Sprite.Create($"BrickType{type}");
            }
            return conf;
        }
    }
}
