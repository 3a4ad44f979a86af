using Windows.ApplicationModel.Background;

using WinStore.ERSEngine;
using WinStore.ERSManager;
using WinStore.MODiscovery;

namespace WinStoreTasks
{
    public sealed class OEMDiscoveryTask : IBackgroundTask
    {
        /// <summary>
        /// Takes no deferral, so the task is done when StartDiscovery returns.
        /// </summary>
        public void Run(IBackgroundTaskInstance taskInstance)
        {
            OEMDiscoveryController oemDiscoveryController = new OEMDiscoveryController();
            oemDiscoveryController.StartDiscovery();
        }
    }
}
