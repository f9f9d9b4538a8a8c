/*
 * Drives one editable brick cell in the level editor: a child transform named Position carries the
 * brick, and dropdowns and input fields under it edit a BrickConfig whose type, shape, HP, extra
 * byte, pose and animation flag mirror what is on screen. Awake wires the controls, and Start
 * fills the dropdown options. After a short wait, Start records the cell's home position and
 * resets the slot through HideSlot. ShowSlot reapplies a stored config to the visuals and can load
 * and start its animation from LevelMaker, while HideSlot returns both config and transform to
 * defaults. Tweens built from BrickAnim are stopped through KillAnim, which also snaps the
 * transform back to the config.
 */
using System;
using System.Collections;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Scripts.Custom.Manager.Level.Edit
{
    public class BrickSlot : MonoBehaviour
    {
        public bool IsSelected = false;
        /// <summary>
        /// World position of the Position child, captured by Start; HideSlot sends
        /// BrickConfig.Position back here.
        /// </summary>
        public Vector2 OriginPosition;
        /// <summary>
        /// Serialized copies of the last values set through CurPosition, CurRotation and CurScale;
        /// the rotation setter writes x and y as zero.
        /// </summary>
        [SerializeField, HideInInspector] private Vector2 m_Position;
        [SerializeField, HideInInspector] private Vector3 m_Rotation;
        [SerializeField, HideInInspector] private Vector2 m_Scale;
        /// <summary>
        /// Brick data edited by this slot; the Position, Rotation and Scale setters write it
        /// together with the transform, so config and screen stay matched.
        /// </summary>
        public BrickConfig BrickConfig;
        public BrickAnim BrickAnim;
        private Image BorderImage;
        private Image BrickImage;
        /// <summary>
        /// Child found by the path "Position"; every pose change and every tween goes to it rather
        /// than to the slot's own transform.
        /// </summary>
        private Transform Trans;
        private TMP_Dropdown DropDownType;
        private TMP_Dropdown DropDownShape;
        private TMP_InputField InputFieldHp;
        private TMP_InputField InputFieldExtraData;

        private Transform CachedTrans;
        /// <summary>
        /// Tween started by PreviewAnim or ShowSlot; while it is non-null, KillAnim resets the
        /// transform even when IsAnim is false.
        /// </summary>
        private DG.Tweening.Tween tween;

        /// <summary>
        /// Setting stores the value and pushes it through Position, so BrickConfig and the child
        /// transform move together.
        /// </summary>
        public Vector2 CurPosition
        {
            get { return m_Position; }
            set
            {
                m_Position = value;
                Position = value;
            }
        }

        /// <summary>
        /// Only the z angle is kept: setting 30 stores (0, 0, 30) and applies Quaternion.Euler of
        /// it; the getter returns that stored z, not the transform's.
        /// </summary>
        public float CurRotation
        {
            get { return m_Rotation.z; }
            set
            {
                m_Rotation = new Vector3(0, 0, value);
                Rotation = Quaternion.Euler(m_Rotation);
            }
        }

        /// <summary>
        /// The applied scale always has z 1, e.g. (2, 0.5) becomes (2, 0.5, 1).
        /// </summary>
        public Vector2 CurScale
        {
            get { return m_Scale; }
            set
            {
                m_Scale = value;
                Scale = new Vector3(m_Scale.x, m_Scale.y, 1);
            }
        }

        public Vector2 Position
        {
            get { return Trans.position; }
            set
            {
                BrickConfig.Position = value;
                Trans.position = value;
            }
        }

        public Quaternion Rotation
        {
            get { return Trans.rotation; }
            set
            {
                BrickConfig.Rotation = value;
                Trans.rotation = value;
            }
        }

        public Vector3 Scale
        {
            get { return Trans.localScale; }
            set
            {
                BrickConfig.Scale = value;
                Trans.localScale = value;
            }
        }

        private void Awake()
        {
            CachedTrans = transform;
            Trans = CachedTrans.FindByPath<Transform>("Position");
            BorderImage = CachedTrans.FindByPath<Image>("Position.Border");
            BrickImage = CachedTrans.FindByPath<Image>("Position.Border.Brick");
            DropDownType = CachedTrans.FindByPath<TMP_Dropdown>("Position.Border.DropdownType");
            DropDownShape = CachedTrans.FindByPath<TMP_Dropdown>("Position.Border.DropdownShape");
            InputFieldHp = CachedTrans.FindByPath<TMP_InputField>("Position.Border.InputFieldHp");
            InputFieldExtraData = CachedTrans.FindByPath<TMP_InputField>("Position.Border.InputFieldExtraData");

            InputFieldHp.onEndEdit.AddListener(OnEndEditHp);
            InputFieldExtraData.onEndEdit.AddListener(OnEndEditExtraData);
            DropDownType.onValueChanged.AddListener(OnBrickTypeChange);
            DropDownShape.onValueChanged.AddListener(OnBrickShapeChange);
        }

        /// <summary>
        /// Runs as a coroutine so that OriginPosition is read after a 0.1 s wait rather than on the
        /// first frame.
        /// </summary>
        private IEnumerator Start()
        {
            DropDownType.interactable = true;
            DropDownType.options.Clear();
            // Options are replaced rather than appended; the handlers map option index i to enum
            // value i + 1.
            DropDownType.AddOptions(LevelMaker.BrickTypeOptions);
            DropDownShape.interactable = true;
            DropDownShape.options.Clear();
            DropDownShape.AddOptions(LevelMaker.BrickShapeOptions);

            yield return new WaitForSeconds(0.1f);
            // Must come before HideSlot, which moves the config and transform back to
            // OriginPosition.
            OriginPosition = Position;

            BrickConfig.Hp = 1;
            BrickConfig.Shape = BrickShape.Rect;
            BrickConfig.Type = BrickType.Normal;
            BrickConfig.Position = Position;
            BrickConfig.Rotation = Quaternion.identity;
            BrickConfig.Scale = Vector2.one;

            HideSlot();
        }

        private void OnEndEditHp(string text)
        {
            // Text that is not a number keeps the current HP, which SetHp writes back to the field.
            if (!int.TryParse(text, out int hp)) hp = BrickConfig.Hp;
            SetHp(hp);
        }

        private void OnEndEditExtraData(string text)
        {
            // Text that is not a number keeps the current value; others are held to 0..255, and
            // the field shows what is stored.
            if (!int.TryParse(text, out int extraData)) extraData = BrickConfig.ExtraData;
            SetExtraData((byte)Mathf.Clamp(extraData, 0, 255));
            InputFieldExtraData.text = BrickConfig.ExtraData.ToString();
        }

        private void SetExtraData(byte extraData)
        {
            BrickConfig.ExtraData = extraData;
        }

        /// <summary>
        /// Shows HP in the field and stores it. For a Normal brick, HP also sets the image color:
        /// HP 1 leaves it fully transparent, and higher values take the color returned by
        /// LevelMaker.GetBrickSprite(hp). Other types keep the color SetBrickType gave them.
        /// </summary>
        public void SetHp(int hp)
        {
            InputFieldHp.text = hp.ToString();
            BrickConfig.Hp = hp;
            if (BrickConfig.Type == BrickType.Normal)
            {
                if (hp == 1)
                {
                    var c = Color.white;
                    c.a = 0;
                    BrickImage.color = c;
                }
                else
                {
                    BrickImage.color = MonoSingleton<LevelMaker>.Instance.GetBrickSprite(hp);
                }
            }
        }

        /// <summary>
        /// Selects the slot and rebuilds its visuals from BrickConfig; a level other than -1 is
        /// passed on to LevelMaker.LoadBrickAnim.
        /// </summary>
        public void ShowSlot(int level = -1)
        {
            IsSelected = true;
            BorderImage.ColorAlpha(1);

            DropDownType.gameObject.SetActive(true);
            DropDownShape.gameObject.SetActive(true);
            InputFieldHp.Show();

            // Order matters: SetBrickType leaves a Normal brick transparent and SetHp then gives
            // it its HP color, so swapping them would hide a Normal brick with HP above 1.
            SetBrickShape(BrickConfig.Shape);
            SetBrickType(BrickConfig.Type);
            SetHp(BrickConfig.Hp);
            CurPosition = BrickConfig.Position;
            CurRotation = BrickConfig.Rotation.eulerAngles.z;
            CurScale = BrickConfig.Scale;
            if (BrickConfig.IsAnim)
            {
                // Stops a running tween first, so the new one does not run alongside it on Trans.
                KillAnim();
                if (level == -1) BrickAnim = MonoSingleton<LevelMaker>.Instance.LoadBrickAnim(BrickConfig.Index);
                else BrickAnim = MonoSingleton<LevelMaker>.Instance.LoadBrickAnim(BrickConfig.Index, level);
                tween = BrickAnim.Assemble(Trans);
            }

            // Set without notify so the dropdown handlers do not run SetBrickType or SetBrickShape
            // again; enum value v shows as option v - 1, e.g. value 3 as option 2.
            DropDownType.SetValueWithoutNotify((byte)BrickConfig.Type - 1);
            DropDownShape.SetValueWithoutNotify((byte)BrickConfig.Shape - 1);
        }

        /// <summary>
        /// Normal uses a transparent image with the shape sprite, Metal tints the current sprite
        /// black, and the other listed types take their own sprite from LevelMaker. Every type
        /// except Normal shows the ExtraData field, filled with the stored value.
        /// </summary>
        public void SetBrickType(BrickType type)
        {
            BrickConfig.Type = type;
            // Reset to white first so a black Metal or transparent Normal color does not carry
            // over to the next type.
            BrickImage.color = Color.white;
            switch (type)
            {
                case BrickType.Normal:
                    var c = Color.white;
                    c.a = 0;
                    BrickImage.color = c;
                    BrickImage.sprite = MonoSingleton<LevelMaker>.Instance.GetShape(BrickConfig.Shape);
                    break;
                case BrickType.Metal:
                    BrickImage.color = Color.black;
                    break;
                case BrickType.Dynamite:
                    BrickImage.sprite = MonoSingleton<LevelMaker>.Instance.GetType(BrickType.Dynamite);
                    break;
                case BrickType.Laser:
                    BrickImage.sprite = MonoSingleton<LevelMaker>.Instance.GetType(BrickType.Laser);
                    break;
                case BrickType.Lightning:
                    BrickImage.sprite = MonoSingleton<LevelMaker>.Instance.GetType(BrickType.Lightning);
                    break;
                case BrickType.Bullet:
                    BrickImage.sprite = MonoSingleton<LevelMaker>.Instance.GetType(BrickType.Bullet);
                    break;
                case BrickType.BallGen:
                    BrickImage.sprite = MonoSingleton<LevelMaker>.Instance.GetType(BrickType.BallGen);
                    break;
            }

            if (BrickConfig.Type != BrickType.Normal)
            {
                InputFieldExtraData.text = BrickConfig.ExtraData.ToString();
                InputFieldExtraData.Show();
            }
            else
            {
                InputFieldExtraData.Hide();
            }
        }


        /// <summary>
        /// Deselects and resets the slot: controls hidden, type Normal, shape Rect, HP 1, pose back
        /// to OriginPosition with no rotation and unit scale, and any animation dropped.
        /// </summary>
        public void HideSlot()
        {
            IsSelected = false;
            BorderImage.ColorAlpha(0.2f);
            BrickImage.ColorAlpha(0);

            DropDownType.gameObject.SetActive(false);
            DropDownShape.gameObject.SetActive(false);
            InputFieldHp.Hide();
            InputFieldExtraData.Hide();

            // Assigning the dropdown value below, unlike SetValueWithoutNotify, can raise
            // onValueChanged and run the handlers again after these calls.
            SetBrickType(BrickType.Normal);
            SetBrickShape(BrickShape.Rect);
            DropDownType.value = 0;
            DropDownShape.value = 0;
            InputFieldHp.text = "1";
            InputFieldExtraData.text = "0";
            BrickConfig.Hp = 1;
            BrickConfig.Type = BrickType.Normal;
            BrickConfig.Shape = BrickShape.Rect;
            BrickConfig.Position = OriginPosition;
            BrickConfig.Rotation = Quaternion.identity;
            BrickConfig.Scale = Vector3.one;
            ResetTrans();
            if (BrickConfig.IsAnim || tween != null)
            {
                // The animation, saved or only previewed, is cleared before KillAnim, which still
                // sees it and resets the transform.
                BrickAnim = default;
                KillAnim();
                tween = null;
            }

            BrickConfig.IsAnim = false;
        }

        /// <summary>
        /// Dropdown option index i selects enum value i + 1, e.g. option 0 gives value 1.
        /// </summary>
        private void OnBrickTypeChange(int index)
        {
            SetBrickType((BrickType)(byte)(index + 1));
        }

        private void OnBrickShapeChange(int index)
        {
            SetBrickShape((BrickShape)(byte)(index + 1));
        }

        public void SetBorderColor(Color color)
        {
            BorderImage.color = color;
        }

        /// <summary>
        /// Border and brick take separate sprites for the shape. SetBrickType then reapplies the
        /// type, which for types other than Normal and Metal replaces the brick sprite with the
        /// type sprite. SetNativeSize resizes both images to their new sprites.
        /// </summary>
        public void SetBrickShape(BrickShape shape)
        {
            BrickConfig.Shape = shape;

            Sprite sBorder = MonoSingleton<LevelMaker>.Instance.GetShape(shape, true);
            Sprite sBrick = MonoSingleton<LevelMaker>.Instance.GetShape(shape);
            BorderImage.sprite = sBorder;
            BrickImage.sprite = sBrick;
            SetBrickType(BrickConfig.Type);

            BorderImage.SetNativeSize();
            BrickImage.SetNativeSize();
        }

        /// <summary>
        /// Replays BrickAnim on Trans without saving it; the kept tween lets KillAnim and HideSlot
        /// undo it even while IsAnim is false.
        /// </summary>
        public void PreviewAnim()
        {
            KillAnim();
            tween = BrickAnim.Assemble(Trans);
        }

        /// <summary>
        /// Kill(false) stops the tween without jumping to its end, and ResetTrans then snaps the
        /// transform back to the stored config pose.
        /// </summary>
        public void KillAnim()
        {
            // Without a saved or previewed animation the transform is left as it is.
            if (!BrickConfig.IsAnim && tween == null) return;
            tween?.Kill(false);
            ResetTrans();
        }

        /// <summary>
        /// Marks the config as animated and hands the current BrickAnim to LevelMaker under this
        /// brick's Index, the key ShowSlot later loads it back by.
        /// </summary>
        public void SaveBrickAnim()
        {
            BrickConfig.IsAnim = true;
            MonoSingleton<LevelMaker>.Instance.SaveBrickAnim(BrickConfig.Index, BrickAnim);
        }

        /// <summary>
        /// KillAnim runs while IsAnim is still true, so the transform is reset before the animation
        /// and its stored copy under Index are removed.
        /// </summary>
        public void DeleteBrickAnim()
        {
            KillAnim();
            BrickAnim = default;
            BrickConfig.IsAnim = false;
            MonoSingleton<LevelMaker>.Instance.DeleteBrickAnim(BrickConfig.Index);
        }

        /// <summary>
        /// Writes the config pose through the Cur setters, which also write it back to BrickConfig;
        /// rotation keeps only its z angle.
        /// </summary>
        private void ResetTrans()
        {
            CurPosition = BrickConfig.Position;
            CurRotation = BrickConfig.Rotation.eulerAngles.z;
            CurScale = BrickConfig.Scale;
        }
    }
}
