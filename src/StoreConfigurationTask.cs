/*
 * Background task whose Run does no work and returns at once, which ends the task.
 */
using Windows.ApplicationModel.Background;
using WinStore.Instrumentation;

namespace WinStoreTasks
{
    public sealed class StoreConfigurationTask : IBackgroundTask
    {
        public void Run(IBackgroundTaskInstance taskInstance)
        {
        }
    }
}
