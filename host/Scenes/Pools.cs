// The pool prefabs (Assets/App/Data/DataTables/Pool.txt): effects, bolts, bullets, missiles and UI texts, with
// the components and named children that their users look up after GameRoot.Pool.Spawn; and the entity prefabs.
using System;
using App.Scripts.Custom;
using App.Scripts.Custom._2_Play;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Manager.Brick.Entity;
using App.Scripts.Custom.Manager.Combo;
using App.Scripts.Custom.Manager.Fight;
using App.Scripts.Custom.Manager.Prop;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace Host
{
    /// <summary>
    /// Registers prefab factories for the pooled objects and the entities. Every prefab is made in
    /// code.
    /// </summary>
    public static class PoolsScene
    {
        private const string Path = "Assets/App/Prefabs/Pool/";

        public static void Register()
        {
            // Each name becomes the prefab file name under Path, so it must match its entry in the
            // pool table.
            foreach (var name in new[]
            {
                "FxBlockHit", "FxBlockBoom", "FxBoardPop", "MachineGunMuzzle", "MachineGunHit", "FxCritical",
                "FxEquip_Critical2", "FxEquip_SizeCritical", "FxDynamiteBrickExplosion", "MissileMuzzle", "MissileHit",
                "BallHit", "BrickBulletHit", "BallBomb", "BallLightning", "BallPenetration", "FxDamageBoard",
                "FxCriticalBoard", "FxBallPulse", "FxBallDynamiteExplosion"
            })
            {
                // Each of these is a bare particle system, with no children and no script.
                Fx(name, null);
            }
            foreach (var name in new[] { "BrickLaser", "FxBallLaser", "FxDamageSizeLaser" })
            {
                // Fx gives LineRenderer1 and LineRenderer2 line renderers, FxCircle a particle
                // system, and FxCenter nothing.
                Fx(name, null, "FxCircle", "FxCenter", "LineRenderer1", "LineRenderer2");
            }
            foreach (var name in new[] { "BrickLightning", "BrickDynamite", "FxBallDynamite" }) Fx(name, null, "FxCircle");
            Fx("BrickBullet", null, "BrickBulletMuzzle");
            Fx("LightningBall", typeof(LightningBall));
            foreach (var name in new[] { "LightningChain", "FxLightningBrickLightning", "FxDamage2Lightning" })
            {
                Fx(name, typeof(LightningBolt2D));
            }
            Bullet("MachineGunBullet", typeof(MachineGunBullet));
            Bullet("BrickBulletBullet", typeof(BrickBulletBullet));
            Bullet("Missile", typeof(Missile));
            // BallSprite ends in "Sprite", so it gets a SpriteRenderer.
            Fx("BrickBallGen", typeof(BrickBallGen), "BallSprite");
            Prefab("UIBrickHealth", go =>
            {
                go.AddComponent<BrickHpSlider>();
                Build.Child<SpriteRenderer>("HpBarBackSprite", go.transform);
                Build.Child<SpriteRenderer>("HpBarFrontSprite", go.transform);
                Build.Text("TextHealth", go.transform);
            });
            UIText("UIDamageText", typeof(DamageText));
            UIText("UIComboScore", typeof(UIComboScore));
            Prefab("UIComboHit", go =>
            {
                go.AddComponent<RectTransform>();
                go.AddComponent<CanvasGroup>();
                Build.Set(go.AddComponent<UIComboHit>(), "Text", Build.Text("Text", go.transform));
            });
            Prefab("GuideLine", go =>
            {
                var line = go.AddComponent<GuideLine>();
                line.lineMat = new Material { name = "GuideLineMat" };
                line.InlineRenderer = Build.Child<LineRenderer>("InlineRenderer", go.transform);
                line.OutlineRenderer = Build.Child<LineRenderer>("OutlineRenderer", go.transform);
            });
            Entities();
        }

        /// <summary>
        /// Registration builds nothing; the build runs only when the factory is called. For
        /// example, the key for FxBlockHit is "Assets/App/Prefabs/Pool/FxBlockHit.prefab".
        /// </summary>
        private static void Prefab(string name, Action<GameObject> build, string path = Path) =>
            ResourceComponent.RegisterPrefab(path + name + ".prefab", () => Build.Prefab(name, build));

        /// <summary>The entity prefabs of the Ball, Board, Brick, Prop and Equip tables; the entity adds its logic.</summary>
        private static void Entities()
        {
            // Entity prefabs sit under this path plus their kind, e.g.
            // "Assets/App/Prefabs/Entity/Ball/BallBasic.prefab".
            const string path = "Assets/App/Prefabs/Entity/";
            foreach (var name in new[] { "BallBasic", "BallCoin", "BallCritical", "BallDynamite", "BallGem", "BallLaser", "BallPulse" })
            {
                // The lambda captures the foreach variable. C# makes a fresh variable each
                // iteration, so each factory keeps its own name.
                Prefab(name, go =>
                {
                    go.layer = Constant.Layer.Ball;
                    go.AddComponent<Rigidbody2D>();
                    go.AddComponent<CircleCollider2D>().radius = 0.1f;
                    go.AddComponent<TrailRenderer>();
                    Build.Child<SpriteRenderer>("BallSprite", go.transform);
                }, path + "Ball/");
            }
            foreach (var name in new[] { "BasicBoard", "BulletBoard", "CriticalBoard", "DamageBoard", "LightningBoard", "MissileBoard", "SizeBoard" })
            {
                Prefab(name, go =>
                {
                    go.layer = Constant.Layer.Board;
                    var box = go.AddComponent<BoxCollider2D>();
                    box.size = new Vector2(1f, 0.2f);
                    box.isTrigger = true;
                    Build.Child<SpriteRenderer>("BoardSprite", go.transform);
                    // These marks sit at the box's edges. The box is 1 by 0.2, so its top is 0.1
                    // up and its sides are 0.5 either way.
                    Build.Obj("Top", go.transform, 0f, 0.1f);
                    Build.Obj("Left", go.transform, -0.5f);
                    Build.Obj("Right", go.transform, 0.5f);
                }, path + "Board/");
            }
            foreach (var name in new[] { "Rect", "Square", "Circle", "Diamond", "Fan1", "Fan2", "Fan3", "Fan4", "Hexagon", "Triangle1", "Triangle2", "Triangle3", "Triangle4" })
            {
                Prefab(name, go =>
                {
                    // Every brick shape shares one 0.5 × 0.35 box.
                    go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.35f);
                    Build.Child<SpriteRenderer>("Brick", go.transform);
                }, path + "Brick/");
            }
            foreach (var name in new[] { "PropBombBallEntity", "PropLaserBoardEntity", "PropLightningChainEntity", "PropMachineGunEntity", "PropPenetrationBallEntity", "PropSaverBoardEntity", "PropSplitBallEntity", "PropStickyBoardEntity" })
            {
                Prefab(name, go => Drop(go, "PropSprite"), path + "Prop/");
            }
            foreach (var name in new[] { "EquipAccuracy", "EquipBoardWidth", "EquipCritical", "EquipDamage", "EquipSize" })
            {
                // The sprite is named after the equip prefab.
                Prefab(name, go => Drop(go, "EquipSprite").sprite = Sprite.Create(name), path + "Equip/");
            }
        }

        /// <summary>A falling pick-up: a kinematic body, a trigger and its sprite.</summary>
        private static SpriteRenderer Drop(GameObject go, string sprite)
        {
            go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            go.AddComponent<CircleCollider2D>().isTrigger = true;
            return Build.Child<SpriteRenderer>(sprite, go.transform);
        }

        /// <summary>An effect: a particle system, its named children (particles, lines or plain) and an optional script.</summary>
        private static void Fx(string name, Type script, params string[] children) => Prefab(name, go =>
        {
            go.AddComponent<ParticleSystem>();
            foreach (var child in children)
            {
                var c = Build.Obj(child, go.transform);
                // The checks run in order: names starting with LineRenderer first, then names
                // ending in "Sprite", then FxCenter, which stays empty. Any other name gets a
                // particle system.
                if (child.StartsWith("LineRenderer")) c.AddComponent<LineRenderer>();
                else if (child.EndsWith("Sprite")) c.AddComponent<SpriteRenderer>();
                else if (child != "FxCenter") c.AddComponent<ParticleSystem>();
            }
            if (script != null) go.AddComponent(script);
        });

        /// <summary>A shot: a kinematic body with a small trigger and its script.</summary>
        private static void Bullet(string name, Type script) => Prefab(name, go =>
        {
            go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            var collider = go.AddComponent<CircleCollider2D>();
            collider.radius = 0.1f;
            collider.isTrigger = true;
            go.AddComponent<ParticleSystem>();
            go.AddComponent(script);
        });

        /// <summary>A floating UI text: a RectTransform, the text item and its text (and score image), its animation.</summary>
        private static void UIText(string name, Type script) => Prefab(name, go =>
        {
            go.AddComponent<RectTransform>();
            // The cast throws InvalidCastException unless the script derives from UIBaseTextItem.
            var item = (UIBaseTextItem)go.AddComponent(script);
            item.Text = Build.Text("Text", go.transform);
            go.AddComponent<TextAnimation>();
            // Only UIComboScore gets a score image.
            if (item is UIComboScore score) score.ImageScore = Build.Child<Image>("ImageScore", go.transform);
        });
    }
}
