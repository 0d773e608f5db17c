// The story level prefabs, as the game's level prefab files would hold them: ground, trees,
// enemies, hazards and the other level objects laid out along x, with the animation events their
// scripts rely on. A player running right from x 0 meets them in the order of LevelPrefab.
// Where the ground changes box, the next box lies 0.1 lower, so a runner steps down and never
// catches on an edge.
using System;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Collectables;
using Assets.Scripts.Components.DestroyableItems;
using Assets.Scripts.Components.Enemies;
using Assets.Scripts.Components.InteractiveItems;
using Assets.Scripts.Components.Trees;
using Assets.Scripts.Components.UI.Windows;
using Components;
using Components.Scenes;
using UnityEngine;
using PatrolMovement = Assets.Scripts.Components.WaypointMovement;
using SawMovement = Components.WaypointMovement;
using Tree = Assets.Scripts.Components.Trees.Tree;

#pragma warning disable CS0612, CS0618 // the obsolete level scripts are the ones the levels use

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Level of a location: about 125 units long. Odd variants have a fourth tree; the
        /// first level of the first location opens a hint near the start.
        /// </summary>
        public static GameObject LevelPrefab(int location, int variant)
        {
            LayerMatrix();
            var level = EngineHost.CreatePrefab("Level " + (location + 1) + "-" + (variant + 1));
            var root = level.transform;
            int trees = 3 + variant % 2;
            level.AddComponent<SceneContent>().PlayerPosition = Child("PlayerPosition", root, 0f, 1.05f);
            level.AddComponent<SceneSettings>().CameraSize = 7f + 0.5f * location;
            level.AddComponent<LevelStars>().Set("_firstStar", 1).Set("_secondStar", trees - 1).Set("_thirdStar", trees);

            // Ground boxes (from, to, top); the gaps are a pit under the bridge, a bouncing pad
            // and the lift's shaft.
            foreach (var g in new[] { (-10f, 74f, 0f), (80f, 89f, -0.2f), (91f, 97f, -0.4f), (101f, 125f, -0.7f) })
            {
                Block("Ground", root, (g.Item1 + g.Item2) / 2f, g.Item3 - 5f, g.Item2 - g.Item1, 10f, "Ground", "Platform");
            }

            FallenTree(root, 3f);
            if (location == 0 && variant == 0)
            {
                Hint(root, 5f);
            }
            foreach (var x in new[] { 7f, 8.5f, 10f })
            {
                Timber(root, x);
            }
            Tree(root, 13f, 0f, false);
            if (trees > 3)
            {
                Tree(root, 16f, 0f, false);
            }
            Crate(root, 19f);
            Bear(root, 30f, null);
            // A bear patrolling right walks into a trap before the player comes by.
            Bear(root, 35f, new[] { Child("Waypoint", root, 40f, 1f), Child("Waypoint", root, 32f, 1f) });
            BearTrap(root, 37.5f);
            Skunk(root, 43f);
            HiveTree(root, 54f);
            Saw(root, 60f);
            Sticky(root, 65f);
            Fence(root, 70f);
            Bridge(root, 74f, 80f);
            Tree(root, 83f, -0.2f, true);
            BouncingPlatform(root, 89f, 91f, -0.3f);
            Lift(root, 97f, 101f);
            // Sunk into the ground, the last tree stands as low as the heart tree: a jump clears it.
            Tree(root, 106f, -2.7f, false);
            Block("Climbable Wall", root, 112f, 2.3f, 1f, 6f, "Ground", "Climbable");
            Block("EndLevel", root, 117f, 4f, 2f, 10f, "Ignore Raycast", null, typeof(EndLevel)).GetComponent<BoxCollider2D>().isTrigger = true;
            Block("End Wall", root, 123f, 9f, 1f, 20f, "Ground", null);
            return level;
        }

        /// <summary>A solid (or, on Ignore Raycast, trigger-ready) box object centred at x, y under parent.</summary>
        public static GameObject Block(string name, Transform parent, float x, float y, float width, float height, string layer, string tag, params Type[] components)
        {
            var block = Put(Make(name, parent, components), x, y, layer, tag);
            var box = block.GetComponent<BoxCollider2D>();
            if (box == null)
            {
                box = block.AddComponent<BoxCollider2D>();
            }
            box.size = new Vector2(width, height);
            return block;
        }

        /// <summary>Places an object and sets its layer and tag (null leaves it untagged).</summary>
        public static GameObject Put(GameObject gameObject, float x, float y, string layer, string tag)
        {
            gameObject.transform.localPosition = new Vector3(x, y, 0f);
            gameObject.layer = LayerMask.NameToLayer(layer);
            if (tag != null)
            {
                gameObject.tag = tag;
            }
            return gameObject;
        }

        /// <summary>A trigger box on Ignore Raycast, so attacks and ground checks do not find it.</summary>
        public static GameObject Trigger(string name, Transform parent, float x, float y, float width, float height, params Type[] components)
        {
            var trigger = Block(name, parent, x, y, width, height, "Ignore Raycast", null, components);
            trigger.GetComponent<BoxCollider2D>().isTrigger = true;
            return trigger;
        }

        /// <summary>A tree standing on ground at height bottom: 4 high, or a 2 high heart tree that a jump clears.</summary>
        public static GameObject Tree(Transform parent, float x, float bottom, bool heart)
        {
            float height = heart ? 2f : 4f;
            var tag = heart ? "TreeHeart" : "Tree";
            var tree = Block(tag, parent, x, bottom + height / 2f, 1f, height, "Tree", tag);
            foreach (var sprite in heart ? new[] { "tree_0", "tree_1", "heart_1", "heart_2" } : new[] { "tree_0", "tree_1" })
            {
                Make(sprite, tree.transform, typeof(SpriteRenderer));
            }
            Make("Chip Particles", tree.transform, typeof(ParticleSystem)).SetActive(false);
            var explosion = Explosion("Explosion", tree.transform);
            var parts = Parts(tree.transform, 2);
            if (heart)
            {
                var treeHeart = tree.AddComponent<TreeHeart>();
                treeHeart.explosion = explosion;
                treeHeart.parts = parts;
            }
            else
            {
                var cut = tree.AddComponent<Tree>();
                cut.explosion = explosion;
                cut.parts = parts;
            }
            return tree;
        }

        /// <summary>A tree with a hive held up in it (kinematic until HiveTree.ReleaseHive).</summary>
        public static GameObject HiveTree(Transform parent, float x)
        {
            var tree = Tree(parent, x, 0f, false);
            var hive = Put(Make("Hive", tree.transform, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(SpriteRenderer)), 0.6f, 1.2f, "NonPlayer", null);
            hive.GetComponent<Rigidbody2D>().isKinematic = true;
            hive.GetComponent<CircleCollider2D>().radius = 0.4f;
            tree.AddComponent<HiveTree>().Hive = hive;
            return tree;
        }

        /// <summary>
        /// A bear: standing (kinematic, idle) when waypoints is null, else walking between them.
        /// It kills after half a second of contact; released, its spirit rises and it is removed.
        /// </summary>
        public static GameObject Bear(Transform parent, float x, Transform[] waypoints)
        {
            bool patrol = waypoints != null;
            var bear = Block("Bear", parent, x, 1f, 1.6f, 2f, "Enemy", "Enemy", typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(Animator));
            var body = bear.GetComponent<Rigidbody2D>();
            body.isKinematic = !patrol;
            body.constraints = RigidbodyConstraints2D.FreezeRotation;
            bear.GetComponent<Animator>().runtimeAnimatorController = Controller("Bear", ("Spirit", "NotifyAfterDeathAnimation", 1f));
            Sounds(bear);
            Actor(bear.AddComponent<Enemy>(), bear.transform, patrol ? 150f : 0f)
                .Set("_allowRemoteHandling", patrol)
                .Set("_isIndependent", true)
                .Set("_killDelay", 0.5f);
            var spirit = Child("Spirit", bear.transform, 0f, 1.5f);
            spirit.gameObject.AddComponent<SpriteRenderer>();
            bear.AddComponent<BearDeath>()
                .Set("_spirit", spirit)
                .Set("_speed", 4f)
                .Set("_delay", 0.2f)
                .Set("_lifetime", 0.6f);
            if (patrol)
            {
                bear.AddComponent<PatrolMovement>().Set("_waypoints", waypoints).Set("_enablePatrol", true);
            }
            return bear;
        }

        /// <summary>The Actor settings an enemy needs: speed, a ground check and open velocity bounds.</summary>
        private static T Actor<T>(T actor, Transform owner, float speed) where T : Actor
        {
            return actor.Set("_speed", speed)
                .Set("_ground", (LayerMask)GroundMask)
                .Set("_groundCheckTransform", Child("GroundCheck", owner, 0f, -0.5f))
                .Set("_velocityBounds", new VelocityBounds());
        }

        /// <summary>A trap the player passes (NonPlayer layer); an enemy stepping in is caught and released.</summary>
        public static GameObject BearTrap(Transform parent, float x)
        {
            var trap = Block("BearTrap", parent, x, 0.15f, 1f, 0.3f, "NonPlayer", null, typeof(SpriteRenderer), typeof(Animator));
            trap.GetComponent<Animator>().runtimeAnimatorController = Controller("BearTrap", ("Collapse", "OnAnimationEnds", 0.5f));
            trap.AddComponent<BearTrap>();
            return trap;
        }

        /// <summary>
        /// A skunk: a low obstacle to jump over. Touched or hit, its fuse burns 3 s, then its
        /// blast kills a player within 2.5 units.
        /// </summary>
        public static GameObject Skunk(Transform parent, float x)
        {
            var skunk = Put(Make("Skunk", parent, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(SpriteRenderer), typeof(BouncingEnemyControll), typeof(Animator)),
                x, 0.5f, "Enemy", "EnemyBounce");
            var body = skunk.GetComponent<Rigidbody2D>();
            body.isKinematic = true;
            body.constraints = RigidbodyConstraints2D.FreezeAll;
            skunk.GetComponent<Animator>().runtimeAnimatorController = Controller("Skunk",
                ("Explosion", "ExplosionSetActive", 0.2f),
                ("Explosion", "DestroyObject", 0.3f));
            Sounds(skunk);
            var blast = Put(Make("Blast", skunk.transform, typeof(CircleCollider2D), typeof(SpriteRenderer)), 0f, 0f, "Ignore Raycast", null);
            var blastCollider = blast.GetComponent<CircleCollider2D>();
            blastCollider.isTrigger = true;
            blastCollider.radius = 2.5f;
            Sounds(blast);
            blast.AddComponent<DieColliderSkunk>();
            blast.SetActive(false);
            Actor(skunk.AddComponent<EnemyBounce>(), skunk.transform, 0f)
                .Set("_explosion", blast)
                .Set("_timeLeft", 3f);
            return skunk;
        }

        /// <summary>A floating sticky enemy at head height: it latches on, slows the player, and taps knock it off.</summary>
        public static GameObject Sticky(Transform parent, float x)
        {
            var sticky = Put(Make("Sticky", parent, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(SpriteRenderer), typeof(DistanceJoint2D), typeof(Animator)),
                x, 1.2f, "Default", null);
            var body = sticky.GetComponent<Rigidbody2D>();
            body.gravityScale = 0f;
            body.constraints = RigidbodyConstraints2D.FreezeRotation;
            sticky.GetComponent<CircleCollider2D>().radius = 0.4f;
            sticky.GetComponent<Animator>().runtimeAnimatorController = Controller("Sticky", ("OnDead", "DestroyStickyObjectWhenAnimationEnds", 0.3f));
            sticky.AddComponent<StickyObject>().Set("_health", 3).Set("_speedDown", 200f).Set("_distance", 1f);
            return sticky;
        }

        /// <summary>
        /// A saw high above x that the player's passing (a trigger 3.5 units before) sets
        /// moving down to the ground and back: a runner at full speed passes below in time.
        /// </summary>
        public static GameObject Saw(Transform parent, float x)
        {
            var blade = Put(Make("Saw", parent, typeof(CircleCollider2D), typeof(SpriteRenderer)), x, 8f, "Ignore Raycast", null);
            var bladeCollider = blade.GetComponent<CircleCollider2D>();
            bladeCollider.isTrigger = true;
            bladeCollider.radius = 0.8f;
            Sounds(blade);
            blade.AddComponent<DieCollider>();
            var zone = Trigger("SawTrigger", parent, x - 3.5f, 3f, 1f, 6f, typeof(SawMovement), typeof(SawTriggerCollider));
            zone.GetComponent<SawMovement>()
                .Set("_waypoints", new[] { Child("SawDown", parent, x, 0.8f), Child("SawUp", parent, x, 8f) })
                .Set("_target", blade)
                .Set("speed", 6f);
            return zone;
        }

        /// <summary>A crate (DestroyableItem) in the way: a hit breaks it.</summary>
        public static GameObject Crate(Transform parent, float x)
        {
            var crate = Block("Crate", parent, x, 0.75f, 1.5f, 1.5f, "Tree", "Destroyable", typeof(SpriteRenderer));
            crate.AddComponent<DestroyableItem>().parts = Parts(crate.transform, 2);
            return crate;
        }

        /// <summary>A fence of two stacked DestroyableParts: two hits open it.</summary>
        public static void Fence(Transform parent, float x)
        {
            for (int i = 0; i < 2; i++)
            {
                Block("Fence " + i, parent, x, 0.75f + 1.5f * i, 0.5f, 1.5f, "Tree", "DestroyablePart", typeof(SpriteRenderer), typeof(DestroyablePart));
            }
        }

        /// <summary>
        /// A standing bridge at the edge of the pit from x0 to x1: cut, it shows its horizontal
        /// span across the pit. A saw lies at the bottom of the pit.
        /// </summary>
        public static GameObject Bridge(Transform parent, float x0, float x1)
        {
            var bridge = Block("Bridge", parent, x0 - 0.25f, 2.5f, 0.5f, 5f, "Tree", "Bridge", typeof(SpriteRenderer));
            var span = Block("Bridge horizontal", bridge.transform, (x1 - x0) / 2f + 0.25f, -2.85f, x1 - x0, 0.5f, "Ground", "Platform", typeof(SpriteRenderer));
            span.SetActive(false);
            bridge.AddComponent<Bridge>();
            var pitSaw = Trigger("Pit Saw", parent, (x0 + x1) / 2f, -5f, x1 - x0, 1f, typeof(SpriteRenderer));
            Sounds(pitSaw);
            pitSaw.AddComponent<DieCollider>();
            Block("Pit Floor", parent, (x0 + x1) / 2f, -9f, x1 - x0, 2f, "Ground", "Platform");
            return bridge;
        }

        /// <summary>A springy stretch of ground: landing on it throws the player back up.</summary>
        public static GameObject BouncingPlatform(Transform parent, float x0, float x1, float top)
        {
            var pad = Block("BouncingPlatform", parent, (x0 + x1) / 2f, top - 0.25f, x1 - x0, 0.5f, "Ground", "Platform",
                typeof(SpriteRenderer), typeof(BouncingPlatformControll));
            pad.AddComponent<BouncingPlatform>().Set("_verticalOnly", true).Set("_bounciness", 0.001f);
            return pad;
        }

        /// <summary>
        /// A lift in the shaft from x0 to x1 that rises when the player passes a trigger 8 units
        /// before it. PlatformMovement stops within 0.5 of its waypoint, which puts the lift's
        /// top between the ground on its left (-0.4) and on its right (-0.7).
        /// </summary>
        public static GameObject Lift(Transform parent, float x0, float x1)
        {
            float x = (x0 + x1) / 2f;
            var lift = Block("Lift", parent, x, -3.3f, x1 - x0, 0.5f, "Ground", "Platform", typeof(SpriteRenderer));
            Trigger("LiftTrigger", parent, x0 - 8f, 3f, 1f, 6f, typeof(PlatformMovement))
                .GetComponent<PlatformMovement>()
                .Set("_waypoint", Child("LiftTop", parent, x, -0.35f))
                .Set("_target", lift)
                .Set("speed", 5f);
            Block("Shaft Floor", parent, x, -9f, x1 - x0, 2f, "Ground", "Platform");
            return lift;
        }

        /// <summary>A timber pickup at head height.</summary>
        public static GameObject Timber(Transform parent, float x)
        {
            var timber = Put(Make("Timber", parent, typeof(CircleCollider2D), typeof(SpriteRenderer), typeof(AudioSource)), x, 1f, "Ignore Raycast", null);
            timber.GetComponent<CircleCollider2D>().isTrigger = true;
            timber.AddComponent<Collectable>().Set("_audioClip", new AudioClip("timber"));
            return timber;
        }

        /// <summary>Scenery: a standing and a fallen trunk (FallenTree), without colliders.</summary>
        public static GameObject FallenTree(Transform parent, float x)
        {
            var fallen = Put(Make("FallenTree", parent), x, 0f, "Default", null).AddComponent<FallenTree>();
            fallen.staticTree = Make("Static", fallen.transform, typeof(SpriteRenderer));
            fallen.fallenTree = Make("Fallen", fallen.transform, typeof(SpriteRenderer));
            return fallen.gameObject;
        }

        /// <summary>
        /// A hint trigger: entering it stops the player and opens the hint (English or Russian
        /// text by language) in the scene's UIRoot/HintContainer (see HintRoot); a click closes it.
        /// </summary>
        public static GameObject Hint(Transform parent, float x)
        {
            var hint = EngineHost.CreatePrefab("Hint");
            hint.AddComponent<RectTransform>();
            hint.AddComponent<HintWindow>();
            hint.AddComponent<HintSwitcher>()
                .Set("_en", Make("en", hint.transform, typeof(RectTransform)))
                .Set("_ru", Make("ru", hint.transform, typeof(RectTransform)));
            return Trigger("HintActivator", parent, x, 3f, 1f, 6f, typeof(HintActivator)).GetComponent<HintActivator>().Set("_hintPrefab", hint).gameObject;
        }
    }
}
