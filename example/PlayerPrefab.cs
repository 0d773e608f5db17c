// The player prefab and the main camera, as the game's prefab and scene files would hold them:
// components, children, serialized fields, the layer collision matrix, and the animation events
// of the player's animator controllers (one per hero of Heroes.xml, for the Roster).
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Components;
using Components;
using Data.Heroes;
using UnityEngine;
using Utils;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>Layers the scripts probe: ground under the feet, and what an attack can hit.</summary>
        public static int GroundMask
        {
            get { return LayerMask.GetMask("Ground", "Tree"); }
        }

        public static int AttackMask
        {
            get { return LayerMask.GetMask("Tree", "Enemy"); }
        }

        /// <summary>
        /// The project's layer matrix: the player passes dead enemies, the objects meant to
        /// ignore it (bear traps, knocked-off sticky enemies) and the sticky enemies hanging on it.
        /// </summary>
        public static void LayerMatrix()
        {
            Ignore("Player", "Dead");
            Ignore("Player", "NonPlayer");
            Ignore("Player", "StickyEnemies");
            Ignore("StickyEnemies", "Ground");
        }

        /// <summary>The hero: an asset to Instantiate; in arcade mode it reports its death to ArcadeMode.</summary>
        public static GameObject PlayerPrefab(bool arcade)
        {
            LayerMatrix();
            var player = EngineHost.CreatePrefab(arcade ? "Player Arcade" : "Player");
            player.tag = "Player";
            player.layer = LayerMask.NameToLayer("Player");
            var body = player.AddComponent<Rigidbody2D>();
            body.gravityScale = 3f;
            body.constraints = RigidbodyConstraints2D.FreezeRotation;
            player.AddComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
            player.AddComponent<SpriteRenderer>();
            var animator = player.AddComponent<Animator>();
            Sounds(player);

            var roster = new List<Roster.RosterData>();
            foreach (var hero in Resources.Load<TextAsset>("Heroes").FromTextAsset<ArrayOfHeroes>().Heroes)
            {
                var parts = EngineHost.CreatePrefab(hero.Id + " Parts");
                Parts(parts.transform, 3);
                roster.Add(new Roster.RosterData(hero.Id, PlayerController(hero.Id), parts));
            }
            animator.runtimeAnimatorController = roster[0].Controller;
            player.AddComponent<Roster>().Set("_data", roster.ToArray());

            var groundCheck = Child("GroundCheck", player.transform, 0f, -1f);
            var explosion = Explosion("Hit Explosion", null);
            player.AddComponent<Player>()
                .Set("_speed", 450f)
                .Set("_groundCheckRadius", 0.2f)
                .Set("_jumpSpeed", 14f)
                .Set("_jumpLongSpeed", 18f)
                .Set("jumpAcc", 20f)
                .Set("time", 0.3f)
                .Set("_ground", (LayerMask)GroundMask)
                .Set("_groundCheckTransform", groundCheck)
                .Set("_canJump", true)
                .Set("_velocityBounds", new VelocityBounds { Y = true, VerticalVector = new Vector2(-30f, 30f) })
                .Set("LeftAttack", Child("LeftAttack", player.transform, -1f, 0.2f))
                .Set("RightAttack", Child("RightAttack", player.transform, 1f, 0.2f))
                .Set("AttackRadius", 1f)
                .Set("MaskLeft", (LayerMask)AttackMask)
                .Set("MaskRight", (LayerMask)AttackMask)
                .Set("explosion", explosion)
                .Set("_deadExplosion", Explosion("Dead Explosion", null))
                .Set("_deadParts", Parts(player.transform, 2))
                // Keys: A jumps, D attacks (dashes while a jump is held), S knocks sticky enemies.
                .Set("_debugControls", new DebugControls().Set("_positive", KeyCode.S).Set("_negative", KeyCode.D))
                .Set("_jumpControls", new DebugControls().Set("_positive", KeyCode.A).Set("_negative", KeyCode.W))
                .Set("_isArcadeMode", arcade);
            Child("Body", player.transform, 0f, 0f).gameObject.AddComponent<SpriteRenderer>();

            player.AddComponent<DashActorComponent>()
                .Set("explosion", explosion)
                .Set("_speed", 2f)
                .Set("_maxDashTime", 0.5f);
            player.AddComponent<ClimbActorModule>()
                .Set("_wallMask", (LayerMask)GroundMask)
                .Set("_wallVelocity", 0.1f)
                .Set("_speedStop", 2f);
            return player;
        }

        /// <summary>
        /// A hero's animator controller. Its clips call back: the right attack hits halfway and
        /// unlocks the next attack at its end; the wall climb pauses the climb idle pose.
        /// </summary>
        private static RuntimeAnimatorController PlayerController(string heroId)
        {
            return Controller(heroId,
                ("RightAttack", "HitRight", 0.1f),
                ("RightAttack", "UnlockRight", 0.25f),
                ("Climb", "DisableIdleAnimation", 0f),
                ("Climb", "JumpStart", 0f),
                ("Climb", "AllowIdleAnimation", 0.3f));
        }

        /// <summary>The main camera: orthographic, followed and shaken; the story one also swaps backgrounds by location.</summary>
        public static GameObject Camera(bool story)
        {
            var camera = Make("Main Camera", null, typeof(UnityEngine.Camera), typeof(CameraShake), typeof(CameraFollow));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 0f, -10f);
            var lens = camera.GetComponent<UnityEngine.Camera>();
            lens.orthographic = true;
            lens.orthographicSize = 7f;
            if (story)
            {
                camera.AddComponent<Parallax>().Backgrounds = new Transform[0];
                camera.AddComponent<BackgroundSwitcher>()
                    .Set("_firstBackground", Background(0))
                    .Set("_secondBackground", Background(1))
                    .Set("_thirdBackground", Background(2));
                HintRoot();
            }
            return camera;
        }

        /// <summary>A location's background: three layers at depths that Parallax turns into scales.</summary>
        private static GameObject Background(int location)
        {
            var background = EngineHost.CreatePrefab("Background " + location);
            background.transform.position = new Vector3(0f, 0f, 20f);
            var sets = new Transform[3];
            for (int i = 0; i < sets.Length; i++)
            {
                sets[i] = Child("Layer " + i, background.transform, 0f, 0f);
                sets[i].localPosition = new Vector3(0f, 0f, -5f * i);
                sets[i].gameObject.AddComponent<SpriteRenderer>();
            }
            background.AddComponent<BackgroundSettings>().Sets = sets;
            return background;
        }

        /// <summary>The UI root (tagged UIRoot) with the HintContainer that HintActivator opens hints in.</summary>
        public static GameObject HintRoot()
        {
            var root = Make("UIRoot", null, typeof(RectTransform));
            root.tag = "UIRoot";
            Make("HintContainer", root.transform, typeof(RectTransform));
            return root;
        }

        /// <summary>An empty child at a local position.</summary>
        public static Transform Child(string name, Transform parent, float x, float y)
        {
            var child = Make(name, parent).transform;
            child.localPosition = new Vector3(x, y, 0f);
            return child;
        }

        /// <summary>An animator controller holding the given animation events (trigger, method, delay).</summary>
        public static RuntimeAnimatorController Controller(string name, params (string Trigger, string Method, float Delay)[] events)
        {
            var controller = new RuntimeAnimatorController(name);
            foreach (var e in events)
            {
                controller.AddEvent(e.Trigger, e.Method, e.Delay);
            }
            return controller;
        }

        /// <summary>An AudioSource and an AudioController with a placeholder clip in every slot.</summary>
        public static AudioController Sounds(GameObject owner)
        {
            var source = owner.AddComponent<AudioSource>();
            var sounds = owner.AddComponent<AudioController>();
            foreach (var field in typeof(AudioController).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (field.FieldType == typeof(AudioClip))
                {
                    field.SetValue(sounds, new AudioClip(field.Name.TrimStart('_')));
                }
            }
            return sounds.Set("_sourceW", source);
        }

        /// <summary>A short-lived effect that removes itself (EndExplosion), inactive until used.</summary>
        public static GameObject Explosion(string name, Transform parent)
        {
            var explosion = parent == null ? EngineHost.CreatePrefab(name) : Make(name, parent);
            explosion.AddComponent<SpriteRenderer>();
            explosion.AddComponent<EndExplosion>();
            explosion.SetActive(false);
            return explosion;
        }

        /// <summary>Inactive debris pieces under parent, shown when something breaks.</summary>
        public static GameObject[] Parts(Transform parent, int count)
        {
            var parts = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                parts[i] = Child("Part " + i, parent, 0.3f * i, 0.3f * i).gameObject;
                parts[i].AddComponent<SpriteRenderer>();
                parts[i].SetActive(false);
            }
            return parts;
        }

        private static void Ignore(string layer1, string layer2)
        {
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer(layer1), LayerMask.NameToLayer(layer2), true);
        }
    }
}
