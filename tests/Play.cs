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
        private static Game _game;

        /// <summary>
        /// The one scene of this process, built by the host's own code (the game keeps static state, as under Unity)
        /// </summary>
        public static Game Scene => _game ??= new Game(NewSaves(), 1);

        public static string NewSaves()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tapheroes-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>
        /// Starts the host, types the commands and returns all it printed
        /// </summary>
        public static string Host(string saves, params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            start.Environment["TAPHEROES_SAVES"] = saves;
            start.Environment["TAPHEROES_SEED"] = "7";

            using var process = Process.Start(start);

            process.StandardInput.Write(string.Join("\n", commands) + "\n");
            process.StandardInput.Close();

            var output = process.StandardOutput.ReadToEnd();
            var error = process.StandardError.ReadToEnd();

            process.WaitForExit();

            if (process.ExitCode != 0)
            {
                throw new Exception(output + error);
            }

            return output;
        }

        /// <summary>
        /// What the screen showed after the last command
        /// </summary>
        public static string Last(string output)
        {
            return output.Substring(output.LastIndexOf("\n$ ", StringComparison.Ordinal));
        }

        /// <summary>
        /// What the screen showed after the command
        /// </summary>
        public static string After(string output, string command)
        {
            var start = output.IndexOf("\n$ " + command + "\n", StringComparison.Ordinal);
            var end = output.IndexOf("\n$ ", start + 1, StringComparison.Ordinal);

            return output.Substring(start, (end < 0 ? output.Length : end) - start);
        }

        /// <summary>
        /// A text kept in the saves (PlayerPrefs)
        /// </summary>
        public static string Pref(string saves, string key)
        {
            return System.Text.Json.JsonDocument.Parse(File.ReadAllText(Path.Combine(saves, "PlayerPrefs.json"))).RootElement.GetProperty("Strings").GetProperty(key).GetString();
        }
    }
}
