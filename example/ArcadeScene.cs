// Scene 2, the arcade (SceneIndex.WIP): the ArcadeGameView, the camera, the PrefabFactory with its
// track modules (difficulty 1 a tree, 2 a bear, 3 a saw over a tree), the start ground, MainSpawn
// and the player in arcade mode.
using System;
using System.Reflection;
using Assets.Scripts.Components;
using Components;
using Components.Generators;
using UnityEngine;
using Module = Components.Generators.Module;
using Object = UnityEngine.Object;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Weight sets by score band (entries for difficulties 1, 2, 3): trees only, then bears
        /// only, then all three. The score is the distance run / 50, and a band is 2 points wide.
        /// </summary>
        private static readonly float[][] ArcadeWeights = { new[] { 1f, 0f, 0f }, new[] { 0f, 1f, 0f }, new[] { 2f, 2f, 1f } };

        public static void BuildArcade()
        {
            Presenter("ArcadeGameView");
            var camera = Camera(false);

            // The start ground ends where the first module joins, 0.1 higher than it.
            Block("Start Ground", null, -5f, -4.9f, 30f, 10f, "Ground", "Platform");
            var spawn = Child("MainSpawn", null, 0f, 1.15f);
            var start = Child("StartFrom", null, 10f, 0f);
            var modules = Make("Modules", null).transform;

            var playerPrefab = PlayerPrefab(true);
            var player = Object.Instantiate(playerPrefab, spawn.position, Quaternion.identity);
            player.name = "Player";
            camera.GetComponent<CameraFollow>().Target = player.transform;

            var weightSet = typeof(PrefabFactory).GetNestedType("Propability", BindingFlags.NonPublic);
            var sets = Array.CreateInstance(weightSet, ArcadeWeights.Length);
            for (int i = 0; i < sets.Length; i++)
            {
                var set = Activator.CreateInstance(weightSet);
                weightSet.GetField("weights").SetValue(set, ArcadeWeights[i]);
                sets.SetValue(set, i);
            }
            Make("PrefabFactory", null, typeof(PrefabFactory)).GetComponent<PrefabFactory>()
                .Set("_prefabs", new[] { Module(1), Module(2), Module(3) })
                .Set("_propabilities", sets)
                .Set("_distance", 40f)
                .Set("_changeWeightsAfter", 2f)
                .Set("_startFrom", start)
                .Set("_root", modules)
                .Set("_playerPrefab", playerPrefab)
                .Set("_target", player.transform);
        }

        /// <summary>
        /// A 20 units long piece of track: ground from its left anchor to its right one (0.1
        /// lower, so the next piece's ground steps down), a spawn point near its start, and what
        /// the player meets there.
        /// </summary>
        public static GameObject Module(int difficulty)
        {
            LayerMatrix();
            var module = EngineHost.CreatePrefab("Module " + difficulty);
            var root = module.transform;
            Block("Ground", root, 0f, -5f, 20f, 10f, "Ground", "Platform");
            var anchor = Child("Anchor", root, 0f, 0f);
            var left = Child("Left", anchor, -10f, 0f);
            var right = Child("Right", anchor, 10f, -0.1f);
            var spawnPoint = Child("SpawnPoint", root, -8f, 1.05f);
            if (difficulty == 1)
            {
                Tree(root, 0f, 0f, false);
            }
            else if (difficulty == 2)
            {
                Bear(root, 2f, null);
            }
            else
            {
                // The saw comes down on a runner that the tree behind it holds up.
                Saw(root, 0f);
                Tree(root, 1.5f, 0f, false);
            }
            module.AddComponent<Module>().Set("_anchor", new Anchor(left, right)).Set("_spawnPoint", spawnPoint).Difficulty = difficulty;
            return module;
        }
    }
}
