/*
 * Runs the game without a display, driven by typed commands. The constructor sets the save folder
 * and resource root, seeds the random generator when a seed is given, calls Scene.Build and steps
 * one frame. After that, Run takes one line at a time. Each command either sends a message such as
 * OnPress or OnHover to a component found by name, or moves the pointer through Input, then
 * advances the engine by whole frames of FrameTime. Lookups and printing both go only through
 * panels of open screens, so only shown objects can be clicked, and every Run ends with a text
 * picture of those screens.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Assets.Scripts;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Interface;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Does Unity's part: runs the frames, turns the player's typed commands into input and NGUI messages, and prints the screen
    /// </summary>
    public class Game
    {
        /// <summary>
        /// Game time per step. At 1/30 s, wait 1 runs 30 steps and Click's 300-frame wait covers 10
        /// s.
        /// </summary>
        public const float FrameTime = 1f / 30;

        public const string Help = "commands: click NAME | tap X Y [N] | draw A B C ... | hover NAME | wait S | pause S | screen | quit";

        public Game(string saves, int? seed = null)
        {
            // Folder, root and seed are set before Scene.Build and the first frame, so code that
            // runs there already sees them. Without a seed, the random state is left as it is.
            PlayerPrefs.Folder = saves;
            Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");

            if (seed.HasValue)
            {
                UnityEngine.Random.InitState(seed.Value);
            }

            Scene.Build();
            // One step lets newly built components run Start before the first command.
            Frames(1);
        }

        public bool Quit => Application.QuitRequested;

        /// <summary>
        /// Runs one command and returns what the screen shows then
        /// </summary>
        public string Run(string line)
        {
            // Empty entries are dropped, so repeated spaces are harmless and a blank line just
            // reprints the screen.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var said = words.Length == 0 ? null : Command(words[0], words.Skip(1).ToArray());

            return (said == null ? string.Empty : said + "\n") + Print();
        }

        /// <summary>
        /// Returns text to show or null for none. Arguments are read by index, so a command typed
        /// without its argument throws instead of answering.
        /// </summary>
        private string Command(string command, string[] args)
        {
            switch (command)
            {
                case "click":
                    // The words are rejoined, so a button name containing spaces reaches
                    // ButtonName whole.
                    return Click(string.Join(" ", args));
                case "tap":
                    // The count is parsed again on each pass. Each tap holds the pointer down for
                    // two frames and releases it on a third, so tap 0 0 2 costs six frames.
                    for (var i = 0; i < (args.Length > 2 ? int.Parse(args[2]) : 1); i++)
                    {
                        Pointer(new Vector2(Number(args[0]), Number(args[1])), true);
                        Pointer(new Vector2(Number(args[0]), Number(args[1])), true);
                        Pointer(new Vector2(Number(args[0]), Number(args[1])), false);
                    }

                    return null;
                case "draw":
                    return args.Length == 0 ? Help : Draw(args);
                case "hover":
                    // An enabled drop button of that name wins over any other object with it; the
                    // cast gives both sides of ?? one type. Only OnHover true is ever sent.
                    var target = (Component) Find<DropButtonBase>(i => i.name == args[0] && i.enabled) ?? Find<Transform>(i => i.name == args[0]);

                    if (target == null)
                    {
                        return "nothing named " + args[0];
                    }

                    target.SendMessage("OnHover", true);
                    Frames(1);

                    return null;
                case "wait":
                    // Seconds are rounded to whole frames: wait 0.5 gives 15 steps, and anything
                    // under 1/60 s gives none.
                    Frames((int) Math.Round(Number(args[0]) / FrameTime));
                    return null;
                case "pause":
                    // The sleep passes real time without stepping any frame; one frame runs only
                    // after the false message.
                    EngineLoop.Broadcast("OnApplicationPause", true);
                    Thread.Sleep(TimeSpan.FromSeconds(Number(args[0])));
                    EngineLoop.Broadcast("OnApplicationPause", false);
                    Frames(1);
                    return null;
                case "screen":
                    return null;
                case "quit":
                    Application.QuitRequested = true;
                    return null;
                default:
                    return Help;
            }
        }

        private static float Number(string text)
        {
            // Invariant culture makes 0.5 parse the same under every locale; non-numeric text
            // throws FormatException.
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private static void Frames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                EngineLoop.Step(FrameTime);
            }
        }

        private static void Pointer(Vector2 position, bool pressed)
        {
            // Typed coordinates count from the screen centre, so on an 800 by 600 screen tap 0 0
            // sets the pointer at (400, 300). The frame after it lets input code see the change.
            Input.SetPointer(position + new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height) / 2, pressed);
            Frames(1);
        }

        private string Click(string name)
        {
            // Only buttons on active parts of open screens can match, and the first in hierarchy
            // order wins when names repeat.
            var button = Find<GameButton>(i => ButtonName(i) == name);

            if (button == null)
            {
                return "no button " + name;
            }

            if (!button.Enabled)
            {
                return name + " is disabled";
            }

            // Press, one frame, release, then two frames for whatever the release starts.
            button.SendMessage("OnPress", true);
            Frames(1);
            button.SendMessage("OnPress", false);
            Frames(2);

            var blackout = Script.Find<Navigator>().Blackout.Panel;

            // Frames keep running while Navigator's blackout panel stays active, for at most 300
            // frames. The command returns even if the panel is still active.
            for (var i = 0; i < 300 && blackout.activeSelf; i++)
            {
                Frames(1);
            }

            return null;
        }

        private string Draw(string[] cells)
        {
            // Every cell is looked up before the pointer moves, so one unknown cell aborts the
            // stroke with a message and sends no input.
            var positions = new List<Vector2>();

            foreach (var cell in cells)
            {
                // Typing 3 looks for a sprite named Cell3 inside a Pentagram, the same token the
                // pentagram line prints.
                var node = Find<UIBasicSprite>(i => i.name == "Cell" + cell && i.GetComponentInParent<Pentagram>() != null);

                if (node == null)
                {
                    return "no pentagram cell " + cell;
                }

                // Cell positions go through ToScreen, like printed positions, and then through
                // Pointer, like tap, so printed coordinates can be typed back into tap.
                positions.Add(ToScreen(node.transform.position));
            }

            // The first cell is pressed twice, as in tap, then the held pointer drags on. For
            // example, draw 1 3 5 presses at 1, 1, 3 and 5, releases at 5, then idles four frames.
            foreach (var position in positions.Prepend(positions[0]))
            {
                Pointer(position, true);
            }

            Pointer(positions.Last(), false);
            Frames(4);

            return null;
        }

        #region Screen

        private static IEnumerable<Component> OpenScreens()
        {
            // The == true test drops screens for which Scene.Panel gives no panel as well as those
            // whose panel is inactive.
            return Scene.UIRoot.GetComponentsInChildren<Script>()
                .Where(i => Scene.Panel(i)?.activeSelf == true);
        }

        private static T Find<T>(Func<T, bool> match) where T : Component
        {
            // GetComponentsInChildren leaves out inactive objects, so hidden parts of an open
            // screen can't be found.
            return OpenScreens()
                .SelectMany(i => Scene.Panel(i).GetComponentsInChildren<T>())
                .FirstOrDefault(match);
        }

        private static Vector2 ToScreen(Vector3 world)
        {
            return Scene.UIRoot.InverseTransformPoint(world);
        }

        private static string Position(Vector3 world)
        {
            var position = ToScreen(world);

            // Rounded to whole units: (12.6, -3.2) prints as (13, -3).
            return string.Format(CultureInfo.InvariantCulture, "({0:0}, {1:0})", position.x, position.y);
        }

        /// <summary>
        /// The name a player types to click the button: items in bags and slots by their bag or slot
        /// </summary>
        private static string ButtonName(GameButton button)
        {
            var item = button as BagItemButton;

            if (item == null)
            {
                return button.name;
            }

            var bag = button.GetComponentInParent<Bag>();
            var mod = item.Item.Mod.Int;

            // Bag items get bag name, item Id and a signed modifier. Mod 2 gives Bag/Sword+2, mod
            // -1 gives Bag/Sword-1 because ToString keeps the minus, and mod 0 adds nothing. Items
            // outside a bag take their grandparent object's name.
            return bag != null
                ? bag.name + "/" + item.Item.Id + (mod > 0 ? "+" + mod : mod < 0 ? mod.ToString() : string.Empty)
                : button.transform.parent.parent.name;
        }

        private string Print()
        {
            var text = new StringBuilder();

            // Each open screen gets a header with its type name followed by its panel tree;
            // EngineLog lines come after all screens, each marked with >.
            foreach (var screen in OpenScreens())
            {
                text.AppendLine("== " + screen.GetType().Name + " ==");
                Print(Scene.Panel(screen).transform, text);
            }

            foreach (var line in EngineLog.Take())
            {
                text.AppendLine("> " + line);
            }

            if (Time.timeScale == 0)
            {
                text.AppendLine("(time stopped)");
            }

            return text.ToString();
        }

        private static void Print(Transform node, StringBuilder text)
        {
            // An inactive child is skipped with all its descendants, and a child whose own line
            // covers its children isn't descended into.
            foreach (Transform child in node)
            {
                if (!child.gameObject.activeSelf || Print(child.gameObject, text))
                {
                    continue;
                }

                Print(child, text);
            }
        }

        /// <summary>
        /// Prints what the object shows; true when its children are printed with it
        /// </summary>
        private static bool Print(GameObject node, StringBuilder text)
        {
            // Checks run in a fixed order and the first match prints and stops, so a node with
            // both a Hero and a GameButton prints as a hero. Units with Params, dummies excepted,
            // print battle stats; others print their gear or position.
            var hero = node.GetComponent<Hero>();

            if (hero != null && hero.Params != null && !(hero is HeroDummy))
            {
                // Health below zero prints as 0.
                text.AppendLine($"  hero: health {Math.Max(0, hero.Health)}/{hero.HealthMax}, energy {hero.Energy}/{hero.EnergyMax} at {Position(hero.Nodes[UIWidget.Pivot.Center])}{Effects(hero)}");
                return true;
            }

            var enemy = node.GetComponent<Enemy>();

            if (enemy != null && enemy.Params != null && !(enemy is EnemyDummy))
            {
                text.AppendLine($"  enemy {enemy.Params.Id} (level {enemy.Params.Level}): health {Math.Max(0, enemy.Health)}/{enemy.HealthMax} at {Position(enemy.Nodes[UIWidget.Pivot.Center])}{(enemy.Front ? string.Empty : " back")}{Effects(enemy)}");
                return true;
            }

            if (hero != null)
            {
                var select = node.GetComponent<SelectButton>();
                // Gear comes from the animation parts after the first two that are active and have
                // a path, keeping each last path segment once: Armor/Leather/ and Armor/Leather
                // both give Leather.
                var gear = hero.Animation.Parts.Skip(2).Where(i => i.gameObject.activeSelf && !string.IsNullOrEmpty(i.Path)).Select(i => i.Path.TrimEnd('/').Split('/').Last()).Distinct();

                text.AppendLine($"  {(select == null ? node.name : "[" + node.name + "]" + (select.Selected ? " (selected)" : string.Empty))} wears {string.Join(", ", gear)}");
                return true;
            }

            if (enemy != null)
            {
                text.AppendLine($"  {enemy.Params.Id} stands at {Position(enemy.Nodes[UIWidget.Pivot.Center])}");
                return true;
            }

            var drop = node.GetComponent<DropButtonBase>();

            if (drop != null)
            {
                text.AppendLine($"  drop {node.name} ({drop.Params}) at {Position(node.transform.position)}");
                return true;
            }

            var popup = node.GetComponent<Popup>();

            if (popup != null)
            {
                text.AppendLine($"  popup {popup.Text.text}");
                return true;
            }

            if (node.GetComponent<PentagramDummy>() != null)
            {
                // The pattern is read by reflection from a private static field named Input; if
                // that field is renamed, GetField gives null and this line throws. An empty
                // pattern prints nothing but still hides the dummy's children.
                var pattern = (List<int>) typeof(PentagramDummy).GetField("Input", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

                text.Append(pattern.Count == 0 ? string.Empty : "  pattern to draw: " + string.Join(" ", pattern) + "\n");
                return true;
            }

            if (node.GetComponent<Pentagram>() != null)
            {
                var cells = node.GetComponentsInChildren<UIBasicSprite>().Where(i => i.name.StartsWith("Cell")).ToList();

                if (cells.Count > 0)
                {
                    // Substring(4) strips Cell, so Cell3 prints as 3 with its shade, the token
                    // draw expects.
                    text.AppendLine($"  {node.name}: " + string.Join(" ", cells.Select(i => i.name.Substring(4) + ":" + Shade(i.color))));
                }

                return true;
            }

            // Every node reached here is a child, so parent is set. A slot under Equipment with no
            // item button prints as empty.
            if (node.transform.parent.GetComponent<Equipment>() != null && node.GetComponentInChildren<BagItemButton>() == null)
            {
                text.AppendLine($"  {node.name}: empty");
                return true;
            }

            var button = node.GetComponent<GameButton>();

            if (button != null)
            {
                var name = ButtonName(button);
                var item = button as BagItemButton;
                // Bag items show a count such as x5 only when above one, items outside a bag show
                // their Id, and other buttons show their label text. A caption equal to the name
                // is omitted.
                var caption = item != null ? (button.GetComponentInParent<Bag>() == null ? item.Item.Id : item.Item.Count > 1 ? "x" + item.Item.Count.Long : null) : button.Text == null ? null : button.Text.text;
                var skillButton = node.GetComponent<SkillButton>();

                text.Append($"  [{name}]");
                text.Append(string.IsNullOrEmpty(caption) || caption == name ? string.Empty : " " + Flat(caption));
                text.Append(skillButton == null || skillButton.Level.text == null ? string.Empty : " " + skillButton.Level.text);
                text.Append(item == null && node.GetComponent<UITexture>()?.mainTexture != null ? " " + node.GetComponent<UITexture>().mainTexture.name : string.Empty);
                text.Append(node.GetComponent<PathNode>()?.From == null ? string.Empty : " (path from " + node.GetComponent<PathNode>().From.name + ")");
                text.Append(!button.Enabled ? " (disabled)" : string.Empty);
                text.AppendLine(button is SelectButton && ((SelectButton) button).Selected ? " (selected)" : string.Empty);
                return true;
            }

            var bar = node.GetComponent<ProgressBar>();

            if (bar != null)
            {
                // A fillAmount of 0.456 prints 46%. Math.Round sends halves to even, so 0.125
                // prints 12%.
                text.AppendLine($"  {node.name}: {Math.Round(100 * bar.Progress.fillAmount)}%");
                return true;
            }

            var label = node.GetComponent<UILabel>();

            if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
            {
                // A label counts as spoken by a unit when it sits within 0.001 of that unit's Top
                // node. It then names the enemy's Id or the unit's object name.
                var speaker = node.transform.root.GetComponentsInChildren<Unit>().FirstOrDefault(i => i.Nodes.ContainsKey(UIWidget.Pivot.Top) && Vector2.Distance(i.Nodes[UIWidget.Pivot.Top], node.transform.position) < 0.001f);

                text.AppendLine($"  {node.name}: {Flat(label.text)}{(speaker == null ? string.Empty : " (over " + ((speaker as Enemy)?.Params.Id ?? speaker.name) + ")")}");
            }

            // Labels and unmatched nodes return false, so their children are still printed.
            return false;
        }

        private static string Effects(Unit unit)
        {
            return unit.ActiveEffects.Count == 0 ? string.Empty : " [" + string.Join(", ", unit.ActiveEffects.Keys) + "]";
        }

        private static string Flat(string text)
        {
            return text.Replace("\n", " / ");
        }

        private static string Shade(Color color)
        {
            // Checks run in order on 0..1 channels: (0.1, 0.9, 0.1) is green, (0.9, 0.2, 0.2) red,
            // (1, 1, 1) off, and (1, 1, 0.5) falls through to lit.
            if (color.g > 0.8f && color.r < 0.2f) return "green";
            if (color.r > 0.8f && color.g < 0.3f) return "red";
            if (color.r > 0.9f && color.g > 0.9f && color.b > 0.9f) return "off";
            return "lit";
        }

        #endregion
    }
}
