/*
 * Background task that awaits MODiscoveryController.EnsureFreshnessAsync under a deferral when
 * fired, logging failures and cancellation requests.
 */
using System;
using Windows.ApplicationModel.Background;
using WinStore.Instrumentation;
using WinStore.MODiscovery;

namespace WinStoreTasks
{
    public sealed class UICCPinLockStateChangeTask : IBackgroundTask
    {
        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            BackgroundTaskDeferral deferral = taskInstance.GetDeferral();
            // The handler only logs, so a cancellation request does not stop or shorten the
            // awaited work below.
            taskInstance.Canceled += this.OnCanceled;

            Log.LogVerbose("UICCPinLockStateChangeTask fired, Suspend Count={0}", taskInstance.SuspendedCount);
            try
            {
                await MODiscoveryController.EnsureFreshnessAsync(true);
            }
            catch (Exception ex)
            {
                Log.LogExceptionCatch(ex, "UICCPinLockStateChangeTask failed.");
            }
            // This is reached after success or after a caught failure, so the deferral is released
            // on both outcomes once the await ends.
            deferral.Complete();
        }

        private void OnCanceled(IBackgroundTaskInstance sender, BackgroundTaskCancellationReason reason)
        {
            Log.LogWarning("Asked to cancel. Reason={0}", reason);
        }
    }
}
