/*
 * Turns integration command requests into text messages for an Axxon Intellect recorder, each sent
 * over its own short-lived IIDK client connection. InvokeCommand takes the connection details from
 * the target device or its parent, logs the request, and passes a message-sending callback to
 * InvokeIidkCommand. That helper connects, waits up to ten seconds for the Connected event, marks
 * the device running, runs the callback, marks it working, then pauses and disconnects.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using IXLAVO.Integration.Util;
using IXLAVO.Integriti.Integration.Interface;
using IXLAVO.Integriti.Integration.Interface.InterfaceTypes;

namespace AxxonIntellectPlugin
{
    public static class AxxonIntellectCommandInvoker
    {
        /// <summary>
        /// Each handled type returns true once its callback has run. Failures and unknown types
        /// surface as exceptions instead. Each case needs commandData of its own subtype: the
        /// as-cast gives null for any other type, and the first member access then throws
        /// NullReferenceException.
        /// </summary>
        public static bool InvokeCommand(DeviceInfo deviceInfo, AxxonIntellectCommandType commandType, BaseCommand commandData)
        {
            // A gateway device is itself the recorder and holds the connection details in Data.
            // Any other device, such as a camera, reads them from its parent.
            var recorderDevice = deviceInfo.DeviceType == DeviceType.Gateway ? deviceInfo : deviceInfo.Parent;
            var recorderConnectionDetails = IntegrationSerializeHelper.DeserializeItem<RecorderConnectionDetails>(recorderDevice.Data);

            var loggingOracle = new LoggingOracle(recorderConnectionDetails);

            switch (commandType)
            {
                case AxxonIntellectCommandType.PtzPreset:
                    var ptzCommand = commandData as AxxonIntellectPtzCommandData;
                    loggingOracle.LogMessage(deviceInfo, commandType.ToString(),
                        $"Request path: {ptzCommand.PtzId}");
                    InvokeIidkCommand(loggingOracle, recorderConnectionDetails, deviceInfo,
                        client =>
                        {
                            var camera = IntegrationSerializeHelper.DeserializeItem<AxxonIntellectCamera>(deviceInfo.Data);
                            // Camera settings come from the target device's own Data, and the
                            // preset number is passed to the PTZ controller as text.
                            AxxonIntellectPTZController.SendPTZCommand(loggingOracle, new AdvancedCCTVPtzControlRequest { CameraDeviceID = deviceInfo, Command = PtzCommand.PresetGoTo, Preset = ptzCommand.PtzId.ToString() }, client, camera);
                        });
                    return true;

                case AxxonIntellectCommandType.CameraToMonitor:
                    var camerasToMonitorBaseCommand = commandData as AxxonIntellectAddCameraToMonitorBaseCommand;
                    loggingOracle.LogMessage(deviceInfo, commandType.ToString(),
                        $"Request path: {camerasToMonitorBaseCommand.MonitorId}");

                    InvokeIidkCommand(loggingOracle, recorderConnectionDetails, deviceInfo,
                        client =>
                        {
                            // The target device's ID is used as the camera ID. The recorder case
                            // below takes the camera ID from the command data instead.
                            client.SendMessage(string.Format("AddCameraToMonitor:{0}:{1}", camerasToMonitorBaseCommand.MonitorId, deviceInfo.ID));
                        });
                    return true;

                case AxxonIntellectCommandType.CameraToMonitorFromRecorder:
                    var camerasToMonitorFromRecorderCommand = commandData as AxxonIntellectAddCameraToMonitorCommand;
                    loggingOracle.LogMessage(deviceInfo, commandType.ToString(),
                        $"Request path: {camerasToMonitorFromRecorderCommand.MonitorId}");

                    InvokeIidkCommand(loggingOracle, recorderConnectionDetails, deviceInfo,
                        client =>
                        {
                            client.SendMessage(string.Format("AddCameraToMonitor:{0}:{1}", camerasToMonitorFromRecorderCommand.MonitorId, camerasToMonitorFromRecorderCommand.CameraId));
                        });
                    return true;

                case AxxonIntellectCommandType.SendCommand:
                    var sendCommand = commandData as AxxonIntellectSendCommandCommand;
                    // Parameters are joined here only for the log line, so two parameters give
                    // "mode=1; speed=2".
                    loggingOracle.LogMessage(deviceInfo, commandType.ToString(),
                        $"{sendCommand.Action}/{sendCommand.ObjectId}: {string.Join(@"; ", sendCommand.Parameters.Select(p => $"{p.Name}={p.Value}"))}");

                    InvokeIidkCommand(loggingOracle, recorderConnectionDetails, deviceInfo,
                        client =>
                        {
                            // The header carries the parameter count, and each parameter is then
                            // appended with its index. For example, object 5 of type CAM with
                            // action REC and parameters a=1, b=2 gives
                            // "SendCommand:5:CAM:REC:2;0:a=1;1:b=2".
                            var message = string.Format("SendCommand:{0}:{1}:{2}:{3}", sendCommand.ObjectId, sendCommand.ObjectType, sendCommand.Action, sendCommand.Parameters.Count);
                            for (var i = 0; i < sendCommand.Parameters.Count; i++)
                            {
                                message += string.Format(";{0}:{1}={2}", i, sendCommand.Parameters[i].Name, sendCommand.Parameters[i].Value);
                            }
                            client.SendMessage(message);
                        });
                    return true;

                case AxxonIntellectCommandType.StartMacro:
                    var macroCommand = commandData as AxxonIntellectActivateMacroCommand;
                    loggingOracle.LogMessage(deviceInfo, commandType.ToString(),
                        $"Executing StartMacro command: {macroCommand.MacroId}");

                    InvokeIidkCommand(loggingOracle, recorderConnectionDetails, deviceInfo,
                        client =>
                        {
                            client.SendMessage(string.Format("StartMacro:{0}", macroCommand.MacroId));
                        });
                    return true;

                case AxxonIntellectCommandType.StartRecording:
                    loggingOracle.LogMessage(deviceInfo, commandType.ToString(),
                        $"Recording mode value: {deviceInfo.ID}");
                    InvokeIidkCommand(loggingOracle, recorderConnectionDetails, deviceInfo,
                        client =>
                        {
                            client.SendMessage(string.Format("StartRecording:{0}", deviceInfo.ID));
                        });
                    return true;

                case AxxonIntellectCommandType.StopRecording:
                    loggingOracle.LogMessage(deviceInfo, commandType.ToString(),
                        $"Recording mode value: {deviceInfo.ID}");
                    InvokeIidkCommand(loggingOracle, recorderConnectionDetails, deviceInfo,
                        client =>
                        {
                            client.SendMessage(string.Format("StopRecording:{0}", deviceInfo.ID));
                        });
                    return true;

                default:
                    // A command type without a case above throws here, before any connection is
                    // opened.
                    throw new Exception("Tried to invoke unhandled command type" + commandType.ToString());
            }
        }

        /// <summary>
        /// Each call opens and closes its own connection, so nothing is shared between commands.
        /// </summary>
        private static void InvokeIidkCommand(LoggingOracle loggingOracle, RecorderConnectionDetails recorderConnectionDetails, DeviceInfo deviceInfo, Action<IidkClient> action)
        {
            // The port is fixed rather than read from the connection details, and responses are
            // requested as JSON. The using block disposes the client even when the connection
            // check throws.
            using (var client = new IidkClient(recorderConnectionDetails.Address, recorderConnectionDetails.User, 1030, IidkClient.ResponceType.ResponceTypeJson, recorderConnectionDetails.Password))
            {
                var receivedEvent = new AutoResetEvent(false);
                client.Connected += (sender, e) => ReceivedEvent(sender, e, receivedEvent);

                client.Connect();

                // The wait ends on the Connected event or after ten seconds. Its result is
                // ignored, and IsConnected alone decides whether to go on.
                receivedEvent.WaitOne(TimeSpan.FromSeconds(10));

                if (!client.IsConnected)
                {
                    throw new Exception("Connection to recorder failed for message with typeidentifier " + deviceInfo.ID + ".Recorder is not online!");
                }

                loggingOracle.MarkDeviceRunning(deviceInfo);
                action(client);
                // This mark is reached only if the callback returns without throwing.
                loggingOracle.MarkDeviceWorking(deviceInfo);

                // The pause keeps the connection open for one second after the callback returns,
                // before Disconnect is called.
                Thread.Sleep(TimeSpan.FromSeconds(1d));
                client.Disconnected += (sender, e) => ReceivedEvent(sender, e, receivedEvent);
                client.Disconnect();
            }
        }

        /// <summary>
        /// Handles both Connected and Disconnected. It ignores the sender and arguments and only
        /// signals the wait handle, which releases at most one waiting thread.
        /// </summary>
        private static void ReceivedEvent(object sender, EventArgs e, AutoResetEvent receivedEvent)
        {
            receivedEvent.Set();
        }
    }
}
