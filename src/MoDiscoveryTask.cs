/*
 * Background task that refreshes discovery data through MODiscoveryController and then keeps a
 * persistent run counter in TaskSettings. Run holds a deferral across its awaits and completes it
 * once the counter is saved. A failed refresh is logged but does not stop the counter update. When
 * the counter key is absent, Run treats it as the first run and calls TaskRegistrar before storing
 * the count.
 */
using System;
using Windows.ApplicationModel.AppService;
using Windows.ApplicationModel.Background;
using WinStore.Core.Configuration;
using WinStore.Instrumentation;
using WinStore.MODiscovery;
using WinStore.Helpers;
using Windows.Foundation.Collections;
using Windows.ApplicationModel;
using Windows.Storage;

namespace WinStoreTasks
{
    public sealed class MoDiscoveryTask : IBackgroundTask
    {
        private const string MODISCOVERY_TASK_COUNT_KEY = "MODiscoveryTaskCount";

        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            // Taken before any await because an async void method returns to the caller at its
            // first await. The deferral keeps the task alive until Complete is called.
            var deferral = taskInstance.GetDeferral();

            // To handle Windows 8 apps being canceled.
            taskInstance.Canceled += this.OnCanceled;

            Log.LogInformation("MODiscoveryTask fired, Suspend Count={0}", taskInstance.SuspendedCount);

            // Ensure the discovery data is fresh.
            try
            {
                await MODiscoveryController.EnsureFreshnessAsync(true);
            }
            catch (Exception ex)
            {
                Log.LogExceptionCatch(ex, "MODiscoveryTask failed.");
            }

            // On the first run the task is registered again; every run is counted.
            long runCount = 0;
            // Example: a stored "4" reads as 4 and is saved back as "5". With no key, runCount
            // stays 0, the task is re-registered, and "1" is saved.
            if (TaskSettings.ValueExists(MODISCOVERY_TASK_COUNT_KEY))
            {
                runCount = TaskSettings.GetLongValue(MODISCOVERY_TASK_COUNT_KEY);
            }
            else
            {
                await TaskRegistrar.ReregisterMODiscoveryTask();
            }
            TaskSettings.SetLongValue(MODISCOVERY_TASK_COUNT_KEY, ++runCount);
            Log.LogInformation("MODiscoveryTask end, Run Count={0}", runCount);

            // This always needs to be the last line in the method.
            deferral.Complete();
        }

        private void OnCanceled(IBackgroundTaskInstance sender, BackgroundTaskCancellationReason reason)
        {
            Log.LogWarning("Asked to cancel. Reason={0}", reason);
        }
    }
}
