/*
 * Background task that refreshes OEM discovery data through OemDiscoveryController and then counts
 * its runs in TaskSettings under its own key. A deferral keeps the task alive across the awaits
 * until the count is saved. A refresh failure is only logged. If the counter key has never been
 * written, the task is re-registered through TaskRegistrar before the first count of 1 is stored.
 */
using System;
using Windows.ApplicationModel.AppService;
using Windows.ApplicationModel.Background;
using WinStore.Core.Configuration;
using WinStore.Instrumentation;
using WinStore.OemDiscovery;
using WinStore.Helpers;
using Windows.Foundation.Collections;
using Windows.ApplicationModel;
using Windows.Storage;

namespace WinStoreTasks
{
    public sealed class OemDiscoveryTask : IBackgroundTask
    {
        private const string OEMDISCOVERY_TASK_COUNT_KEY = "OemDiscoveryTaskCount";

        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            var deferral = taskInstance.GetDeferral();

            // To handle Windows 8 apps being canceled.
            taskInstance.Canceled += this.OnCanceled;

            Log.LogVerbose("OEMDiscoveryTask fired, Suspend Count={0}", taskInstance.SuspendedCount);

            // The refresh sits in its own try block, so a failure there is only logged and the run
            // is still counted.
            try
            {
                await OemDiscoveryController.EnsureFreshnessAsync();
            }
            catch (Exception ex)
            {
                Log.LogExceptionCatch(ex, "OEMDiscoveryTask failed.");
            }

            // On the first run the task is registered again; every run is counted.

            long runCount = 0;
            if (TaskSettings.ValueExists(OEMDISCOVERY_TASK_COUNT_KEY))
            {
                runCount = TaskSettings.GetLongValue(OEMDISCOVERY_TASK_COUNT_KEY);
            }
            else
            {
                await TaskRegistrar.ReregisterOemDiscoveryTask();
            }
            TaskSettings.SetLongValue(OEMDISCOVERY_TASK_COUNT_KEY, ++runCount);

            Log.LogVerbose("OEMDiscoveryTask end, Run Count={0}", runCount);

            // This always needs to be the last line in the method.
            deferral.Complete();
        }

        /// <summary>
        /// Only logs the reason. The work already running in Run is not stopped and still reaches
        /// deferral.Complete when its awaits finish.
        /// </summary>
        private void OnCanceled(IBackgroundTaskInstance sender, BackgroundTaskCancellationReason reason)
        {
            Log.LogWarning("Asked to cancel. Reason={0}", reason);
        }
    }
}
