/*
 * Declares three enumerations: Axxon Intellect action types, command types and object types. Each
 * is marked with the component-model TypeConverter attribute, so System.ComponentModel consumers
 * convert its values to and from text through AxxonEnumDisplayConverter, and every member carries
 * its text in an AxxonDisplayName attribute. Every action member also names one Transitions value
 * through AssociatedTransition, and many actions share a transition such as UpdateText or
 * SystemStatus. Command members list the device types they support, and five of the seven also
 * name the data type for their parameters. The enums hold no logic; numeric values come from
 * declaration order, so inserting or reordering members renumbers every member after the change.
 */
using System.ComponentModel;
using AxxonIntellectSupport;
using IXLAVO.Integration.Util;
using IXLAVO.Integriti.Integration.Interface;
using IXLAVO.Integriti.Integration.Interface.InterfaceTypes;

namespace AxxonIntellectPlugin
{
    /// <summary>
    ///     Axxon Intellect Plugin Actions
    /// </summary>
    [TypeConverter(typeof(AxxonEnumDisplayConverter))]
    public enum AxxonIntellectActionType
    {   
        /// <summary>
        /// CPU_FAN has no explicit value and is declared first, so it is 0, which also makes it
        /// default(AxxonIntellectActionType), not Unknown. Attribute order differs from member to
        /// member below, which has no effect in C#.
        /// </summary>
        [AxxonDisplayName( "Number of Ventilator Rotations" )]
        [AssociatedTransition( Transitions.HardwareStatus )]
        CPU_FAN,

        /// <summary>
        /// CPU_TEMP is 1 and shares HardwareStatus with CPU_FAN, so the transition alone cannot
        /// tell the two readings apart.
        /// </summary>
        [AxxonDisplayName( "Temperature of Processor" )]
        [AssociatedTransition( Transitions.HardwareStatus )]
        CPU_TEMP,

        /// <summary>
        /// SYS_TEMP is tied to UpdateText, not to HardwareStatus like the two readings above, so a
        /// change to either transition affects only its own members.
        /// </summary>
        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Temperature of MB Chipset" )]
        SYS_TEMP,

        /// <summary>
        /// The seven UPS_ members from here to UPS_SHUTTING all name GetUPSStatus, so only their
        /// member values (3 through 9) and display texts tell them apart.
        /// </summary>
        [AxxonDisplayName( "UPS Connection Lost" )]
        [AssociatedTransition( Transitions.GetUPSStatus )]
        UPS_COMMLOST,

        [AssociatedTransition( Transitions.GetUPSStatus )]
        [AxxonDisplayName( "UPS Connection Error" )]
        UPS_FATAL_ERROR,

        [AxxonDisplayName( "UPS Battery Low" )]
        [AssociatedTransition( Transitions.GetUPSStatus )]
        UPS_LOWBATT,

        [AxxonDisplayName( "UPS Switch to Battery Supply" )]
        [AssociatedTransition( Transitions.GetUPSStatus )]
        UPS_ONBATT,

        [AssociatedTransition( Transitions.GetUPSStatus )]
        [AxxonDisplayName( "UPS Restoring Main Supply" )]
        UPS_ONLINE,

        [AssociatedTransition( Transitions.GetUPSStatus )]
        [AxxonDisplayName( "UPS Battery Change Required" )]
        UPS_REPLACEBATT,

        [AssociatedTransition( Transitions.GetUPSStatus )]
        [AxxonDisplayName( "UPS Shutting Down" )]
        UPS_SHUTTING,

        /// <summary>
        /// VCORE (value 10) is tied to SystemStatus rather than HardwareStatus, unlike the
        /// processor readings at the top.
        /// </summary>
        [AxxonDisplayName( "Voltage of Processor Core" )]
        [AssociatedTransition( Transitions.SystemStatus )]
        VCORE,

        /// <summary>
        /// AUDIO_SIG_LOST shares GetTelemetryStatus with START_AUDIO_IP much further down. These
        /// are the only two members that use it.
        /// </summary>
        [AssociatedTransition( Transitions.GetTelemetryStatus )]
        [AxxonDisplayName( "Sound Lost" )]
        AUDIO_SIG_LOST,
        
        /// <summary>
        /// CONNECT_FAIL, CONNECT_OK, NETWORK_FAILURE and STATE_CONNECTED all name SystemStatus.
        /// STATE_DISCONNECTED, declared later, names UpdateText instead.
        /// </summary>
        [AxxonDisplayName( "Connection Failed" )]
        [AssociatedTransition( Transitions.SystemStatus )]
        CONNECT_FAIL,

        [AxxonDisplayName( "Connected" )]
        [AssociatedTransition( Transitions.SystemStatus )]
        CONNECT_OK,

        [AxxonDisplayName( "Connection Lost" )]
        [AssociatedTransition( Transitions.SystemStatus )]
        NETWORK_FAILURE,

        [AssociatedTransition( Transitions.SystemStatus )]
        [AxxonDisplayName( "Connection Restored" )]
        STATE_CONNECTED,

        /// <summary>
        /// ARM is 0-based value 16: one member inserted anywhere above it would make it 17, and
        /// every later value would move the same way. Any stored number would then map to a
        /// different member.
        /// </summary>
        [AssociatedTransition( Transitions.Arm )]
        [AxxonDisplayName( "Armed" )]
        ARM,

        /// <summary>
        /// ATTACH, BLINDING, PRINT, UNBLINDING and FINISHED_AVI_EXPORT all name
        /// SendTelemetryControlPanel.
        /// </summary>
        [AssociatedTransition( Transitions.SendTelemetryControlPanel )]
        [AxxonDisplayName( "Connecting" )]
        ATTACH,

        [AssociatedTransition( Transitions.SendTelemetryControlPanel )]
        [AxxonDisplayName( "Camera Sealed" )]
        BLINDING,

        /// <summary>
        /// DETACH is the only member tied to GetGrayEvent, while its counterpart ATTACH uses
        /// SendTelemetryControlPanel.
        /// </summary>
        [AssociatedTransition( Transitions.GetGrayEvent )]
        [AxxonDisplayName( "Signal Loss" )]
        DETACH,

        /// <summary>
        /// DISARM has its own Disarm transition, just as ARM has Arm, so these two are separated by
        /// transition as well as by value.
        /// </summary>
        [AssociatedTransition( Transitions.Disarm )]
        [AxxonDisplayName( "Disarmed" )]
        DISARM,

        /// <summary>
        /// FILE_REC_ERROR is the only member that names GetRecordingState.
        /// </summary>
        [AssociatedTransition( Transitions.GetRecordingState )]
        [AxxonDisplayName( "File Record Error" )]
        FILE_REC_ERROR,


        /// <summary>
        /// MD_START and MD_STOP each name a transition of their own, as REC and REC_STOP do below,
        /// rather than sharing one.
        /// </summary>
        [AssociatedTransition( Transitions.MotionDetectionStarted )]
        [AxxonDisplayName( "Motion Detection Started" )]
        MD_START,
        

        [AssociatedTransition( Transitions.MotionDetectionStopped )]
        [AxxonDisplayName( "Motion Detection Stopped" )]
        MD_STOP,

        [AssociatedTransition( Transitions.SendTelemetryControlPanel )]
        [AxxonDisplayName( "Print Frame" )]
        PRINT,

        /// <summary>
        /// REC and REC_STOP use RecordingStarted and RecordingStopped, which no other member names.
        /// </summary>
        [AssociatedTransition( Transitions.RecordingStarted )]
        [AxxonDisplayName( "Recording Started" )]
        REC,
       

        [AssociatedTransition( Transitions.RecordingStopped )]
        [AxxonDisplayName( "Recording Stopped" )]
        REC_STOP,

        [AssociatedTransition( Transitions.SendTelemetryControlPanel )]
        [AxxonDisplayName( "Camera Unsealed" )]
        UNBLINDING,

        /// <summary>
        /// RECORDER_ON, RECORDER_OFF, REBUILD_IN_START and REBUILD_IN_STOP are the only members
        /// that name UpdateFlag1.
        /// </summary>
        [AssociatedTransition( Transitions.UpdateFlag1 )]
        [AxxonDisplayName( "Recorder Enabled" )]
        RECORDER_ON,

        [AssociatedTransition( Transitions.UpdateFlag1 )]
        [AxxonDisplayName( "Recorder Disabled" )]
        RECORDER_OFF,

        [AssociatedTransition( Transitions.SendTelemetryControlPanel )]
        [AxxonDisplayName( "Video Export Completed" )]
        FINISHED_AVI_EXPORT,

        /// <summary>
        /// From ACCU_START onward most members name UpdateText, the same transition that Unknown
        /// carries.
        /// </summary>
        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Accu Started" )]
        ACCU_START,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Accu Stopped" )]
        ACCU_STOP,

        [AxxonDisplayName( "Incoming Telephone Number" )]
        [AssociatedTransition( Transitions.UpdateText )]
        INCOMING_NUMBER,

        [AxxonDisplayName( "Outgoing Telephone Number" )]
        [AssociatedTransition( Transitions.UpdateText )]
        OUTGOING_NUMBER,

        /// <summary>
        /// Enum.ToString and Enum.Parse use the member name RESET, not the display text, so
        /// name-based text and displayed text differ for this member.
        /// </summary>
        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Microphone Connecting" )]
        RESET,

        [AxxonDisplayName( "Error Sending Message" )]
        [AssociatedTransition( Transitions.UpdateText )]
        SEND_ERROR,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Message Sent" )]
        SENT,

        /// <summary>
        /// OFF and ON use SwitchOff and SwitchOn, each named by just this one member.
        /// </summary>
        [AssociatedTransition( Transitions.SwitchOff )]
        [AxxonDisplayName( "Off" )]
        OFF,

        [AssociatedTransition( Transitions.SwitchOn )]
        [AxxonDisplayName( "On" )]
        ON,

        /// <summary>
        /// SIGNAL_LOST names SystemStatus, like the connection members near the top rather than its
        /// UpdateText neighbours.
        /// </summary>
        [AssociatedTransition( Transitions.SystemStatus )]
        [AxxonDisplayName( "Relay Connection Lost" )]
        SIGNAL_LOST,

        /// <summary>
        /// ALARM, CONFIRM, ALARM_END and ALARM_START all name UpdateAlarm, even though they are
        /// spread across the enum.
        /// </summary>
        [AxxonDisplayName( "Alarm" )]
        [AssociatedTransition( Transitions.UpdateAlarm )]
        ALARM,

        [AssociatedTransition( Transitions.UpdateAlarm )]
        [AxxonDisplayName( "Sensor Alarm Received" )]
        CONFIRM,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Zone is Not Ready" )]
        NOT_VALID_STATE,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Message Received" )]
        RECEIVE,

        [AxxonDisplayName( "Telemetry Locked" )]
        [AssociatedTransition( Transitions.UpdateText )]
        LOCKED,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Telemetry Unlocked" )]
        UNLOCKED,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Key Pressed" )]
        KEY_PRESSED,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Key Released" )]
        KEY_RELEASED,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Moved" )]
        MOVED,        

        /// <summary>
        /// RUN is the only member that names RunMacro.
        /// </summary>
        [AxxonDisplayName( "Macro Action Performed" )]
        [AssociatedTransition( Transitions.RunMacro )]
        RUN,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Time-zone Started" )]
        ACTIVATE,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Time-zone Ended" )]
        DEACTIVATE,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Module Restart Exceeded" )]
        RESTART_EXCEEDED,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Module Restart" )]
        RESTART_PROCESS,

        /// <summary>
        /// CONNECTED and DISCONNECTED name UpdateText, as do CONNECT, DISCONNECT and
        /// STATE_DISCONNECTED further down.
        /// </summary>
        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Computer Connected" )]
        CONNECTED,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Computer Disconnecting" )]
        DISCONNECTED,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Key Ignored (Card Code Mismatch)" )]
        KEY_IGNORED_HW,

        [AxxonDisplayName( "Key Ignored (Software Limitation)" )]
        [AssociatedTransition( Transitions.UpdateText )]
        KEY_IGNORED_SW,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Key Updated" )]
        KEY_UPDATED,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Protocol Received" )]
        PROTOCOL_RCVD,

        [AxxonDisplayName( "Archive Reindexing Started" )]
        [AssociatedTransition( Transitions.UpdateFlag1 )]
        REBUILD_IN_START,

        [AssociatedTransition( Transitions.UpdateFlag1 )]
        [AxxonDisplayName( "Archive Reindexing Ended" )]
        REBUILD_IN_STOP,

        [AxxonDisplayName( "Unauthorised Access Attempt" )]
        [AssociatedTransition( Transitions.UpdateText )]
        REGISTER_ATTEMPT,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Access Attempt Limit Exceeded" )]
        REGISTER_ERROR,

        [AxxonDisplayName( "User Registration" )]
        [AssociatedTransition( Transitions.UpdateText )]
        REGISTER_USER,

        /// <summary>
        /// DISC_EXIST, NO_DISC, DISC_MOUNT and DISC_UNMOUNT all name RecordingCountIncrease,
        /// whichever disk state they report.
        /// </summary>
        [AssociatedTransition( Transitions.RecordingCountIncrease )]
        [AxxonDisplayName( "Disk For Archive Records Exists" )]
        DISC_EXIST,

        [AssociatedTransition( Transitions.RecordingCountIncrease )]
        [AxxonDisplayName( "No Disk For Archive Record" )]
        NO_DISC,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Key File Ignored" )]
        KEY_IGNORED_FR,

        [AxxonDisplayName( "Shutdown" )]
        [AssociatedTransition( Transitions.UpdateText )]
        SHUTDOWN,

        [AssociatedTransition( Transitions.RecordingCountIncrease )]
        [AxxonDisplayName( "Disc Mounted" )]
        DISC_MOUNT,

        [AssociatedTransition( Transitions.RecordingCountIncrease )]
        [AxxonDisplayName( "Disc Unmounted" )]
        DISC_UNMOUNT,

        [AxxonDisplayName( "Archive Depth" )]
        [AssociatedTransition( Transitions.UpdateText )]
        ARCHIVE_DEPTH,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Gate Input Speed Reduced" )]
        GATE_LOW_FPS,

        [AxxonDisplayName( "Active" )]
        [AssociatedTransition( Transitions.UpdateText )]
        ACTIVE,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Inactive" )]
        INACTIVE,

        [AxxonDisplayName( "Partially Working" )]
        [AssociatedTransition( Transitions.UpdateText )]
        ACTIVE_PART,

        [AxxonDisplayName( "End of Alarm" )]
        [AssociatedTransition( Transitions.UpdateAlarm )]
        ALARM_END,

        [AxxonDisplayName( "Do React" )]
        [AssociatedTransition( Transitions.UpdateText )]
        DO_REACT,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Connect" )]
        CONNECT,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Disconnect" )]
        DISCONNECT,

        /// <summary>
        /// STATE_DISCONNECTED names UpdateText, while STATE_CONNECTED names SystemStatus.
        /// </summary>
        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Connection Lost (Disconnected)" )]
        STATE_DISCONNECTED,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "User Unregistered" )]
        UNREGISTER_USER,

        [AxxonDisplayName( "Detected Begun" )]
        [AssociatedTransition( Transitions.UpdateText )]
        DETECTED_BEGIN,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Detected Ended" )]
        DETECTED_END,

        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Event Added" )]
        ADD_EVENT,

        /// <summary>
        /// NUMBER_DETECTED and LPR_DETECTED name UpdateLastReadNumber. The three members after them
        /// name UpdateLicencePlateRead instead.
        /// </summary>
        [AssociatedTransition( Transitions.UpdateLastReadNumber )]
        [AxxonDisplayName( "Number Detected" )]
        NUMBER_DETECTED,

        [AssociatedTransition( Transitions.UpdateLastReadNumber )]
        [AxxonDisplayName( "LPR Detected" )]
        LPR_DETECTED,

        /// <summary>
        /// CAR_DETECTED, CAR_LOST and NOACCESS are the only members on UpdateLicencePlateRead.
        /// </summary>
        [AssociatedTransition( Transitions.UpdateLicencePlateRead )]
        [AxxonDisplayName( "Car Detected" )]
        CAR_DETECTED,

        [AssociatedTransition( Transitions.UpdateLicencePlateRead )]
        [AxxonDisplayName( "Car Lost" )]
        CAR_LOST,

        [AssociatedTransition( Transitions.UpdateLicencePlateRead )]
        [AxxonDisplayName( "No Access" )]
        NOACCESS,

        [AssociatedTransition( Transitions.GetTelemetryStatus )]
        [AxxonDisplayName( "IP Audio Started" )]
        START_AUDIO_IP,
        
        [AxxonDisplayName( "Boards Set" )]        
	    [AssociatedTransition( Transitions.UpdateText )]
        SET_BOARDS,

        /// <summary>
        /// PING is the only member that names SendPing.
        /// </summary>
        [AssociatedTransition( Transitions.SendPing )]
        [AxxonDisplayName( "Ping" )]
        PING,

        /// <summary>
        /// SETUP through END_CONFIG, eight members in a row, all name SystemStatus.
        /// </summary>
        [AxxonDisplayName( "Setup" )]
        [AssociatedTransition( Transitions.SystemStatus )]
        SETUP,

        [AxxonDisplayName( "Get State" )]
        [AssociatedTransition( Transitions.SystemStatus )]
        GET_STATE,

        [AxxonDisplayName( "Begin State" )]
        [AssociatedTransition( Transitions.SystemStatus )]
        BEGIN_STATE,

        [AssociatedTransition( Transitions.SystemStatus )]
        [AxxonDisplayName( "Object State" )]
        OBJECT_STATE,

        [AssociatedTransition( Transitions.SystemStatus )]
        [AxxonDisplayName( "End State" )]
        END_STATE,

        [AssociatedTransition( Transitions.SystemStatus )]
        [AxxonDisplayName( "Get Config" )]
        GET_CONFIG,

        [AssociatedTransition( Transitions.SystemStatus )]
        [AxxonDisplayName( "Object Config" )]
        OBJECT_CONFIG,

        [AssociatedTransition( Transitions.SystemStatus )]
        [AxxonDisplayName( "End Config" )]
        END_CONFIG,

        /// <summary>
        /// ALARM_START is declared after the state and configuration members, so its value comes
        /// after theirs. Moving it beside ALARM would shift every member declared after ALARM.
        /// </summary>
        [AssociatedTransition( Transitions.UpdateAlarm )]
        [AxxonDisplayName( "Alarm Started" )]
        ALARM_START,

        /// <summary>
        ///     Unknown Action Type
        /// </summary>
        [AssociatedTransition( Transitions.UpdateText )]
        [AxxonDisplayName( "Unknown" )]
        Unknown
    }


    /// <summary>
    ///     Axxon Intellect Commands
    /// </summary>
    [TypeConverter(typeof(AxxonEnumDisplayConverter))]
    public enum AxxonIntellectCommandType
    {
        /// <summary>
        ///     Move Camera to Preset
        /// </summary>
        [AxxonDisplayName( "Send Camera To PTZ Preset" )]
        [CommandDataType( typeof( AxxonIntellectPtzCommandData ) )]
        [CommandSupportedDeviceTypes( DeviceType.Camera )]
        PtzPreset = 1,

        /// <summary>
        ///     Add Camera to Monitor
        /// </summary>
        [AxxonDisplayName( "Add Selected Camera To Monitor" )]
        [CommandSupportedDeviceTypes( DeviceType.Camera )]
        [CommandDataType( typeof( AxxonIntellectAddCameraToMonitorBaseCommand ) )]
        CameraToMonitor,
	
        /// <summary>
        ///     Start Recording on Camera
        /// </summary>
        [AxxonDisplayName( "Start Recording On Camera" )]
        [CommandSupportedDeviceTypes( DeviceType.Camera )]
        StartRecording,

        /// <summary>
        ///     Stop Recording on Camera
        /// </summary>
        [AxxonDisplayName( "Stop Recording On Camera" )]
        [CommandSupportedDeviceTypes( DeviceType.Camera )]
        StopRecording,

        /// <summary>
        ///     Add Camera to Monitor from a Recorder
        /// </summary>
        [AxxonDisplayName( "Add Camera To Monitor" )]
        [CommandSupportedDeviceTypes( DeviceType.Gateway )]
        [CommandDataType( typeof( AxxonIntellectAddCameraToMonitorCommand ) )]
        CameraToMonitorFromRecorder,

        /// <summary>
        ///     Start Macro on Computer
        /// </summary>
        [AxxonDisplayName("Activate Intellect Script/Macro")]
        [CommandSupportedDeviceTypes(DeviceType.Gateway)]
        [CommandDataType(typeof(AxxonIntellectActivateMacroCommand))]
        StartMacro,

        /// <summary>
        ///     Send Command
        /// </summary>
        [AxxonDisplayName( "Send Command" )]
        [CommandSupportedDeviceTypes( DeviceType.Gateway )]
        [CommandDataType( typeof( AxxonIntellectSendCommandCommand ) )]
        SendCommand
    }


    /// <summary>
    ///     Axxon Intellect Plugin Object Types
    /// </summary>
    [TypeConverter(typeof(AxxonEnumDisplayConverter))]
    public enum AxxonIntellectObjectType
    {
        /// <summary>
        /// Unknown is declared first, so here it is 0 and default(AxxonIntellectObjectType). In the
        /// action enum, Unknown is last and 0 is CPU_FAN.
        /// </summary>
        [AxxonDisplayName( "Unknown" )]
        Unknown,

        [AxxonDisplayName( "Audio Analytic Detector" )]
        AUDIO_ANALYTIC_DETECTOR,

        /// <summary>
        /// CAM is value 2. Members are counted from Unknown at 0, with no explicit values anywhere
        /// in this enum.
        /// </summary>
        [AxxonDisplayName( "Camera" )]
        CAM,

        [AxxonDisplayName( "Video Capture Device" )]
        GRABBER,

        [AxxonDisplayName( "Camera VMDA Detector" )]
        CAM_VMDA_DETECTOR,

        /// <summary>
        /// Enum.ToString yields SLAVE for this member, not its display text. The same split between
        /// member name and shown text holds for OLXA_LINE, GRAY and GRELE below.
        /// </summary>
        [AxxonDisplayName( "Computer" )] 
        SLAVE,

        [AxxonDisplayName( "Core" )]
        CORE,

        [AxxonDisplayName( "Long-Term Archive" )]
        ARCH,

        [AxxonDisplayName( "Macro" )]
        MACRO,

        [AxxonDisplayName( "Mail Message" )]
        MAIL_MESSAGE,

        [AxxonDisplayName( "MAPGIS" )]
        MAPGIS,

        /// <summary>
        /// OLXA_LINE keeps its own name as the enum identifier; only the attribute supplies the
        /// displayed text.
        /// </summary>
        [AxxonDisplayName( "Microphone" )]
        OLXA_LINE,

        [AxxonDisplayName( "Sensor" )]
        GRAY,

        [AxxonDisplayName( "Relay" )]
        GRELE,

        [AxxonDisplayName( "SMS" )]
        SMS,

        [AxxonDisplayName( "System Restart Service" )] 
        SSS_WATCHDOG,

        [AxxonDisplayName( "Telemetry" )]
        TELEMETRY,

        /// <summary>
        /// TELEMETRY and TELEMETRY_EXT are separate members, 16 and 17, with separate display
        /// texts.
        /// </summary>
        [AxxonDisplayName( "Telemetry Control Panel" )]
        TELEMETRY_EXT,

        [AxxonDisplayName( "Time Zone" )]
        TIME_ZONE,

        /// <summary>
        /// GATE is value 19, the only member here with a gateway display text.
        /// </summary>
        [AxxonDisplayName( "Video Gateway" )]
        GATE,

        [AxxonDisplayName( "Camera IP Detector" )]
        CAM_IP_DETECTOR,

        /// <summary>
        /// VITLPR is last and has value 21, so a member appended after it would be 22 and leave
        /// every existing value unchanged.
        /// </summary>
        [AxxonDisplayName( "VIT LPR Module" )]
        VITLPR
    }
}
