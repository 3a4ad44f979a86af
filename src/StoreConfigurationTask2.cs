/*
 * App service background task that answers one request from a connecting app and then ends. Run
 * accepts only an app service trigger with the expected name and keeps the deferral and connection
 * in fields; any other trigger ends the task at once. OnRequestReceived reads a Command string
 * from the message and can refresh MO or OEM discovery data or return the current
 * StoreConfiguration values. It always tries to send a response, then completes the message
 * deferral and the task deferral.
 */
using System;
using Windows.ApplicationModel.AppService;
using Windows.ApplicationModel.Background;
using WinStore.Core.Configuration;
using WinStore.Instrumentation;
using WinStore.MODiscovery;
using WinStore.Helpers;
using Windows.Foundation.Collections;
using Windows.ApplicationModel;
using Windows.Storage;
using WinStore.OemDiscovery;

namespace WinStoreTasks
{
    public sealed class StoreConfigurationTask2 : IBackgroundTask
    {
        /// <summary>
        /// Held for the task's lifetime and completed only after the first response is sent. The
        /// connection field keeps the event source referenced while the task waits for a request.
        /// </summary>
        private BackgroundTaskDeferral _serviceDeferral;
        private AppServiceConnection _appServiceConnection;

        public void Run(IBackgroundTaskInstance taskInstance)
        {
            // To handle Windows 8 apps being canceled.
            taskInstance.Canceled += this.OnCanceled;

            _serviceDeferral = taskInstance.GetDeferral();

            Log.LogInformation("StoreConfigurationTask fired, Suspend Count={0}", taskInstance.SuspendedCount);
            
            var details = taskInstance.TriggerDetails as AppServiceTriggerDetails;

            // Only connections for this service name get a request handler; any other trigger
            // completes the deferral at once, so the task ends.
            if (details != null && details.Name == "microsoft-storeconfig")
            {
                _appServiceConnection = details.AppServiceConnection;
                _appServiceConnection.RequestReceived += OnRequestReceived;
            }
            else
            {
                _serviceDeferral.Complete();
            }
        }

        private async void OnRequestReceived(AppServiceConnection sender, AppServiceRequestReceivedEventArgs args)
        {
            // get deferral
            var messageDeferral = args.GetDeferral();

            var returnData = new ValueSet();

            try
            {
                // read request
                var message = args.Request.Message;

                // A missing message, a missing Command key or a non-string value leaves command
                // null, and a null command falls through to the default case.
                string command = null;
                if (message != null && message.ContainsKey("Command"))
                {
                    command = message["Command"] as string;
                }

                // The two discovery commands reply with an empty set. Only GetConfiguration fills
                // in values, and an unrecognised command is echoed back under UnknownCommand.
                switch (command)
                {
                    case "MODiscovery":
                        await MODiscoveryController.EnsureFreshnessAsync(true);
                        break;
                    case "OEMDiscovery":
                        await OemDiscoveryController.RunAsync();
                        break;
                    case "GetConfiguration":
                        returnData.Add("MOID", StoreConfiguration.Moid);
                        returnData.Add("OEMID", StoreConfiguration.Oemid);
                        returnData.Add("SCMID", StoreConfiguration.Scmid);
                        returnData.Add("DeviceFamily", StoreConfiguration.DeviceFamily);
                        returnData.Add("DeviceFamilyVersion", StoreConfiguration.DeviceFamilyVersion);
                        returnData.Add("Architecture", StoreConfiguration.Architecture);
                        returnData.Add("Hardware", StoreConfiguration.Hardware);
                        returnData.Add("UpdateDownloadLimit", StoreConfiguration.UpdateDownloadLimit);
                        returnData.Add("AppDownloadLimit", StoreConfiguration.AppDownloadLimit);
                        
                        break;
                    default:
                        returnData.Add("UnknownCommand", command);
                        break;
                }
            }
            catch (Exception ex)
            {
                // After an exception the response is still sent with whatever returnData held by
                // then, for example only the first few configuration entries.
                Log.LogExceptionCatch(ex, "StoreConfigurationTask threw internally.");
            }

            // return data
            await args.Request.SendResponseAsync(returnData);

            // complete the deferral so that platform knows that we're done responding to the app service call.
            // note: for error handling: important to complete deferral even in error cases.
            messageDeferral.Complete();

            // Ends the background task after this single request, so the task does not wait for
            // any later request on the connection.
            _serviceDeferral.Complete();
        }

        private void OnCanceled(IBackgroundTaskInstance sender, BackgroundTaskCancellationReason reason)
        {
            Log.LogWarning("Asked to cancel. Reason={0}", reason);
        }
    }
}
