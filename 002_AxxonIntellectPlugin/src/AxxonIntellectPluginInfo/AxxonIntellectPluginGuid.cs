namespace AxxonIntellectPlugin.AxxonIntellectPluginInfo
{
    /// <summary>
    ///     The plugin's identity in Integriti.
    /// </summary>
    public static class AxxonIntellectPluginGuid
    {
        /// <summary>
        ///     The plugin's id.
        /// </summary>
        public const string AXXON_INTELLECT_PLUGIN_ID = "e78f783f-e388-4786-ac69-d00ce8b7e5a2";

        /// <summary>
        ///     The integration's name.
        /// </summary>
        public const string AXXON_INTELLECT_PLUGIN_DESCRIPTION = "Axxon Intellect";
    }
}
