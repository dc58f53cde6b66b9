/*
 * Supplies the integration host with a list holding this plugin's single description object.
 */
using System.Collections.Generic;
using IXLAVO.Integriti.Integration.Interface;

namespace AxxonIntellectPlugin
{
    public class AxxonIntellectPluginHost : IPluginHost
    {
        public List<IPluginDescription> GetPluginDescriptors()
        {
            // Each call builds a new list and a new description instance.
            return new List<IPluginDescription>() {new AxxonIntellectPluginDescription()};
        }
    }
}
