/*
 * BepInEx entry point that stores the logger and install location in static fields and registers
 * the Mitosis ability on load.
 */
using BepInEx;
using BepInEx.Logging;
using DiskCardGame;
using HarmonyLib;
using InscryptionAPI.Card;
using MoDeerExtenstion.Ability;


namespace MoDeerExtenstion
{
    [BepInPlugin(GUID, PluginInfo.PLUGIN_NAME, PluginInfo.PLUGIN_VERSION)]
    [BepInDependency("cyantist.inscryption.api")]
    public class Plugin : BaseUnityPlugin
    {
        /// <summary>
        /// Serves both as the plugin id and as the owner id when the ability is added.
        /// </summary>
        public const string GUID = "io.github.taldetor.MoDeerExtenstion";
        public static string PluginLocation;
        public static ManualLogSource logger;

        private void Awake()
        {
            logger = Logger;
            PluginLocation = Info.Location;
            Mitosis.RegisterAbility();
        }
    }
}
