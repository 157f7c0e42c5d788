using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EverythingMotive.Patches;
using UnityEngine;

namespace EverythingMotive.Example
{
    /// <summary>
    /// Plays the host: the mod loader and the game. Usage: perk titles or ids, then --items and
    /// items as prefab[:tag,tag...].
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Start();
            int itemsAt = Array.IndexOf(args, "--items");
            ENT_Player player = Play(itemsAt < 0 ? args : args.Take(itemsAt), itemsAt < 0 ? new string[0] : args.Skip(itemsAt + 1));

            Console.WriteLine("Perk assets:");
            foreach (Perk perk in CL_AssetManager.perkAssets)
                Console.WriteLine($"  {perk.id}: {perk.title}");
            Console.WriteLine("Held perks:");
            foreach (Perk perk in player.perks)
            {
                // A mod perk's buff container id is "Perk_" and its title without spaces.
                BuffContainer buff = player.curBuffs.GetBuffContainer("Perk_" + perk.title.Replace(" ", string.Empty));
                Console.WriteLine($"  {perk.title} (stack {perk.stackAmount})");
                Console.WriteLine("    " + perk.GetDescription().Replace("\n", "\n    "));
                Console.WriteLine("    counter: " + string.Concat(perk.modules.Select(m => m.GetCounterString())));
                Console.WriteLine("    buff multiplier: " + (buff == null ? "-" : buff.multiplier.ToString("0.###", CultureInfo.InvariantCulture)));
            }
            Console.WriteLine("Carried weight: " + Inventory.instance.GetCurrentWeight().ToString("0.###", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The loader creates the plugin; the game puts in its own Survival Mode binding and runs
        /// its asset load step.
        /// </summary>
        public static void Start()
        {
            new GameObject("BepInEx_Manager").AddComponent<Plugin>();
            CL_AssetManager.perkAssets.Add(GamePerk(PlayerAddPerk.SurvivalModeBindingId, "Survival Mode"));
            CL_AssetManager.LoadAssets();
        }

        /// <summary>
        /// A new player, with a new inventory holding the items given as prefab[:tag,tag...], takes
        /// each perk named (the game's perk with this id or title; one the game lacks is made as a
        /// plain game perk), then one frame runs.
        /// </summary>
        public static ENT_Player Play(IEnumerable<string> perks, IEnumerable<string> items)
        {
            Inventory inventory = new GameObject("Inventory").AddComponent<Inventory>();
            foreach (string item in items)
            {
                string[] parts = item.Split(':');
                inventory.bagItems.Add(new Item
                {
                    prefabName = parts[0],
                    itemTags = parts.Length > 1 ? parts[1].Split(',').ToList() : new List<string>()
                });
            }
            ENT_Player player = new GameObject("Player").AddComponent<ENT_Player>();
            foreach (string name in perks)
                player.AddPerk(CL_AssetManager.GetPerkAsset(name) ?? CL_AssetManager.perkAssets.Find(p => p.title == name) ?? GamePerk(name, name));
            player.Update();
            return player;
        }

        private static Perk GamePerk(string id, string title)
        {
            Perk perk = ScriptableObject.CreateInstance<Perk>();
            perk.id = id;
            perk.title = title;
            perk.description = "";
            perk.stackMax = 5;
            return perk;
        }
    }
}
