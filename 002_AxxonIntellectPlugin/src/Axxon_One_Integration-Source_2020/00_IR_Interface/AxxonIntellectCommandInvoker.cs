using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using AxxonIntellectPlugin.Utilities.StringFormatting;
using IXLAVO.Integration.Util;
using IXLAVO.Integriti.Integration.Interface;
using IXLAVO.Integriti.Integration.Interface.InterfaceTypes;

namespace AxxonIntellectPlugin
{
    public static class AxxonIntellectCommandInvoker
    {
        public static bool InvokeCommand(DeviceInfo deviceInfo, AxxonIntellectCommandType commandType, BaseCommand commandData)
        {
            var commandItem = deviceInfo.DeviceType == DeviceType.Recorder ? deviceInfo : deviceInfo.Parent;
            var recorderConnectionDetails = IntegrationSerializeHelper.DeserializeItem<RecorderConnectionDetails>(commandItem.ItemData);

            var loggingOracle = new LoggingOracle(recorderConnectionDetails);

            switch (commandType)
            {
                case AxxonIntellectCommandType.PtzPreset:
                    var ptzCommand = commandData as AxxonIntellectPtzCommandData;
                    loggingOracle.LogMessage(deviceInfo, commandType.ToString(),
                        $"Request path: {ptzCommand.PresetNumber}");
                    InvokeIidkCommand(loggingOracle, recorderConnectionDetails, deviceInfo,
                        client =>
                        {
                            var camera = IntegrationSerializeHelper.DeserializeItem<AxxonIntellectCamera>(deviceInfo.ItemData);
                            AxxonIntellectPtzHelper.GoToPreset(loggingOracle, new AxxonIntellectPtzPreset(deviceInfo, ptzCommand.PresetNumber.ToString()), client, camera);
                        });
                    return true;

                case AxxonIntellectCommandType.CameraToMonitor:
                    var camerasToMonitorBaseCommand = commandData as AxxonIntellectAddCameraToMonitorBaseCommand;
                    loggingOracle.LogMessage(deviceInfo, commandType.ToString(),
                        $"Request path: {camerasToMonitorBaseCommand.MonitorId}");

                    InvokeIidkCommand(loggingOracle, recorderConnectionDetails, deviceInfo,
                        client =>
                        {
                            client.SendMessage(string.Format("AddCameraToMonitor:{0}:{1}", camerasToMonitorBaseCommand.MonitorId, deviceInfo.TypeIdentifier));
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
                    loggingOracle.LogMessage(deviceInfo, commandType.ToString(),
                        $"{sendCommand.CommandName}/{sendCommand.Guid}: {string.Join(@"; ", sendCommand.Parameters.Select(p => $"{p.ParameterName}={p.ParameterValue}"))}");

                    InvokeIidkCommand(loggingOracle, recorderConnectionDetails, deviceInfo,
                        client =>
                        {
                            var message = string.Format("SendCommand:{0}:{1}:{2}:{3}", sendCommand.Guid, sendCommand.DeviceGuid, sendCommand.CommandName, sendCommand.Parameters.Count);
                            for (var i = 0; i < sendCommand.Parameters.Count; i++)
                            {
                                message += string.Format(";{0}:{1}={2}", i, sendCommand.Parameters[i].ParameterName, sendCommand.Parameters[i].ParameterValue);
                            }
                            client.SendMessage(message);
                        });
                    return true;

                case AxxonIntellectCommandType.StartMacro:
                    var macroCommand = commandData as AxxonIntellectActivateMacroCommand;
                    loggingOracle.LogMessage(deviceInfo, commandType.ToString(),
                        $"Executing StartMacro command: {macroCommand.MacroName}");

                    InvokeIidkCommand(loggingOracle, recorderConnectionDetails, deviceInfo,
                        client =>
                        {
                            client.SendMessage(string.Format("StartMacro:{0}", macroCommand.MacroName));
                        });
                    return true;

                case AxxonIntellectCommandType.StartRecording:
                    loggingOracle.LogMessage(deviceInfo, commandType.ToString(),
                        $"Recording mode value: {deviceInfo.TypeIdentifier}");
                    InvokeIidkCommand(loggingOracle, recorderConnectionDetails, deviceInfo,
                        client =>
                        {
                            client.SendMessage(string.Format("StartRecording:{0}", deviceInfo.TypeIdentifier));
                        });
                    return true;

                case AxxonIntellectCommandType.StopRecording:
                    loggingOracle.LogMessage(deviceInfo, commandType.ToString(),
                        $"Recording mode value: {deviceInfo.TypeIdentifier}");
                    InvokeIidkCommand(loggingOracle, recorderConnectionDetails, deviceInfo,
                        client =>
                        {
                            client.SendMessage(string.Format("StopRecording:{0}", deviceInfo.TypeIdentifier));
                        });
                    return true;

                default:
                    throw new Exception("Tried to invoke unhandled command type" + commandType.ToString());
            }
        }

        private static void InvokeIidkCommand(LoggingOracle loggingOracle, RecorderConnectionDetails recorderConnectionDetails, DeviceInfo deviceInfo, Action<IidkClient> action)
        {
            using (var client = new IidkClient(Guid.NewGuid().ToString(), recorderConnectionDetails.IPAddress, 1030, IidkClient.ResponceType.ResponceTypeJson, recorderConnectionDetails.Password))
            {
                var receivedEvent = new AutoResetEvent(false);
                client.Connected += (sender, e) => ReceivedEvent(sender, e, receivedEvent);

                client.Connect();

                bool isConnected = receivedEvent.WaitOne(TimeSpan.FromSeconds(10));

                if (!client.IsOnline)
                {
                    throw new Exception("Connection to recorder failed for message with typeidentifier " + deviceInfo.TypeIdentifier + ".Recorder is not online!");
                }

                loggingOracle.MarkDeviceRunning(deviceInfo);
                action(client);
                loggingOracle.MarkDeviceWorking(deviceInfo);

                Thread.Sleep(TimeSpan.FromSeconds(1d));
                client.Disconnected += (sender, e) => ReceivedEvent(sender, e, receivedEvent);
                client.StopTransferring();
            }
        }

        private static void ReceivedEvent(object sender, EventArgs e, AutoResetEvent receivedEvent)
        {
            receivedEvent.Set();
        }
    }
}
