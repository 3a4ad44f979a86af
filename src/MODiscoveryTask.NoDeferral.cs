/*
 * Background task that starts discovery on a new MODiscoveryController; with no deferral taken,
 * the task ends once Run returns.
 */
using Windows.ApplicationModel.Background;
using WinStore.MODiscovery;

namespace WinStoreTasks
{
    public sealed class MODiscoveryTask : IBackgroundTask
    {
        public void Run(IBackgroundTaskInstance taskInstance)
        {
            MODiscoveryController discoveryController = new MODiscoveryController();
            discoveryController.StartDiscovery();
        }
    }
}
