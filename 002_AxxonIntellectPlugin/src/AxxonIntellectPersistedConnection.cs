/*
 * Keeps one long-lived connection per Axxon Intellect recorder device and turns the messages that
 * device sends into integration events, device states and plate reads. Two static dictionaries,
 * guarded by one lock, hold each connection's details as either active or pending.
 * BeginPersistedConnection builds the details and tries to connect; a failure moves the entry to
 * pending, where a timer callback retries it. A connect attempt creates a client, attaches
 * handlers and waits up to 20 seconds for the Connected handler, which loads child devices, asks
 * for config, subscribes and then releases the wait. Each incoming message is deserialized and
 * routed: state and config messages update device state or the object-to-camera map, plate
 * detections go to the plate history, and anything left that passes the configured filters is
 * logged as an event.
 */
using AxxonIntellectSupport;
using IXLAVO.Integration.Util;
using IXLAVO.Integriti.Integration.Interface;
using IXLAVO.Integriti.Integration.Interface.InterfaceTypes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace AxxonIntellectPlugin
{
    /// <summary>
    /// All state is static, so every device connection in the process shares the two dictionaries,
    /// their lock and the one retry timer; the code moves a connection between the dictionaries
    /// rather than holding it in both.
    /// </summary>
    public class AxxonIntellectPersistedConnection
    {
        /// <summary>
        /// Persisted connections currently actively connected.
        /// </summary>
        public static Dictionary<Guid, AxxonIntellectConnectionDetails> s_activePersistedConnections = new Dictionary<Guid, AxxonIntellectConnectionDetails>();

        /// <summary>
        /// Record which persistent connections should be enabled.
        /// If they are enabled, but not completely connected, they will be included in s_pendingPersistedConnections
        /// </summary>
        private static Dictionary<Guid, AxxonIntellectConnectionDetails> s_pendingPersistedConnections = new Dictionary<Guid, AxxonIntellectConnectionDetails>();

        /// <summary>
        /// Guards both dictionaries together. Public callers, the timer callback and client event
        /// handlers all read or change them, so every access here goes through this lock.
        /// </summary>
        private static object s_connectionDictionaryLock = new object();

        /// <summary>
        /// Created once with CheckPendingConnections as its callback and 60000 as its last
        /// argument; DisconnectDevice calls Change on it when a connection is moved to pending.
        /// </summary>
        private static NamedTimer s_checkPendingConnectionsTimer = new NamedTimer(CheckPendingConnections, null, null, 60000);

        /// <summary>
        /// Check whether a persisted connection has been enabled.
        /// </summary>
        /// <param name="deviceId">The device ID to check.</param>
        /// <returns>True if device connection is enabled, false otherwise.</returns>
        public static bool PersistedConnectionEnabled(Guid deviceId)
        {
            lock (s_connectionDictionaryLock)
            {
                // A pending device counts as enabled too, so a device waiting for a retry also
                // makes a second BeginPersistedConnection return early.
                return s_activePersistedConnections.ContainsKey(deviceId) || s_pendingPersistedConnections.ContainsKey(deviceId);
            }
        }

        /// <summary>
        /// Create and connect a persisted connection
        /// </summary>
        /// <param name="deviceInfo">The device info to connect</param>
        public static void BeginPersistedConnection(DeviceInfo deviceInfo)
        {
            // Already enabled, so do nothing
            if (PersistedConnectionEnabled(deviceInfo.Id))
                return;

            // The details are built before the lock is taken, so nothing is registered if building
            // them throws.
            var connection = CreateConnectionDetails(deviceInfo);
            lock (s_connectionDictionaryLock)
            {
                // Registered as active before connecting, because DisconnectDevice only moves
                // entries that are already active into pending; without this, a failed first
                // attempt would be dropped instead of retried.
                s_activePersistedConnections[connection.DeviceId] = connection;
            }

            // Attempt to connect. If it fails, put it into s_pendingPersistedConnections, and allow the
            // background process to try again later.
            if (!DoConnectDevice(connection))
            {
                // Passes false because DoConnectDevice has already logged the connection error;
                // this closes the half-built client and queues the entry for the timer.
                DisconnectDevice(connection, false);
            }
        }

        /// <summary>
        /// Given device info, generate connection details.
        /// </summary>
        /// <param name="deviceInfo">The device info to base the device details on</param>
        /// <returns>The device connection details</returns>
        private static AxxonIntellectConnectionDetails CreateConnectionDetails(DeviceInfo deviceInfo)
        {
            // The device's Data holds the serialized login details: address, user, password,
            // logging level, and the comma-separated action and object type filters read below.
            var loginDetails = IntegrationSerializeHelper.DeserializeItem<RecorderConnectionDetails>(deviceInfo.Data);

            var connectionDetails = new AxxonIntellectConnectionDetails();
            connectionDetails.LoginDetails = loginDetails;
            connectionDetails.DeviceId = deviceInfo.Id;
            connectionDetails.DeviceInfo = deviceInfo;
            connectionDetails.Logger = new LoggingOracle(AxxonIntellectPluginDescription.IntegrationName, LogPrefix.getLogPrefix(AxxonIntellectPluginDescription.IntegrationName), loginDetails.LoggingLevel);

            // These lists become the filters in IsReplyToCommand; with FilterActionsToMonitor set
            // to true, any action type not in the list is dropped before it becomes an event.
            connectionDetails.ActionsToMonitor = Misc.ConvertCommaSeparatedStringToEnumList<AxxonIntellectActionType>(loginDetails.ActionTypes);
            connectionDetails.FilterActionsToMonitor = true;
            connectionDetails.ObjectTypesToMonitor = Misc.ConvertCommaSeparatedStringToEnumList<AxxonIntellectObjectType>(loginDetails.ObjectTypes);
            // Starts unsignalled. Client_Connected sets it and DoConnectDevice waits on it; as an
            // AutoResetEvent, a successful WaitOne consumes the signal.
            connectionDetails.WaitForConnectionAutoResetEvent = new AutoResetEvent(false);
            return connectionDetails;
        }

        /// <summary>
        /// Returns true only when the client reports IsConnected after the wait. Any exception,
        /// including the one thrown below for a failed connection, is logged and turned into false,
        /// and the caller decides how to clean up.
        /// </summary>
        private static bool DoConnectDevice(AxxonIntellectConnectionDetails connection)
        {
            bool connected = false;
            try
            {
                connection.Logger.LogConnecting(connection.DeviceInfo);
                // Cleared because the same details object is reused across retries, and
                // CloseClient set it on the previous close; while it is set,
                // Client_ConnectionClosed ignores drops.
                connection.IsStopping = false;
                CreateClient(connection);
                // The camera map is seeded from child device data before the wait, so plate
                // lookups can resolve before any OBJECT_CONFIG message arrives.
                PopulateCameraMap(connection);
                // The result of the wait is not used; the IsConnected check on the next line alone
                // decides whether the attempt succeeded.
                connection.WaitForConnectionAutoResetEvent.WaitOne(TimeSpan.FromSeconds(20));
                if (!connection.Client.IsConnected)
                    throw new Exception("Could not connect to " + connection.DeviceInfo.Name + ". Check Connection Details and ensure Sim testing connection in Axxon server is enabled.");
                connected = true;
            }
            catch (Exception ex)
            {
                connection.Logger.LogConnectionError(connection.DeviceInfo, ex);
            }
            return connected;
        }

        private static void CreateClient(AxxonIntellectConnectionDetails connection)
        {
            // A new client is made on every attempt, because CloseClient disposes the old one. The
            // port is the fixed 1030 rather than a login setting, and JSON responses are
            // requested, which ParseAxxonIntellectMessage relies on.
            connection.Client = new IidkClient(connection.LoginDetails.Address, connection.LoginDetails.User, 1030, IidkClient.ResponceType.ResponceTypeJson, connection.LoginDetails.Password);
            // Handlers are attached before Connect, so a Connected event cannot be raised before a
            // handler is listening.
            AttachClientEvents(connection);
            connection.Client.Connect();
            connection.Logger.LogClientCreated(connection.DeviceInfo);
        }

        private static void PopulateCameraMap(AxxonIntellectConnectionDetails connection)
        {
            // Only children whose data deserializes to a camera with a VITLPRId are mapped. For
            // example, a camera with VITLPRId 3 and int_obj_id 12 maps (VITLPR, 3) to 12, so a
            // VITLPR message with IdInt 3 resolves to child device 12 in GetDeviceInfo.
            foreach (var camDevice in connection.DeviceInfo.GetChildDevices())
            {
                var camera = IntegrationSerializeHelper.DeserializeItem<AxxonIntellectCamera>(camDevice.Data);
                if (camera == null || camera.VITLPRId == null)
                    continue;

                connection.IntellectObjectToCameraIdMap[(AxxonIntellectObjectType.VITLPR, camera.VITLPRId.Value)] = camera.int_obj_id;
            }
        }

        private static void AttachClientEvents(AxxonIntellectConnectionDetails connection)
        {
            // The lambdas are stored on the details so DetachClientEvents can remove these same
            // delegate instances; removing a newly written lambda would not match and would leave
            // the handler attached.
            connection.ClientConnectedHandler = (sender, e) => Client_Connected(connection);
            connection.ClientDisconnectedHandler = (sender, e) => Client_ConnectionClosed(connection);
            connection.ClientMessageReceivedHandler = (sender, e) => ClientOnMessageReceived(connection, e);
            connection.Client.Connected += connection.ClientConnectedHandler;
            connection.Client.Disconnected += connection.ClientDisconnectedHandler;
            connection.Client.MessageReceived += connection.ClientMessageReceivedHandler;
            connection.Logger.LogClientEventsAttached(connection.DeviceInfo);
        }

        /// <summary>
        /// Get devices info
        /// </summary>
        /// <param name="connection">The device connection to get the devices for</param>
        private static void GetDevices(AxxonIntellectConnectionDetails connection)
        {
            foreach (var childDevice in connection.DeviceInfo.GetChildDevices())
            {
                // ChildDevices is keyed by each child's ID and is refilled on every connect; an
                // existing key is overwritten. GetDeviceInfo and ProcessObjectStateSetupMessage
                // resolve message sources against it.
                connection.ChildDevices[childDevice.ID] = childDevice;
            }

            // Config replies such as OBJECT_CONFIG are handled by ProcessDeviceIdMap, which
            // extends the object-to-camera map.
            connection.Client.SendCommandAsJSON("GET_CONFIG");
        }

        /// <summary>
        /// Stop a persisted connection and stop trying to reconnect it.
        /// </summary>
        /// <param name="deviceId">The device ID to stop.</param>
        public static void StopPersistedConnection(Guid deviceId)
        {
            AxxonIntellectConnectionDetails pendingConnection;
            AxxonIntellectConnectionDetails activeConnection;
            // Both dictionaries are checked because the device may be connected or waiting for a
            // retry. Removing it under the lock also keeps CheckPendingConnections from picking it
            // up afterwards.
            lock (s_connectionDictionaryLock)
            {
                if (s_pendingPersistedConnections.TryGetValue(deviceId, out pendingConnection))
                {
                    s_pendingPersistedConnections.Remove(deviceId);
                }

                if (s_activePersistedConnections.TryGetValue(deviceId, out activeConnection))
                {
                    s_activePersistedConnections.Remove(deviceId);
                }
            }

            // Only an active entry has a live client to close; a pending entry's client was
            // already closed by DisconnectDevice or CheckPendingConnections.
            if (activeConnection != null)
            {
                CloseClient(activeConnection);
            }

            // A device that was in neither dictionary logs nothing.
            var connection = activeConnection ?? pendingConnection;
            if (connection != null)
            {
                connection.Logger.LogConnectionStopped(connection.DeviceInfo);
            }
        }

        private static void CloseClient(AxxonIntellectConnectionDetails connection)
        {
            // Set before anything else, and the handlers are detached before Disconnect, so the
            // disconnect caused here is not treated by Client_ConnectionClosed as a drop and
            // requeued.
            connection.IsStopping = true;
            DetachClientEvents(connection);
            connection.Client.Disconnect();
            // The disposed client is not reused; the next attempt builds a new one in
            // CreateClient.
            connection.Client.Dispose();
        }

        private static void DetachClientEvents(AxxonIntellectConnectionDetails connection)
        {
            connection.Client.Connected -= connection.ClientConnectedHandler;
            connection.Client.Disconnected -= connection.ClientDisconnectedHandler;
            connection.Client.MessageReceived -= connection.ClientMessageReceivedHandler;
            connection.Logger.LogClientEventsDetached(connection.DeviceInfo);
        }

        private static void ClientOnMessageReceived(AxxonIntellectConnectionDetails connection, IidkClient.MessageEventArgs e)
        {
            // Catches every error from parsing and routing, so one malformed message is logged and
            // later messages are still handled.
            try
            {
                ParseAxxonIntellectMessage(connection, e.Message);
            }
            catch (Exception ex)
            {
                connection.Logger.LogError("ClientOnMessageReceived() error for " + connection.DeviceInfo.Name + ".", ex);
            }
        }

        private static void Client_ConnectionClosed(AxxonIntellectConnectionDetails connection)
        {
            // Deliberate closes set IsStopping, so only unexpected drops reach DisconnectDevice
            // and get queued for a retry.
            if (connection.IsStopping)
                return;

            DisconnectDevice(connection, true);
        }

        /// <summary>
        /// Used both after a failed first connect and after an unexpected drop. The client is
        /// closed outside the lock; the entry then moves from active to pending only if it is still
        /// active, so a device that StopPersistedConnection removed in the meantime is not brought
        /// back.
        /// </summary>
        private static void DisconnectDevice(AxxonIntellectConnectionDetails connection, bool logConnectionClosed)
        {
            CloseClient(connection);

            if (logConnectionClosed)
            {
                connection.Logger.LogConnectionClosed(connection.DeviceInfo);
            }

            lock (s_connectionDictionaryLock)
            {
                if (!s_activePersistedConnections.ContainsKey(connection.DeviceId))
                    return;

                s_activePersistedConnections.Remove(connection.DeviceId);
                s_pendingPersistedConnections[connection.DeviceId] = connection;
            }
            // Calls Change on the retry timer with 10000 and 60000; the second value matches the
            // 60000 the timer was created with.
            s_checkPendingConnectionsTimer.Change(10000, 60000);
        }

        /// <summary>
        /// Check whether any persisted connections are enabled but disconnected. Start connections on them.
        /// </summary>
        private static void CheckPendingConnections(object state)
        {
            // The lock is held for the whole pass, including each connect attempt of up to 20
            // seconds, so every other caller that needs the dictionaries waits until the pass
            // ends.
            lock (s_connectionDictionaryLock)
            {
                // To aid with debugging, copy it to a list to avoid object mutated while enumerating errors
                foreach (var connection in s_pendingPersistedConnections.Values.ToList())
                {
                    // Any exception from one device is swallowed, so the remaining pending devices
                    // are still tried.
                    try
                    {
                        // On success the entry moves back to active. On failure, CloseClient
                        // discards the client made by this attempt and the entry stays pending for
                        // the next timer call.
                        if (DoConnectDevice(connection))
                        {
                            s_pendingPersistedConnections.Remove(connection.DeviceId);
                            s_activePersistedConnections[connection.DeviceId] = connection;
                            connection.Logger.LogReconnected(connection.DeviceInfo);
                        }
                        else
                        {
                            CloseClient(connection);
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Process connection established between Axxon and plugin.
        /// </summary>
        /// <param name="connection">The connection state.</param>
        private static void Client_Connected(AxxonIntellectConnectionDetails connection)
        {
            // Runs on the client's Connected event. Child devices are loaded and config is
            // requested before the subscription, and only after both is the waiting
            // DoConnectDevice released.
            connection.Logger.LogConnected(connection.DeviceInfo);

            GetDevices(connection);
            SubscribeToEvents(connection);
            connection.WaitForConnectionAutoResetEvent.Set();
        }

        private static void SubscribeToEvents(AxxonIntellectConnectionDetails connection)
        {
            connection.Logger.Log(LogLevel.DEBUG, "SubscribeToEvents() Subscribe to Axxon events: " + connection.DeviceInfo.Name);

            connection.Client.SendCommandAsJSON("SUBSCRIBE");
        }

        private static void ParseAxxonIntellectMessage(AxxonIntellectConnectionDetails connection, string message)
        {
            // Checks run in order. OBJECT_STATE and OBJECT_CONFIG update state or the map, then
            // reach IsReplyToCommand, which drops them. A plate message that LprDetected handles
            // stops here, while one it cannot handle carries on as an ordinary event.
            var axxonMessage = JsonConvert.DeserializeObject<AxxonIntellectMessage>(message);
            if (axxonMessage == null)
                return;

            // Object states happen when we connected to each Axxon device.
            if (axxonMessage.ActionType == AxxonIntellectActionType.OBJECT_STATE)
            {
                ProcessObjectStateSetupMessage(connection, axxonMessage);
            }

            if (axxonMessage.ActionType == AxxonIntellectActionType.OBJECT_CONFIG)
            {
                ProcessDeviceIdMap(connection, axxonMessage);
            }

            // LPR saved form Axxon.
            if (axxonMessage.ActionType == AxxonIntellectActionType.NUMBER_DETECTED || axxonMessage.ActionType == AxxonIntellectActionType.LPR_DETECTED)
            {
                if (LprDetected(connection, axxonMessage))
                    return;
            }

            // Protocol and state replies, pings, REQ_STATE actions and anything outside the
            // configured action or object filters stop here.
            if (IsReplyToCommand(connection, axxonMessage))
                return;

            // May return null; ProcessEvent still receives the null, and GetAxxonMessageEvent adds
            // the not-found text for plate-type actions.
            var deviceInfo = GetDeviceInfo(connection, axxonMessage);

            connection.Logger.ProcessEvent(deviceInfo, connection.DeviceInfo, GetAxxonMessageMessage(connection, axxonMessage), GetAxxonMessageEvent(connection, axxonMessage, deviceInfo), axxonMessage.ActionType.EnumListDisplayValue(), DateTimeOffset.Now);

            ProcessRecording(connection, axxonMessage);
        }

        private static void ProcessDeviceIdMap(AxxonIntellectConnectionDetails connection, AxxonIntellectMessage axxonMessage)
        {
            var objectConfigParams = axxonMessage.Params.ToObject<AxxonIntellectObjectConfigMessageParams>();
            // An entry is stored only when the object type is set to something other than the enum
            // default and cam_num is positive; otherwise a debug line is written, with -1 standing
            // in for values that could not be read.
            if (objectConfigParams == null || objectConfigParams.ObjectType == default || objectConfigParams.cam_num <= 0)
            {
                connection.Logger.Log(LogLevel.DEBUG, string.Format("Object Config missing values {0} ({1}) ID: {2}", objectConfigParams?.objname ?? "UNDEFINED", objectConfigParams != null ? objectConfigParams.objid : -1, objectConfigParams != null ? objectConfigParams.cam_num : -1));
                return;
            }
            connection.Logger.Log(LogLevel.DEBUG, string.Format("Object Config received.  {0} ({1}) ID: {2}", objectConfigParams.ObjectType.EnumListDisplayValue(), objectConfigParams.objid, objectConfigParams.cam_num));
            // Keyed by object type and objid and pointing at cam_num, so a later config for the
            // same object overwrites the earlier camera. For example, objid 5 of type VITLPR with
            // cam_num 2 maps (VITLPR, 5) to 2.
            connection.IntellectObjectToCameraIdMap[(objectConfigParams.ObjectType, objectConfigParams.objid)] = objectConfigParams.cam_num;
        }

        /// <summary>
        /// Process the LPR.
        /// </summary>
        /// <param name="lprMessage"></param>
        private static bool LprDetected(AxxonIntellectConnectionDetails connection, AxxonIntellectMessage lprMessage)
        {
            // Returns true only when a plate was passed to LicensePlateRecognised; false lets
            // ParseAxxonIntellectMessage handle the message as an ordinary event.
            LicensePlateDetectedDetails detectionDetails = new LicensePlateDetectedDetails();
            IXLAVO.Integriti.Integration.Interface.InterfaceTypes.DeviceInfo deviceInfo = GetDeviceInfo(connection, lprMessage);
            // A plate from a source that does not resolve to a child device is not recorded as a
            // plate read.
            if (deviceInfo == null)
            {
                connection.Logger.Log(LogLevel.WARN, "Unable to Connect Device Info for LPR.");
                return false;
            }

            switch (lprMessage.ActionType)
            {
                case AxxonIntellectActionType.NUMBER_DETECTED:
                    var numberDetected = lprMessage.Params.ToObject<AxxonIntellectNumberDetectedMessageParams>();
                    if (numberDetected == null)
                    {
                        connection.Logger.Log(LogLevel.WARN, "Unable to parse the number detected.");
                        return false;
                    }

                    if (connection.LoginDetails.AutoSaveLPRSnapshotsToEvidence && numberDetected.plate_img?.Any() == true)
                    {
                        var snapshot = new EventSnapshot();
                        snapshot.AddDescriptor("Axxon Intellect License Plate Detected");
                        snapshot.AddBytes(numberDetected.plate_img);
                    }

                    // The raw timestamp is divided by 1000 before being read as Unix milliseconds,
                    // so it is treated as microseconds; for example, 2,000,000 becomes 2,000 ms,
                    // two seconds after the Unix epoch.
                    var detectedTime = DateTimeOffset.FromUnixTimeMilliseconds(numberDetected.timestamp / 1000);
                    if (detectedTime == DateTimeOffset.MinValue)
                        detectedTime = DateTimeOffset.Now;

                    detectionDetails = new LicensePlateDetectedDetails();
                    detectionDetails.DeviceInfo = deviceInfo;
                    detectionDetails.Confidence = numberDetected.validity;
                    detectionDetails.Timestamp = detectedTime;
                    detectionDetails.VehicleDescription = numberDetected.plate;
                    // The plate image is attached only when the login details ask for plate
                    // snapshots to be saved to evidence.
                    detectionDetails.LPRImage = connection.LoginDetails.AutoSaveLPRSnapshotsToEvidence ? numberDetected.plate_img : null;
                    break;
                case AxxonIntellectActionType.LPR_DETECTED:
                    // LPR_DETECTED carries a JSON string inside its params, so it is deserialized
                    // twice: first the params object, then its json field, which holds the
                    // hypotheses.
                    var lprDetectedMessageJson = JsonConvert.DeserializeObject<AxxonIntellectLPRDetectedMessageJson>(lprMessage.Params.ToObject<AxxonIntellectLPRDetectedMessageParams>().json);
                    if (lprDetectedMessageJson?.hypotheses == null || !lprDetectedMessageJson.hypotheses.Any())
                    {
                        connection.Logger.Log(LogLevel.WARN, "Unable to parse LPR detected.");
                        return false;
                    }
                    // The hypothesis with the highest oCRQuality wins; with qualities 71 and 90,
                    // the 90 one supplies the confidence, plate text and time.
                    var bestHypothesis = lprDetectedMessageJson.hypotheses.OrderByDescending(x => x.oCRQuality).FirstOrDefault();
                    // ParseExact throws on any other format. The exception leaves this method and
                    // is logged by ClientOnMessageReceived, and the message goes no further.
                    var lprTime = DateTimeOffset.ParseExact(bestHypothesis.timeBest, "yyyy-MM-ddTHH:mm:ss.fffzzz", System.Globalization.CultureInfo.InvariantCulture);

                    detectionDetails = new LicensePlateDetectedDetails();
                    detectionDetails.DeviceInfo = deviceInfo;
                    detectionDetails.Confidence = bestHypothesis.oCRQuality;
                    detectionDetails.Timestamp = lprTime;
                    detectionDetails.VehicleDescription = bestHypothesis.plateFull;
                    detectionDetails.LPRImage = null;
                    break;
            }

            if (detectionDetails == null)
            {
                connection.Logger.Log(LogLevel.WARN, "Teesing, but was unable to parse LPR.");
                return false;
            }

            // Add to LPR History Tab
            AxxonIntellectPluginDescription.LicensePlateRecognised(connection.Logger, detectionDetails);
            return true;
        }

        /// <summary>
        /// Picks a child-device ID in three steps. A camera-type object with a non-zero IdInt uses
        /// it directly; otherwise the (object type, IdInt) map is tried; otherwise a non-zero
        /// deviceId in the params is used. If all three fail, the ID stays 0.
        /// </summary>
        private static DeviceInfo GetDeviceInfo(AxxonIntellectConnectionDetails connection, AxxonIntellectMessage axxonMessage)
        {
            // Massage the data until we know the destination
            var deviceId = 0;

            if (IsAxxonIntellectObjectTypeCamera(axxonMessage.ObjectType) && axxonMessage.IdInt != 0)
            {
                // Detectors goes through the CAM hierarchy
                deviceId = axxonMessage.IdInt;
                connection.Logger.Log(LogLevel.DEBUG, string.Format("GetDeviceInfo() for {0}: '{1}' (deviceId={2})", axxonMessage.ObjectType, axxonMessage.Id, deviceId));
            }
            else
            {
                // For example, a VITLPR message with IdInt 3, with (VITLPR, 3) mapped to 12, looks
                // up child device 12 below.
                if (connection.IntellectObjectToCameraIdMap.TryGetValue((axxonMessage.ObjectType, axxonMessage.IdInt), out var id))
                {
                    deviceId = id;
                    connection.Logger.Log(LogLevel.DEBUG, string.Format("GetDeviceInfo() for {0}: '{1}' (deviceId={2})", axxonMessage.ObjectType, axxonMessage.Id, deviceId));
                }
                else
                {
                    var paramsDeviceId = axxonMessage.Params.Value<int>("deviceId");
                    if (paramsDeviceId != 0)
                    {
                        deviceId = paramsDeviceId;
                        connection.Logger.Log(LogLevel.DEBUG, string.Format("GetDeviceInfo() for {0}: '{1}' (deviceId={2})", axxonMessage.ObjectType, axxonMessage.Id, deviceId));
                    }
                    else
                    {
                        // Couldn't find parent.
                        connection.Logger.Log(LogLevel.DEBUG, "GetDeviceInfo() for " + axxonMessage.ObjectType + " " + axxonMessage.Id);

                        if (axxonMessage.ObjectType == AxxonIntellectObjectType.VITLPR)
                        {
                            // For VITLPR sources the whole map is logged as type:id:camera
                            // triples, to show which plate sources were known when the lookup
                            // failed.
                            connection.Logger.Log(LogLevel.DEBUG, string.Format("GetDeviceInfo() for {0}: '{1}'. Available LPR devices are: {2}.", axxonMessage.Type, axxonMessage.Id, string.Join(" ,", connection.IntellectObjectToCameraIdMap.Select(item => string.Format("{0}:{1}:{2}", item.Key.Item1, item.Key.Item2, item.Value)))));
                        }
                    }
                }
            }

            // Returns null when the chosen ID is not a known child; LprDetected gives up on null,
            // and the event text marks plate-type events as not found.
            if (connection.ChildDevices.TryGetValue(deviceId, out var deviceInfo))
            {
                connection.Logger.Log(LogLevel.DEBUG, string.Format("GetDeviceInfo() for {0}: '{1}' ({2},deviceId={3})", axxonMessage.ObjectType, axxonMessage.Id, deviceInfo.Name, deviceId));
                return deviceInfo;
            }
            else
            {
                connection.Logger.Log(LogLevel.DEBUG, string.Format("GetDeviceInfo() for {0}: '{1}' FAILED to find in children (deviceId={2})", axxonMessage.ObjectType, axxonMessage.Id, deviceId));
                return null;
            }
        }

        private static string GetAxxonMessageMessage(AxxonIntellectConnectionDetails connection, AxxonIntellectMessage axxonMessage)
        {
            switch (axxonMessage.ActionType)
            {
                case AxxonIntellectActionType.REC:
                case AxxonIntellectActionType.REC_STOP:
                    var recordMessage = axxonMessage.Params.ToObject<AxxonIntellectRecordMessageParams>();
                    // A failed value of 0 counts as success and any other value as failure; the
                    // localized word is put before the readable action type.
                    var requestType = recordMessage.failed == 0 ? Localization.GetText("Successful") : Localization.GetText("Failed");
                    return requestType + " " + axxonMessage.UserReadableActionType;
            }
            return axxonMessage.UserReadableActionType;
        }

        /// <summary>
        /// Event text is built from the object type and id. ADD_EVENT appends the params' action,
        /// and plate-type actions put the plate first and append the not-found text when no child
        /// device matched.
        /// </summary>
        private static string GetAxxonMessageEvent(AxxonIntellectConnectionDetails connection, AxxonIntellectMessage axxonMessage, DeviceInfo deviceInfo)
        {
            switch (axxonMessage.ActionType)
            {
                case AxxonIntellectActionType.ADD_EVENT:
                    var addEventMessage = axxonMessage.Params.ToObject<AxxonIntellectAddEventMessageParams>();
                    return Localization.Format("{0} {1} {2}", axxonMessage.ObjectType, axxonMessage.Id, addEventMessage.action);
                case AxxonIntellectActionType.NUMBER_DETECTED:
                case AxxonIntellectActionType.CAR_DETECTED:
                case AxxonIntellectActionType.CAR_LOST:
                    var numberDetectedMessage = axxonMessage.Params.ToObject<AxxonIntellectNumberDetectedMessageParams>();
                    var license = Localization.Format("{0} {1} {2}", numberDetectedMessage.plate, axxonMessage.ObjectType, axxonMessage.Id);
                    if (deviceInfo == null)
                        license += Localization.GetText(" not found");

                    return license;
            }

            return Localization.Format("{0} {1}", axxonMessage.ObjectType, axxonMessage.Id);
        }

        private static void ProcessObjectStateSetupMessage(AxxonIntellectConnectionDetails connection, AxxonIntellectMessage objectStateMessage)
        {
            var objectStateMessageParams = objectStateMessage.Params.ToObject<AxxonIntellectObjectStateMessageParams>();
            // Only camera-type objects whose objid is a known child get a state update. The state
            // text is searched case-sensitively for IsConnected=true, so any other text counts as
            // disconnected.
            if (objectStateMessageParams == null || IsAxxonIntellectObjectTypeCamera(objectStateMessageParams.ObjectType) == false || !connection.ChildDevices.TryGetValue(objectStateMessageParams.objid, out var deviceInfo))
                return;

            connection.Logger.UpdateDeviceConnectionState(deviceInfo, connection.DeviceInfo, objectStateMessageParams.state.Contains("IsConnected=true") ? DeviceState.Connected : DeviceState.Disconnected, objectStateMessageParams.state);
        }

        private static void ProcessRecording(AxxonIntellectConnectionDetails connection, AxxonIntellectMessage axxonMessage)
        {
            // Only CAM messages with one of the listed arm, recording, alarm or motion actions
            // cause a command to be sent back through the client, built from the message Id.
            if (axxonMessage.ObjectType != AxxonIntellectObjectType.CAM)
                return;

            switch (axxonMessage.ActionType)
            {
                case AxxonIntellectActionType.ARM:
                case AxxonIntellectActionType.DISARM:
                case AxxonIntellectActionType.REC:
                case AxxonIntellectActionType.REC_STOP:
                case AxxonIntellectActionType.ALARM_START:
                case AxxonIntellectActionType.ALARM:
                case AxxonIntellectActionType.ALARM_END:
                case AxxonIntellectActionType.MD_START:
                case AxxonIntellectActionType.MD_STOP:
                    connection.Client.SendCommandAsJSON(string.Format("Axxon Intellect Request {0}", axxonMessage.Id));
                    break;
            }
        }

        /// <summary>
        /// True means the message is not turned into an event. With filtering on, an empty
        /// ActionsToMonitor drops every message that gets this far, and an empty
        /// ObjectTypesToMonitor does the same whatever the filter flag is.
        /// </summary>
        private static bool IsReplyToCommand(AxxonIntellectConnectionDetails connection, AxxonIntellectMessage axxonMessage)
        {
            if (axxonMessage.ActionType == AxxonIntellectActionType.SETUP || axxonMessage.ActionType == AxxonIntellectActionType.CONNECTED || axxonMessage.ActionType == AxxonIntellectActionType.DISCONNECTED || axxonMessage.ActionType == AxxonIntellectActionType.GET_STATE
                || axxonMessage.ActionType == AxxonIntellectActionType.BEGIN_STATE || axxonMessage.ActionType == AxxonIntellectActionType.OBJECT_STATE || axxonMessage.ActionType == AxxonIntellectActionType.END_STATE
                || axxonMessage.ActionType == AxxonIntellectActionType.GET_CONFIG || axxonMessage.ActionType == AxxonIntellectActionType.OBJECT_CONFIG || axxonMessage.ActionType == AxxonIntellectActionType.END_CONFIG
                || axxonMessage.ActionType == AxxonIntellectActionType.PING || axxonMessage.Action.Equals("REQ_STATE", StringComparison.InvariantCultureIgnoreCase)
                || (connection.FilterActionsToMonitor && !connection.ActionsToMonitor.Contains(axxonMessage.ActionType))
                || !connection.ObjectTypesToMonitor.Contains(axxonMessage.ObjectType))
            {
                return true;
            }

            return false;
        }

        private static bool IsAxxonIntellectObjectTypeCamera(AxxonIntellectObjectType eventSource)
        {
            // These three object types are treated as cameras whose IdInt is the child-device ID
            // itself, both here and in GetDeviceInfo.
            return (eventSource == AxxonIntellectObjectType.CAM || eventSource == AxxonIntellectObjectType.CAM_IP_DETECTOR || eventSource == AxxonIntellectObjectType.CAM_VMDA_DETECTOR);
        }
        /// <summary>
        /// Per-device state used by the static methods. One instance lives across retries, while
        /// Client and its three handlers are replaced on each connect attempt.
        /// </summary>
        public class AxxonIntellectConnectionDetails : IXLAVO.Integration.Util.ConnectionDetails
        {
            /// <summary>
            /// The login details for this device.
            /// </summary>
            public RecorderConnectionDetails LoginDetails { get; set; }
            /// <summary>
            /// The Axxon Intellect Client, which is used to communicate with the CCTV System
            /// </summary>
            public IidkClient Client { get; set; }
            /// <summary>
            /// The handlers attached to the client's events, kept so that they can be detached.
            /// </summary>
            public EventHandler ClientConnectedHandler { get; set; }
            public EventHandler ClientDisconnectedHandler { get; set; }
            public EventHandler<IidkClient.MessageEventArgs> ClientMessageReceivedHandler { get; set; }
            /// <summary>
            /// The Axxon Intellect commands that will be allowed by the monitor.
            /// </summary>
            public List<AxxonIntellectActionType> ActionsToMonitor { get; set; } = new List<AxxonIntellectActionType>();
            /// <summary>
            /// The Axxon Intellect objects that will be allowed by the monitor.
            /// </summary>
            public List<AxxonIntellectObjectType> ObjectTypesToMonitor { get; set; } = new List<AxxonIntellectObjectType>();

            /// <summary>
            /// Object do determine whether the connection was successful.
            /// </summary>
            public AutoResetEvent WaitForConnectionAutoResetEvent { get; set; }


            /// <summary>
            /// Set by CloseClient and cleared at the start of each connect attempt;
            /// Client_ConnectionClosed reads it to ignore deliberate disconnects.
            /// </summary>
            public bool IsStopping { get; set; }

            /// <summary>
            /// Maps (object type, object id) to the camera ID used as a ChildDevices key. It is
            /// filled from child data in PopulateCameraMap and from OBJECT_CONFIG messages, and is
            /// not cleared in this class, so entries survive reconnects.
            /// </summary>
            public Dictionary<(AxxonIntellectObjectType, int), int> IntellectObjectToCameraIdMap { get; set; } = new Dictionary<(AxxonIntellectObjectType, int), int>();
        }
    }
}
