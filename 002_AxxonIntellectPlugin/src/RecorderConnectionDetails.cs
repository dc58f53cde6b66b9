/*
 * Holds the editable settings for one Axxon Intellect recorder connection, on top of the address
 * and logging fields inherited from ServerConnectionDetailsBase. The action filter, the
 * object-type filter and the stream option fields are each stored as a single string of enum
 * integer values joined by EntityFilter.Delimiter. The constructor preselects every member of both
 * filter enums and sets compression to -1. DefaultConnectionDetails builds on it to fill in a
 * local address and warning-level logging. IsPropertyVisible lets the editor hide the menu options
 * unless a plugin check passes.
 */
using AxxonIntellectSupport;
using IXLAVO.Integration.Util;
using IXLAVO.Integriti.DbObjects;
using IXLAVO.Integriti.Integration.Interface;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace AxxonIntellectPlugin
{
    [Serializable]
    public class RecorderConnectionDetails : ServerConnectionDetailsBase, IDynamicPropertyVisibility
    {
        #region Connection Details

        [AxxonDisplayName("The Id of the Axxon IIDK Interface object set up in Intellect.")]
        [DisplayNameAttr("IIDK Id")]
        [Display(GroupName = "Connection/")]
        [CategoryAttr("Connection")]
        public string Id { get; set; }

        #endregion
        #region Monitoring Settings

        /// <summary>
        /// Unsigned, so negative values cannot be stored. The 5000 default and the meaning of 0
        /// come from the help text, and no check in this class enforces the stated minimum.
        /// </summary>
        [AxxonDisplayName("Specify the time in milliseconds in which Integriti pings the server enabling automatic monitoring. \r\nMinimum default value is 5000 and a value of 0 will deactivate this feature.")]
        [DisplayNameAttr("Ping Time (ms)")]
        [Display(GroupName = "Monitoring/")]
        [CategoryAttr("Monitoring")]
        public uint PingTime { get; set; } = 5000;

        /// <summary>
        /// Holds integer enum values joined by the delimiter, not names. Code that reads it must
        /// split on the same delimiter.
        /// </summary>
        [AxxonDisplayName("Allows the types of Actions received from the Server to be filtered based on Action type.\r\nSelect the Action types to be monitored from the dropdown list.")]
        [DisplayNameAttr("Actions To Monitor")]
        [Display(GroupName = "Monitoring/")]
        [CategoryAttr("Monitoring")]
        [EnumList(typeof(AxxonIntellectActionType))]
        public string ActionTypes { get; set; }

        [AxxonDisplayName("Allows the Events received from the Server to be filtered based on object type.\r\nSelect the object types to monitor from the dropdown list.")]
        [DisplayNameAttr("Intellect Object Types To Monitor")]
        [Display(GroupName = "Monitoring/")]
        [CategoryAttr("Monitoring")]
        [EnumList(typeof(AxxonIntellectObjectType))]
        public string ObjectTypes { get; set; }
        #endregion
        #region Stream Settings

        [AxxonDisplayName("Select the overlays to show on any video streams opened for child Cameras of this Recorder.")]
        [DisplayNameAttr("Overlay Mode")]
        [Display(GroupName = "Stream Settings/")]
        [CategoryAttr("Stream Settings")]
        public OverlayMode OverlayMode { get; set; }

        [AxxonDisplayName("Select the Button options to overlay on any video streams opened for child Cameras of this Recorder.")]
        [DisplayNameAttr("Stream Button Options")]
        [Display(GroupName = "Stream Settings/")]
        [CategoryAttr("Stream Settings")]
        [EnumList(typeof(CamButtonOptions))]
        public string ButtonOptions { get; set; }

        [AxxonDisplayName("Select to enable the 'Main Panel' overlay on any video streams opened for child Cameras of this Recorder.")]
        [DisplayNameAttr("Enable Main Panel")]
        [Display(GroupName = "Stream Settings/")]
        [CategoryAttr("Stream Settings")]
        public bool EnableMainPanel { get; set; }

        [AxxonDisplayName("Select the Menu options to overlay on any video streams opened for child Cameras of this Recorder.")]
        [DisplayNameAttr("Stream Menu Options")]
        [Display(GroupName = "Stream Settings/")]
        [CategoryAttr("Stream Settings")]
        [EnumList(typeof(CamMenuOptions))]
        public string MenuOptions { get; set; }

        [AxxonDisplayName("Select the Processing options to overlay on any video streams opened for child Cameras of this Recorder.")]
        [DisplayNameAttr("Stream Processing Options")]
        [Display(GroupName = "Stream Settings/")]
        [CategoryAttr("Stream Settings")]
        [EnumList(typeof(CamMenuProcessingOptions))]
        public string ProcessingOptions { get; set; }

        /// <summary>
        /// Nothing here limits the value to the -1 to 5 range in the help text; the constructor
        /// only sets the -1 default.
        /// </summary>
        [AxxonDisplayName("Select the amount to compress the received video streams when viewing video.\r\nSelect a value from -1 to 5, with -1 streaming the video as is and 5 being the most compressed.")]
        [DisplayNameAttr("Video Compression")]
        [Display(GroupName = "Stream Settings/")]
        [CategoryAttr("Stream Settings")]
        public int VideoCompression { get; set; }
        #endregion
        #region EvidenceVault

        [AxxonDisplayName("Set to true to automatically save associated Snapshots for LPR events to the Evidence Vault for (where Snapshots are available).\r\nIf none are selected, no Snapshots will be automatically saved to the Evidence Vault.")]
        [DisplayNameAttr("Auto-Save LPR Snapshots To Evidence Vault")]
        [Display(GroupName = "Evidence Vault/")]
        [CategoryAttr("Evidence Vault")]
        public bool AutoSaveLPRSnapshotsToEvidence { get; set; }
        #endregion

        /// <summary>
        /// Every filter is fully selected at the start, so a new connection monitors all actions
        /// and object types until the user narrows them.
        /// </summary>
        public RecorderConnectionDetails()
        {
            // Builds the string from each member's integer value. For example, an enum with values
            // 0, 1 and 2 yields those three numbers separated by the delimiter. Because the list
            // includes the Unknown member, unrecognised actions also pass the default filter.
            ActionTypes = string.Join(EntityFilter.Delimiter, Enum.GetValues(typeof(AxxonIntellectActionType)).OfType<AxxonIntellectActionType>().Select(x => (int)x));
            // Works the same way as ActionTypes, including Unknown among the selected object
            // types.
            ObjectTypes = string.Join(EntityFilter.Delimiter, Enum.GetValues(typeof(AxxonIntellectObjectType)).OfType<AxxonIntellectObjectType>().Select(x => (int)x));
            // -1 means the video is streamed uncompressed, as described in the property's help
            // text.
            VideoCompression = -1;
        }

        /// <summary>
        /// The settings of a new gateway: an Intellect server on this machine, warnings and errors logged.
        /// </summary>
        /// <returns>The default connection details</returns>
        public static RecorderConnectionDetails DefaultConnectionDetails()
        {
            // The object initializer runs after the constructor, so the filter and compression
            // defaults stay in place and only the inherited address and logging level are added.
            return new RecorderConnectionDetails { Address = "127.0.0.1", LoggingLevel = LogLevel.WARN };
        }

        /// <summary>
        /// Only MenuOptions can be hidden. Every other property name, including an unknown name or
        /// null, falls through and is reported visible.
        /// </summary>
        public bool IsPropertyVisible(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(MenuOptions):
                    // The plugin check runs each time visibility is asked for, so the result
                    // follows the current plugin state rather than the state at construction.
                    return PluginMainConfiguration.IsAVDoorPluginEnabled();
            }
            return true;
        }

    }
}
