// Plain stand-in for Intellect's CamMonitor ActiveX control (a video renderer, not rebuilt): a WinForms
// control that keeps what it was told (connection, camera shown, live or archive position, the commands
// and raw messages) and paints it as text, and raises the control's events the viewer listens to.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace AxACTIVEXLib
{
    public class _DCamMonitorEvents_DblClickEvent
    {
    }

    public class _DCamMonitorEvents_OnCamListChangeEvent
    {
        public int cam_id;

        public _DCamMonitorEvents_OnCamListChangeEvent(int cam_id)
        {
            this.cam_id = cam_id;
        }
    }

    public class _DCamMonitorEvents_OnConnectStateChangedEvent
    {
        public int state;

        public _DCamMonitorEvents_OnConnectStateChangedEvent(int state)
        {
            this.state = state;
        }
    }

    public class _DCamMonitorEvents_OnMsgReceiveEvent
    {
        public string msg;
    }

    public class _DCamMonitorEvents_OnVideoFrameEvent
    {
        public DateTime date;

        public _DCamMonitorEvents_OnVideoFrameEvent(DateTime date)
        {
            this.date = date;
        }
    }

    public delegate void _DCamMonitorEvents_DblClickEventHandler(object sender, _DCamMonitorEvents_DblClickEvent e);
    public delegate void _DCamMonitorEvents_OnCamListChangeEventHandler(object sender, _DCamMonitorEvents_OnCamListChangeEvent e);
    public delegate void _DCamMonitorEvents_OnConnectStateChangedEventHandler(object sender, _DCamMonitorEvents_OnConnectStateChangedEvent e);
    public delegate void _DCamMonitorEvents_OnMsgReceiveEventHandler(object sender, _DCamMonitorEvents_OnMsgReceiveEvent e);
    public delegate void _DCamMonitorEvents_OnVideoFrameEventHandler(object sender, _DCamMonitorEvents_OnVideoFrameEvent e);

    /// <summary>
    /// The CamMonitor control.
    /// </summary>
    public class AxCamMonitor : Control, ISupportInitialize
    {
        public AxCamMonitor()
        {
            BackColor = Color.Black;
            ForeColor = Color.LightGreen;
        }

        public event _DCamMonitorEvents_DblClickEventHandler DblClick;
        public event _DCamMonitorEvents_OnCamListChangeEventHandler OnCamListChange;
        public event _DCamMonitorEvents_OnConnectStateChangedEventHandler OnConnectStateChanged;
        public event _DCamMonitorEvents_OnMsgReceiveEventHandler OnMsgReceive;
        public event _DCamMonitorEvents_OnVideoFrameEventHandler OnVideoFrame;

        public int OverlayMode { get; set; }
        public int CamButtonsOptions { get; set; }
        public int CamMenuOptions { get; set; }
        public int CamMenuProcessingOptions { get; set; }
        public int MainPanelOptions { get; set; }

        /// <summary>The server it was connected to, or null.</summary>
        public string Server { get; private set; }

        /// <summary>The camera shown, its compression and its callback options.</summary>
        public int CamId { get; private set; }
        public int Compression { get; private set; }
        public int CallBackOptions { get; private set; }

        /// <summary>The archive position shown, or null for live video.</summary>
        public DateTime? ArchiveTime { get; private set; }

        /// <summary>Every react string and raw message it was sent, in order.</summary>
        public List<string> Commands { get; } = new List<string>();

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Invalidate();
        }

        public void Connect(string ip, string login, string password, string arch_password, int param)
        {
            Server = login + "@" + ip;
            OnConnectStateChanged?.Invoke(this, new _DCamMonitorEvents_OnConnectStateChangedEvent(1));
            OnCamListChange?.Invoke(this, new _DCamMonitorEvents_OnCamListChangeEvent(-1));
            Invalidate();
        }

        public int IsConnected()
        {
            return Server == null ? 0 : 1;
        }

        public int Disconnect()
        {
            Server = null;
            Invalidate();
            return 0;
        }

        public int ShowCam(int cam_id, int compress, int show)
        {
            CamId = cam_id;
            Compression = compress;
            Invalidate();
            return 0;
        }

        public void SetCallBackOptions(int cam_id, int options)
        {
            CallBackOptions = options;
        }

        /// <summary>Keeps the react string; C2C_DEACTIVATE_CAMERA,0 goes live, C2C_LOAD_ARCHIVE shows that time.</summary>
        public int DoReactMonitor(string react_string)
        {
            Commands.Add(react_string);
            var parts = react_string.Split(',');
            if (react_string == "C2C_DEACTIVATE_CAMERA,0")
                ArchiveTime = null;
            else if (parts[0] == "C2C_LOAD_ARCHIVE" && parts.Length == 7)
            {
                var n = parts.Skip(2).Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                ArchiveTime = new DateTime(n[2], n[1], n[0], n[3], n[4], 0);
                OnVideoFrame?.Invoke(this, new _DCamMonitorEvents_OnVideoFrameEvent(ArchiveTime.Value));
            }
            Invalidate();
            return 0;
        }

        public int SendRawMessage(string msg)
        {
            Commands.Add(msg);
            Invalidate();
            return 0;
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            DblClick?.Invoke(this, new _DCamMonitorEvents_DblClickEvent());
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var lines = new List<string>
            {
                "CamMonitor stand-in",
                Server == null ? "Not connected" : "Connected to " + Server,
                $"Camera {CamId}, compression {Compression}",
                ArchiveTime == null ? "Live" : $"Archive {ArchiveTime:yyyy-MM-dd HH:mm}",
                $"Overlay {OverlayMode}, buttons {CamButtonsOptions}, menu {CamMenuOptions}, processing {CamMenuProcessingOptions}, main panel {MainPanelOptions}"
            };
            lines.AddRange(Commands.Skip(Math.Max(0, Commands.Count - 6)));
            using (var brush = new SolidBrush(ForeColor))
                e.Graphics.DrawString(string.Join(Environment.NewLine, lines), Font, brush, 4, 4);
        }
    }
}
