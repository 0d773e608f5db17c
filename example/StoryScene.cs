// Scene 1, the story scene (SceneIndex.MAIN_GAME_UI): the StoryGameView (map, store, shop and
// in-game screens), the camera with its backgrounds, the level prefabs and the player.
using Assets.Scripts.Components;
using Components.Scenes;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        public static void BuildStory()
        {
            Presenter("StoryGameView");
            var camera = Camera(true);

            // One prefab per location and variant; LevelMetas' ids 0..31 index the scenes, so
            // each id points at a level of its location (ids 0-10, 11-21 and 22-31).
            var prefabs = new GameObject[3, 2];
            var scenes = new GameObject[32];
            for (int id = 0; id < scenes.Length; id++)
            {
                int location = id <= 10 ? 0 : id <= 21 ? 1 : 2;
                int variant = id % 2;
                scenes[id] = prefabs[location, variant] ?? (prefabs[location, variant] = LevelPrefab(location, variant));
            }

            var playerPrefab = PlayerPrefab(false);
            Make("SceneContentManager", null, typeof(SceneContentManager)).GetComponent<SceneContentManager>()
                .Set("_scenes", scenes)
                .Set("_playerPrefab", playerPrefab);

            // The player waits on a stage of its own until a level is loaded under it.
            Block("Stage", null, 0f, -5f, 20f, 10f, "Ground", "Platform");
            var player = Object.Instantiate(playerPrefab, new Vector3(0f, 1.05f, 0f), Quaternion.identity);
            player.name = "Player";
            camera.GetComponent<CameraFollow>().Target = player.transform;
        }
    }
}
