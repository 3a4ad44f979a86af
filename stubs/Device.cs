// Stand-in for the system: the device, read from environment variables each time it is asked, so
// that a run or a test says which device it is.
using System;
using System.Collections.Generic;

namespace Windows.Networking.NetworkOperators
{
    public sealed class MobileBroadbandAccount
    {
        // One account while a SIM is in.
        public static IReadOnlyList<string> AvailableNetworkAccountIds => string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SIM_PROVIDER_ID")) ? Array.Empty<string>() : new[] { "SIM" };
        public static MobileBroadbandAccount CreateFromNetworkAccountId(string networkAccountId) => new MobileBroadbandAccount();
        public MobileBroadbandNetwork CurrentNetwork => new MobileBroadbandNetwork();
    }

    public sealed class MobileBroadbandNetwork
    {
        // The SIM's operator as MCC and MNC.
        public string RegisteredProviderId => Environment.GetEnvironmentVariable("SIM_PROVIDER_ID");
    }
}

namespace Windows.Security.ExchangeActiveSyncProvisioning
{
    public sealed class EasClientDeviceInformation
    {
        public string SystemManufacturer => Environment.GetEnvironmentVariable("DEVICE_MANUFACTURER");
        public string SystemProductName => Environment.GetEnvironmentVariable("DEVICE_MODEL");
    }
}

namespace Windows.System.Profile
{
    public static class AnalyticsInfo
    {
        public static AnalyticsVersionInfo VersionInfo { get; } = new AnalyticsVersionInfo();
    }

    public sealed class AnalyticsVersionInfo
    {
        public string DeviceFamily => Environment.GetEnvironmentVariable("DEVICE_FAMILY");
        public string DeviceFamilyVersion => Environment.GetEnvironmentVariable("DEVICE_FAMILY_VERSION");
    }
}
