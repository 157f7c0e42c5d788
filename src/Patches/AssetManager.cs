/*
 * Adds the fourteen perks built in PerkResources to CL_AssetManager.perkAssets as a Harmony
 * prefix, so they already sit in that static list when LoadAssets runs and indexes it by id.
 */
using EverythingMotive.Resources;
using HarmonyLib;

namespace EverythingMotive.Patches
{
    /// <summary>
    /// Puts the mod's perks into the game's perk assets before the game's load step indexes them.
    /// </summary>
    [HarmonyPatch(typeof(CL_AssetManager), nameof(CL_AssetManager.LoadAssets))]
    public class AssetManager
    {
        [HarmonyPrefix]
        private static void AddPerks()
        {
            Perk[] perks =
            {
                PerkResources.ColdMotive, PerkResources.ClimberMotive, PerkResources.EverythingMotive,
                PerkResources.HungerMotive, PerkResources.MasochistMotive, PerkResources.MedicineMotive,
                PerkResources.MortarMotive, PerkResources.MotiveMotive, PerkResources.Notive,
                PerkResources.PerkMotive, PerkResources.RhotivePerk, PerkResources.SkeletalMotive,
                PerkResources.SteelMotive, PerkResources.TriggerMotive
            };
            foreach (Perk perk in perks)
            {
                // A perk already in the list is skipped, so a second LoadAssets call adds no
                // repeats of the same objects.
                if (!CL_AssetManager.perkAssets.Contains(perk))
                    CL_AssetManager.perkAssets.Add(perk);
            }
        }
    }
}
