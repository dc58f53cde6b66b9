using System.Diagnostics;
using System.IO;
using System.Linq;
using AxxonIntellectPlugin;
using IXLAVO.Integriti.Integration.Interface;
using Xunit;

namespace AxxonIntellectPlugin.Tests
{
    public class LoadTests
    {
        [Fact]
        public void LoadsAndLogsItsNameWithItsFileVersion()
        {
            var plugin = new AxxonIntellectPluginHost().GetPluginDescriptors().Single();
            var output = new StringWriter();
            var console = System.Console.Out;
            System.Console.SetOut(output);
            try
            {
                plugin.Initialize(null);
            }
            finally
            {
                System.Console.SetOut(console);
            }

            var version = FileVersionInfo.GetVersionInfo(typeof(AxxonIntellectPluginHost).Assembly.Location).FileVersion;
            Assert.Equal("Axxon Intellect " + version, plugin.PluginName);
            Assert.Contains(plugin.PluginName, output.ToString());
        }
    }
}
