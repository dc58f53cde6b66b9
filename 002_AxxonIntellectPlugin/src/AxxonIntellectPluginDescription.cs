using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AxxonIntellectPlugin.AxxonIntellectPluginInfo;
using IXLAVO.Integration.Util;
using IXLAVO.Integration.Util.LicensePlateRecognition;
using IXLAVO.Integriti.Integration.Interface;
using IXLAVO.Integriti.Integration.Interface.InterfaceTypes;

namespace AxxonIntellectPlugin
{
    /// <summary>
    /// Plugin entry point for Integriti. HostInterface and LPRInterface are static, so every
    /// instance of this class shares the values set by the last call to Initialize and
    /// InitialiseLPR.
    /// </summary>
    public class AxxonIntellectPluginDescription : IPluginDescription, ISpecifyLicenseRequirements,
        IUseDefaultConfigurationEditor, ILicencePlateRecognitionProvider, IPersistedConnection, IHasChildDevices,
        ICommandProvider,
        ISpecifyTargetProcessorType, IAdvancedCCTVPtzControl, ISpecifySupportedTransitions
    {
        #region Public Properties

        /// <summary>
        /// Null until Initialize has run.
        /// </summary>
        public static IHostInterface HostInterface { get; private set; }

        public Guid PluginId => new Guid(AxxonIntellectPluginGuid.AXXON_INTELLECT_PLUGIN_ID);

        public static string IntegrationName => AxxonIntellectPluginGuid.AXXON_INTELLECT_PLUGIN_DESCRIPTION;

        /// <summary>
        /// The name carries the assembly's file version and also serves as the key for the log
        /// prefix. A version change therefore changes the prefix text.
        /// </summary>
        public string PluginName => IntegrationName + @" " + Misc.GetAssemblyFileVersion(System.Reflection.Assembly.GetExecutingAssembly().Location);

        #endregion // Public Properties

        /// <summary>
        ///     A function called when your plugin has been initially loaded and before all other functions are called.
        ///     Typically this function is used to retain a context and setup any internal variables
        /// </summary>
        /// <param name="hostInterface">The <see cref="IHostInterface" /> to use when communicating with Integriti</param>
        public void Initialize(IHostInterface hostInterface)
        {
            /*
             * Save off the hostInterface as it will be used throughout your plugin.
             */
            HostInterface = hostInterface;

            LogUtil.Write(LogPrefix.getLogPrefix(PluginName), PluginName, true);

            // Unload must unregister with the same type and PluginId pair that is registered here.
            PluginUtil.RegisterType(PluginUtil.GetPluginType(IntegrationName), PluginId);
        }

        /// <summary>
        ///     Called when the plugin has to be unloaded, this is typically used to dispose of anything that isn't required after
        ///     your plugin is unloaded
        /// </summary>
        public void Unload()
        {
            PluginUtil.UnregisterType(PluginUtil.GetPluginType(IntegrationName), PluginId);
        }

        /// <summary>
        ///     Called when Integriti wants a new device type. i.e. Add Device in Integriti Pro. This should be relatively small
        ///     number of devices as they are not the same as sub devices. They could be gateways or HSI devices etc.
        /// </summary>
        /// <returns>A new device type</returns>
        public DeviceType RetrieveNewDeviceType()
        {
            return DeviceType.Gateway;
        }

        /// <summary>
        ///     This is called when an attribute editor is required to showed.
        ///     If returning a editor, they must derive from UserControl
        /// </summary>
        /// <param name="context">Current device being edited</param>
        /// <returns>Return null in the default editor is to be shown</returns>
        public Type RetrieveEditorType(DeviceInfo context)
        {
            return null;
        }

        /// <summary>
        ///     This is called to serialize any of your objects into a single string to be send to Integriti
        /// </summary>
        /// <remarks>
        ///     If you return a string from SerializeDeviceAttributes, this function must be able to process that string and return
        ///     back the correct Type
        /// </remarks>
        /// <param name="data">The plugin object created in the SDK</param>
        /// <returns>The serialized string that represents the data being objected in. I.e. XML</returns>
        public string SerializePluginObject(object data)
        {
            // The first matching type wins. A null argument matches no pattern and falls through
            // to return null.
            if (data is BaseCommand command)
            {
                return IntegrationSerializeHelper.SerializeItem(command);
            }
            if (data is AxxonIntellectParameter parameter)
            {
                return IntegrationSerializeHelper.SerializeItem(parameter);
            }
            if (data is AxxonIntellectCamera camera)
            {
                return IntegrationSerializeHelper.SerializeItem(camera);
            }

            return null;
        }

        /// <summary>
        ///     This is called when integriti requires a connection to a device. Every type of device will require their own
        ///     connection
        ///     and connection type. The connection could be over TCP, TCP SSL, Serial or even a System Resource (like GPIO)
        /// </summary>
        /// <param name="deviceInfo">The current device</param>
        /// <returns>Return null if the device type doesn't require a connection i.e. Integration</returns>
        public IDeviceConnection CreateDeviceConnection(DeviceInfo deviceInfo)
        {
            // Only cameras get a viewer connection. Gateways are served through
            // BeginPersistedConnection instead, and every other type gets none.
            if (PluginUtil.GetPluginType(deviceInfo) == DeviceType.Camera)
                return new AxxonIntellectVideoViewer(deviceInfo);

            return null;
        }

        /// <summary>
        ///     This is used to retrieve an interface that can be viewed in the designer.
        ///     If this function is implemented, you must also implement <see cref="CreateDeviceConnection" />
        ///     as it is used to prior to the designer to create the correct return type.
        ///     It is highly recommended to inherit your connection interface from UserControl as it is used
        ///     to show in the designer, but can also be used to show the connection in the Integriti Pro
        ///     client (an operator can view the viewer interface directly from Integriti Pro).
        /// </summary>
        /// <param name="deviceInfo">The Integriti device.</param>
        /// <returns>Return null if no editor should be used.</returns>
        public Type RetrieveDeviceConnectionType(DeviceInfo deviceInfo)
        {
            // Must agree with CreateDeviceConnection, which builds the same viewer type for the
            // same device type.
            if (PluginUtil.GetPluginType(deviceInfo) == DeviceType.Camera)
                return typeof(AxxonIntellectVideoViewer);

            return null;
        }

        #region External Interface integration

        public int RequiredVersionLicense => REQUIRED_VERSION_NUMBER;

        /// <summary>
        /// This is intended to be for future proofing for when Integriti can make changes to more than just Device there may
        /// also be a Server change to support the changes required. New with Release 17
        /// </summary>
        public List<int> RequiredFeatureLicenses => new List<int> { 5 };

        /// <summary>
        /// Specifies which processor the integration must run on. New with Release 17
        /// </summary>
        /// <returns></returns>
        public ProcessorType GetTargetProcessorType()
        {
            return ProcessorType.AnyProcessor;
        }

        /// <summary>
        /// Exposed as RequiredVersionLicense above.
        /// </summary>
        public const int REQUIRED_VERSION_NUMBER = 20;

        /// <summary>
        ///     This is triggered when a device is about to be created/edited from within Device Designer and
        ///     allows the plugin to provide a custom editor
        /// </summary>
        /// <param name="context">Device Info from Integriti's core </param>
        /// <returns>
        /// The stored connection details for a gateway or the camera parameters for a camera,
        /// falling back to their defaults; null for any other device type.
        /// </returns>
        public object RetrieveAttributesForDefaultEditor(DeviceInfo context)
        {
            // A device with no stored data, or data that deserializes to null, gets the default
            // connection details. The editor therefore always receives an object for gateways and
            // cameras.
            if (PluginUtil.GetPluginType(context) == DeviceType.Gateway)
            {
                return IntegrationSerializeHelper
                           .DeserializeItem<RecorderConnectionDetails>(PluginJsonSerialiser.GetData(context))
                       ?? RecorderConnectionDetails.DefaultConnectionDetails();
            }

            if (PluginUtil.GetPluginType(context) == DeviceType.Camera)
            {
                return IntegrationSerializeHelper.DeserializeItem<AxxonIntellectCamera>(
                           PluginJsonSerialiser.GetData(context)) ?? AxxonIntellectCamera.DefaultParameterValues();
            }

            return null;
        }

        public string SerializeDeviceAttributes(DeviceInfo context, object attributes)
        {
            // Either the device type or the object's runtime type selects a branch. The gateway
            // branch is tested first, so a gateway device always takes it. An object of the other
            // type becomes null through the as cast.
            if (PluginUtil.GetPluginType(context) == DeviceType.Gateway || attributes is RecorderConnectionDetails)
            {
                return IntegrationSerializeHelper.SerializeItem(attributes as RecorderConnectionDetails);
            }

            if (PluginUtil.GetPluginType(context) == DeviceType.Camera || attributes is AxxonIntellectCamera)
            {
                return IntegrationSerializeHelper.SerializeItem(attributes as AxxonIntellectCamera);
            }

            return null;
        }

        public object RetrieveCustomRepositoryEditorForField(DeviceInfo context, string fieldName)
        {
            // Not used by this integration.
            return null;
        }

        #endregion External Interface integration

        #region Licence Plate Recognition

        public static ILicencePlateRecognitionInterface LPRInterface { get; private set; }

        /// <summary>
        /// This is the new hook in the Integration SDK for the new Licence Plate Recognition  (LPR) in Integriti Version 8.
        /// </summary>
        /// <param name="lprInterface"></param>
        public void InitialiseLPR(ILicencePlateRecognitionInterface lprInterface)
        {
            LPRInterface = lprInterface;
        }

        /// <summary>
        /// Static so the persisted connection can report plates without an instance. It relies on
        /// InitialiseLPR having stored LPRInterface first, and every plate is dispatched under
        /// AllVehicles monitoring.
        /// </summary>
        public static void LicensePlateRecognised(LoggingOracle loggingOracle, LicensePlateDetectedDetails lprDetails)
        {
            // Dispatch the results to Integriti's LPR system.
            LicensePlateDetectedDtoSource.Dispatch(loggingOracle, LPRInterface, LPRMonitoringType.AllVehicles, lprDetails);
        }

        #endregion

        #region Persisted Connection

        /// <summary>
        /// Called to refresh a list of the child device infos that the parent resource wants.
        /// </summary>
        /// <param name="parentInfo"></param>
        /// <returns></returns>
        public List<DeviceInfo> RefreshChildDevices(DeviceInfo parentInfo)
        {
            return AxxonIntellectRefreshChildDevices.RefreshChildDevices(parentInfo);
        }

        /// <summary>
        /// Called when Integriti wants a persistant connection. Normally used for event driven devices like a Networked Video Recorder (NVR) most other cases
        /// will Poll the device for the current state.  Note is type is serial, the connection must be manually created during this function.
        /// </summary>
        /// <param name="device"></param>
        public void BeginPersistedConnection(DeviceInfo device)
        {
            var deviceType = PluginUtil.GetPluginType(device);
            // Only gateways open a persisted connection. Children such as cameras return here
            // without logging.
            if (deviceType != DeviceType.Gateway)
                return;

            LogUtil.Write(LogPrefix.getLogPrefix(PluginName), PluginName, false);
            AxxonIntellectPersistedConnection.BeginPersistedConnection(device);
        }

        /// <summary>
        /// The opposite to <see cref="BeginPersistedConnection"/>.
        /// </summary>
        /// <param name="deviceId">Device Guid being stopped</param>
        public void StopPersistedConnection(Guid deviceId)
        {
            // No device type check is made, so this is called for any device ID Integriti stops.
            AxxonIntellectPersistedConnection.StopPersistedConnection(deviceId);
        }

        #endregion

        #region Commands

        /// <summary>
        ///     This is used to retrieve a specific command interface based on the Enum value provided in the ICommand's Provide()
        ///     method. It should return null if no interface is required. The value in the
        ///     <seealso cref="IXLAVO.Integriti.Integration.Interface.BaseCommand.CommandType" /> property is the same value as provided
        ///     from the <see cref="ICommandProvider.GetCommands(DeviceInfo)" /> function.
        /// </summary>
        /// <param name="commandId">The enum value of the command</param>
        /// <returns>Return a new instance of the control if it requies on to be shown. </returns>
        public Type RetrieveCommandEditorType(long commandId)
        {
            // The raw ID is cast to AxxonIntellectCommandType. It must be one of the values handed
            // out by GetCommands.
            return PluginGenericEditorUtil.GetCommandEditor((AxxonIntellectCommandType)commandId);
        }

        /// <summary>
        ///     Must provide a list of commands based on the specified device.
        /// </summary>
        /// <returns>Empty list if no commands apply to the device. Should never return null</returns>
        public List<PluginCommand> GetCommands(DeviceInfo device)
        {
            return PluginGenericEditorUtil.GetCommands(typeof(AxxonIntellectCommandType), PluginUtil.GetPluginType(device));
        }

        /// <summary>
        ///     Must be able to create an instance of any command provided in by the <see cref="GetCommands(DeviceInfo)" />
        ///     command types.
        ///     It may poplulate the command with an initial value. This value should serialized in the format of the plugin.
        /// </summary>
        /// <param name="commandId">The enum value of the command</param>
        /// <param name="serializedCommandData">Current serialized value of the command, may be NULL</param>
        /// <returns>Return an instance of the command</returns>
        public object GetCommand(long commandId, string serializedCommandData)
        {
            // serializedCommandData may be null, as for a newly created command. CreateCommand
            // receives whatever the deserializer returns for it.
            return GenericCommand.CreateCommand((AxxonIntellectCommandType)commandId, IntegrationSerializeHelper.DeserializeItem<BaseCommand>(serializedCommandData));
        }

        /// <summary>
        ///     This is called when a command is being applied to the device.
        /// </summary>
        /// <param name="deviceInfo">The current device config</param>
        /// <param name="commandId">The enum value of the command being requested</param>
        /// <param name="serializedCommandData">A serialized version of the object being passed in</param>
        /// <returns>True if the command was processed.</returns>
        public bool InvokeCommand(DeviceInfo deviceInfo, long commandId, string serializedCommandData)
        {
            // Uses the same cast and deserialization as GetCommand, so a command's ID and data
            // must round-trip through both.
            return AxxonIntellectCommandInvoker.InvokeCommand(deviceInfo, (AxxonIntellectCommandType)commandId, IntegrationSerializeHelper.DeserializeItem<BaseCommand>(serializedCommandData));
        }
        #endregion Commands

        #region Advanced CCTV Control Interface

        /// <summary>
        /// If this function is provided, the plugin is allowed to send camera control commands to 
        /// the plugin.
        /// </summary>
        /// <param name="request">The command from Integriti client</param>
        /// <exception cref="Exception"></exception>
        public void SendPTZCommand(AdvancedCCTVPtzControlRequest request)
        {
            // The device ID is also used in the message text, so on this path the message gets a
            // null argument.
            if (request.CameraDeviceID == null)
            {
                throw new Exception(string.Format(AxxonIntellectLocals.PTZ_Control_NO_DEVICE_ID, request.CameraDeviceID));
            }

            // A camera with no stored settings gets the default parameter values, so PTZ still
            // runs with the defaults.
            AxxonIntellectCamera camera = IntegrationSerializeHelper.DeserializeItem<AxxonIntellectCamera>(PluginJsonSerialiser.GetData(request.CameraDeviceID)) ?? AxxonIntellectCamera.DefaultParameterValues();

            if (camera == null)
            {
                throw new Exception(string.Format(AxxonIntellectLocals.PTZ_Control_NO_CONFIG, request.CameraDeviceID, request.CameraDeviceID.Name));
            }

            // Connection details live on the camera's parent device, not on the camera. They are
            // read without a null fallback, unlike the camera settings above.
            var recorder = IntegrationSerializeHelper.DeserializeItem<RecorderConnectionDetails>(PluginJsonSerialiser.GetData(request.CameraDeviceID.Parent));

            // Build a logging class for the following process.
            var logger = new LoggingOracle(IntegrationName, LogPrefix.getLogPrefix(PluginName), recorder.LoggingLevel);

            // Created unsignalled, so WaitOne blocks until OnIidkReadyEvent sets it or the timeout
            // elapses.
            AutoResetEvent authCallback = new AutoResetEvent(false);

            // Kept in a variable so the same delegate instance can be detached from Connected
            // after the command is sent.
            EventHandler readyHandler = (sender, e) => OnIidkReadyEvent(sender, e, authCallback);

            using (var iidkClient = new IidkClient(recorder.Address, recorder.User,
                                       1030, IidkClient.ResponceType.ResponceTypeJson,
                                       recorder.Password))
            {
                // Subscribed before Connect so that a Connected event raised during or just after
                // Connect still signals authCallback.
                iidkClient.Connected += readyHandler;
                iidkClient.Connect();

                // The result of WaitOne is ignored. After a timeout of up to 10 seconds,
                // IsConnected alone decides whether to go on, so a late Connected event does not
                // cause an exception by itself.
                authCallback.WaitOne(TimeSpan.FromSeconds(10)); // Wait for the IidkClient to callback OnIidkReadyEvent
                if (!iidkClient.IsConnected)
                {
                    throw new Exception(string.Format(AxxonIntellectLocals.PTZ_Control_NO_AUTH_IID, request.CameraDeviceID,
                        request.CameraDeviceID.Name));
                }
                AxxonIntellectPTZController.SendPTZCommand(logger, request, iidkClient, camera);
                // These two lines are skipped if SendPTZCommand throws. In that case only the
                // using block's Dispose runs on the client.
                iidkClient.Connected -= readyHandler;
                iidkClient.Disconnect();
            }
        }

        /// <summary>
        /// Only wakes the thread waiting in SendPTZCommand. It runs on whichever thread IidkClient
        /// uses to raise Connected.
        /// </summary>
        private void OnIidkReadyEvent(object sender, EventArgs e, AutoResetEvent authCallback)
        {
            authCallback.Set();
        }

        #endregion

        #region Transitions

        /// <summary>
        ///     This is used to specify what transitions (<see cref="Transitions" />) that could be supported
        ///     by the integration.
        /// </summary>
        /// <returns>
        ///     This is intended to be a static list. It is not per device, only for the type of integration.
        /// </returns>
        public List<Transitions> GetSupportedTransitions()
        {
            // The list for the whole integration is the base action transitions plus everything a
            // gateway can raise. Distinct below drops entries that appear in both lists.
            var transitions = PluginGenericEditorUtil.GetActionTypesForTransitions();
            transitions.AddRange(PluginGenericEditorUtil.GetTransitionsForDeviceType(typeof(AxxonIntellectActionType),
                DeviceType.Gateway));

            return transitions.Distinct().ToList();
        }

        /// <summary>
        ///     This is used to specify what transitions (<see cref="Transitions" />) that could be supported
        ///     by the integration and for the current device. For example, it may not support tamper for gateways and only outputs
        ///     or they may be removed based on the current <see cref="RetrieveAttributesForDefaultEditor" />.
        ///     Specifying this function will allows users to filter the current transitions and not require them
        ///     to be removed during ENGINEERING of the system.
        /// </summary>
        /// <param name="device">Device to retrieve the transitions for.</param>
        public List<Transitions> GetEnabledTransitions(DeviceInfo device)
        {
            // Non-gateway devices get null rather than an empty list.
            if (PluginUtil.GetPluginType(device) != DeviceType.Gateway)
                return null;

            var transitions = PluginGenericEditorUtil.GetActionTypesForTransitions();

            var connectionDetails =
                IntegrationSerializeHelper.DeserializeItem<RecorderConnectionDetails>(PluginJsonSerialiser.GetData(device));

            // A gateway with no stored connection details also gets null, not just the base action
            // transitions.
            if (connectionDetails == null)
                return null;

            // ActionTypes holds a comma-separated list of AxxonIntellectActionType names. Each one
            // adds its DetectedTransition entries. Unlike GetSupportedTransitions, no Distinct is
            // applied here, so overlaps stay in the list.
            foreach (var actionType in Misc.ConvertCommaSeparatedStringToEnumList<AxxonIntellectActionType>(connectionDetails.ActionTypes))
            {
                transitions.AddRange(PluginGenericEditorUtil.GetTransitionsForActionType(actionType,
                    Transitions.DetectedTransition));
            }

            return transitions;
        }

        #endregion
    }
}
