using System;
using System.ComponentModel;
using AxxonIntellectSupport;

namespace AxxonIntellectPlugin
{
    /// <summary>
    /// The options for the video callbacks
    /// </summary>
    [Flags, TypeConverter(typeof(AxxonEnumDisplayConverter))]
    public enum VideoCallbackOptions
    {
        /// <summary>
        /// Show the video without any frame overlay
        /// </summary>
        [AxxonDisplayName("Without Video Frame")]
        WithoutVideoFrame = 0x1,
        /// <summary>
        /// Overlay a frame around the video
        /// </summary>
        [AxxonDisplayName("With Video Frame")]
        WithVideoFrame = 0x2,
        /// <summary>
        /// With extended parameters
        /// </summary>
        [AxxonDisplayName("With Extended Parameters")]
        WithExtendedParams = 0x3,
        /// <summary>
        /// With information layout
        /// </summary>
        [AxxonDisplayName("With Information Layout")]
        WithInformationLayout = 0x4,
        /// <summary>
        /// With compressed data
        /// </summary>
        [AxxonDisplayName("With Compressed Data")]
        WithCompressedData = 0x5,
        /// <summary>
        /// Show the Video without any decoding action
        /// </summary>
        [AxxonDisplayName("Without Decode")]
        WithoutDecode = 0x6,
        /// <summary>
        /// Disable the subtitles layout
        /// </summary>
        [AxxonDisplayName("Without Subtitles")]
        WithoutSubtitles = 0x7,
    }
}
