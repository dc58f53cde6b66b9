// Small working replacement for the maker's integration libraries (IXLAVO.Integration.Util and its
// LicensePlateRecognition part, IXLAVO.Util.FileWriting): logging to standard output, XML serialisation,
// enum lists, the timer, commands and transitions read from the enums' attributes, licence plate dispatch.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using IXLAVO.Integriti.Integration.Interface;
using IXLAVO.Integriti.Integration.Interface.InterfaceTypes;

namespace IXLAVO.Integration.Util
{
    /// <summary>
    /// How much a logger writes, least important first.
    /// </summary>
    public enum LogLevel
    {
        VERBOSE,
        DEBUG,
        OUTBOUND,
        WARN,
        ERROR
    }

    /// <summary>
    /// Names the transition an enum value raises.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class AssociatedTransitionAttribute : Attribute
    {
        public AssociatedTransitionAttribute(Transitions transition)
        {
            Transition = transition;
        }

        public Transitions Transition { get; }
    }

    /// <summary>
    /// Names the class that holds a command's data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class CommandDataTypeAttribute : Attribute
    {
        public CommandDataTypeAttribute(Type dataType)
        {
            DataType = dataType;
        }

        public Type DataType { get; }
    }

    /// <summary>
    /// Names the device types a command is offered for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class CommandSupportedDeviceTypesAttribute : Attribute
    {
        public CommandSupportedDeviceTypesAttribute(params DeviceType[] deviceTypes)
        {
            DeviceTypes = deviceTypes;
        }

        public DeviceType[] DeviceTypes { get; }
    }

    /// <summary>
    /// Writes log lines to standard output.
    /// </summary>
    public static class LogUtil
    {
        public static void Write(string prefix, string message, bool loaded)
        {
            Console.WriteLine(loaded ? $"{prefix} {message} loaded" : $"{prefix} {message}");
        }
    }

    /// <summary>
    /// The prefix of a plugin's log lines.
    /// </summary>
    public static class LogPrefix
    {
        public static string getLogPrefix(string pluginName)
        {
            return "[" + pluginName + "]";
        }
    }

    /// <summary>
    /// Helpers shared by the integrations.
    /// </summary>
    public static class Misc
    {
        public static string GetAssemblyFileVersion(string assemblyPath)
        {
            return FileVersionInfo.GetVersionInfo(assemblyPath).FileVersion;
        }

        /// <summary>
        /// The enum values of a stored list: numbers or names, separated by commas; unknown entries are skipped.
        /// </summary>
        public static List<T> ConvertCommaSeparatedStringToEnumList<T>(string text) where T : struct
        {
            var values = new List<T>();
            foreach (var item in (text ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (Enum.TryParse(item.Trim(), true, out T value) && Enum.IsDefined(typeof(T), value))
                    values.Add(value);
            }
            return values;
        }

        /// <summary>
        /// The text of an object, or "null".
        /// </summary>
        public static string ToSafeString(this object value)
        {
            return value?.ToString() ?? "null";
        }
    }

    /// <summary>
    /// The plugin types registered in this process.
    /// </summary>
    public static class PluginUtil
    {
        private static readonly Dictionary<string, Guid> s_registered = new Dictionary<string, Guid>();

        public static string GetPluginType(string integrationName)
        {
            return integrationName.Replace(" ", string.Empty);
        }

        public static DeviceType GetPluginType(DeviceInfo deviceInfo)
        {
            return deviceInfo.DeviceType;
        }

        public static void RegisterType(string pluginType, Guid pluginId)
        {
            lock (s_registered)
                s_registered[pluginType] = pluginId;
        }

        public static void UnregisterType(string pluginType, Guid pluginId)
        {
            lock (s_registered)
                s_registered.Remove(pluginType);
        }
    }

    /// <summary>
    /// The XML form of the plugin's stored objects.
    /// </summary>
    public static class IntegrationSerializeHelper
    {
        public static string SerializeItem<T>(T item)
        {
            if (item == null)
                return null;

            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, item);
                return writer.ToString();
            }
        }

        public static T DeserializeItem<T>(string text) where T : class
        {
            if (string.IsNullOrEmpty(text))
                return null;

            using (var reader = new StringReader(text))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }

    /// <summary>
    /// Reads a device's stored data.
    /// </summary>
    public static class PluginJsonSerialiser
    {
        public static string GetData(DeviceInfo deviceInfo)
        {
            return deviceInfo?.Data;
        }
    }

    /// <summary>
    /// The plugin's texts (one language).
    /// </summary>
    public static class Localization
    {
        public static string GetText(string text)
        {
            return text;
        }

        public static string Format(string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }

    /// <summary>
    /// Raw messages over an IIDK connection.
    /// </summary>
    public static class IdkOperations
    {
        public static void SendIdkRawMessage(IidkClient client, string message)
        {
            client.SendMessage(message);
        }
    }

    /// <summary>
    /// A timer with a name, for the integrations' background work.
    /// </summary>
    public class NamedTimer
    {
        private readonly Timer timer;

        public NamedTimer(TimerCallback callback, object state, string name, int period)
        {
            Name = name;
            this.timer = new Timer(callback, state, period, period);
        }

        public string Name { get; }

        public bool Change(int dueTime, int period)
        {
            return this.timer.Change(dueTime, period);
        }
    }

    /// <summary>
    /// The state of one persisted connection.
    /// </summary>
    public class ConnectionDetails
    {
        public Guid DeviceId { get; set; }
        public DeviceInfo DeviceInfo { get; set; }
        public LoggingOracle Logger { get; set; }
        public Dictionary<int, DeviceInfo> ChildDevices { get; } = new Dictionary<int, DeviceInfo>();
        public bool FilterActionsToMonitor { get; set; }
    }

    /// <summary>
    /// A plugin's logger: one line per entry on standard output, leaving out entries below its level.
    /// What it reports to Integriti is always written.
    /// </summary>
    public class LoggingOracle
    {
        private readonly string name;
        private readonly string prefix;
        private readonly LogLevel level;

        public LoggingOracle(string name, string prefix, LogLevel level)
        {
            this.name = name;
            this.prefix = prefix;
            this.level = level;
        }

        public LoggingOracle(ServerConnectionDetailsBase connectionDetails)
            : this(connectionDetails.Address, LogPrefix.getLogPrefix(connectionDetails.Address), connectionDetails.LoggingLevel)
        {
        }

        /// <summary>A logger named after its log file, for one device.</summary>
        public static LoggingOracle GetLog(string name, string fileName, string deviceName)
        {
            return new LoggingOracle(name, LogPrefix.getLogPrefix(deviceName), LogLevel.VERBOSE);
        }

        private void Write(string text)
        {
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} {this.prefix} {text}");
        }

        public void Log(LogLevel logLevel, string text)
        {
            if (logLevel >= this.level)
                Write($"{logLevel} {text}");
        }

        public void WriteLine(LogLevel logLevel, string source, object text)
        {
            Log(logLevel, $"{source}: {text}");
        }

        public void LogMessage(DeviceInfo device, string source, string text) => Log(LogLevel.DEBUG, $"{device}: {source}: {text}");
        public void LogError(string text, Exception ex) => Log(LogLevel.ERROR, $"{text} {ex.Message}");
        public void LogErrorMessage(string format, params object[] args) => Log(LogLevel.ERROR, string.Format(format, args));
        public void LogConnecting(DeviceInfo device) => Log(LogLevel.DEBUG, $"{device}: connecting");
        public void LogConnected(DeviceInfo device) => Log(LogLevel.DEBUG, $"{device}: connected");
        public void LogConnectionError(DeviceInfo device, Exception ex) => Log(LogLevel.ERROR, $"{device}: {ex.Message}");
        public void LogConnectionClosed(DeviceInfo device) => Log(LogLevel.WARN, $"{device}: connection closed");
        public void LogConnectionStopped(DeviceInfo device) => Log(LogLevel.DEBUG, $"{device}: connection stopped");
        public void LogReconnected(DeviceInfo device) => Log(LogLevel.WARN, $"{device}: reconnected");
        public void LogClientCreated(DeviceInfo device) => Log(LogLevel.VERBOSE, $"{device}: client created");
        public void LogClientEventsAttached(DeviceInfo device) => Log(LogLevel.VERBOSE, $"{device}: client events attached");
        public void LogClientEventsDetached(DeviceInfo device) => Log(LogLevel.VERBOSE, $"{device}: client events detached");
        public void LogRefreshStart(DeviceInfo device) => Log(LogLevel.DEBUG, $"{device}: refresh started");
        public void LogRefreshEnd(DeviceInfo device) => Log(LogLevel.DEBUG, $"{device}: refresh ended");
        public void LogCameraCount(DeviceInfo device, int count) => Log(LogLevel.DEBUG, $"{device}: {count} cameras");
        public void LogChildDevices(DeviceInfo device, Guid deviceId, List<DeviceInfo> children) =>
            Log(LogLevel.DEBUG, $"{device} ({deviceId}): {string.Join(", ", children.Select(c => c.ID + " " + c.Name))}");

        /// <summary>Reports an event on a device (or on the gateway when the device is unknown) to Integriti.</summary>
        public void ProcessEvent(DeviceInfo device, DeviceInfo gateway, string message, string eventText, string action, DateTimeOffset time) =>
            Write($"EVENT [{(device ?? gateway)?.Name}] {action}: {eventText} ({message}) at {time:O}");

        /// <summary>Reports a device's connection state to Integriti.</summary>
        public void UpdateDeviceConnectionState(DeviceInfo device, DeviceInfo gateway, DeviceState state, string text) =>
            Write($"STATE [{device.Name}] {state}: {text}");

        public void MarkDeviceRunning(DeviceInfo device) => Write($"RUNNING [{device.Name}]");
        public void MarkDeviceWorking(DeviceInfo device) => Write($"WORKING [{device.Name}]");
    }

    /// <summary>
    /// Makes command data and reads commands and transitions from the attributes of a plugin's enums.
    /// </summary>
    public static class GenericCommand
    {
        /// <summary>The command data handed in, else a new instance of the value's [CommandDataType].</summary>
        public static object CreateCommand(Enum commandType, object commandData)
        {
            if (commandData != null)
                return commandData;

            var dataType = PluginGenericEditorUtil.GetCommandEditor(commandType);
            return dataType == null ? null : Activator.CreateInstance(dataType);
        }
    }

    /// <summary>
    /// Reads the commands and transitions of a plugin's enums from their attributes.
    /// </summary>
    public static class PluginGenericEditorUtil
    {
        private static IEnumerable<T> Attributes<T>(Enum value) where T : Attribute
        {
            var field = value.GetType().GetField(value.ToString());
            return field == null ? Enumerable.Empty<T>() : field.GetCustomAttributes<T>();
        }

        /// <summary>The class the command's data is edited as, or null when it takes none.</summary>
        public static Type GetCommandEditor(Enum commandType)
        {
            return Attributes<CommandDataTypeAttribute>(commandType).FirstOrDefault()?.DataType;
        }

        /// <summary>The values of a command enum offered for a device type.</summary>
        public static List<PluginCommand> GetCommands(Type commandEnum, DeviceType deviceType)
        {
            return Enum.GetValues(commandEnum).Cast<Enum>()
                .Where(value => Attributes<CommandSupportedDeviceTypesAttribute>(value).Any(a => a.DeviceTypes.Contains(deviceType)))
                .Select(value => new PluginCommand { CommandId = Convert.ToInt64(value), Name = DisplayName(value) })
                .ToList();
        }

        private static string DisplayName(Enum value)
        {
            return System.ComponentModel.TypeDescriptor.GetConverter(value.GetType()).ConvertToString(value);
        }

        /// <summary>The transitions every action type can raise.</summary>
        public static List<Transitions> GetActionTypesForTransitions()
        {
            return new List<Transitions> { Transitions.DetectedTransition };
        }

        /// <summary>The transitions the values of an action enum raise on a device type.</summary>
        public static List<Transitions> GetTransitionsForDeviceType(Type actionEnum, DeviceType deviceType)
        {
            return Enum.GetValues(actionEnum).Cast<Enum>()
                .Where(value => Attributes<CommandSupportedDeviceTypesAttribute>(value).All(a => a.DeviceTypes.Contains(deviceType)))
                .SelectMany(value => Attributes<AssociatedTransitionAttribute>(value).Select(a => a.Transition))
                .Distinct()
                .ToList();
        }

        /// <summary>The transitions an action raises, or the fallback when it names none.</summary>
        public static List<Transitions> GetTransitionsForActionType(Enum actionType, Transitions fallback)
        {
            var transitions = Attributes<AssociatedTransitionAttribute>(actionType).Select(a => a.Transition).ToList();
            return transitions.Any() ? transitions : new List<Transitions> { fallback };
        }
    }
}

namespace IXLAVO.Integration.Util.LicensePlateRecognition
{
    using IXLAVO.Integration.Util;

    /// <summary>
    /// Hands licence plate reads to Integriti's LPR system.
    /// </summary>
    public static class LicensePlateDetectedDtoSource
    {
        public static void Dispatch(LoggingOracle logger, ILicencePlateRecognitionInterface lprInterface, LPRMonitoringType monitoringType, LicensePlateDetectedDetails details)
        {
            if (lprInterface == null)
            {
                logger.Log(LogLevel.WARN, "No LPR interface for the plate " + details.VehicleDescription);
                return;
            }

            lprInterface.LicencePlateDetected(monitoringType, details);
        }
    }
}

namespace IXLAVO.Util.FileWriting
{
    using IXLAVO.Integration.Util;

    /// <summary>
    /// Helpers of the file logger.
    /// </summary>
    public static class FileLogger
    {
        /// <summary>The SHA-256 of a text, as lower-case hex.</summary>
        public static string GetHash256(string text, LoggingOracle logger)
        {
            using (var sha = SHA256.Create())
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)).Select(b => b.ToString("x2")));
        }
    }
}
