/*
 * BepInEx startup entry point: Awake publishes the plugin's logger for static use, applies the
 * Harmony patches declared in three patch classes under one Harmony id, then logs that loading
 * finished.
 */
using BepInEx;
using EverythingMotive.Patches;
using HarmonyLib;

namespace EverythingMotive
{
    [BepInPlugin("ro.talrelor.telvavex.everythingmotive", "Everything Motive", "2.1.0")]
    public class Plugin : BaseUnityPlugin
    {
        /// <summary>
        /// Hides the inherited instance Logger with a static field, so code with no plugin instance
        /// at hand can log.
        /// </summary>
        internal static new BepInEx.Logging.ManualLogSource Logger;
        private void Awake()
        {
            Plugin.Logger = base.Logger;
            new Harmony("ro.talrelor.telvavex.everythingmotive").PatchAll(typeof(AssetManager));
            new Harmony("ro.talrelor.telvavex.everythingmotive").PatchAll(typeof(PlayerAddPerk));
            new Harmony("ro.talrelor.telvavex.everythingmotive").PatchAll(typeof(ItemWeight));
            Plugin.Logger.LogInfo("Everything Motive has loaded!");
        }
    }
}
