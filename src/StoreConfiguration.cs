/*
 * Typed accessors over the local-settings container named StoreConfiguration, which operator and
 * maker discovery write and other tasks read back in their own runs. Each access reopens the
 * container instead of caching it. Device family, its version and the architecture come live from
 * the system and are never stored.
 */
using System.Runtime.InteropServices;
using Windows.Storage;
using Windows.System.Profile;

namespace WinStore.Core.Configuration
{
    /// <summary>
    /// The device's store configuration. What discovery found is kept in local settings, as each task
    /// runs in a process of its own.
    /// </summary>
    public static class StoreConfiguration
    {
        private const string CONTAINER_NAME = "StoreConfiguration";

        public static string Moid { get { return Values["Moid"] as string; } set { Values["Moid"] = value; } }
        public static string Oemid { get { return Values["Oemid"] as string; } set { Values["Oemid"] = value; } }
        public static string Scmid { get { return Values["Scmid"] as string; } set { Values["Scmid"] = value; } }
        public static string Hardware { get { return Values["Hardware"] as string; } set { Values["Hardware"] = value; } }

        /// <summary>
        /// A missing or non-uint value reads as 0, so 0 means both unset and a catalog entry
        /// without a limit.
        /// </summary>
        public static uint AppDownloadLimit { get { return Values["AppDownloadLimit"] as uint? ?? 0; } set { Values["AppDownloadLimit"] = value; } }
        public static uint UpdateDownloadLimit { get { return Values["UpdateDownloadLimit"] as uint? ?? 0; } set { Values["UpdateDownloadLimit"] = value; } }

        public static string DeviceFamily { get { return AnalyticsInfo.VersionInfo.DeviceFamily; } }
        public static string DeviceFamilyVersion { get { return AnalyticsInfo.VersionInfo.DeviceFamilyVersion; } }
        /// <summary>
        /// The architecture of the running process, such as X64, which need not be the OS's.
        /// </summary>
        public static string Architecture { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }

        private static ApplicationDataContainerSettings Values
        {
            get { return ApplicationData.Current.LocalSettings.CreateContainer(CONTAINER_NAME, ApplicationDataCreateDisposition.Always).Values; }
        }
    }
}
