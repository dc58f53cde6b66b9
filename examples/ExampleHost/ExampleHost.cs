// Plays Integriti's part for the plugin: loads it through AxxonIntellectPluginHost, keeps the gateway's stored
// data in a file, and makes the host's calls, one verb per group. It holds no licence and makes no key.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AxxonIntellectPlugin;
using IXLAVO.Integriti.Integration.Interface;
using IXLAVO.Integriti.Integration.Interface.InterfaceTypes;

namespace ExampleHost
{
    /// <summary>
    /// The example host.
    /// </summary>
    public static class Program
    {
        private const string Usage = @"usage: ExampleHost.exe VERB GATEWAY_FILE [ARGS]
  write                        store the gateway's default attributes
  edit [NAME=VALUE ...]        set those attributes, or edit them in a window when none are given
  refresh                      list the gateway's cameras
  monitor                      print the events, states and plates the plugin reports until Enter
  commands [CAMERA]            list the commands of the gateway or of a camera
  invoke COMMAND [CAMERA] [NAME=VALUE ...]
  ptz CAMERA COMMAND [PRESET] [continuous]
  transitions                  list the supported and enabled transitions
  view CAMERA                  show a camera; type live, play TIME, pause, ptz COMMAND, preset N, quit";

        private class Host : IHostInterface
        {
        }

        private class Lpr : ILicencePlateRecognitionInterface
        {
            public void LicencePlateDetected(LPRMonitoringType monitoringType, LicensePlateDetectedDetails details)
            {
                Console.WriteLine($"PLATE {details.VehicleDescription} on {details.DeviceInfo.Name} ({details.DeviceInfo.ID}), confidence {details.Confidence}, at {details.Timestamp:O}");
            }
        }

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }

            var plugin = (AxxonIntellectPluginDescription)new AxxonIntellectPluginHost().GetPluginDescriptors().Single();
            plugin.Initialize(new Host());
            plugin.InitialiseLPR(new Lpr());

            var file = args[1];
            var rest = args.Skip(2).ToArray();
            var gateway = new DeviceInfo { Name = Path.GetFileNameWithoutExtension(file), DeviceType = plugin.RetrieveNewDeviceType(), Data = File.Exists(file) ? File.ReadAllText(file) : null };
            try
            {
                switch (args[0])
                {
                    case "write":
                        File.WriteAllText(file, plugin.SerializeDeviceAttributes(new DeviceInfo { DeviceType = gateway.DeviceType }, plugin.RetrieveAttributesForDefaultEditor(new DeviceInfo { DeviceType = gateway.DeviceType })));
                        Console.WriteLine("wrote " + file);
                        break;
                    case "edit":
                        var attributes = plugin.RetrieveAttributesForDefaultEditor(gateway);
                        if (rest.Any())
                            SetProperties(attributes, rest);
                        else
                            Edit(attributes);
                        File.WriteAllText(file, plugin.SerializeDeviceAttributes(gateway, attributes));
                        Console.WriteLine("wrote " + file);
                        break;
                    case "refresh":
                        foreach (var camera in Refresh(plugin, gateway))
                            Console.WriteLine($"camera {camera.ID} {camera.Name}");
                        break;
                    case "monitor":
                        Refresh(plugin, gateway);
                        plugin.BeginPersistedConnection(gateway);
                        Console.WriteLine("monitoring; Enter stops");
                        Console.ReadLine();
                        plugin.StopPersistedConnection(gateway.Id);
                        break;
                    case "commands":
                        foreach (var command in plugin.GetCommands(Device(plugin, gateway, rest)))
                            Console.WriteLine($"{command.CommandId} {command.Name} ({plugin.RetrieveCommandEditorType(command.CommandId)?.Name ?? "no data"})");
                        break;
                    case "invoke":
                        var commandId = long.Parse(rest[0]);
                        var data = plugin.GetCommand(commandId, null);
                        if (data != null)
                            SetProperties(data, rest.Skip(1).Where(a => a.Contains('=')));
                        var invoked = plugin.InvokeCommand(Device(plugin, gateway, rest.Skip(1).Where(a => !a.Contains('='))), commandId, plugin.SerializePluginObject(data));
                        Console.WriteLine("invoked: " + invoked);
                        break;
                    case "ptz":
                        var ptzCommand = (PtzCommand)Enum.Parse(typeof(PtzCommand), rest[1]);
                        plugin.SendPTZCommand(new AdvancedCCTVPtzControlRequest
                        {
                            CameraDeviceID = Device(plugin, gateway, rest),
                            Command = ptzCommand,
                            Preset = rest.Skip(2).FirstOrDefault(a => a != "continuous"),
                            ArgumentBool = rest.Contains("continuous")
                        });
                        Console.WriteLine("sent " + ptzCommand);
                        break;
                    case "transitions":
                        Console.WriteLine("supported: " + string.Join(", ", plugin.GetSupportedTransitions()));
                        Console.WriteLine("enabled: " + string.Join(", ", plugin.GetEnabledTransitions(gateway) ?? Enumerable.Empty<Transitions>().ToList()));
                        break;
                    case "view":
                        View.Show(plugin, Device(plugin, gateway, rest));
                        break;
                    default:
                        Console.Error.WriteLine(Usage);
                        return 2;
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("failed: " + ex.Message);
                return 1;
            }
            return 0;
        }

        /// <summary>Refreshes the gateway's cameras and keeps them as its children.</summary>
        private static System.Collections.Generic.List<DeviceInfo> Refresh(AxxonIntellectPluginDescription plugin, DeviceInfo gateway)
        {
            var cameras = plugin.RefreshChildDevices(gateway);
            cameras.ForEach(gateway.AddChild);
            return cameras;
        }

        /// <summary>The camera with the number given first, else the gateway.</summary>
        private static DeviceInfo Device(AxxonIntellectPluginDescription plugin, DeviceInfo gateway, System.Collections.Generic.IEnumerable<string> args)
        {
            var number = args.FirstOrDefault();
            if (number == null)
                return gateway;

            return Refresh(plugin, gateway).FirstOrDefault(c => c.ID == int.Parse(number))
                ?? throw new ArgumentException($"the gateway has no camera {number}");
        }

        /// <summary>Sets properties as the editor does, through their type converters.</summary>
        private static void SetProperties(object target, System.Collections.Generic.IEnumerable<string> assignments)
        {
            foreach (var assignment in assignments)
            {
                var parts = assignment.Split(new[] { '=' }, 2);
                var property = TypeDescriptor.GetProperties(target)[parts[0]] ?? throw new ArgumentException("no property " + parts[0]);
                property.SetValue(target, property.Converter.ConvertFromInvariantString(parts[1]));
            }
        }

        private static void Edit(object attributes)
        {
            using (var form = new Form { Text = "Gateway attributes", Width = 600, Height = 700 })
            {
                form.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = attributes });
                Application.Run(form);
            }
        }
    }
}
