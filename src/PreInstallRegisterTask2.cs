using Windows.ApplicationModel.Background;
using WinStore.Helpers;
using WinStore.Instrumentation;

namespace WinStoreTasks
{
    /// <summary>
    /// Runs before install to register the tasks needed on first run.
    /// </summary>
    public sealed class PreInstallRegisterTask2 : IBackgroundTask
    {
        // Registers the tasks needed on the first run.
        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            // The deferral keeps the task alive until registration finishes, since async void
            // returns at the first await.
            var deferral = taskInstance.GetDeferral();

            // To handle Windows 8 apps being canceled.
            taskInstance.Canceled += this.OnCanceled;

            Log.LogVerbose("PreInstallRegisterTask fired, Suspend Count={0}", taskInstance.SuspendedCount);
            await TaskRegistrar.RegisterFirstRunTasks();

            Log.LogVerbose("PreInstallRegisterTask::Run end");

            // This always needs to be the last line in the method.
            deferral.Complete();
        }

        private void OnCanceled(IBackgroundTaskInstance sender, BackgroundTaskCancellationReason reason)
        {
            Log.LogWarning("Asked to cancel. Reason={0}", reason);
        }
    }
}
