using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Starts the game at the menu and plays the commands read from the standard input, one a line
        /// </summary>
        public static void Main()
        {
            var saves = Environment.GetEnvironmentVariable("TAPHEROES_SAVES");
            var seed = Environment.GetEnvironmentVariable("TAPHEROES_SEED");
            var game = new Game(string.IsNullOrEmpty(saves) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tapheroes") : saves, string.IsNullOrEmpty(seed) ? (int?) null : int.Parse(seed));

            Console.WriteLine(Game.Help);
            Console.Write(game.Run("screen"));

            string line;

            while (!game.Quit && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("$ " + line);
                Console.Write(game.Run(line));
            }
        }
    }
}
