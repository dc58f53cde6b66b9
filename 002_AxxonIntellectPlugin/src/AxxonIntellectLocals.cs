namespace AxxonIntellectPlugin
{
    /// <summary>
    ///     The plugin's messages.
    /// </summary>
    public static class AxxonIntellectLocals
    {
        /// <summary>
        ///     A PTZ request without a camera.
        /// </summary>
        public const string PTZ_Control_NO_DEVICE_ID = "PTZ control: the request names no camera ({0}).";

        /// <summary>
        ///     A PTZ request for a camera without settings: {0} the camera, {1} its name.
        /// </summary>
        public const string PTZ_Control_NO_CONFIG = "PTZ control: camera {0} ({1}) has no settings.";

        /// <summary>
        ///     A PTZ request that could not reach the Intellect server: {0} the camera, {1} its name.
        /// </summary>
        public const string PTZ_Control_NO_AUTH_IID = "PTZ control: could not connect to the Intellect server for camera {0} ({1}).";
    }
}
