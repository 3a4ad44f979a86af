/*
 * Background task whose Run does nothing; it takes no deferral, so it completes as soon as it is
 * invoked.
 */
using Windows.ApplicationModel.Background;
using WinStore.Instrumentation;
using WinStore.MODiscovery;

namespace WinStoreTasks
{
    public sealed class PreInstallRegisterTask : IBackgroundTask
    {
        public void Run(IBackgroundTaskInstance taskInstance)
        {
        }
    }
}
