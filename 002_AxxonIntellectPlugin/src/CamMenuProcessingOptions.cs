using System;
using System.ComponentModel;
using AxxonIntellectSupport;

namespace AxxonIntellectPlugin
{
    /// <summary>
    ///     Camera processing context menu options
    /// </summary>
    [Flags]
    [TypeConverter(typeof(AxxonEnumDisplayConverter))]
    public enum CamMenuProcessingOptions
    {
        /// <summary>
        ///     Deinterlace-Menu
        /// </summary>
        [AxxonDisplayName("Show the Deinterlacing Option")]
        Deinterlace = 0x01,
        /// <summary>
        ///     Zoom-Menu
        /// </summary>
        [AxxonDisplayName("Show the Zoom-in Option")]
        Zoom = 0x02,
        /// <summary>
        ///     Contrast-Menu
        /// </summary>
        [AxxonDisplayName("Show the Contrast Option")]
        Contrast = 0x04,
        /// <summary>
        ///     Detector mask menu
        /// </summary>
        [AxxonDisplayName("Show the Detector Mask Option")]
        MaskEnable = 0x08,
        /// <summary>
        /// Sharpen Menu
        /// </summary>
        [AxxonDisplayName("Sharpen")]
        Sharpen = 0x10
    }
}
