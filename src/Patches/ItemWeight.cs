using System.Linq;
using EverythingMotive.Types;
using HarmonyLib;

namespace EverythingMotive.Patches
{
    /// <summary>
    /// Halves the weight of an item in a stack while Everything Motive is held, and of an item that
    /// Skeletal Motive counts while that is held.
    /// </summary>
    [HarmonyPatch(typeof(Item), nameof(Item.GetWeight))]
    public class ItemWeight
    {
        [HarmonyPostfix]
        private static void Lighten(Item __instance, ref float __result)
        {
            if (ENT_Player.playerObject == null)
                return;
            foreach (Perk perk in ENT_Player.playerObject.perks)
            {
                if ((perk.id == "Perk_EverythingMotive" && perk.modules.OfType<PerkModule_BuffFromStacks>().Any(m => m.ItemInStack(__instance)))
                    || (perk.id == "Perk_SkeletalMotive" && perk.modules.OfType<PerkModule_BuffFromInventoryCustom>().Any(m => m.ItemInLookup(__instance))))
                {
                    __result *= 0.5f;
                    return;
                }
            }
        }
    }
}
