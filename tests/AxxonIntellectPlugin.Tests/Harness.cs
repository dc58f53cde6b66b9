using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using IntellectServerStandIn;
using IXLAVO.Integriti.Integration.Interface;
using IXLAVO.Integriti.Integration.Interface.InterfaceTypes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AxxonIntellectPlugin.Tests
{
    /// <summary>
    /// Plays Integriti for a test: the plugin loaded through its host class, the Intellect server stand-in on
    /// 127.0.0.1, what the plugin writes to standard output, and the plates it hands to the LPR interface.
    /// </summary>
    public class Harness : IDisposable, ILicencePlateRecognitionInterface
    {
        private readonly TextWriter console = Console.Out;
        private readonly StringWriter output = new StringWriter();

        public Harness()
        {
            // Redirected before the plugin is loaded so its load message lands in Output;
            // synchronized because the plugin writes from its own threads while the test reads.
            Console.SetOut(TextWriter.Synchronized(this.output));
            // Single throws unless the host offers exactly one descriptor.
            Plugin = (AxxonIntellectPluginDescription)new AxxonIntellectPluginHost().GetPluginDescriptors().Single();
            Plugin.Initialize(null);
            // Registers this harness as the LPR interface, so detected plates arrive in Plates.
            Plugin.InitialiseLPR(this);
            StartServer();
        }

        public AxxonIntellectPluginDescription Plugin { get; }

        public IntellectServer Server { get; private set; }

        /// <summary>The lines the server received, in order.</summary>
        public BlockingCollection<string> Received { get; private set; }

        public List<LicensePlateDetectedDetails> Plates { get; } = new List<LicensePlateDetectedDetails>();

        public string Output => this.output.ToString();

        public void StartServer()
        {
            // A new collection on each start, so a restarted server's lines are not mixed with the
            // old one's.
            Received = new BlockingCollection<string>();
            Server = new IntellectServer("objects.json");
            Server.Received += Received.Add;
        }

        /// <summary>A gateway with the default attributes, changed as the test says.</summary>
        public DeviceInfo Gateway(Action<RecorderConnectionDetails> change = null)
        {
            var gateway = new DeviceInfo { Name = "Intellect", DeviceType = Plugin.RetrieveNewDeviceType() };
            var attributes = (RecorderConnectionDetails)Plugin.RetrieveAttributesForDefaultEditor(gateway);
            change?.Invoke(attributes);
            // The changed attributes only reach the plugin once they are serialized back into
            // Data.
            gateway.Data = Plugin.SerializeDeviceAttributes(gateway, attributes);
            return gateway;
        }

        /// <summary>A gateway with its cameras found by the plugin.</summary>
        public DeviceInfo RefreshedGateway(Action<RecorderConnectionDetails> change = null)
        {
            var gateway = Gateway(change);
            Plugin.RefreshChildDevices(gateway).ForEach(gateway.AddChild);
            return gateway;
        }

        public static DeviceInfo Camera(DeviceInfo gateway, int id)
        {
            return gateway.GetChildDevices().Single(c => c.ID == id);
        }

        /// <summary>The next line the server receives, or null after a few seconds.</summary>
        public string NextReceived(int seconds = 5)
        {
            // Returns null rather than hanging, so a missing line fails the assertion that
            // follows.
            return Received.TryTake(out var line, TimeSpan.FromSeconds(seconds)) ? line : null;
        }

        public static void WaitFor(Func<bool> condition, int seconds = 10)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end)
                Thread.Sleep(50);
            // Checked once more after the deadline so a condition met during the last sleep still
            // passes.
            Assert.True(condition());
        }

        public void WaitForOutput(string text, int seconds = 10)
        {
            WaitFor(() => Output.Contains(text), seconds);
        }

        public void LicencePlateDetected(LPRMonitoringType monitoringType, LicensePlateDetectedDetails details)
        {
            // Locked because the plugin reports plates from its own thread.
            lock (Plates)
                Plates.Add(details);
        }

        public void Dispose()
        {
            Server.Dispose();
            Console.SetOut(this.console);
        }
    }
}
