using System;
using System.ComponentModel;
using AxxonIntellectSupport;

namespace AxxonIntellectPlugin
{
    /// <summary>
    ///     Camera context menu options
    /// </summary>
    [Flags, TypeConverter(typeof(AxxonEnumDisplayConverter))]
    public enum CamMenuOptions
    {
        /// <summary>
        ///     show the context menu
        /// </summary>
        [AxxonDisplayName("Show the Menu")]
        Menu = 1,
        /// <summary>
        ///     show the arm menu item
        /// </summary>
        [AxxonDisplayName("Show the Arm Option")]
        Arm = 2,
        /// <summary>
        ///     show the start recording option
        /// </summary>
        [AxxonDisplayName("Show the Start Recording Option")]
        Rec = 4,
        /// <summary>
        ///     show the Processing option
        /// </summary>
        [AxxonDisplayName("Show the Processing Option")]
        Processing = 32,
        /// <summary>
        ///     show the export option
        /// </summary>
        [AxxonDisplayName("Show The Export Option")]
        Export = 64,
    }
}
