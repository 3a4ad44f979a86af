using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Networking.NetworkOperators;
using WinStore.Core.Configuration;
using WinStore.Instrumentation;

namespace WinStore.MODiscovery
{
    /// <summary>
    /// Finds the operator of the device's SIM in the catalog and keeps it in the store configuration.
    /// </summary>
    public sealed class MODiscoveryController
    {
        public static Task EnsureFreshnessAsync(bool forceRefresh)
        {
            string providerId = null;
            IReadOnlyList<string> accountIds = MobileBroadbandAccount.AvailableNetworkAccountIds;
            if (accountIds.Count > 0)
            {
                providerId = MobileBroadbandAccount.CreateFromNetworkAccountId(accountIds[0]).CurrentNetwork.RegisteredProviderId;
            }

            // With no SIM, or an operator that the catalog lacks, the previous operator is cleared.
            XElement found = DiscoveryCatalog.Entries("Operator").FirstOrDefault(o => (string)o.Attribute("ProviderId") == providerId);
            StoreConfiguration.Moid = (string)found?.Attribute("Moid");
            StoreConfiguration.AppDownloadLimit = (uint?)found?.Attribute("AppDownloadLimit") ?? 0;
            StoreConfiguration.UpdateDownloadLimit = (uint?)found?.Attribute("UpdateDownloadLimit") ?? 0;
            Log.LogInformation("MODiscovery: provider {0}, operator {1}", providerId ?? "none (no SIM)", StoreConfiguration.Moid ?? "none found");
            return Task.CompletedTask;
        }

        public void StartDiscovery()
        {
            EnsureFreshnessAsync(true).GetAwaiter().GetResult();
        }
    }
}
