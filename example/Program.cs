using System;
using System.Collections.Concurrent;
using System.Threading;

namespace SkateUniverse.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int? seed = null;
            string prefs = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--seed" && i + 1 < args.Length)
                {
                    seed = int.Parse(args[++i]);
                }
                else if (args[i] == "--prefs" && i + 1 < args.Length)
                {
                    prefs = args[++i];
                }
                else
                {
                    Console.Error.WriteLine("usage: SkateUniverse.Host [--seed N] [--prefs FILE]");
                    return 2;
                }
            }

            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            using (var game = new GameHost(seed, prefs))
            {
                game.Boot();
                while (true)
                {
                    string line;
                    if (lines.TryTake(out line))
                    {
                        if (!game.Execute(line))
                        {
                            break;
                        }
                    }
                    else if (lines.IsCompleted)
                    {
                        break;
                    }
                    else
                    {
                        game.Frame();
                    }
                }
            }
            return 0;
        }
    }
}
