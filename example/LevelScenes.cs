// Scenes 4 and up, the older level scenes: one per level of Locations.xml, at its Order. Each
// holds the in-level menu (GameMenuMainView.xml), the level laid out as a story level, the player,
// the hint root, and a Spawner that sends pooled birds across the screen from both edges.
using System.Collections.Generic;
using Assets.Scripts.Components;
using Components;
using Components.Scenes;
using Data;
using UnityEngine;
using Utils;

namespace Example
{
    public static partial class Scenes
    {
        public static void RegisterLevelScenes()
        {
            var locations = Resources.Load<TextAsset>("Locations").FromTextAsset<ArrayOfLocations>().Locations;
            for (int i = 0; i < locations.Length; i++)
            {
                for (int j = 0; j < locations[i].Levels.Length; j++)
                {
                    int location = i, variant = j;
                    AddScene(locations[i].Levels[j].Order, locations[i].Levels[j].Name, () => BuildLevel(location, variant));
                }
            }
        }

        /// <summary>The level of that location and variant with its menu, player, hint and spawner.</summary>
        public static void BuildLevel(int location, int variant)
        {
            Presenter("GameMenuMainView");
            var camera = Camera(false);
            HintRoot();
            var level = Object.Instantiate(LevelPrefab(location, variant));
            if (level.GetComponentInChildren<HintActivator>() == null)
            {
                Hint(level.transform, 5f);
            }
            camera.GetComponent<UnityEngine.Camera>().orthographicSize = level.GetComponent<SceneSettings>().CameraSize;
            var start = level.GetComponent<SceneContent>().PlayerPosition;
            var player = Object.Instantiate(PlayerPrefab(false), start.position, Quaternion.identity);
            camera.GetComponent<CameraFollow>().Target = player.transform;

            // Birds fly over the player's head, the ones from the left above those from the
            // right; they come more often as the player nears the end.
            var spawner = Make("Spawner", null);
            spawner.AddComponent<Spawner>()
                .Set("_enableSpawn", true)
                .Set("_maxInstances", 40)
                .Set("_maxInstancesOnScene", 5)
                .Set("_allowLeftSpawn", true)
                .Set("_allowRightSpawn", true)
                .Set("_spawnAfter", 2f)
                .Set("prefabs", new List<GameObject> { Bird() })
                .Set("_left", Child("Left", spawner.transform, 0f, 0f))
                .Set("_right", Child("Right", spawner.transform, 0f, 0f))
                .Set("_root", Make("Enemies", null).transform)
                .Set("offsetLeft", new Vector2(-1f, 6.7f))
                .Set("offsetRigth", new Vector2(1f, 5.5f))
                .Set("_from", start)
                .Set("_to", level.GetComponentInChildren<EndLevel>().transform)
                .Set("_player", player.GetComponent<Player>())
                .Set("_spawnLeftIntensity", new SpawnIntensity { Limit = new Vector2(1.5f, 4f) })
                .Set("_spawnRightIntensity", new SpawnIntensity { Limit = new Vector2(1f, 3f) });
        }

        /// <summary>
        /// The spawner's enemy: a flying Enemy, faster than the player; its spirit animation hands
        /// it back to the spawner (not independent).
        /// </summary>
        public static GameObject Bird()
        {
            var bird = Put(EngineHost.CreatePrefab("Bird"), 0f, 0f, "Enemy", "Enemy");
            var body = bird.AddComponent<Rigidbody2D>();
            body.gravityScale = 0f;
            body.constraints = RigidbodyConstraints2D.FreezeRotation;
            bird.AddComponent<BoxCollider2D>().size = new Vector2(1f, 0.8f);
            bird.AddComponent<SpriteRenderer>();
            bird.AddComponent<Animator>().runtimeAnimatorController = Controller("Bird", ("Spirit", "NotifyAfterDeathAnimation", 0.5f));
            Sounds(bird);
            bird.AddComponent<Enemy>()
                .Set("_speed", 700f)
                .Set("_ground", (LayerMask)GroundMask)
                .Set("_groundCheckTransform", Child("GroundCheck", bird.transform, 0f, -0.4f))
                .Set("_velocityBounds", new VelocityBounds())
                .Set("_killDelay", 0.5f);
            return bird;
        }
    }
}
