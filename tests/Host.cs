using System;
using System.IO;
using EverythingMotive.Example;
using Xunit;

// The plugin's patches and the game's statics are process-wide: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EverythingMotive.Tests
{
    /// <summary>
    /// Starts the host once, as the loader and the game would, and keeps what it logged.
    /// </summary>
    internal static class Host
    {
        internal static readonly string Log;

        static Host()
        {
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            Program.Start();
            Console.SetOut(console);
            Log = log.ToString();
        }

        internal static ENT_Player Play(string[] perks, params string[] items)
        {
            return Program.Play(perks, items);
        }

        internal static float Multiplier(ENT_Player player, string buffId)
        {
            return player.curBuffs.GetBuffContainer(buffId).multiplier;
        }
    }
}
