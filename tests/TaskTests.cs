/*
 * Runs task classes through BackgroundTaskInstance as the system would, then checks what they left
 * in the StoreConfiguration and TaskSettings containers, the task registrations and the tile. All
 * of that state is static in the stubs, so the constructor wipes it before each test and sets a
 * default device, and the tests run one at a time. App-service commands go through Request, which
 * hosts StoreConfigurationTask2 on a fresh connection.
 */
using Windows.ApplicationModel.AppService;
using Windows.ApplicationModel.Background;
using Windows.Foundation.Collections;
using Windows.Storage;
using Windows.UI.Notifications;
using WinStore.Core.Configuration;
using Xunit;

// The tasks share the one system stand-in.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WinStoreTasks.Tests
{
    /// <summary>
    /// Runs each task as the system does, on a device set by environment variables.
    /// </summary>
    public sealed class TaskTests
    {
        public TaskTests()
        {
            Settings("TaskSettings").Clear();
            Settings("StoreConfiguration").Clear();
            foreach (BackgroundTaskRegistration registration in BackgroundTaskRegistration.AllTasks.Values)
            {
                registration.Unregister(false);
            }
            TileUpdateManager.CreateTileUpdaterForApplication().Clear();
            // The default device has a SIM with provider 00101, which the tests expect to map to
            // MO-CONTOSO with limits 50 and 100, and a maker and model that the catalog knows.
            Environment.SetEnvironmentVariable("SIM_PROVIDER_ID", "00101");
            Environment.SetEnvironmentVariable("DEVICE_MANUFACTURER", "Litware");
            Environment.SetEnvironmentVariable("DEVICE_MODEL", "Lumen 200");
        }

        private static ApplicationDataContainerSettings Settings(string name) =>
            ApplicationData.Current.LocalSettings.CreateContainer(name, ApplicationDataCreateDisposition.Always).Values;

        /// <summary>
        /// Null trigger details, so the task does not run as an app service.
        /// </summary>
        private static Task Run(IBackgroundTask task) => new BackgroundTaskInstance(null).RunAsync(task);

        private static async Task<ValueSet> Request(string command)
        {
            // A null command sends an empty set with no Command key, not a null value.
            ValueSet message = command == null ? new ValueSet() : new ValueSet { { "Command", command } };
            var connection = new AppServiceConnection();
            // The task is started before the message is sent, since RunAsync calls Run first; a
            // task that had not hooked RequestReceived by then would give a Failure with a null
            // reply.
            Task done = new BackgroundTaskInstance(new AppServiceTriggerDetails("microsoft-storeconfig", connection)).RunAsync(new StoreConfigurationTask2());
            ValueSet reply = (await connection.SendMessageAsync(message)).Message;
            // This is awaited after the reply, because a task holding a deferral finishes only
            // when it completes that deferral.
            await done;
            return reply;
        }

        private static string Registered(string name)
        {
            // Single throws unless exactly one registration has the name, so this also checks that
            // re-registering replaced the old one. A time trigger gives, for example,
            // "WinStoreTasks.MoDiscoveryTask 1440 False", and any other trigger gives its type
            // name.
            BackgroundTaskRegistration registration = BackgroundTaskRegistration.AllTasks.Values.Single(r => r.Name == name);
            return registration.Trigger is TimeTrigger time ? $"{registration.TaskEntryPoint} {time.FreshnessTime} {time.OneShot}" : registration.Trigger.GetType().Name;
        }

        [Fact]
        public async Task OperatorDiscovery()
        {
            await Run(new MoDiscoveryTask());
            Assert.Equal((50u, 100u), (StoreConfiguration.AppDownloadLimit, StoreConfiguration.UpdateDownloadLimit));
            // After a run, the task has re-registered itself daily (1440 minutes, repeating) and
            // stored its run count as the string "1".
            Assert.Equal("1", Settings("TaskSettings")["MODiscoveryTaskCount"]);
            Assert.Equal("WinStoreTasks.MoDiscoveryTask 1440 False", Registered("MoDiscoveryTask"));

            // MODiscoveryTask is a second class; switching the SIM to 00102 shows that it writes
            // the new operator rather than keeping MO-CONTOSO.
            Environment.SetEnvironmentVariable("SIM_PROVIDER_ID", "00102");
            await Run(new MODiscoveryTask());
            Assert.Equal("MO-FABRIKAM", StoreConfiguration.Moid);
        }

        [Fact]
        public async Task MakerDiscovery()
        {
            await Run(new OemDiscoveryTask());
            Assert.Equal(("OEM-LITWARE", "SCM-LITWARE-200", "HW-L200"), (StoreConfiguration.Oemid, StoreConfiguration.Scmid, StoreConfiguration.Hardware));
            Assert.Equal("1", Settings("TaskSettings")["OemDiscoveryTaskCount"]);
            Assert.Equal("WinStoreTasks.OemDiscoveryTask 1440 False", Registered("OemDiscoveryTask"));

            // Cleared so that OEMDiscoveryTask must write Oemid itself rather than leave the first
            // run's value in place.
            Settings("StoreConfiguration").Clear();
            await Run(new OEMDiscoveryTask());
            Assert.Equal("OEM-LITWARE", StoreConfiguration.Oemid);
        }

        [Fact]
        public async Task PreInstallRegistration()
        {
            await Run(new PreInstallRegisterTask2());
            Assert.Equal("WinStoreTasks.MoDiscoveryTask 15 True", Registered("MoDiscoveryTask"));
            Assert.Equal("WinStoreTasks.TileUpdateTask 60 False", Registered("TileUpdateTask"));
            Assert.Equal("MobileBroadbandPinLockStateChangeTrigger", Registered("UICCPinLockStateChangeTask"));
        }

        [Fact]
        public async Task AppService()
        {
            await Request("MODiscovery");
            await Request("OEMDiscovery");
            ValueSet reply = await Request("GetConfiguration");
            Assert.Equal(9, reply.Count);
            Assert.Equal(("MO-CONTOSO", "OEM-LITWARE"), (reply["MOID"], reply["OEMID"]));
        }

        [Fact]
        public async Task LiveTile()
        {
            await Run(new MoDiscoveryTask());
            await Run(new TileUpdateTask());
            Assert.Contains("<text>Contoso Mobile</text>", TileUpdateManager.CreateTileUpdaterForApplication().Shown.Content.GetXml());
        }

        [Fact]
        public async Task PinLockChange()
        {
            await Run(new MoDiscoveryTask());
            Environment.SetEnvironmentVariable("SIM_PROVIDER_ID", "00102");
            await Run(new UICCPinLockStateChangeTask());
            Assert.Equal("MO-FABRIKAM", StoreConfiguration.Moid);
        }

        [Theory]
        [InlineData("99999")]
        [InlineData(null)]
        public async Task UnknownOrNoSimClearsOperatorAndTile(string providerId)
        {
            await Run(new MoDiscoveryTask());
            await Run(new TileUpdateTask());
            // A null value deletes the variable, so the stub reports no SIM account; 99999 is a
            // SIM that the catalog lacks.
            Environment.SetEnvironmentVariable("SIM_PROVIDER_ID", providerId);
            // The pin-lock task discovers the operator again, and the next tile update must then
            // clear the tile set above.
            await Run(new UICCPinLockStateChangeTask());
            await Run(new TileUpdateTask());
            Assert.Null(StoreConfiguration.Moid);
            Assert.Equal(0u, StoreConfiguration.AppDownloadLimit + StoreConfiguration.UpdateDownloadLimit);
            Assert.Null(TileUpdateManager.CreateTileUpdaterForApplication().Shown);
        }

        [Fact]
        public async Task UnknownMakerClearsMaker()
        {
            await Run(new OemDiscoveryTask());
            Environment.SetEnvironmentVariable("DEVICE_MODEL", "Unknown");
            // Maker discovery through the app service, with a model the catalog lacks, must clear
            // all three maker values.
            await Request("OEMDiscovery");
            Assert.All(new[] { StoreConfiguration.Oemid, StoreConfiguration.Scmid, StoreConfiguration.Hardware }, Assert.Null);
        }

        [Theory]
        [InlineData("Bogus")]
        [InlineData(null)]
        public async Task UnknownOrMissingCommand(string command)
        {
            // The reply names the unknown command, or null when none was sent, under
            // UnknownCommand.
            Assert.Equal(new ValueSet { { "UnknownCommand", command } }, await Request(command));
        }

        [Fact]
        public async Task RunCountThatIsNotANumberReadsAsZero()
        {
            Settings("TaskSettings")["MODiscoveryTaskCount"] = "not a number";
            await Run(new MoDiscoveryTask());
            // A count that does not parse is taken as 0, so the run stores "1"; the test also
            // expects that this run leaves no registration.
            Assert.Equal("1", Settings("TaskSettings")["MODiscoveryTaskCount"]);
            Assert.Empty(BackgroundTaskRegistration.AllTasks);
        }
    }
}
