// Stand-in for the Integriti integration SDK (the host program that loads the plugin): the interfaces the
// plugin implements, the device and request types it is handed, and the attributes of the default editor.
// Only the members the plugin calls; the host's own behaviour is not rebuilt here.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using IXLAVO.Integriti.Integration.Interface.InterfaceTypes;

namespace IXLAVO.Integriti.Integration.Interface.InterfaceTypes
{
    /// <summary>
    /// The kinds of Integriti device a plugin works with.
    /// </summary>
    public enum DeviceType
    {
        Gateway,
        Camera
    }

    /// <summary>
    /// The connection state Integriti shows for a device.
    /// </summary>
    public enum DeviceState
    {
        Connected,
        Disconnected
    }

    /// <summary>
    /// Whether a viewer shows live or recorded video.
    /// </summary>
    public enum StreamMode
    {
        LIVE,
        PLAYBACK
    }

    /// <summary>
    /// The processor an integration runs on.
    /// </summary>
    public enum ProcessorType
    {
        AnyProcessor
    }

    /// <summary>
    /// Which vehicles a licence plate read is reported for.
    /// </summary>
    public enum LPRMonitoringType
    {
        AllVehicles
    }

    /// <summary>
    /// The transitions Integriti can raise on a device.
    /// </summary>
    public enum Transitions
    {
        Arm,
        DetectedTransition,
        Disarm,
        GetGrayEvent,
        GetRecordingState,
        GetTelemetryStatus,
        GetUPSStatus,
        HardwareStatus,
        MotionDetectionStarted,
        MotionDetectionStopped,
        RecordingCountIncrease,
        RecordingStarted,
        RecordingStopped,
        RunMacro,
        SendPing,
        SendTelemetryControlPanel,
        SwitchOff,
        SwitchOn,
        SystemStatus,
        UpdateAlarm,
        UpdateFlag1,
        UpdateLastReadNumber,
        UpdateLicencePlateRead,
        UpdateText
    }

    /// <summary>
    /// The PTZ commands an Integriti client sends.
    /// </summary>
    [Flags]
    public enum PtzCommand
    {
        TiltUpLeft = 1 << 0,
        TiltUp = 1 << 1,
        TiltUpRight = 1 << 2,
        PanLeft = 1 << 3,
        PanRight = 1 << 4,
        TiltDownLeft = 1 << 5,
        TiltDown = 1 << 6,
        TiltDownRight = 1 << 7,
        ZoomIn = 1 << 8,
        ZoomOut = 1 << 9,
        FocusIn = 1 << 10,
        FocusOut = 1 << 11,
        IrisOpen = 1 << 12,
        IrisClose = 1 << 13,
        PresetGoTo = 1 << 14,
        Home = 1 << 15,
        ZoomInDigital = 1 << 16,
        ZoomOutDigital = 1 << 17,
        PanUpDigital = 1 << 18,
        PanDownDigital = 1 << 19,
        PanLeftDigital = 1 << 20,
        PanRightDigital = 1 << 21
    }

    /// <summary>
    /// The playback commands an Integriti client sends.
    /// </summary>
    [Flags]
    public enum PlaybackCommand
    {
        None = 0,
        Live = 1 << 0,
        Play = 1 << 1,
        Pause = 1 << 2,
        RevPlay = 1 << 3,
        FastFwd = 1 << 4,
        FastRwd = 1 << 5,
        BackPlay = 1 << 6,
        StepFwd = 1 << 7
    }

    /// <summary>
    /// An Integriti device: a gateway or one of its cameras.
    /// </summary>
    public class DeviceInfo
    {
        private readonly List<DeviceInfo> children = new List<DeviceInfo>();

        /// <summary>Integriti's id of the device.</summary>
        public Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>Integriti's id of the parent the device was made for.</summary>
        public Guid ParentId { get; set; }

        /// <summary>The device's name.</summary>
        public string Name { get; set; }

        /// <summary>The kind of device.</summary>
        public DeviceType DeviceType { get; set; }

        /// <summary>The parent device (the gateway of a camera).</summary>
        public DeviceInfo Parent { get; set; }

        /// <summary>The device's number in the system the plugin talks to.</summary>
        public int ID { get; set; }

        /// <summary>The device's stored attributes, as the plugin serialised them.</summary>
        public string Data { get; set; }

        /// <summary>Makes a device a child of this one.</summary>
        public void AddChild(DeviceInfo child)
        {
            child.Parent = this;
            this.children.Add(child);
        }

        /// <summary>The devices below this one.</summary>
        public List<DeviceInfo> GetChildDevices()
        {
            return this.children.ToList();
        }

        /// <summary>A new device for a plugin to hand to Integriti.</summary>
        public static DeviceInfo NewInterfaceMessage(Guid parentId, object id, string name, DeviceType type)
        {
            return new DeviceInfo { ParentId = parentId, ID = Convert.ToInt32(id), Name = name, DeviceType = type };
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return this.Name;
        }
    }

    /// <summary>
    /// A PTZ request from an Integriti client.
    /// </summary>
    public class AdvancedCCTVPtzControlRequest
    {
        /// <summary>The camera to move.</summary>
        public DeviceInfo CameraDeviceID { get; set; }

        /// <summary>The movement.</summary>
        public PtzCommand Command { get; set; }

        /// <summary>The preset of a <see cref="PtzCommand.PresetGoTo"/>.</summary>
        public string Preset { get; set; }

        /// <summary>True while a movement goes on (button held), false for one step.</summary>
        public bool ArgumentBool { get; set; }

        /// <summary>Whether the movement goes on until it is stopped.</summary>
        public bool IsContinuousMovement()
        {
            return this.ArgumentBool;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"{this.Command} {this.Preset} {this.ArgumentBool}";
        }
    }

    /// <summary>
    /// A playback request from an Integriti client.
    /// </summary>
    public class AdvancedCCTVPlaybackControlRequest
    {
        /// <summary>The command.</summary>
        public PlaybackCommand Command { get; set; }

        /// <summary>The time to play from; MinValue keeps the current position.</summary>
        public DateTimeOffset Time { get; set; }
    }

    /// <summary>
    /// A PTZ preset of a camera.
    /// </summary>
    public class PtzPresetDetails
    {
    }

    /// <summary>
    /// What a viewer can do.
    /// </summary>
    public class DeviceCapabilities
    {
        public List<PtzPresetDetails> PtzPresets { get; set; }
        public List<PtzPresetDetails> PtzToursPreset { get; set; }
        public PlaybackCommand CctvSupportedPlaybackCommands { get; set; }
        public List<double> PtzAbsoluteSupportedRanges { get; set; }
        public bool SupportsPlaybackDescription { get; set; }
        public bool SupportsDigitalPtz { get; set; }
        public PtzCommand PtzSupportedCommands { get; set; }
    }

    /// <summary>
    /// A command a plugin offers for a device.
    /// </summary>
    public class PluginCommand
    {
        /// <summary>The command's enum value.</summary>
        public long CommandId { get; set; }

        /// <summary>The command's name as Integriti shows it.</summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// A licence plate read, as a plugin reports it.
    /// </summary>
    public class LicensePlateDetectedDetails
    {
        public DeviceInfo DeviceInfo { get; set; }
        public int Confidence { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public string VehicleDescription { get; set; }
        public byte[] LPRImage { get; set; }
    }
}

namespace IXLAVO.Integriti.Integration.Interface
{
    /// <summary>Handed to a plugin by Integriti when it is loaded.</summary>
    public interface IHostInterface
    {
    }

    /// <summary>What Integriti loads from a plugin assembly.</summary>
    public interface IPluginHost
    {
        List<IPluginDescription> GetPluginDescriptors();
    }

    /// <summary>A plugin.</summary>
    public interface IPluginDescription
    {
        Guid PluginId { get; }
        string PluginName { get; }
        void Initialize(IHostInterface hostInterface);
        void Unload();
        DeviceType RetrieveNewDeviceType();
        Type RetrieveEditorType(DeviceInfo context);
        string SerializePluginObject(object data);
        IDeviceConnection CreateDeviceConnection(DeviceInfo deviceInfo);
        Type RetrieveDeviceConnectionType(DeviceInfo deviceInfo);
    }

    /// <summary>The licences a plugin needs; Integriti enforces them.</summary>
    public interface ISpecifyLicenseRequirements
    {
        int RequiredVersionLicense { get; }
        List<int> RequiredFeatureLicenses { get; }
    }

    /// <summary>A plugin whose devices are edited in Integriti's default editor.</summary>
    public interface IUseDefaultConfigurationEditor
    {
        object RetrieveAttributesForDefaultEditor(DeviceInfo context);
        string SerializeDeviceAttributes(DeviceInfo context, object attributes);
        object RetrieveCustomRepositoryEditorForField(DeviceInfo context, string fieldName);
    }

    /// <summary>An attributes object that hides some of its properties in the editor.</summary>
    public interface IDynamicPropertyVisibility
    {
        bool IsPropertyVisible(string propertyName);
    }

    /// <summary>Integriti's licence plate recognition system.</summary>
    public interface ILicencePlateRecognitionInterface
    {
        void LicencePlateDetected(LPRMonitoringType monitoringType, LicensePlateDetectedDetails details);
    }

    /// <summary>A plugin that reports licence plate reads.</summary>
    public interface ILicencePlateRecognitionProvider
    {
        void InitialiseLPR(ILicencePlateRecognitionInterface lprInterface);
    }

    /// <summary>A plugin that keeps a connection open to a device.</summary>
    public interface IPersistedConnection
    {
        void BeginPersistedConnection(DeviceInfo device);
        void StopPersistedConnection(Guid deviceId);
    }

    /// <summary>A plugin whose devices have children it finds.</summary>
    public interface IHasChildDevices
    {
        List<DeviceInfo> RefreshChildDevices(DeviceInfo parentInfo);
    }

    /// <summary>A plugin that offers commands.</summary>
    public interface ICommandProvider
    {
        Type RetrieveCommandEditorType(long commandId);
        List<PluginCommand> GetCommands(DeviceInfo device);
        object GetCommand(long commandId, string serializedCommandData);
        bool InvokeCommand(DeviceInfo deviceInfo, long commandId, string serializedCommandData);
    }

    /// <summary>A plugin that names the processor it runs on.</summary>
    public interface ISpecifyTargetProcessorType
    {
        ProcessorType GetTargetProcessorType();
    }

    /// <summary>A plugin that moves cameras for Integriti.</summary>
    public interface IAdvancedCCTVPtzControl
    {
        void SendPTZCommand(AdvancedCCTVPtzControlRequest request);
    }

    /// <summary>A plugin that names its transitions.</summary>
    public interface ISpecifySupportedTransitions
    {
        List<Transitions> GetSupportedTransitions();
        List<Transitions> GetEnabledTransitions(DeviceInfo device);
    }

    /// <summary>A connection to a device that Integriti opens.</summary>
    public interface IDeviceConnection
    {
        bool Connect(bool wait);
        bool IsConnected();
        void DestroyConnection();
    }

    /// <summary>What a viewer tells the Integriti client.</summary>
    public interface IViewerNotification
    {
        void PlaybackTimeChanged(DateTime time);
        void MaximiseRequest();
    }

    /// <summary>A video viewer shown by the Integriti client.</summary>
    public interface ICCTVVideoViewer : IDeviceConnection
    {
        bool InitialiseUI(Control parentPanel, IViewerNotification notifier);
        void SendLiveCommand();
        void SendPlaybackCommand(AdvancedCCTVPlaybackControlRequest request);
        void GotoPlaybackTime(DateTime time, bool startPlayback);
        void SendPlaybackCommand(PlaybackCommand command);
        PlaybackCommand GetPlaybackMode();
        void SendPTZCommand(AdvancedCCTVPtzControlRequest request);
        void SendPtzCommand(PtzCommand command, int argument);
        void GotoPtzPreset(int preset);
        DeviceCapabilities GetDeviceCapabilities(DeviceInfo deviceInfo);
    }

    /// <summary>The connection settings every server integration has.</summary>
    [Serializable]
    public class ServerConnectionDetailsBase
    {
        [DisplayNameAttr("Address")]
        [CategoryAttr("Connection")]
        public string Address { get; set; }

        [DisplayNameAttr("User")]
        [CategoryAttr("Connection")]
        public string User { get; set; }

        [DisplayNameAttr("Password")]
        [CategoryAttr("Connection")]
        public string Password { get; set; }

        [DisplayNameAttr("Logging Level")]
        [CategoryAttr("Logging")]
        public IXLAVO.Integration.Util.LogLevel LoggingLevel { get; set; }
    }

    /// <summary>The name the default editor shows for a property.</summary>
    public class DisplayNameAttrAttribute : DisplayNameAttribute
    {
        public DisplayNameAttrAttribute(string displayName) : base(displayName)
        {
        }
    }

    /// <summary>The category the default editor shows a property in.</summary>
    public class CategoryAttrAttribute : CategoryAttribute
    {
        public CategoryAttrAttribute(string category) : base(category)
        {
        }
    }

    /// <summary>Marks a comma-separated property as a list of the values of an enum.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class EnumListAttribute : Attribute
    {
        public EnumListAttribute(Type enumType)
        {
            EnumType = enumType;
        }

        public Type EnumType { get; }
    }

    /// <summary>Integriti's own settings for plugins.</summary>
    public static class PluginMainConfiguration
    {
        /// <summary>Whether Integriti's AV door plugin is enabled (set by the host).</summary>
        public static bool AVDoorPluginEnabled { get; set; }

        public static bool IsAVDoorPluginEnabled()
        {
            return AVDoorPluginEnabled;
        }
    }

    /// <summary>A snapshot stored in Integriti's evidence vault.</summary>
    public class EventSnapshot
    {
        private string descriptor;

        public void AddDescriptor(string text)
        {
            this.descriptor = text;
        }

        /// <summary>Stores the image in the evidence vault.</summary>
        public void AddBytes(byte[] bytes)
        {
            Console.WriteLine($"EVIDENCE [{this.descriptor}] {bytes.Length} bytes");
        }
    }
}

namespace IXLAVO.Integriti.DbObjects
{
    /// <summary>Integriti's filters over lists of entities.</summary>
    public static class EntityFilter
    {
        /// <summary>The separator of the values in a stored list.</summary>
        public const string Delimiter = ",";
    }
}
