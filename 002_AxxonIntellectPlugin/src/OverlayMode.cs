using System;
using System.ComponentModel;
using System.Xml.Serialization;
using AxxonIntellectSupport;

namespace AxxonIntellectPlugin
{
    /// <summary>
    /// Enum options for the different image options
    /// </summary>
    [TypeConverter(typeof(AxxonEnumDisplayConverter))]
    public enum OverlayMode
    {
        /// <summary>
        /// none selected
        /// </summary>
        [AxxonDisplayName("No Overlay"), XmlEnum("0")]
        NoOverlay = 0,
        /// <summary>
        /// first overlay
        /// </summary>
        [AxxonDisplayName("Overlay 1"), XmlEnum("1")]
        Overlay1 = 1,
        /// <summary>
        /// second overlay
        /// </summary>
        [AxxonDisplayName("Overlay 2"), XmlEnum("2")]
        Overlay2 = 2,
    }
}
