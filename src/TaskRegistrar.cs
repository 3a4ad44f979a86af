using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Background;
using WinStoreTasks;

namespace WinStore.Helpers
{
    /// <summary>
    /// Registers the app's background tasks, each under its class name with that class as its entry
    /// point; a registration replaces any of the same name.
    /// </summary>
    public static class TaskRegistrar
    {
        private const uint FIRST_DISCOVERY_MINUTES = 15;
        private const uint TILE_UPDATE_MINUTES = 60;
        private const uint DAILY_MINUTES = 1440;

        public static Task RegisterFirstRunTasks()
        {
            Register(typeof(MoDiscoveryTask), new TimeTrigger(FIRST_DISCOVERY_MINUTES, true));
            Register(typeof(OemDiscoveryTask), new TimeTrigger(FIRST_DISCOVERY_MINUTES, true));
            Register(typeof(UICCPinLockStateChangeTask), new MobileBroadbandPinLockStateChangeTrigger());
            return Register(typeof(TileUpdateTask), new TimeTrigger(TILE_UPDATE_MINUTES, false));
        }

        public static Task ReregisterMODiscoveryTask()
        {
            return Register(typeof(MoDiscoveryTask), new TimeTrigger(DAILY_MINUTES, false));
        }

        public static Task ReregisterOemDiscoveryTask()
        {
            return Register(typeof(OemDiscoveryTask), new TimeTrigger(DAILY_MINUTES, false));
        }

        private static Task Register(Type task, IBackgroundTrigger trigger)
        {
            foreach (BackgroundTaskRegistration registration in BackgroundTaskRegistration.AllTasks.Values)
            {
                if (registration.Name == task.Name)
                {
                    // Not cancelled: a discovery task re-registers itself while it runs.
                    registration.Unregister(false);
                }
            }
            var builder = new BackgroundTaskBuilder { Name = task.Name, TaskEntryPoint = task.FullName };
            builder.SetTrigger(trigger);
            builder.Register();
            return Task.CompletedTask;
        }
    }
}
