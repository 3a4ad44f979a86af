/*
 * Background task that refreshes the custom live tile, holding a deferral until the async update
 * finishes and logging success or failure.
 */
using System;
using Windows.ApplicationModel.Background;
using WinStore.Instrumentation;

namespace WinStoreTasks
{
    public sealed class TileUpdateTask : IBackgroundTask
    {
        void IBackgroundTask.Run(IBackgroundTaskInstance taskInstance)
        {
            OnRun(taskInstance);
        }

        /// <summary>
        /// Run returns at the first await here, so the deferral keeps the task alive; it is
        /// completed on both the error path and the success path.
        /// </summary>
        private async void OnRun(IBackgroundTaskInstance taskInstance)
        {
            BackgroundTaskDeferral deferral = taskInstance.GetDeferral();
            Log.LogVerbose("LiveTile: TileUpdateTask fired");

            try
            {
                await WinStore.LiveTile.LiveTileUpdate.UpdateCustomTileAsync();
            }
            catch (Exception ex)
            {
                Log.LogExceptionCatch(ex, "LiveTile: Failed to run TileUpdateTask. ");
                deferral.Complete();
                return;
            }

            Log.LogVerbose("LiveTile: TileUpdateTask completed");
            deferral.Complete();
        }
    }
}
