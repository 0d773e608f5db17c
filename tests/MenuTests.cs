using System;
using System.Linq;
using Assets.Scripts.Components;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class MenuTests
    {
        private readonly ITestOutputHelper _o;
        public MenuTests(ITestOutputHelper o) { _o = o; }

        [Fact]
        public void Debug()
        {
            var game = new Game(4);
            game.Do("run 0.1");
            foreach (var h in UnityEngine.Object.FindObjectsOfType<HintActivator>())
            {
                _o.WriteLine(h.name + " " + h.transform.position + " active " + h.gameObject.activeInHierarchy + " layer " + h.gameObject.layer + " col " + h.GetComponent<BoxCollider2D>().isTrigger + " " + h.GetComponent<BoxCollider2D>().size);
            }
            var p = UnityEngine.Object.FindObjectOfType<Player>();
            _o.WriteLine("player layer " + p.gameObject.layer + " tag " + p.tag);
            for (int i = 0; i < 150; i++) { EngineHost.Step(); if (i % 10 == 0) _o.WriteLine(p.transform.position + " " + p.IsStopped + " hints " + UnityEngine.Object.FindObjectsOfType<HintActivator>().Length); }
            _o.WriteLine(game.Log.ToString());
        }
    }
}
