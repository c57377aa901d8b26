using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Host;

namespace Tests
{
    /// <summary>
    /// Plays the game through the host, as the README starts it
    /// </summary>
    public static class Play
    {
        /// <summary>
        /// One game per test process, shared by every test that reads Scene.
        /// </summary>
        private static Game _game;

        /// <summary>
        /// The one scene of this process, built by the host's own code (the game keeps static state, as under Unity)
        /// </summary>
        public static Game Scene
        {
            get
            {
                // Built on first use with a fresh saves folder; later reads return the same
                // instance.
                if (_game == null)
                {
                    _game = new Game(NewSaves(), 1);
                }

                return _game;
            }
        }

        public static string NewSaves()
        {
            // A new folder under the temp path on every call, named with a dashless GUID, so no
            // two calls share saves. Nothing here deletes it.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tapheroes-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>
        /// Starts the host, types the commands and returns all it printed
        /// </summary>
        public static string Host(string saves, params string[] commands)
        {
            // Runs the built host from the test output folder as a separate process.
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            start.Environment["TAPHEROES_SAVES"] = saves;
            // The seed is the same on every run, so the numbers printed by the host can be
            // compared against fixed text.
            start.Environment["TAPHEROES_SEED"] = "7";

            using var process = Process.Start(start);

            // Every command is sent at once, one per line. Closing input ends the host's command
            // stream, so it can exit and the reads below finish.
            process.StandardInput.Write(string.Join("\n", commands) + "\n");
            process.StandardInput.Close();

            var output = process.StandardOutput.ReadToEnd();
            var error = process.StandardError.ReadToEnd();

            // Both streams are read to the end before waiting for exit.
            process.WaitForExit();

            // Fails on a nonzero exit or on any "> error:" line, and shows both streams.
            if (process.ExitCode != 0 || output.Contains("> error:"))
            {
                throw new Exception(output + error);
            }

            return output;
        }

        /// <summary>
        /// The commands of a battle at the last location: rounds of taps at the enemies, a second apart, then the others
        /// </summary>
        public static string[] Battle(int rounds, int taps, params string[] then)
        {
            // Each round is one tap at (300, -225) with the given count, then one second. For
            // rounds 2 and taps 5: tap, wait 1, tap, wait 1.
            var tapping = Enumerable.Repeat(new[] { "tap 300 -225 " + taps, "wait 1" }, rounds).SelectMany(i => i);

            // These four commands open the battle; the taps follow, then the given commands.
            return new[] { "click Continue", "click Enter", "wait 8", "click Start" }.Concat(tapping).Concat(then).ToArray();
        }

        /// <summary>
        /// What the screen showed after the last command
        /// </summary>
        public static string Last(string output)
        {
            // From the last "\n$ " (the last command's echo) to the end. Throws if the output
            // holds no command.
            return output.Substring(output.LastIndexOf("\n$ ", StringComparison.Ordinal));
        }

        /// <summary>
        /// What the screen showed after the command
        /// </summary>
        public static string After(string output, string command)
        {
            // Matches the whole echo line, so "wait 1" does not match "wait 1.5". Only the first
            // such command is found, and an absent one makes Substring throw.
            var start = output.IndexOf("\n$ " + command + "\n", StringComparison.Ordinal);
            // The section runs to the next command's echo, or to the end.
            var end = output.IndexOf("\n$ ", start + 1, StringComparison.Ordinal);

            return output.Substring(start, (end < 0 ? output.Length : end) - start);
        }

        /// <summary>
        /// New saves holding one hero: a new StoneHead with the given fields of the profile replaced (JSON values)
        /// </summary>
        public static string Hero(params string[] fields)
        {
            // The base profile: a level 1 hero holding 100 gold, with four items equipped.
            var profile = System.Text.Json.Nodes.JsonNode.Parse(
                "{\"HeroId\":1,\"Profession\":0,\"Level\":1,\"Exp\":0,\"SkillPoints\":0,\"LastZone\":0,\"LastLocation\":\"Village.1\",\"AdsTime\":0," +
                "\"Characteristics\":{\"Constitution\":15,\"Concentration\":10,\"Strength\":10,\"Dexterity\":5,\"Intelligence\":5}," +
                "\"Equipped\":" + Items("FamilySword", "WoodenShield", "PeasantClothing", "JunoGloves") + ",\"Items\":[{\"Id\":\"Gold\",\"Mod\":0,\"Count\":100}]," +
                "\"Skills\":[],\"ClearedLocations\":[],\"Tags\":[]}");

            foreach (var field in fields)
            {
                // Splits at the first '=', so the value may itself contain '='. A field without
                // '=' throws.
                var split = field.IndexOf('=');

                // The value is parsed as JSON, so text needs quotes, and it replaces the whole
                // top-level field.
                profile[field.Substring(0, split)] = System.Text.Json.Nodes.JsonNode.Parse(field.Substring(split + 1));
            }

            var saves = NewSaves();
            // The profile is kept as a JSON string under "Profile.1", with "Profiles" set to "1".
            var prefs = new System.Text.Json.Nodes.JsonObject
            {
                ["Strings"] = new System.Text.Json.Nodes.JsonObject { ["Profiles"] = "1", ["Profile.1"] = profile.ToJsonString() }
            };

            File.WriteAllText(Path.Combine(saves, "PlayerPrefs.json"), prefs.ToJsonString());

            return saves;
        }

        /// <summary>
        /// A JSON list of items, one of each ("Id" or "Id*count")
        /// </summary>
        public static string Items(params string[] items)
        {
            // Items("FamilySword", "Gold*5") gives
            // [{"Id":"FamilySword","Mod":0,"Count":1},{"Id":"Gold","Mod":0,"Count":5}]. The count
            // goes in unquoted, so it must be a number.
            return "[" + string.Join(",", items.Select(i => i.Split('*')).Select(i => $"{{\"Id\":\"{i[0]}\",\"Mod\":0,\"Count\":{(i.Length > 1 ? i[1] : "1")}}}")) + "]";
        }

        /// <summary>
        /// The locations up to this one, as a JSON list
        /// </summary>
        public static string Cleared(string last)
        {
            // The order counts: the result is a prefix of this list.
            var all = new[] { "Village.1", "Village.2", "Village.3", "RoyalForest.1", "RoyalForest.2", "RoyalForest.3", "RoyalForest.4", "RoyalForest.5", "RoyalForest.6", "Swamp.1", "Swamp.2", "Swamp.3", "Swamp.4", "Swamp.5", "DarkForest.1", "DarkForest.2", "DarkForest.3", "DarkForest.4", "DarkForest.5" };

            // Cleared("Village.3") gives ["Village.1","Village.2","Village.3"]. An unknown name
            // gives [].
            return "[" + string.Join(",", all.Take(Array.IndexOf(all, last) + 1).Select(i => "\"" + i + "\"")) + "]";
        }

        /// <summary>
        /// A text kept in the saves (PlayerPrefs)
        /// </summary>
        public static string Pref(string saves, string key)
        {
            // Throws if the key is absent.
            return System.Text.Json.JsonDocument.Parse(File.ReadAllText(Path.Combine(saves, "PlayerPrefs.json"))).RootElement.GetProperty("Strings").GetProperty(key).GetString();
        }
    }
}
