// Stand-in for the mod loader's Harmony fork: Lib.Harmony has no PatchAll(Type), which Plugin calls.
using System;

namespace HarmonyLib
{
    public static class HarmonyExtensions
    {
        /// <summary>
        /// Applies the patches of one [HarmonyPatch] class.
        /// </summary>
        public static void PatchAll(this Harmony harmony, Type type)
        {
            harmony.CreateClassProcessor(type).Patch();
        }
    }
}
