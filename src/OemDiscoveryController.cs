/*
 * Looks up the device's maker and model among the catalog's Oem entries and writes the match's
 * Oemid, Scmid and Hardware into the store configuration. RunAsync does the lookup on every call;
 * EnsureFreshnessAsync runs it only while Oemid is null; StartDiscovery runs it and blocks.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Security.ExchangeActiveSyncProvisioning;
using WinStore.Core.Configuration;
using WinStore.Instrumentation;

namespace WinStore.OemDiscovery
{
    /// <summary>
    /// Finds the device's maker and model in the catalog and keeps them in the store configuration.
    /// </summary>
    public sealed class OemDiscoveryController
    {
        public static Task RunAsync()
        {
            var device = new EasClientDeviceInformation();
            string manufacturer = device.SystemManufacturer;
            string model = device.SystemProductName;

            // A maker that the catalog lacks clears the previous one.
            XElement found = DiscoveryCatalog.Entries("Oem").FirstOrDefault(o => (string)o.Attribute("Manufacturer") == manufacturer && (string)o.Attribute("Model") == model);
            StoreConfiguration.Oemid = (string)found?.Attribute("Oemid");
            StoreConfiguration.Scmid = (string)found?.Attribute("Scmid");
            StoreConfiguration.Hardware = (string)found?.Attribute("Hardware");
            Log.LogInformation("OemDiscovery: device {0} {1}, OEM {2}", manufacturer, model, StoreConfiguration.Oemid ?? "none found");
            return Task.CompletedTask;
        }

        public static Task EnsureFreshnessAsync()
        {
            // Once Oemid holds a value, later calls skip the lookup even if the device changes. A
            // failed match leaves Oemid null, so the next call tries again.
            return StoreConfiguration.Oemid == null ? RunAsync() : Task.CompletedTask;
        }

        public void StartDiscovery()
        {
            // RunAsync finishes its work before returning, so any exception is thrown here.
            RunAsync().GetAwaiter().GetResult();
        }
    }
}
