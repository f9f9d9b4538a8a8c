/*
 * Tool for building brick levels in a scene. Clicking toggles the selection of BrickSlot children,
 * held keys move, rotate or scale the selected slots, and buttons save, load, delete or clear the
 * level whose number is in the level field. Each level lives in one Easy Save file per number: the
 * LevelConfig sits under one key and each animated brick's BrickAnim under its own key. The single
 * shared es3Settings has its path reassigned before most ES3 calls. Batch methods walk StartLevel
 * to EndLevel inclusive, either rewriting those files or packing them into compressed binary
 * files, which LoadAllBinary reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Manager.Level.Config;
using App.Scripts.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace App.Scripts.Custom.Manager.Level.Edit
{
    public class LevelMaker : MonoSingleton<LevelMaker>
    {
        public BrickSpriteConf BrickSpriteConf;
        public BrickColors BrickColors;

        /// <summary>
        /// Slots currently highlighted green; the move, rotate and scale keys act on all of them.
        /// </summary>
        [SerializeField] private List<BrickSlot> SelectedBrickSlots = new List<BrickSlot>();
        /// <summary>
        /// Keyed by each slot's position among BrickSlotParent's children, the same number stored
        /// in its BrickConfig.Index, so a loaded config finds its slot by that index.
        /// </summary>
        private readonly Dictionary<int, BrickSlot> BrickSlots = new Dictionary<int, BrickSlot>();

        [Space(20)] [SerializeField] private ButtonBase Button1;
        [SerializeField] private ButtonBase Button2;
        [SerializeField] private ButtonBase Button3;
        [SerializeField] private ButtonBase Button4;
        [SerializeField] private ButtonBase ButtonStopAllAnim;

        [SerializeField] private Transform BrickSlotParent;
        [SerializeField] private TMP_InputField TextLevel;
        [SerializeField] private TMP_InputField TextHp;
        [SerializeField] private TMP_Dropdown DropDownType;
        [SerializeField] private TMP_Dropdown DropDownShape;

        /// <summary>
        /// Built once in the static constructor and shared by every instance.
        /// </summary>
        private static readonly List<EnumEntity> BrickTypeList;
        private static readonly List<EnumEntity> BrickShapeList;

        public static readonly List<TMP_Dropdown.OptionData> BrickTypeOptions;
        public static readonly List<TMP_Dropdown.OptionData> BrickShapeOptions;

        private const string KeyLevelConfig = "LevelConfig";
        private const string Path = "E:\\github\\unity\\indie\\RaidOfBricks\\Assets\\App\\Data\\Level\\";
        /// <summary>
        /// One settings object reused by the save, load and delete calls, so its path is whichever
        /// file was last assigned.
        /// </summary>
        private ES3Settings es3Settings;

        public LevelConfig LevelConfig;
        public LevelConfig LevelConfig2;
        private int LevelNumber => TextLevel.text.ToInt();
        /// <summary>
        /// Dropdown index 0 maps to enum value 1, index 1 to 2, and so on; the dropdown holds
        /// EnumToList's entries in list order.
        /// </summary>
        private BrickType BrickType => (BrickType) (byte) (DropDownType.value + 1);
        private BrickShape BrickShape => (BrickShape) (byte) (DropDownShape.value + 1);
        private int Hp
        {
            get
            {
                var text = TextHp.text;
                // An empty field gives 1; otherwise the text is converted with ToInt.
                return string.IsNullOrEmpty(text) ? 1 : text.ToInt();
            }
        }

        /// <summary>
        /// Builds the option lists once, one OptionData per enum entry named by entity.Name, in the
        /// order EnumToList returns.
        /// </summary>
        static LevelMaker()
        {
            BrickTypeList = EnumHelper.EnumToList<BrickType>();
            BrickShapeList = EnumHelper.EnumToList<BrickShape>();
            BrickTypeOptions = new List<TMP_Dropdown.OptionData>();
            BrickShapeOptions = new List<TMP_Dropdown.OptionData>();
            BrickTypeList.ForEach(entity =>
            {
                var option = new TMP_Dropdown.OptionData(entity.Name);
                BrickTypeOptions.Add(option);
            });
            BrickShapeList.ForEach(entity =>
            {
                var option = new TMP_Dropdown.OptionData(entity.Name);
                BrickShapeOptions.Add(option);
            });
        }

        private Camera _camera;

        private void Awake()
        {
            _camera = Camera.main;
            
            Button1.onClick.AddListener(SaveLevelConfig);
            Button2.onClick.AddListener(LoadLevelConfig);
            Button3.onClick.AddListener(DeleteLevelConfig);
            Button4.onClick.AddListener(ClearSlots);
            ButtonStopAllAnim.onClick.AddListener(StopAllAnim);

            // Created here, so every ES3 method below requires Awake to have run.
            es3Settings = new ES3Settings(null);
            var index = 0;
            // Children are numbered 0, 1, 2 and so on in hierarchy order. The number becomes both
            // the dictionary key and BrickConfig.Index, so reordering children changes which slot
            // a saved index refers to.
            foreach (Transform child in BrickSlotParent)
            {
                var slot = child.GetComponent<BrickSlot>();
                slot.BrickConfig.Index = index;
                BrickSlots.Add(index++, slot);
            }
        }

        private void Start()
        {
            DropDownType.interactable = true;
            // Clearing first drops any options set up in the scene, so option i matches entry i of
            // the static lists.
            DropDownType.options.Clear();
            DropDownType.AddOptions(BrickTypeOptions);
            DropDownShape.interactable = true;
            DropDownShape.options.Clear();
            DropDownShape.AddOptions(BrickShapeOptions);
        }

        /// <summary>
        /// A click on a slot toggles its highlight; the arrow keys move, Q and E rotate, Z and X
        /// scale the highlighted slots.
        /// </summary>
        private void Update()
        {
            if (UnityEngine.Input.GetMouseButtonDown(0))
            {
                var brickSlot = GetBrickSlot();
                if (brickSlot != null)
                {
                    if (SelectedBrickSlots.Contains(brickSlot)) RemoveSelectBrick(brickSlot);
                    else AddSelectBrick(brickSlot);
                }
            }

            // Opposite keys cancel: Up plus Down gives zero and no move. Held keys act every
            // frame, scaled by deltaTime inside Move, Rotate and Scale.
            var dir = Vector2.zero;
            if (UnityEngine.Input.GetKey(KeyCode.UpArrow)) dir += Vector2.up;
            if (UnityEngine.Input.GetKey(KeyCode.DownArrow)) dir += Vector2.down;
            if (UnityEngine.Input.GetKey(KeyCode.LeftArrow)) dir += Vector2.left;
            if (UnityEngine.Input.GetKey(KeyCode.RightArrow)) dir += Vector2.right;
            if (dir != Vector2.zero) Move(dir);
            if (UnityEngine.Input.GetKey(KeyCode.Q)) Rotate(false);
            if (UnityEngine.Input.GetKey(KeyCode.E)) Rotate(true);
            if (UnityEngine.Input.GetKey(KeyCode.X)) Scale(true);
            if (UnityEngine.Input.GetKey(KeyCode.Z)) Scale(false);
        }

        private void RemoveSelectBrick(BrickSlot brickSlot)
        {
            brickSlot.SetBorderColor(Color.white);
            SelectedBrickSlots.Remove(brickSlot);
        }


        private void AddSelectBrick(BrickSlot brickSlot)
        {
            brickSlot.SetBorderColor(Color.green);
            SelectedBrickSlots.Add(brickSlot);
        }

        public float MoveSpeed = 0.1f;

        private void Move(Vector2 dir)
        {
            // Normalizing keeps diagonal speed equal to straight speed: Up plus Right, (1, 1),
            // becomes about (0.71, 0.71).
            dir.Normalize();

            // Per frame the shift is MoveSpeed times deltaTime, for example 0.1 × 0.016 = 0.0016
            // units at 60 fps.
            SelectedBrickSlots.ForEach(slot => { slot.CurPosition += dir * Time.deltaTime * MoveSpeed; });
        }

        public float RotateSpeed = 0.1f;

        private void Rotate(bool isClockwise)
        {
            // isClockwise true adds RotateSpeed × deltaTime to CurRotation; false subtracts it.
            var dir = isClockwise ? 1 : -1;

            SelectedBrickSlots.ForEach(slot =>
            {
                var curRotation = slot.CurRotation;
                curRotation += dir * Time.deltaTime * RotateSpeed;
                slot.CurRotation = curRotation;
            });
        }

        public float ScaleSpeed = 0.1f;

        private void Scale(bool isBigger)
        {
            var dir = isBigger ? 1 : -1;

            SelectedBrickSlots.ForEach(slot =>
            {
                var curScale = slot.CurScale;
                // Both axes change by the same step, ScaleSpeed × deltaTime, so X and Z scale
                // uniformly.
                curScale.x += dir * Time.deltaTime * ScaleSpeed;
                curScale.y += dir * Time.deltaTime * ScaleSpeed;
                slot.CurScale = curScale;
            });
        }

        /// <summary>
        /// Writes into the same file as the level's LevelConfig, under a per-brick key, so
        /// DeleteLevelConfig removes these animations too.
        /// </summary>
        public void SaveBrickAnim(int brickIndex, BrickAnim brickAnim)
        {
            es3Settings.path = GetLevelConfigFilename(LevelNumber);
            var key = GetBrickAnimKey(brickIndex);
            ES3.Save(key, brickAnim, es3Settings);
            print($"Save BrickAnim[{LevelNumber}] [{key}] = [{brickAnim}]");
        }

        public BrickAnim LoadBrickAnim(int brickIndex, int levelNumber)
        {
            // Reads from the given level's file without reassigning es3Settings.path.
            return LoadBrickAnim(brickIndex, GetLevelConfigFilename(levelNumber), es3Settings);
        }

        public BrickAnim LoadBrickAnim(int brickIndex)
        {
            return LoadBrickAnim(brickIndex, GetLevelConfigFilename(LevelNumber), es3Settings);
        }

        private const string KeyBrickAnimConfig_Prefix = "BrickAnimConfig";

        public static string GetBrickAnimKey(int brickIndex)
        {
            // Zero-padded to three digits: brick 7 gives BrickAnimConfig_007, and indices above
            // 999 simply get more digits.
            return $"{KeyBrickAnimConfig_Prefix}_{brickIndex:000}";
        }

        public static BrickAnim LoadBrickAnim(int brickIndex, string levelFilePath, ES3Settings settings)
        {
            return ES3.Load<BrickAnim>(GetBrickAnimKey(brickIndex), levelFilePath, settings);
        }

        public void DeleteBrickAnim(int brickIndex)
        {
            es3Settings.path = GetLevelConfigFilename(LevelNumber);
            var key = GetBrickAnimKey(brickIndex);
            // Checking first lets the log say whether a key was actually removed; a missing key is
            // reported in red, not thrown.
            if (ES3.KeyExists(key, es3Settings))
            {
                ES3.DeleteKey(key, es3Settings);
                print(new RichText($"Delete BrickAnim[{LevelNumber}] [{key}] Success!", Color.green));
            }
            else
            {
                print(new RichText($"Delete BrickAnim[{LevelNumber}] [{key}] Failure!", Color.red));
            }
        }

        private static string GetLevelConfigFilename(int levelNumber)
        {
            // Three-digit level number inside the Path folder, for example level 12 gives
            // level_012.json.
            return $"{Path}level_{levelNumber:000}.json";
        }

        private static string GetLevelConfigFilenameBinary(int levelNumber)
        {
            // Binary output goes to a Binary subfolder with the same numbering, for example
            // level_012.bytes.
            return $"{Path}Binary/level_{levelNumber:000}.bytes";
        }

        private void SaveLevelConfig()
        {
            // Rebuilds LevelConfig from the slots before saving, so an earlier loaded config is
            // replaced, not merged.
            AssembleLevelConfig();
            es3Settings.path = GetLevelConfigFilename(LevelNumber);
            ES3.Save(KeyLevelConfig, LevelConfig, es3Settings);
            print(new RichText($"Save Level[{LevelNumber}] [{KeyLevelConfig}] = [{LevelConfig}]", Color.green));
        }

        private void LoadLevelConfig()
        {
            es3Settings.path = GetLevelConfigFilename(LevelNumber);
            var levelConfig = ES3.Load<LevelConfig>(KeyLevelConfig, es3Settings);
            LevelConfig = levelConfig;
            LevelConfig2 = levelConfig;

            // Every slot is hidden first, so only bricks in the file stay visible. A config whose
            // Index has no slot makes the dictionary lookup throw.
            foreach (var pair in BrickSlots)
            {
                pair.Value.HideSlot();
            }

            foreach (var config in levelConfig.BrickConfigs)
            {
                var slot = BrickSlots[config.Index];
                slot.BrickConfig = config;
                slot.ShowSlot();
            }
        }

        public int StartLevel;
        public int EndLevel;

        /// <summary>
        /// Sends each level from StartLevel to EndLevel inclusive through the slots and back to its
        /// file. Each selected slot's Position is copied into its BrickConfig before saving. If
        /// StartLevel exceeds EndLevel, nothing runs.
        /// </summary>
        public void ReGenerateLevelConfig()
        {
            for (int i = StartLevel; i <= EndLevel; i++)
            {
                int realLevel = i;
                es3Settings.path = GetLevelConfigFilename(realLevel);
                var levelConfig = ES3.Load<LevelConfig>(KeyLevelConfig, es3Settings);
                foreach (var pair in BrickSlots)
                {
                    pair.Value.HideSlot();
                }

                foreach (var config in levelConfig.BrickConfigs)
                {
                    var slot = BrickSlots[config.Index];
                    slot.BrickConfig = config;
                    // Passes the level number to ShowSlot, unlike the single-level load.
                    slot.ShowSlot(realLevel);
                }

                var curlevelConfig = new LevelConfig {LevelNumber = realLevel};
                // Only slots with IsSelected set are written, in the dictionary's enumeration
                // order.
                var bricks = BrickSlots.Where(pair => pair.Value.IsSelected).ToArray();
                var brickConfigs = new BrickConfig[bricks.Length];
                for (byte index = 0; index < brickConfigs.Length; index++)
                {
                    var brickSlot = bricks[index].Value;
                    brickSlot.BrickConfig.Position = brickSlot.Position;
                    brickConfigs[index] = brickSlot.BrickConfig;
                }

                curlevelConfig.BrickConfigs = brickConfigs;
                es3Settings.path = GetLevelConfigFilename(realLevel);
                ES3.Save(KeyLevelConfig, curlevelConfig, es3Settings);
                print(new RichText($"Save Level[{realLevel}] [{KeyLevelConfig}] = [{curlevelConfig}]",
                    Color.green));
            }
        }


        /// <summary>
        /// Unlike ReGenerateLevelConfig, this takes each slot's BrickConfig as it is, without
        /// refreshing Position. An empty selection yields an empty array, not null.
        /// </summary>
        private void AssembleLevelConfig()
        {
            LevelConfig = new LevelConfig {LevelNumber = LevelNumber};
            var bricks = BrickSlots.Where(pair => pair.Value.IsSelected).ToArray();
            var brickConfigs = new BrickConfig[bricks.Length];
            for (byte index = 0; index < brickConfigs.Length; index++)
            {
                var brickSlot = bricks[index].Value;
                brickConfigs[index] = brickSlot.BrickConfig;
            }

            LevelConfig.BrickConfigs = brickConfigs;
        }

        private void DeleteLevelConfig()
        {
            es3Settings.path = GetLevelConfigFilename(LevelNumber);
            // Deletes the whole level file, which also holds the level's BrickAnim keys.
            ES3.DeleteFile(es3Settings);
        }

        public void GenerateAllBinary()
        {
            // The zip helper must be set before Compress is called.
            GameFramework.Utility.Zip.SetZipHelper(new DefaultZipHelper());
            for (int i = StartLevel; i <= EndLevel; i++)
            {
                var realLevel = i;
                es3Settings.path = GetLevelConfigFilename(realLevel);
                var levelConfig = ES3.Load<LevelConfig>(KeyLevelConfig, es3Settings);
                // animCount and animGroup use the same IsAnim filter, so brickAnims has exactly
                // one entry per animated brick.
                var animCount = levelConfig.BrickConfigs.Count(config => config.IsAnim);
                var brickAnims = new BrickAnim[animCount];
                var animGroup = levelConfig.BrickConfigs.Where(config => config.IsAnim).ToArray();
                if (animGroup.Length > 0)
                {
                    for (int j = 0; j < animGroup.Length; j++)
                    {
                        var brickConfig = animGroup[j];
                        var brickAnim = LoadBrickAnim(brickConfig.Index, realLevel);
                        // Copying the index onto each animation keeps the brick link inside the
                        // packed file, where the per-brick ES3 keys no longer exist.
                        brickAnim.Index = brickConfig.Index;
                        brickAnims[j] = brickAnim;
                    }
                }

                levelConfig.BrickAnims = brickAnims;
                // The config is serialized by ES3, compressed, then written raw; LoadAllBinary
                // undoes these steps in reverse order.
                var bytes = GameFramework.Utility.Zip.Compress(ES3.Serialize(levelConfig));
                var fileName = GetLevelConfigFilenameBinary(realLevel);
                es3Settings.path = fileName;
                ES3.SaveRaw(bytes, es3Settings);
                Debug.Log($@"GenerateBinary Complete: {realLevel}  animCount={animCount}");
            }
        }

        /// <summary>
        /// Reads each packed level back, decompressing and then deserializing, and only logs
        /// counts; the scene is left unchanged.
        /// </summary>
        public void LoadAllBinary()
        {
            for (int i = StartLevel; i <= EndLevel; i++)
            {
                var fileName = GetLevelConfigFilenameBinary(i);
                es3Settings.path = fileName;
                var data = GameFramework.Utility.Zip.Decompress(ES3.LoadRawBytes(es3Settings));
                var levelCfgTemp = ES3.Deserialize<LevelConfig>(data);
                Debug.Log(
                    $"LoadBinary Success ! LevelNumber={levelCfgTemp.LevelNumber} levelConfig={levelCfgTemp.BrickConfigs.Length}  animCount={levelCfgTemp.BrickAnims.Length}");
            }
        }

        private BrickSlot GetBrickSlot()
        {
            // A zero direction makes the raycast test only the mouse's world point on the
            // SlotShift layer. The collider hit there supplies the slot, and a collider without a
            // BrickSlot also gives null.
            var hit = Physics2D.Raycast(_camera.ScreenToWorldPoint(UnityEngine.Input.mousePosition), Vector2.zero, 1,
                Constant.Layer.SlotShift);
            if (hit.collider != null)
            {
                return hit.collider.GetComponent<BrickSlot>();
            }

            return null;
        }

        public Color GetBrickSprite(int current)
        {
            // Maps current from 1..N to color indices 0..N-1. With 5 colors, current 3 gives per
            // 0.5 and index 2. Lerp clamps per, so values below 1 give index 0 and values above 5
            // give the last color.
            var per = (current - 1) / (float) (BrickColors.Colors.Length - 1);
            var index = (int) Mathf.Lerp(0, BrickColors.Colors.Length - 1, per);
            return BrickColors.Colors[index];
        }

        public Sprite GetType(BrickType type)
        {
            // Throws KeyNotFoundException if the asset has no sprite for type.
            return BrickSpriteConf.BrickTypeDictionary[type];
        }

        public void SetType(BrickType type, Sprite sprite)
        {
            BrickSpriteConf.BrickTypeDictionary[type] = sprite;
        }

        public void SetShape(BrickShape type, Sprite sprite, bool isBorder = false)
        {
            if (isBorder)
            {
                // Edits the BrickSprite object held in the dictionary in place; the shape must
                // already have an entry.
                BrickSpriteConf.BrickShapeDictionary[type].Border = sprite;
            }
            else
            {
                BrickSpriteConf.BrickShapeDictionary[type].Brick = sprite;
            }
        }

        public Sprite GetShape(BrickShape type, bool isBorder = false)
        {
            if (isBorder)
            {
                return BrickSpriteConf.BrickShapeDictionary[type].Border;
            }
            return BrickSpriteConf.BrickShapeDictionary[type].Brick;
        }

        private void ClearSlots()
        {
            // Walks backward because RemoveSelectBrick removes from the list being walked; going
            // forward would skip every other slot.
            for (int i = SelectedBrickSlots.Count - 1; i >= 0; i--)
            {
                RemoveSelectBrick(SelectedBrickSlots[i]);
            }

            foreach (var pair in BrickSlots)
            {
                pair.Value.HideSlot();
            }
        }

        private void StopAllAnim()
        {
            foreach (var pair in BrickSlots)
            {
                // Stops the animation on every slot, selected or not.
                pair.Value.KillAnim();
            }
        }
    }
}
