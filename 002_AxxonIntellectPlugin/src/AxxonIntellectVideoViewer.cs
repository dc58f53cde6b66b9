using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IXLAVO.Integriti.Integration.Interface;
using System.Windows.Forms;
using IXLAVO.Integriti.Integration.Interface.InterfaceTypes;
using IXLAVO.Util;
using IXLAVO.Integration.Util;
using AxACTIVEXLib;
using Newtonsoft.Json;
using Integration.Common;
using System.Threading;

namespace AxxonIntellectPlugin
{
    /// <summary>
    /// Hosts an AxCamMonitor control for one camera. Recorder settings come from the parent
    /// device's Data, and camera details from this device's Data.
    /// </summary>
    public class AxxonIntellectVideoViewer : ICCTVVideoViewer
    {
        private LoggingOracle logger;
        private readonly DeviceInfo deviceInfo;
        private DeviceCapabilities deviceCapabilities;
        private readonly RecorderConnectionDetails recorder;
        private readonly AxxonIntellectCamera cameraSpecifics;
        private StreamMode streamMode;
        private IViewerNotification viewerNotificationSink;
        private AxCamMonitor axCamMonitor;
        private bool cameraAdded;
        private readonly AutoResetEvent archiveLoaded = new AutoResetEvent(false);
        private readonly VideoErrorControl videoErrorControl;
        private DigitalPtzController digitalController;
        private PlaybackCommand playbackMode;
        public AxxonIntellectVideoViewer(DeviceInfo deviceInfo)
        {
            this.deviceInfo = deviceInfo;
            this.videoErrorControl = new VideoErrorControl();

            this.recorder = IntegrationSerializeHelper.DeserializeItem<RecorderConnectionDetails>(deviceInfo.Parent.Data);
            this.logger = new LoggingOracle(AxxonIntellectPluginDescription.IntegrationName, LogPrefix.getLogPrefix(AxxonIntellectPluginDescription.IntegrationName), this.recorder.LoggingLevel);
            // Falls back to an empty camera when Data deserializes to null, so cameraSpecifics is
            // never null.
            this.cameraSpecifics = IntegrationSerializeHelper.DeserializeItem<AxxonIntellectCamera>(deviceInfo.Data) ?? new AxxonIntellectCamera();
        }

        /// <summary>
        /// Shows the message on the video area and then throws, so it never returns normally.
        /// </summary>
        private void Error(string message)
        {
            this.videoErrorControl.ShowError(message);
            throw new Exception(message);
        }

        public bool InitialiseUI(Control parentPanel, IViewerNotification notifier)
        {
            logger.WriteLine(LogLevel.VERBOSE, MethodBase.GetCurrentMethod().Name, 20);
            this.viewerNotificationSink = notifier;

            this.axCamMonitor = new AxCamMonitor();
            // Properties and event hookups go between BeginInit and EndInit. The digital PTZ
            // controller is created only after EndInit.
            this.axCamMonitor.BeginInit();
            this.axCamMonitor.Anchor = AnchorStyles.None;
            this.axCamMonitor.Dock = DockStyle.Fill;
            parentPanel.Controls.Add(this.axCamMonitor);
            this.videoErrorControl.AddVideoControl(this.axCamMonitor);

            this.logger.WriteLine(LogLevel.OUTBOUND, "AddingCam", $"Camera: {this.deviceInfo.ID}");

            this.axCamMonitor.OverlayMode = (int)this.recorder.OverlayMode;
            this.axCamMonitor.CamButtonsOptions = CamButtonOptionsParser(this.recorder.ButtonOptions);
            this.axCamMonitor.CamMenuOptions = CamButtonOptionsParser(this.recorder.MenuOptions);
            this.axCamMonitor.CamMenuProcessingOptions = CamButtonOptionsParser(this.recorder.ProcessingOptions);
            this.axCamMonitor.MainPanelOptions = this.recorder.EnableMainPanel ? 1 : 0;

            this.logger.WriteLine(LogLevel.VERBOSE, "Viewer created", this.deviceInfo.ID);

            this.axCamMonitor.DblClick += axCamMonitor_DblClick;
            this.axCamMonitor.OnCamListChange += axCamMonitor_OnCamListChange;
            this.axCamMonitor.OnConnectStateChanged += axCamMonitor_OnConnectStateChanged;
            this.axCamMonitor.OnMsgReceive += axCamMonitor_OnMsgReceive;
            this.axCamMonitor.OnVideoFrame += axCamMonitor_OnVideoFrame;

            this.axCamMonitor.EndInit();
            this.digitalController = DigitalPtzController.ForControl(this.axCamMonitor);
            return true;
        }

        /// <summary>
        /// Turns a comma list of enum names into OR'd flags, trying the three option enums in turn.
        /// Entries that match none are skipped, and null or blank gives 0. Enum.TryParse also
        /// accepts numeric entries. For example, two names worth 1 and 4 give 5.
        /// </summary>
        private int CamButtonOptionsParser(string camButtonsOptions)
        {
            if (string.IsNullOrWhiteSpace(camButtonsOptions))
                return 0;

            int flags = 0;
            foreach (var option in camButtonsOptions.Split(','))
            {
                if (Enum.TryParse(option, out CamButtonOptions camButtonOption))
                    flags |= (int)camButtonOption;
                else if (Enum.TryParse(option, out CamMenuOptions camMenuOption))
                    flags |= (int)camMenuOption;
                else if (Enum.TryParse(option, out CamMenuProcessingOptions camMenuProcessingOption))
                    flags |= (int)camMenuProcessingOption;
            }
            return flags;
        }

        private void axCamMonitor_OnVideoFrame(object sender, _DCamMonitorEvents_OnVideoFrameEvent e)
        {
            // Frames without a date do not move the reported playback time.
            if (e.date > DateTime.MinValue)
            {
                viewerNotificationSink.PlaybackTimeChanged(e.date);
            }
        }
        private void axCamMonitor_OnMsgReceive(object sender, _DCamMonitorEvents_OnMsgReceiveEvent e)
        {
            this.logger.WriteLine(LogLevel.VERBOSE, "Viewer Message Received", "Camera: " + this.deviceInfo.ID + " " + e.msg.Replace("\r", "\\r").Replace("\n", "\\n"));
            // This message is taken as the sign that an archive load finished. It releases the
            // wait in SendPlaybackCommand.
            if (e.msg.Contains("C2C_MAX_BAND==0"))
            {
                archiveLoaded.Set();
            }
        }
        private void axCamMonitor_OnConnectStateChanged(object sender, _DCamMonitorEvents_OnConnectStateChangedEvent e)
        {
            this.logger.WriteLine(LogLevel.VERBOSE, "Viewer State Changed", $"{e.state}");
        }
        private void axCamMonitor_DblClick(object sender, _DCamMonitorEvents_DblClickEvent e)
        {
            this.viewerNotificationSink.MaximiseRequest();
        }

        private void axCamMonitor_OnCamListChange(object sender, _DCamMonitorEvents_OnCamListChangeEvent e)
        {
            // cameraAdded ensures ShowCam runs only once, however many list changes arrive.
            if (e.cam_id == -1 && !this.cameraAdded)
            {
                this.axCamMonitor.ShowCam((int)this.deviceInfo.ID, this.recorder.VideoCompression, 1);
                this.logger.WriteLine(LogLevel.VERBOSE, "Camera Added", "Camera: " + this.deviceInfo.ID + " added");
                this.cameraAdded = true;
            }
        }

        public bool Connect(bool wait)
        {
            // Callback options are set for this camera before connecting.
            this.axCamMonitor.SetCallBackOptions((int)this.deviceInfo.ID, 0);
            this.axCamMonitor.Connect(this.recorder.Address, this.recorder.User, this.recorder.Password, this.recorder.Password, 0);
            this.logger.WriteLine(LogLevel.VERBOSE, "Viewer Connect", $"[Camera:{this.deviceInfo.ID}]");
            // deviceCapabilities is only set here, so SendPTZCommand and GetDeviceCapabilities
            // depend on Connect having run.
            this.PopulatePtzCapabilities();
            return IsConnected();
        }

        public bool IsConnected()
        {
            // Returns false before InitialiseUI, because the control is null until then.
            return this.axCamMonitor?.IsConnected() == 1;
        }

        public void DestroyConnection()
        {
            try
            {
                // The digital controller is disposed even if the monitor was never created. All
                // errors are logged, so teardown never throws.
                this.digitalController?.Dispose();
                if (this.axCamMonitor == null)
                    return;

                this.axCamMonitor.DblClick -= axCamMonitor_DblClick;
                this.axCamMonitor.OnConnectStateChanged -= axCamMonitor_OnConnectStateChanged;
                this.axCamMonitor.OnMsgReceive -= axCamMonitor_OnMsgReceive;
                this.axCamMonitor.OnVideoFrame -= axCamMonitor_OnVideoFrame;
                this.axCamMonitor.OnCamListChange -= axCamMonitor_OnCamListChange;
                this.axCamMonitor.Disconnect();
                this.logger.WriteLine(LogLevel.VERBOSE, "DestroyConnection", "Camera: " + this.deviceInfo.ID);
            }
            catch (Exception ex)
            {
                this.logger.WriteLine(LogLevel.ERROR, "DestroyConnection" + this.deviceInfo.ID, ex);
            }
        }

        public void SendLiveCommand()
        {
            this.videoErrorControl.ClearError();
            this.digitalController.Enable();

            //no need to send any command if we get asked for live and aren't in playback mode already.
            if (this.streamMode != StreamMode.LIVE && this.IsConnected())
            {
                this.logger.WriteLine(LogLevel.OUTBOUND, MethodBase.GetCurrentMethod().Name, this.deviceInfo.ID);
                // Records the live state, so a repeated live request sends nothing.
                this.axCamMonitor.DoReactMonitor(@"C2C_DEACTIVATE_CAMERA,0");
                this.streamMode = StreamMode.LIVE;
                this.playbackMode = PlaybackCommand.Live;
            }
        }

        public void SendPlaybackCommand(AdvancedCCTVPlaybackControlRequest request)
        {
            if (this.axCamMonitor == null)
                return;
            this.videoErrorControl.ClearError();

            this.logger.WriteLine(LogLevel.VERBOSE, "SendPlaybackCommand" + this.deviceInfo.ID, request.Command.ToString());

            if (request.Command == PlaybackCommand.Live)
            {
                this.SendLiveCommand();
                return;
            }

            // The archive is reloaded when not already in playback or when a time is given.
            // DateTimeOffset.MinValue means keep the current position.
            if (this.streamMode != StreamMode.PLAYBACK || request.Time != DateTimeOffset.MinValue)
            {
                this.digitalController.Enable();
                this.logger.WriteLine(LogLevel.OUTBOUND, MethodBase.GetCurrentMethod().Name, $"[DateTime:{request.Time}]");
                this.axCamMonitor.DoReactMonitor($@"C2C_DEACTIVATE_CAMERA,1,{this.deviceInfo.ID}");
                // Reset before sending the load, so a signal left from an earlier load cannot
                // release this wait.
                this.archiveLoaded.Reset();
                // Only day, month, year, hour and minute are sent; seconds are dropped.
                var chronoCommand = $"C2C_LOAD_ARCHIVE,{this.deviceInfo.ID},{request.Time.Day},{request.Time.Month},{request.Time.Year},{request.Time.Hour},{request.Time.Minute}";
                this.axCamMonitor.DoReactMonitor(chronoCommand);
                // Waits at most 5 seconds and carries on either way. Setting playbackMode to None
                // makes the next play command always be sent.
                this.archiveLoaded.WaitOne(5000);
                streamMode = StreamMode.PLAYBACK;
                this.playbackMode = PlaybackCommand.None;
            }

            if (request.Command == PlaybackCommand.BackPlay || request.Command == PlaybackCommand.RevPlay)
            {
                // Unless already reversing, a speed-0 play is sent first. The 500 ms sleep blocks
                // the calling thread.
                if (this.playbackMode != request.Command && this.playbackMode != PlaybackCommand.BackPlay && this.playbackMode != PlaybackCommand.RevPlay)
                {
                    this.axCamMonitor.DoReactMonitor($@"C2C_PLAY,{this.deviceInfo.ID},0");
                    System.Threading.Thread.Sleep(500);
                }
            }

            string jpegCommand = string.Empty;

            switch (request.Command)
            {
                case PlaybackCommand.None:
                    break;
                case PlaybackCommand.StepFwd:
                case PlaybackCommand.Play:
                    // Forward play at speed 3 is sent only when not already playing forward.
                    // StepFwd behaves exactly like Play here.
                    if (this.playbackMode != PlaybackCommand.StepFwd && this.playbackMode != PlaybackCommand.Play)
                    {
                        this.axCamMonitor.DoReactMonitor($@"C2C_PLAY,{this.deviceInfo.ID},3");
                        System.Threading.Thread.Sleep(500);
                    }
                    jpegCommand = @"C2C_SAVE_JPEG";
                    break;
                case PlaybackCommand.Pause:
                    // A repeated Pause sends nothing, not even a JPEG save.
                    if (this.playbackMode != PlaybackCommand.Pause)
                    {
                        this.axCamMonitor.DoReactMonitor($@"C2C_PLAY,{this.deviceInfo.ID},0");
                        jpegCommand = @"C2C_SAVE_JPEG";
                    }
                    break;
                case PlaybackCommand.RevPlay:
                case PlaybackCommand.BackPlay:
                    this.axCamMonitor.DoReactMonitor($@"C2C_PLAY,{this.deviceInfo.ID},-3");
                    jpegCommand = @"C2C_SAVE_JPEG";
                    break;
                case PlaybackCommand.FastFwd:
                    this.axCamMonitor.DoReactMonitor($@"C2C_PLAY,{this.deviceInfo.ID},5");
                    jpegCommand = @"C2C_SAVE_JPEG";
                    break;
                case PlaybackCommand.FastRwd:
                    this.axCamMonitor.DoReactMonitor($@"C2C_PLAY,{this.deviceInfo.ID},-5");
                    jpegCommand = @"C2C_SAVE_JPEG";
                    break;
                default:
                    throw new Exception(string.Format(@"Invalid command to SendPlaybackCommand [{0}] to camera:{1}", request.Command, this.deviceInfo.ID));
            }

            if (!string.IsNullOrWhiteSpace(jpegCommand))
            {
                this.axCamMonitor.DoReactMonitor($@"{jpegCommand},{this.deviceInfo.ID}");
            }
            // Stored for the repeat checks above and for GetPlaybackMode, even when nothing was
            // sent.
            this.playbackMode = request.Command;
        }

        public void GotoPlaybackTime(DateTime time, bool startPlayback)
        {
            var request = new AdvancedCCTVPlaybackControlRequest();
            request.Command = startPlayback ? PlaybackCommand.Play : PlaybackCommand.None;
            request.Time = time;
            SendPlaybackCommand(request);
        }

        public void SendPlaybackCommand(PlaybackCommand command)
        {
            var request = new AdvancedCCTVPlaybackControlRequest();
            request.Command = command;
            SendPlaybackCommand(request);
        }

        public PlaybackCommand GetPlaybackMode()
        {
            return this.playbackMode;
        }

        public void SendPTZCommand(AdvancedCCTVPtzControlRequest request)
        {
            if (!this.IsConnected())
                return;

            this.logger.WriteLine(LogLevel.OUTBOUND, MethodBase.GetCurrentMethod().Name, $"[Command:{request}]");
            // In playback, or when digital PTZ is unsupported, the digital controller gets the
            // first chance. Anything it cannot handle goes to the camera as a raw command.
            if (this.streamMode == StreamMode.PLAYBACK || !this.deviceCapabilities.SupportsDigitalPtz)
            {
                if (this.digitalController.CanHandle(request.Command))
                {
                    this.digitalController.HandlePtzRequest(request.Command, request.ArgumentBool ? 1 : 0);
                    return;
                }
            }

            AxxonIntellectPTZController.SendPTZCommand(this.logger, request, this.axCamMonitor, this.cameraSpecifics);
        }

        public void SendPtzCommand(PtzCommand command, int argument)
        {
            // Any non-zero argument becomes true.
            SendPTZCommand(PtzConverter.ToPtzRequest(this.deviceInfo.ID, command, argument != 0));
        }

        public void GotoPtzPreset(int preset)
        {
            SendPTZCommand(PtzConverter.GotoPtzPreset(this.deviceInfo.ID, preset.ToString()));
        }

        private void PopulatePtzCapabilities()
        {
            var capabilities = new DeviceCapabilities();
            capabilities.PtzPresets = new List<PtzPresetDetails>();
            capabilities.PtzToursPreset = new List<PtzPresetDetails>();
            capabilities.CctvSupportedPlaybackCommands = PlaybackCommand.FastRwd | PlaybackCommand.Pause | PlaybackCommand.Play | PlaybackCommand.Live | PlaybackCommand.FastFwd | PlaybackCommand.RevPlay | PlaybackCommand.StepFwd | PlaybackCommand.BackPlay;
            capabilities.PtzAbsoluteSupportedRanges = new List<double>() { -0.5, 0, 1, 4 };
            capabilities.SupportsPlaybackDescription = true;

            if (capabilities.SupportsDigitalPtz)
            {
                capabilities.PtzSupportedCommands = PtzCommand.ZoomInDigital | PtzCommand.ZoomOutDigital | PtzCommand.PanUpDigital | PtzCommand.PanDownDigital | PtzCommand.PanLeftDigital | PtzCommand.PanRightDigital;
            }
            this.deviceCapabilities = capabilities;
        }

        public DeviceCapabilities GetDeviceCapabilities(DeviceInfo deviceInfo)
        {
            return this.deviceCapabilities;
        }
    }
}
