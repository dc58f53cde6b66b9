using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using IXLAVO.Integration.Util;
using IXLAVO.Integriti.Integration.Interface;
using IXLAVO.Integriti.Integration.Interface.InterfaceTypes;
using Xunit;

namespace AxxonIntellectPlugin.Tests
{
    /// <summary>
    /// The plugin's calls from Integriti, with the Intellect server stand-in on 127.0.0.1.
    /// </summary>
    public class PluginTests : IDisposable
    {
        private readonly Harness integriti = new Harness();

        public void Dispose() => this.integriti.Dispose();

        private AxxonIntellectPluginDescription Plugin => this.integriti.Plugin;

        [Fact]
        public void LoadsWithItsNameVersionAndLicenceRequirements()
        {
            // The plugin name carries the assembly's file version.
            var version = FileVersionInfo.GetVersionInfo(typeof(AxxonIntellectPluginHost).Assembly.Location).FileVersion;
            Assert.Equal("Axxon Intellect " + version, Plugin.PluginName);
            Assert.Contains(Plugin.PluginName + " loaded", this.integriti.Output);
            Assert.Equal(new Guid("e78f783f-e388-4786-ac69-d00ce8b7e5a2"), Plugin.PluginId);
            Assert.Equal(20, Plugin.RequiredVersionLicense);
            Assert.Equal(new[] { 5 }, Plugin.RequiredFeatureLicenses);
            Assert.Equal(ProcessorType.AnyProcessor, Plugin.GetTargetProcessorType());
            Plugin.Unload();
        }

        [Fact]
        public void AttributesAreDefaultedStoredAndShownByName()
        {
            var gateway = new DeviceInfo { DeviceType = DeviceType.Gateway };
            var defaults = (RecorderConnectionDetails)Plugin.RetrieveAttributesForDefaultEditor(gateway);
            Assert.Equal("127.0.0.1", defaults.Address);
            // -1 is the default video compression before any is chosen.
            Assert.Equal(-1, defaults.VideoCompression);
            Assert.Null(Plugin.RetrieveEditorType(gateway));

            defaults.VideoCompression = 3;
            defaults.ActionTypes = "16,17";
            gateway.Data = Plugin.SerializeDeviceAttributes(gateway, defaults);
            var stored = (RecorderConnectionDetails)Plugin.RetrieveAttributesForDefaultEditor(gateway);
            Assert.Equal(3, stored.VideoCompression);
            Assert.Equal("16,17", stored.ActionTypes);

            var camera = new DeviceInfo { DeviceType = DeviceType.Camera };
            // A camera without Data gets defaults, in which no LPR object is set.
            Assert.Null(((AxxonIntellectCamera)Plugin.RetrieveAttributesForDefaultEditor(camera)).VITLPRId);
            camera.Data = Plugin.SerializeDeviceAttributes(camera, new AxxonIntellectCamera { int_obj_id = 4, VITLPRId = 7 });
            Assert.Equal(7, ((AxxonIntellectCamera)Plugin.RetrieveAttributesForDefaultEditor(camera)).VITLPRId);

            var command = new AxxonIntellectSendCommandCommand { ObjectId = "2", ObjectType = AxxonIntellectObjectType.CAM, Action = "REC" };
            command.Parameters.Add(new AxxonIntellectParameter { Name = "slave_id", Value = "A" });
            // The command must round-trip through SerializePluginObject and GetCommand with its
            // parameters intact.
            var read = (AxxonIntellectSendCommandCommand)Plugin.GetCommand((long)AxxonIntellectCommandType.SendCommand, Plugin.SerializePluginObject(command));
            Assert.Equal(new[] { "2", "CAM", "REC", "slave_id", "A" }, new[] { read.ObjectId, read.ObjectType.ToString(), read.Action, read.Parameters[0].Name, read.Parameters[0].Value });
            // With no data, GetCommand still returns an object of the command's type.
            Assert.IsType<AxxonIntellectPtzCommandData>(Plugin.GetCommand((long)AxxonIntellectCommandType.PtzPreset, null));

            var converter = TypeDescriptor.GetConverter(typeof(OverlayMode));
            // The enums are shown and parsed by their display names, not their member names.
            Assert.Equal("Overlay 1", converter.ConvertToString(OverlayMode.Overlay1));
            Assert.Equal(OverlayMode.Overlay2, converter.ConvertFromString("Overlay 2"));
            Assert.Equal("VIT LPR Module", TypeDescriptor.GetConverter(typeof(AxxonIntellectObjectType)).ConvertToString(AxxonIntellectObjectType.VITLPR));

            Assert.False(stored.IsPropertyVisible(nameof(RecorderConnectionDetails.MenuOptions)));
            Assert.True(stored.IsPropertyVisible(nameof(RecorderConnectionDetails.ButtonOptions)));
        }

        [Fact]
        public void RefreshFindsOneCameraPerIntellectCamera()
        {
            var cameras = Plugin.RefreshChildDevices(this.integriti.Gateway());

            Assert.Equal(new[] { "1 Gate", "2 Car park", "3 Lobby" }, cameras.Select(c => c.ID + " " + c.Name));
            Assert.All(cameras, c => Assert.Equal(DeviceType.Camera, c.DeviceType));
            var gate = IntegrationSerializeHelper.DeserializeItem<AxxonIntellectCamera>(cameras[0].Data);
            Assert.Equal("1", gate.telemetry_id);
            // Each camera carries a 64-character UId.
            Assert.Equal(64, gate.UId.Length);

            // A recorder that stops after its first camera: the list is not taken as whole.
            var listener = new TcpListener(IPAddress.Parse("127.0.0.3"), IntellectServerStandIn.IntellectServer.CameraListPort);
            listener.Start();
            // Answers with a single camera record and sends nothing more.
            listener.AcceptTcpClientAsync().ContinueWith(accepted => new StreamWriter(accepted.Result.GetStream()) { AutoFlush = true }
                .WriteLine("{\"Result\":\"success\",\"OperationId\":\"cameras-list\",\"Data\":{\"int_obj_id\":1,\"name\":\"Gate\"}}"));
            try
            {
                // A list cut short must raise an error, not give a partial set of cameras.
                var error = Assert.Throws<Exception>(() => Plugin.RefreshChildDevices(this.integriti.Gateway(a => a.Address = "127.0.0.3")));
                Assert.Contains("did not send its whole camera list", error.Message);
            }
            finally
            {
                // Stopped in finally so the port is freed for later tests even when an assertion
                // fails.
                listener.Stop();
            }
        }

        [Fact]
        public void CommandsAreListedPerDeviceTypeAndSendTheirMessages()
        {
            var gateway = this.integriti.RefreshedGateway();
            var gate = Harness.Camera(gateway, 1);
            // The gateway offers commands 5 to 7, a camera 1 to 4.
            Assert.Equal(new long[] { 5, 6, 7 }, Plugin.GetCommands(gateway).Select(c => c.CommandId));
            Assert.Equal(new long[] { 1, 2, 3, 4 }, Plugin.GetCommands(gate).Select(c => c.CommandId));
            Assert.Equal(typeof(AxxonIntellectActivateMacroCommand), Plugin.RetrieveCommandEditorType((long)AxxonIntellectCommandType.StartMacro));

            var sendCommand = new AxxonIntellectSendCommandCommand { ObjectId = "2", ObjectType = AxxonIntellectObjectType.CAM, Action = "REC" };
            sendCommand.Parameters.Add(new AxxonIntellectParameter { Name = "slave_id", Value = "A" });
            var invocations = new (DeviceInfo Device, AxxonIntellectCommandType Type, BaseCommand Data, string Message)[]
            {
                (gateway, AxxonIntellectCommandType.StartMacro, new AxxonIntellectActivateMacroCommand { MacroId = 4 }, "StartMacro:4"),
                (gateway, AxxonIntellectCommandType.SendCommand, sendCommand, "SendCommand:2:CAM:REC:1;0:slave_id=A"),
                (gateway, AxxonIntellectCommandType.CameraToMonitorFromRecorder, new AxxonIntellectAddCameraToMonitorCommand { MonitorId = 3, CameraId = 2 }, "AddCameraToMonitor:3:2"),
                (gate, AxxonIntellectCommandType.CameraToMonitor, new AxxonIntellectAddCameraToMonitorBaseCommand { MonitorId = 3 }, "AddCameraToMonitor:3:1"),
                (gate, AxxonIntellectCommandType.StartRecording, null, "StartRecording:1"),
                (gate, AxxonIntellectCommandType.StopRecording, null, "StopRecording:1"),
                (gate, AxxonIntellectCommandType.PtzPreset, new AxxonIntellectPtzCommandData { PtzId = 5 }, "GOTO_PRESET 1 5"),
            };
            foreach (var invocation in invocations)
            {
                Assert.True(Plugin.InvokeCommand(invocation.Device, (long)invocation.Type, Plugin.SerializePluginObject(invocation.Data)));
                // Each invocation must send exactly one line, or the following comparisons shift.
                Assert.Equal(invocation.Message, this.integriti.NextReceived());
            }
            Assert.Contains("WORKING [Gate]", this.integriti.Output);
        }

        [Fact]
        public void PtzFromIntegritiSendsPresetsAndMoves()
        {
            var gate = Harness.Camera(this.integriti.RefreshedGateway(), 1);
            // Home goes to preset 1; continuous pan and tilt add "continuous", continuous zoom is
            // "zoom in" or "zoom out", and moves that are not continuous name only the direction.
            var requests = new (PtzCommand Command, string Preset, bool Continuous, string Message)[]
            {
                (PtzCommand.PresetGoTo, "2", false, "GOTO_PRESET 1 2"),
                (PtzCommand.Home, null, false, "GOTO_PRESET 1 1"),
                (PtzCommand.PanLeft, null, true, "START_CAMERA_MOVEMENT 1 DIRECTION continuous left"),
                (PtzCommand.TiltDownRight, null, true, "START_CAMERA_MOVEMENT 1 DIRECTION continuous down_right"),
                (PtzCommand.ZoomIn, null, true, "START_CAMERA_MOVEMENT 1 DIRECTION zoom in"),
                (PtzCommand.ZoomOut, null, true, "START_CAMERA_MOVEMENT 1 DIRECTION zoom out"),
                (PtzCommand.TiltUpRight, null, false, "START_CAMERA_MOVEMENT 1 DIRECTION up_right"),
                (PtzCommand.IrisClose, null, false, "START_CAMERA_MOVEMENT 1 DIRECTION iris_close"),
            };
            foreach (var request in requests)
            {
                Plugin.SendPTZCommand(new AdvancedCCTVPtzControlRequest { CameraDeviceID = gate, Command = request.Command, Preset = request.Preset, ArgumentBool = request.Continuous });
                Assert.Equal(request.Message, this.integriti.NextReceived());
            }
        }

        [Fact]
        public void PresetThatIsNotANumberSendsNothing()
        {
            var gate = Harness.Camera(this.integriti.RefreshedGateway(), 1);

            // The unreadable preset sends nothing and is logged, so the next line received is
            // preset 4's.
            Plugin.SendPTZCommand(new AdvancedCCTVPtzControlRequest { CameraDeviceID = gate, Command = PtzCommand.PresetGoTo, Preset = "abc" });
            Plugin.SendPTZCommand(new AdvancedCCTVPtzControlRequest { CameraDeviceID = gate, Command = PtzCommand.PresetGoTo, Preset = "4" });

            Assert.Equal("GOTO_PRESET 1 4", this.integriti.NextReceived());
            Assert.Contains("Cannot work interpret preset: abc", this.integriti.Output);
        }

        [Fact]
        public void PtzWithoutACameraFails()
        {
            // The request has no CameraDeviceID.
            var error = Assert.Throws<Exception>(() => Plugin.SendPTZCommand(new AdvancedCCTVPtzControlRequest { Command = PtzCommand.PanLeft }));
            Assert.Contains("names no camera", error.Message);
        }

        [Fact]
        public void TransitionsAreSupportedAndEnabledFromTheGatewaysActionTypes()
        {
            var supported = Plugin.GetSupportedTransitions();
            Assert.Contains(Transitions.DetectedTransition, supported);
            Assert.Contains(Transitions.UpdateLicencePlateRead, supported);
            // No transition is listed twice.
            Assert.Equal(supported.Count, supported.Distinct().Count());

            var gateway = this.integriti.Gateway(a => a.ActionTypes = $"{(int)AxxonIntellectActionType.ARM},{(int)AxxonIntellectActionType.REC}");
            // DetectedTransition comes first, then one transition per action type in the order
            // given.
            Assert.Equal("DetectedTransition, Arm, RecordingStarted", string.Join(", ", Plugin.GetEnabledTransitions(gateway)));
            // A camera gets null rather than a list.
            Assert.Null(Plugin.GetEnabledTransitions(new DeviceInfo { DeviceType = DeviceType.Camera }));
        }

        [Fact]
        public void RefreshCommandsAndPtzFailWhenTheServerIsNotRunning()
        {
            var gateway = this.integriti.RefreshedGateway();
            gateway.Data = this.integriti.Gateway(a => a.Address = "127.0.0.2").Data;
            var gate = Harness.Camera(gateway, 1);

            Assert.Contains("Could not connect to the recorder Intellect", Assert.Throws<Exception>(() => Plugin.RefreshChildDevices(gateway)).Message);
            Assert.Contains("Recorder is not online", Assert.Throws<Exception>(() => Plugin.InvokeCommand(gate, (long)AxxonIntellectCommandType.StartRecording, null)).Message);
            Assert.Contains("could not connect to the Intellect server for camera Gate",
                Assert.Throws<Exception>(() => Plugin.SendPTZCommand(new AdvancedCCTVPtzControlRequest { CameraDeviceID = gate, Command = PtzCommand.Home })).Message);
        }
    }
}
