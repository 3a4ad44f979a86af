using Windows.ApplicationModel.Background;
using WinStore.ERSManager;
using WinStore.MODiscovery;
using WinStore.ERSEngine;

namespace WinStoreTasks
{
    public sealed class MODiscoveryTask : IBackgroundTask
    {
        /// <summary>
        /// Takes no deferral, so the task ends once StartDiscovery returns.
        /// </summary>
        public void Run(IBackgroundTaskInstance taskInstance)
        {
            MODiscoveryController discoveryController = new MODiscoveryController();
            discoveryController.StartDiscovery();
        }
    }
}
