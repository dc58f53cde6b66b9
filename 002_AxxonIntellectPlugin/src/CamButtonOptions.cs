using System;
using System.ComponentModel;
using AxxonIntellectSupport;

namespace AxxonIntellectPlugin
{
    /// <summary>
    ///     the options for the plugin camera buttons
    /// </summary>
    [Flags]
    [TypeConverter(typeof(AxxonEnumDisplayConverter))]
    public enum CamButtonOptions
    {
        /// <summary>
        ///     show time
        /// </summary>
        [AxxonDisplayName("Show Time")]
        Time = 0x2,
        /// <summary>
        ///     show the camera name
        /// </summary>
        [AxxonDisplayName("Show Camera Name")]
        Name = 0x4,
        /// <summary>
        ///     Show the menu button
        /// </summary>
        [AxxonDisplayName("Show the Menu Button")]
        Menu = 0x8,
        /// <summary>
        ///     show the arm state
        /// </summary>
        [AxxonDisplayName("Show Arm State")]
        ArmState = 0x40,

        /// <summary>
        ///     enable the archive button
        /// </summary>
        [AxxonDisplayName("Show the Archive Button")]
        Arch = 0x0F00,
        /// <summary>
        ///     flag to enable/disable the archive timeline controls
        /// </summary>
        [AxxonDisplayName("Show Archive Controls")]
        ArchTimeline = 0x01,
    }
}
