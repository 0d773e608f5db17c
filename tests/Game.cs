// Runs the example's build scenes afresh for a test and feeds it the start's input commands.
using System;
using System.IO;
using System.Reflection;
using Components.Integrations;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public sealed class Game
    {
        public readonly StringWriter Log = new StringWriter();
        private readonly Commands _commands;

        /// <summary>A clean engine with the example's scenes, as the start runs them: scene loaded and started.</summary>
        public Game(int scene, string dataFolder = null)
        {
            EngineHost.Reset();
            // As in a fresh process: the scenes make the IAP manager and the event hub anew.
            typeof(IAPManager).GetField("_iapManagerInctance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(NEvents.EventHub).GetField("_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Console.SetOut(Log);
            if (dataFolder != null)
            {
                EngineHost.DataFolder = dataFolder;
            }
            _commands = new Commands(Log);
            Scenes.StartAt(scene);
        }

        /// <summary>Runs input commands, one a line, and returns what they printed.</summary>
        public string Do(params string[] commands)
        {
            var start = Log.GetStringBuilder().Length;
            foreach (var command in commands)
            {
                _commands.Execute(command);
            }
            return Log.ToString().Substring(start);
        }
    }
}
