using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AxACTIVEXLib;
using AxxonIntellectPlugin;
using IXLAVO.Integriti.Integration.Interface;
using IXLAVO.Integriti.Integration.Interface.InterfaceTypes;

namespace ExampleHost
{
    /// <summary>
    /// Shows a camera in a window, as the Integriti client does, driven by lines typed on the console.
    /// </summary>
    internal static class View
    {
        private class Notification : IViewerNotification
        {
            public void PlaybackTimeChanged(DateTime time) => Console.WriteLine($"PLAYBACK TIME {time:yyyy-MM-dd HH:mm:ss}");
            public void MaximiseRequest() => Console.WriteLine("MAXIMISE REQUEST");
        }

        public static void Show(AxxonIntellectPluginDescription plugin, DeviceInfo camera)
        {
            Console.WriteLine("connection type: " + plugin.RetrieveDeviceConnectionType(camera)?.Name);
            var viewer = (ICCTVVideoViewer)plugin.CreateDeviceConnection(camera);
            var form = new Form { Text = camera.Name, Width = 640, Height = 480 };
            var panel = new Panel { Dock = DockStyle.Fill };
            form.Controls.Add(panel);
            form.Shown += (sender, e) =>
            {
                viewer.InitialiseUI(panel, new Notification());
                Console.WriteLine("connected: " + viewer.Connect(true));
                viewer.SendLiveCommand();
                new Thread(() => ReadCommands(form, viewer, camera, panel)) { IsBackground = true }.Start();
            };
            Application.Run(form);
        }

        private static void ReadCommands(Form form, ICCTVVideoViewer viewer, DeviceInfo camera, Panel panel)
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                try
                {
                    form.Invoke((Action)(() => Run(viewer, camera, panel, words)));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("failed: " + (ex.InnerException ?? ex).Message);
                }
                if (words[0] == "quit")
                    break;
            }
            form.Invoke((Action)form.Close);
        }

        private static void Run(ICCTVVideoViewer viewer, DeviceInfo camera, Panel panel, string[] words)
        {
            var arg = string.Join(" ", words.Skip(1));
            switch (words[0])
            {
                case "live":
                    viewer.SendLiveCommand();
                    break;
                case "play":
                case "goto":
                    viewer.GotoPlaybackTime(DateTime.Parse(arg, CultureInfo.InvariantCulture), words[0] == "play");
                    break;
                case "mode":
                    Console.WriteLine("playback mode: " + viewer.GetPlaybackMode());
                    break;
                case "caps":
                    Console.WriteLine("playback commands: " + viewer.GetDeviceCapabilities(camera).CctvSupportedPlaybackCommands);
                    break;
                case "ptz":
                    viewer.SendPtzCommand(Parse<PtzCommand>(words[1]), words.Contains("continuous") ? 1 : 0);
                    break;
                case "move":
                    viewer.SendPTZCommand(new AdvancedCCTVPtzControlRequest { CameraDeviceID = camera, Command = Parse<PtzCommand>(words[1]), Preset = words.Skip(2).FirstOrDefault(w => w != "continuous"), ArgumentBool = words.Contains("continuous") });
                    break;
                case "preset":
                    viewer.GotoPtzPreset(int.Parse(words[1]));
                    break;
                case "digital":
                    AxxonIntellectPTZController.DoDigitalPtzCommand(Parse<PtzCommand>(words[1]), camera.Id, panel.Controls.OfType<AxCamMonitor>().Single());
                    break;
                case "quit":
                    viewer.DestroyConnection();
                    break;
                default:
                    viewer.SendPlaybackCommand(Parse<PlaybackCommand>(words[0]));
                    break;
            }
        }

        private static T Parse<T>(string name)
        {
            return (T)Enum.Parse(typeof(T), name, true);
        }
    }
}
