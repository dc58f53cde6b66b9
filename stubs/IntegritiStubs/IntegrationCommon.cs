// Small working replacement for the maker's Integration.Common library: the error line shown over a video
// control, digital PTZ (zoom and pan of the video control inside its panel) and PTZ request builders.
using System;
using System.Drawing;
using System.Windows.Forms;
using IXLAVO.Integriti.Integration.Interface.InterfaceTypes;

namespace Integration.Common
{
    /// <summary>
    /// A line of error text over a video control.
    /// </summary>
    public class VideoErrorControl
    {
        private readonly Label label = new Label { Dock = DockStyle.Bottom, Visible = false, ForeColor = Color.Red };

        public void AddVideoControl(Control videoControl)
        {
            videoControl.Parent?.Controls.Add(this.label);
            this.label.BringToFront();
        }

        public void ShowError(string message)
        {
            this.label.Text = message;
            this.label.Visible = true;
        }

        public void ClearError()
        {
            this.label.Visible = false;
        }
    }

    /// <summary>
    /// Digital PTZ: zooms and pans a video control inside its parent, without moving the camera.
    /// </summary>
    public class DigitalPtzController : IDisposable
    {
        private const PtzCommand DigitalCommands = PtzCommand.ZoomInDigital | PtzCommand.ZoomOutDigital | PtzCommand.PanUpDigital
            | PtzCommand.PanDownDigital | PtzCommand.PanLeftDigital | PtzCommand.PanRightDigital;
        private const double ZoomStep = 1.25;
        private readonly Control control;
        private bool enabled;
        private double zoom = 1;
        private Point offset;

        private DigitalPtzController(Control control)
        {
            this.control = control;
        }

        public static DigitalPtzController ForControl(Control control)
        {
            return new DigitalPtzController(control);
        }

        public void Enable()
        {
            this.enabled = true;
        }

        public bool CanHandle(PtzCommand command)
        {
            return this.enabled && command != 0 && (DigitalCommands & command) == command;
        }

        /// <summary>Zooms by one step, or pans by a tenth of the panel, as the command says.</summary>
        public void HandlePtzRequest(PtzCommand command, int argument)
        {
            var parent = this.control.Parent;
            if (parent == null)
                return;

            var step = parent.ClientSize.Width / 10;
            switch (command)
            {
                case PtzCommand.ZoomInDigital: this.zoom *= ZoomStep; break;
                case PtzCommand.ZoomOutDigital: this.zoom = Math.Max(1, this.zoom / ZoomStep); break;
                case PtzCommand.PanUpDigital: this.offset.Y += step; break;
                case PtzCommand.PanDownDigital: this.offset.Y -= step; break;
                case PtzCommand.PanLeftDigital: this.offset.X += step; break;
                case PtzCommand.PanRightDigital: this.offset.X -= step; break;
            }
            Apply(parent);
        }

        private void Apply(Control parent)
        {
            var size = new Size((int)(parent.ClientSize.Width * this.zoom), (int)(parent.ClientSize.Height * this.zoom));
            var spareX = (size.Width - parent.ClientSize.Width) / 2;
            var spareY = (size.Height - parent.ClientSize.Height) / 2;
            this.offset = new Point(Math.Max(-spareX, Math.Min(spareX, this.offset.X)), Math.Max(-spareY, Math.Min(spareY, this.offset.Y)));
            this.control.Dock = DockStyle.None;
            this.control.Bounds = new Rectangle(new Point(this.offset.X - spareX, this.offset.Y - spareY), size);
        }

        /// <summary>Puts the control back to the whole panel.</summary>
        public void Dispose()
        {
            this.zoom = 1;
            this.offset = Point.Empty;
            this.enabled = false;
            this.control.Dock = DockStyle.Fill;
        }
    }

    /// <summary>
    /// Builds PTZ requests for a camera.
    /// </summary>
    public static class PtzConverter
    {
        public static AdvancedCCTVPtzControlRequest ToPtzRequest(int cameraId, PtzCommand command, bool argument)
        {
            return new AdvancedCCTVPtzControlRequest { CameraDeviceID = new DeviceInfo { ID = cameraId }, Command = command, ArgumentBool = argument };
        }

        public static AdvancedCCTVPtzControlRequest GotoPtzPreset(int cameraId, string preset)
        {
            return new AdvancedCCTVPtzControlRequest { CameraDeviceID = new DeviceInfo { ID = cameraId }, Command = PtzCommand.PresetGoTo, Preset = preset };
        }
    }
}
