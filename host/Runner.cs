/*
 * Runs one game headlessly and turns text commands into simulated input and text reports. The
 * Games table is built by reflection over the Host.Scenes types that have a FirstScene field. The
 * constructor registers the chosen game's scenes, loads its first scene and steps one frame.
 * Execute parses each command line and dispatches it to Wait, Key, Click, Swipe, Select, Show or
 * Sprites, which advance the shared Engine frame by frame. After every command it checks
 * Engine.QuitRequested, so a quit asked for by the game saves PlayerPrefs and ends the loop just
 * as "quit" does.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BraroZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Plays Unity's part for one game: builds its first scene through the game's scene builder,
    /// runs the frame loop and carries out the host commands (see README).
    /// </summary>
    public class Runner
    {
        /// <summary>Each game is a class in Host.Scenes with Register (its scenes and resources) and FirstScene.</summary>
        public static readonly Dictionary<string, Type> Games = typeof(Runner).Assembly.GetTypes()
            .Where(t => t.Namespace == "Host.Scenes" && t.GetField("FirstScene") != null)
            .ToDictionary(t => t.Name, t => t);

        /// <summary>
        /// Reads the engine's flag, so a quit requested by game code during any frame is seen by
        /// Wait's loop and by the check at the end of Execute.
        /// </summary>
        public bool Quit { get { return Engine.QuitRequested; } }

        public Runner(string game, int seed = 0)
        {
            if (!Games.ContainsKey(game)) throw new ArgumentException("Unknown game " + game + "; one of: " + string.Join(", ", Games.Keys));
            Engine.Reset();
            UnityEngine.Random.InitState(seed);
            // Register has to run before LoadSceneNow, because it is what registers the scene name
            // that FirstScene names; both members are static, hence the null target and arguments.
            Games[game].GetMethod("Register").Invoke(null, null);
            Engine.LoadSceneNow((string)Games[game].GetField("FirstScene").GetValue(null));
            // One frame is stepped right away, so the first command sees a scene that has already
            // run once.
            Engine.Frame();
        }

        static void Say(string line) { Console.WriteLine(line); }

        public void Wait(float seconds)
        {
            // The seconds are turned into a whole number of frames, for example 0.5 s at a frame
            // time of 0.02 s gives 25 frames; a value under half a frame gives none.
            int frames = Mathf.RoundToInt(seconds / Engine.FrameTime);
            for (int i = 0; i < frames && !Quit; i++) Engine.Frame();
        }

        /// <summary>A key or button is down for one frame and up the next.</summary>
        public void Key(string name)
        {
            Engine.RunStarts();
            // The key is down for the first frame and up for the second, so code polling that
            // frame sees a single press.
            Input.Press(name);
            Engine.Frame();
            Input.Release(name);
            Engine.Frame();
        }

        static GameObject Named(string name)
        {
            var go = GameObject.Find(name);
            // GameObject.Find only sees active objects; the ArgumentException is caught by Execute
            // and printed as an error line.
            if (go == null) throw new ArgumentException("No active object named " + name);
            return go;
        }

        /// <summary>Button.onClick, else the pointer-click handlers (an EventTrigger), else OnMouseDown on a collider.</summary>
        public void Click(string name)
        {
            Engine.RunStarts();
            var go = Named(name);
            var button = go.GetComponent<Button>();
            if (button != null)
            {
                // A disabled button is reported and returns before any frame is stepped.
                if (!button.interactable) { Say("(" + name + " is not interactable)"); return; }
                // The button is selected before the click, as a real pointer click would leave it
                // selected; this is skipped when the scene has no EventSystem.
                if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(go);
                button.OnPointerClick(new PointerEventData());
            }
            else if (EventSystem.Handlers<IPointerClickHandler>(go).Length > 0)
            {
                // Each pointer-click handler on the object gets its own fresh PointerEventData.
                foreach (var h in EventSystem.Handlers<IPointerClickHandler>(go)) h.OnPointerClick(new PointerEventData());
            }
            else if (go.GetComponent<Collider>() != null || go.GetComponent<Collider2D>() != null) go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            // The frame is stepped even when nothing handled the click.
            Engine.Frame();
        }

        /// <summary>One finger drags by (dx, dy) pixels in one frame and is lifted in the next.</summary>
        public void Swipe(float dx, float dy)
        {
            Engine.RunStarts();
            Input.Swipe(new Vector2(dx, dy));
            Engine.Frame();
            // The first frame carries the drag and the second frame lifts the finger.
            Engine.Frame();
        }

        public void Select(string name)
        {
            Engine.RunStarts();
            EventSystem.current.SetSelectedGameObject(Named(name));
            Engine.Frame();
        }

        /// <summary>
        /// Builds the path from the root down, e.g. Home/Menu/MainMenu/StartButton/StartButtonText
        /// for the start button's label.
        /// </summary>
        static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

        /// <summary>Every active Text as path: text, the selected object and the shown UI groups.</summary>
        public List<string> Show()
        {
            Engine.RunStarts();
            var lines = new List<string>();
            foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>()) lines.Add(PathOf(text.transform) + ": " + text.text);
            foreach (var mesh in UnityEngine.Object.FindObjectsOfType<TextMesh>()) lines.Add(PathOf(mesh.transform) + ": " + mesh.text);
            var selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            lines.Add("selected: " + (selected != null ? selected.name : "none"));
            foreach (var manager in UnityEngine.Object.FindObjectsOfType<UIGroupManager>())
            {
                // A group counts as shown only if it has objects and every one of them is present
                // and active in the hierarchy. Shop and ShopFromGame share the shop panel but
                // differ in their back object, so only one of them is listed. Each manager prints
                // its own "groups:" line.
                var shown = manager.myUIGroupsList.Where(g => g.objects.Length > 0 && g.objects.All(o => o != null && o.activeInHierarchy)).Select(g => g.key);
                lines.Add("groups: " + string.Join(", ", shown));
            }
            return lines;
        }

        /// <summary>Unity's screen in words: every active Image and SpriteRenderer with a sprite as
        /// path: sprite (x, y), with its scale and colour where they are not 1 and white.</summary>
        public List<string> Sprites()
        {
            var lines = new List<string>();
            var shown = UnityEngine.Object.FindObjectsOfType<Image>().Select(i => (i.transform, i.sprite, i.color))
                .Concat(UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Select(r => (r.transform, r.sprite, r.color)));
            // Images and renderers with no sprite are left out.
            foreach (var (t, sprite, color) in shown.Where(s => s.sprite != null))
            {
                // The invariant culture keeps "." as the decimal mark, and 0.## drops trailing
                // zeros, so 2 prints as "2" and 1.456 as "1.46".
                var line = string.Format(CultureInfo.InvariantCulture, "{0}: {1} ({2:0.##}, {3:0.##})", PathOf(t), sprite.name, t.position.x, t.position.y);
                // The whole scale vector is compared, but only its x value is printed.
                if (t.localScale != Vector3.one) line += string.Format(CultureInfo.InvariantCulture, " scale {0:0.##}", t.localScale.x);
                // Only red, green and blue are printed; alpha is not shown.
                if (color != Color.white) line += string.Format(CultureInfo.InvariantCulture, " colour ({0:0.##}, {1:0.##}, {2:0.##})", color.r, color.g, color.b);
                lines.Add(line);
            }
            return lines;
        }

        /// <summary>Carries out one command line; false once the program is to end.</summary>
        public bool Execute(string line)
        {
            // Runs of spaces are collapsed, and a blank line is ignored without ending the loop.
            var parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            try
            {
                switch (parts[0])
                {
                    // A missing argument throws IndexOutOfRangeException and a bad number throws
                    // FormatException; the catch below turns both into an error line.
                    case "wait": Wait(float.Parse(parts[1], CultureInfo.InvariantCulture)); break;
                    // The command is echoed before it runs, so any output from the game appears
                    // after it in the transcript.
                    case "key": Say("key " + parts[1]); Key(parts[1]); break;
                    // Setting an axis does not step a frame.
                    case "axis": Input.SetAxis(parts[1], float.Parse(parts[2], CultureInfo.InvariantCulture)); Say("axis " + parts[1] + " = " + parts[2]); break;
                    case "swipe": Say("swipe " + parts[1] + " " + parts[2]); Swipe(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture)); break;
                    case "click": Say("click " + parts[1]); Click(parts[1]); break;
                    case "select": Say("select " + parts[1]); Select(parts[1]); break;
                    case "show": foreach (var l in Show()) Say(l); break;
                    case "sprites": foreach (var l in Sprites()) Say(l); break;
                    case "prefs": foreach (var p in PlayerPrefs.All()) Say(p.Key + " = " + Convert.ToString(p.Value, CultureInfo.InvariantCulture)); break;
                    case "quit": Engine.ApplicationQuit(); PlayerPrefs.Save(); return false;
                    default: Say("unknown command: " + parts[0]); break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Say("error: " + e.Message);
            }
            // This check also runs after a command that failed, so a quit the game requested still
            // saves the prefs.
            if (Quit)
            {
                Engine.ApplicationQuit();
                PlayerPrefs.Save();
                return false;
            }
            return true;
        }
    }
}
