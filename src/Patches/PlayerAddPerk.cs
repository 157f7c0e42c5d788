using HarmonyLib;

namespace EverythingMotive.Patches
{
    /// <summary>
    /// Taking Masochist Motive also adds the game's Survival Mode binding, which injuries come with,
    /// unless the player holds it already.
    /// </summary>
    [HarmonyPatch(typeof(ENT_Player), nameof(ENT_Player.AddPerk))]
    public class PlayerAddPerk
    {
        public const string SurvivalModeBindingId = "Perk_Binding_SurvivalMode";

        [HarmonyPostfix]
        private static void AddSurvivalMode(ENT_Player __instance, Perk perk)
        {
            if (perk.id == "Perk_MasochistMotive" && !__instance.perks.Exists(p => p.id == SurvivalModeBindingId))
                __instance.AddPerk(CL_AssetManager.GetPerkAsset(SurvivalModeBindingId));
        }
    }
}
