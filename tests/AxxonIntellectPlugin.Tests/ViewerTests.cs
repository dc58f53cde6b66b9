using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AxACTIVEXLib;
using IXLAVO.Integriti.Integration.Interface;
using IXLAVO.Integriti.Integration.Interface.InterfaceTypes;
using Xunit;

namespace AxxonIntellectPlugin.Tests
{
    /// <summary>
    /// The viewer as the Integriti client shows it: made by the plugin, in a panel of a form (under Xvfb).
    /// </summary>
    public class ViewerTests : IDisposable, IViewerNotification
    {
        private readonly Harness integriti = new Harness();
        private readonly Form form = new Form { Width = 400, Height = 300 };
        private readonly Panel panel = new Panel { Dock = DockStyle.Fill };
        private readonly List<string> notifications = new List<string>();
        private readonly DeviceInfo camera;
        private readonly ICCTVVideoViewer viewer;

        public ViewerTests()
        {
            this.form.Controls.Add(this.panel);
            var gateway = this.integriti.RefreshedGateway(a =>
            {
                a.User = "operator";
                a.VideoCompression = 2;
                a.ButtonOptions = "2,4";
                a.MenuOptions = "1,32";
                a.ProcessingOptions = "8";
                a.EnableMainPanel = true;
            });
            this.camera = Harness.Camera(gateway, 1);
            Assert.Equal(typeof(AxxonIntellectVideoViewer), this.integriti.Plugin.RetrieveDeviceConnectionType(this.camera));
            this.viewer = (ICCTVVideoViewer)this.integriti.Plugin.CreateDeviceConnection(this.camera);
            Assert.True(this.viewer.InitialiseUI(this.panel, this));
            Assert.True(this.viewer.Connect(true));
        }

        public void Dispose()
        {
            this.viewer.DestroyConnection();
            this.form.Dispose();
            this.integriti.Dispose();
        }

        /// <summary>
        /// The viewer must put exactly one AxCamMonitor in the panel; Single throws otherwise.
        /// </summary>
        private AxCamMonitor Monitor => this.panel.Controls.OfType<AxCamMonitor>().Single();

        public void PlaybackTimeChanged(DateTime time) => this.notifications.Add("time " + time.ToString("yyyy-MM-dd HH:mm"));

        public void MaximiseRequest() => this.notifications.Add("maximise");

        [Fact]
        public void ConnectShowsTheCameraWithTheGatewaysStreamSettings()
        {
            // The control's server is user@address from the gateway's attributes.
            Assert.Equal(("operator@127.0.0.1", 1, 2), (Monitor.Server, Monitor.CamId, Monitor.Compression));
            // The gateway's lists are combined as flags: buttons 2|4 = 6, menu 1|32 = 33,
            // processing 8, and EnableMainPanel as 1.
            Assert.Equal((6, 33, 8, 1), (Monitor.CamButtonsOptions, Monitor.CamMenuOptions, Monitor.CamMenuProcessingOptions, Monitor.MainPanelOptions));
            Assert.Equal(PlaybackCommand.None, this.viewer.GetPlaybackMode());
            Assert.True(this.viewer.GetDeviceCapabilities(this.camera).CctvSupportedPlaybackCommands.HasFlag(PlaybackCommand.StepFwd));

            // OnDoubleClick is protected, so reflection raises the double click as a user would;
            // the viewer answers with a maximise request.
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Monitor, new object[] { EventArgs.Empty });
            Assert.Equal(new[] { "maximise" }, this.notifications);

            this.viewer.DestroyConnection();
            Assert.False(this.viewer.IsConnected());
        }

        [Fact]
        public void PlaybackLoadsTheArchiveAtTheTimePlaysAndGoesBackToLive()
        {
            this.viewer.GotoPlaybackTime(new DateTime(2026, 12, 10, 8, 30, 0), false);
            // Going to a time first deactivates the camera, then loads the archive as day, month,
            // year, hour, minute: 10,12,2026,8,30.
            Assert.Equal(new[] { "C2C_DEACTIVATE_CAMERA,1,1", "C2C_LOAD_ARCHIVE,1,10,12,2026,8,30" }, Monitor.Commands);
            Assert.Equal(new[] { "time 2026-12-10 08:30" }, this.notifications);

            this.viewer.SendPlaybackCommand(PlaybackCommand.Play);
            // Skip(2) passes over the commands already checked; play runs at speed 3 and each
            // playing command ends with a JPEG save.
            Assert.Equal(new[] { "C2C_PLAY,1,3", "C2C_SAVE_JPEG,1" }, Monitor.Commands.Skip(2));
            this.viewer.SendPlaybackCommand(PlaybackCommand.Pause);
            this.viewer.SendPlaybackCommand(PlaybackCommand.FastFwd);
            this.viewer.SendPlaybackCommand(PlaybackCommand.RevPlay);
            // Pause is speed 0 and fast forward 5; reverse play first stops with 0, then plays at
            // -3.
            Assert.Equal(new[] { "C2C_PLAY,1,0", "C2C_SAVE_JPEG,1", "C2C_PLAY,1,5", "C2C_SAVE_JPEG,1", "C2C_PLAY,1,0", "C2C_PLAY,1,-3", "C2C_SAVE_JPEG,1" }, Monitor.Commands.Skip(4));
            this.viewer.SendPlaybackCommand(new AdvancedCCTVPlaybackControlRequest { Command = PlaybackCommand.Live });
            // Going live deactivates with 0 and clears the archive time.
            Assert.Equal("C2C_DEACTIVATE_CAMERA,0", Monitor.Commands.Last());
            Assert.Null(Monitor.ArchiveTime);
        }

        [Fact]
        public void PtzReachesTheControlAsThePtzControllersMessages()
        {
            this.viewer.SendPtzCommand(PtzCommand.PanLeft, 1);
            this.viewer.GotoPtzPreset(3);
            this.viewer.SendPTZCommand(new AdvancedCCTVPtzControlRequest { CameraDeviceID = this.camera, Command = PtzCommand.TiltDown });
            // A diagonal digital move is sent as two events, vertical first, then horizontal.
            AxxonIntellectPTZController.DoDigitalPtzCommand(PtzCommand.TiltUpLeft, this.camera.Id, Monitor);
            Assert.Equal(new[]
            {
                "START_CAMERA_MOVEMENT 1 DIRECTION continuous left",
                "GOTO_PRESET 1 3",
                "START_CAMERA_MOVEMENT 1 DIRECTION down",
                $"ptz_analog/{this.camera.Id}/generate_event/up",
                $"ptz_analog/{this.camera.Id}/generate_event/left",
            }, Monitor.Commands);
        }

        [Fact]
        public void DigitalPtzInPlaybackZoomsTheVideoWithoutMovingTheCamera()
        {
            this.viewer.GotoPlaybackTime(new DateTime(2026, 12, 10, 8, 30, 0), false);
            var commands = Monitor.Commands.Count;

            this.viewer.SendPtzCommand(PtzCommand.ZoomInDigital, 0);

            // In playback digital zoom sends no command to the control; it enlarges the control
            // past the panel instead.
            Assert.Equal(commands, Monitor.Commands.Count);
            Assert.True(Monitor.Width > this.panel.ClientSize.Width);
        }
    }
}
