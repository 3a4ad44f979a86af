/*
 * Background task that starts discovery on a new OemDiscoveryController; it takes no deferral, so
 * it counts as finished once StartDiscovery returns.
 */
using Windows.ApplicationModel.Background;

using WinStore.OemDiscovery;

namespace WinStoreTasks
{
    public sealed class OEMDiscoveryTask : IBackgroundTask
    {
        public void Run(IBackgroundTaskInstance taskInstance)
        {
            OemDiscoveryController oemDiscoveryController = new OemDiscoveryController();
            oemDiscoveryController.StartDiscovery();
        }
    }
}
