/*
 * Holds the name and version constants read by the plugin attribute.
 */
namespace MoDeerExtenstion
{
	public static class PluginInfo
	{
		public const string PLUGIN_GUID = "MoDeerExtenstion";
		public const string PLUGIN_NAME = "MoDeerExtenstion";
		public const string PLUGIN_VERSION = "1.0.0";
	}
}
