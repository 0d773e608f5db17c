// The input commands of the start, one a line: run, click, press, release, key, button, swipe,
// pointer, app, scene, show, prefs (see README).
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Assets.Scripts.Components;
using Components;
using Data;
using MarkLight;
using MarkLight.Views.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// Executes one script line at a time by advancing EngineHost frames and simulating input, and
    /// writes reports and "?" error lines to the writer it was built with.
    /// </summary>
    public class Commands
    {
        private readonly TextWriter _out;

        public Commands(TextWriter output)
        {
            _out = output;
        }

        public void Execute(string line)
        {
            // A null separator array splits on whitespace, and RemoveEmptyEntries drops the empty
            // words, so "  click   Play" gives exactly two words.
            var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word begins with # do nothing and advance no
            // frame.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            switch (words[0])
            {
                case "run":
                    // Invariant culture makes "0.5" parse the same whatever the machine's locale.
                    EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "click":
                case "press":
                case "release":
                    // The optional third word is a 1-based match index, so "click Play 2" asks Tap
                    // for the second view with that id; without it the first is used.
                    Tap(words[0], words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                    break;
                case "key":
                    // Down for one frame, released the next, so the same key pressed again is new.
                    EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    EngineHost.Step();
                    EngineHost.Step();
                    break;
                case "button":
                    // Like key, the button is held for one frame and released on the next, so
                    // pressing it twice in a row counts twice.
                    EngineHost.PressButton(words[1]);
                    EngineHost.Step();
                    EngineHost.Step();
                    break;
                case "swipe":
                    Swipe(words[1]);
                    break;
                case "pointer":
                    Pointer(words[1], words[2]);
                    break;
                case "app":
                    // Any word other than quit sends a pause event, with true only for "pause", so
                    // "app resume" sends false.
                    if (words[1] == "quit")
                    {
                        EngineHost.SendApplicationQuit();
                    }
                    else
                    {
                        EngineHost.SendApplicationPause(words[1] == "pause");
                    }
                    EngineHost.Step();
                    break;
                case "scene":
                    // The scene is chosen by build index, and a frame is stepped so the load can
                    // take effect before the next command runs.
                    SceneManager.LoadScene(int.Parse(words[1]));
                    EngineHost.Step();
                    break;
                case "show":
                    Show();
                    break;
                case "prefs":
                    foreach (var entry in PlayerPrefs.Entries())
                    {
                        _out.WriteLine("pref " + entry.Key + " = " + entry.Value);
                    }
                    break;
                default:
                    // An unknown command only writes a report, so the rest of the script still
                    // runs.
                    _out.WriteLine("? unknown command: " + words[0]);
                    break;
            }
        }

        private void Tap(string how, string id, int n)
        {
            // FindView takes a 0-based index, hence n - 1.
            var view = ViewPresenter.FindView(id, n - 1);
            if (view == null)
            {
                _out.WriteLine("? no active view " + id);
                return;
            }
            // Press sends only the down, release only the up, and click sends down, then a frame,
            // then up and the click event.
            if (how != "release")
            {
                view.SimulateMouseDown();
            }
            if (how == "click")
            {
                // A finger rests at least a frame between down and up.
                EngineHost.Step();
            }
            if (how != "press")
            {
                view.SimulateMouseUp();
            }
            if (how == "click")
            {
                view.SimulateClick();
            }
            // Every tap ends on a stepped frame, so the views' handlers have run before the next
            // command.
            EngineHost.Step();
        }

        private static void Swipe(string direction)
        {
            // A swipe always starts at the centre of the screen.
            var from = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            // Any direction word other than left, right or up is treated as down, and each step is
            // 60 pixels.
            var step = direction == "left" ? new Vector3(-60, 0, 0)
                : direction == "right" ? new Vector3(60, 0, 0)
                : direction == "up" ? new Vector3(0, 60, 0)
                : new Vector3(0, -60, 0);
            EngineHost.SetMouse(from, true);
            EngineHost.Step();
            // Five held moves, one per frame, carry the pointer 300 pixels. The release at the
            // last point follows, so a swipe takes seven frames in all.
            for (int i = 1; i <= 5; i++)
            {
                EngineHost.SetMouse(from + step * i, true);
                EngineHost.Step();
            }
            EngineHost.SetMouse(from + step * 5, false);
            EngineHost.Step();
        }

        private void Pointer(string name, string how)
        {
            // GameObject.Find returns only active objects, so an inactive target is reported as
            // missing.
            var target = GameObject.Find(name);
            if (target == null)
            {
                _out.WriteLine("? no object " + name);
                return;
            }
            // The event data has no EventSystem, and the handlers are called directly instead of
            // through a raycast.
            var data = new PointerEventData(null);
            // Every handler on the object for the chosen action is called. An action other than
            // down, up or click calls none, but a frame is still stepped.
            foreach (var component in target.GetComponents<Component>())
            {
                if (how == "down" && component is IPointerDownHandler)
                {
                    ((IPointerDownHandler)component).OnPointerDown(data);
                }
                if (how == "up" && component is IPointerUpHandler)
                {
                    ((IPointerUpHandler)component).OnPointerUp(data);
                }
                if (how == "click" && component is IPointerClickHandler)
                {
                    ((IPointerClickHandler)component).OnPointerClick(data);
                }
            }
            EngineHost.Step();
        }

        private void Show()
        {
            // Show writes a text snapshot in a fixed order: scene, switchers, root-view fields,
            // labels and buttons, music, player, camera, then wallets.
            var scene = SceneManager.GetActiveScene();
            _out.WriteLine("scene " + scene.buildIndex + " " + scene.name);
            foreach (var switcher in ViewPresenter.Switchers())
            {
                var active = switcher.ActiveView;
                _out.WriteLine("switcher " + switcher.Id + ": " + (active == null ? "-" : active.Id));
            }
            foreach (var presenter in UnityEngine.Object.FindObjectsOfType<ViewPresenter>())
            {
                var main = presenter.RootView;
                if (main == null)
                {
                    continue;
                }
                // DeclaredOnly limits the output to fields that the root view's own class
                // declares. Inherited view fields are left out.
                foreach (var field in main.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(main);
                    // Only strings, value types, ViewFields and Labels are printed. A null field
                    // fails every test and is skipped.
                    if (value is string || value is ValueType || value is ViewField || value is Label)
                    {
                        _out.WriteLine("view " + main.GetType().Name + "." + field.Name + " = " + Format(value));
                    }
                }
            }
            foreach (var view in UnityEngine.Object.FindObjectsOfType<View>())
            {
                // Only active labels and buttons with a non-empty Id are listed, so anonymous or
                // hidden text does not appear.
                if ((view is Label || view is Button) && !string.IsNullOrEmpty(view.Id) && view.gameObject.activeInHierarchy)
                {
                    _out.WriteLine("text " + view.Id + " = " + (view is Label ? ((Label)view).Text.Value : ((Button)view).Text.Value));
                }
            }
            var music = UnityEngine.Object.FindObjectOfType<MusicManager>();
            if (music != null)
            {
                var source = music.GetComponent<AudioSource>();
                _out.WriteLine("music " + (source.clip == null ? "-" : source.clip.name) + " playing " + source.isPlaying
                    + " music " + (music.IsMusicEnabled ? "On" : "Off") + " sound " + (music.IsSoundEnabled ? "On" : "Off"));
            }
            var player = UnityEngine.Object.FindObjectOfType<Player>();
            if (player != null)
            {
                var body = player.GetComponent<Rigidbody2D>();
                var skin = player.GetComponent<Animator>().runtimeAnimatorController;
                // Invariant culture and two decimals keep the line stable, for example an x of
                // 3.456 prints as 3.46.
                _out.WriteLine(string.Format(CultureInfo.InvariantCulture,
                    "player at ({0:0.00}, {1:0.00}) velocity ({2:0.00}, {3:0.00}) grounded {4} dead {5} speed {6:0.00} skin {7}",
                    player.transform.position.x, player.transform.position.y,
                    body.velocity.x, body.velocity.y, player.IsGrounded, player.IsDead, player.Speed, skin == null ? "-" : skin.name));
            }
            var camera = UnityEngine.Camera.main;
            if (camera != null)
            {
                var background = camera.GetComponentInChildren<BackgroundSettings>();
                _out.WriteLine(string.Format(CultureInfo.InvariantCulture, "camera at ({0:0.00}, {1:0.00}) size {2:0.00} background {3}",
                    camera.transform.position.x, camera.transform.position.y, camera.orthographicSize, background == null ? "-" : background.name));
            }
            // One wallet line is written for each CurrencyType value, whatever its balance.
            foreach (CurrencyType type in Enum.GetValues(typeof(CurrencyType)))
            {
                _out.WriteLine("wallet " + type + " = " + CurrencyWallet.GetCurrencyWallet(type).Balance);
            }
        }

        private static string Format(object value)
        {
            // A Label prints its text and a ViewField prints its ObjectValue. Anything else goes
            // through Convert.ToString with invariant culture, so 1.5f prints as "1.5" and never
            // as "1,5".
            var label = value as Label;
            if (label != null)
            {
                return label.Text.Value;
            }
            var viewField = value as ViewField;
            return viewField != null ? Convert.ToString(viewField.ObjectValue, CultureInfo.InvariantCulture)
                : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
