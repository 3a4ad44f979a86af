// Stand-in for the system: an app service connection; the calling app's SendMessageAsync raises
// the request that the service answers.
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace Windows.ApplicationModel.AppService
{
    public sealed class AppServiceTriggerDetails
    {
        // Host's side.
        public AppServiceTriggerDetails(string name, AppServiceConnection appServiceConnection) { Name = name; AppServiceConnection = appServiceConnection; }
        public string Name { get; }
        public AppServiceConnection AppServiceConnection { get; }
    }

    public sealed class AppServiceConnection
    {
        public event TypedEventHandler<AppServiceConnection, AppServiceRequestReceivedEventArgs> RequestReceived;

        // Returns once the service has sent its response; Failure when nobody listens.
        public async Task<AppServiceResponse> SendMessageAsync(ValueSet message)
        {
            if (RequestReceived == null) return new AppServiceResponse(null, AppServiceResponseStatus.Failure);
            var request = new AppServiceRequest(message);
            RequestReceived(this, new AppServiceRequestReceivedEventArgs(request));
            return new AppServiceResponse(await request.Response.Task, AppServiceResponseStatus.Success);
        }
    }

    public sealed class AppServiceRequestReceivedEventArgs
    {
        internal AppServiceRequestReceivedEventArgs(AppServiceRequest request) { Request = request; }
        public AppServiceRequest Request { get; }
        public AppServiceDeferral GetDeferral() => new AppServiceDeferral();
    }

    public sealed class AppServiceRequest
    {
        internal readonly TaskCompletionSource<ValueSet> Response = new TaskCompletionSource<ValueSet>(TaskCreationOptions.RunContinuationsAsynchronously);

        internal AppServiceRequest(ValueSet message) { Message = message; }
        public ValueSet Message { get; }
        public Task<AppServiceResponseStatus> SendResponseAsync(ValueSet message) { Response.TrySetResult(message); return Task.FromResult(AppServiceResponseStatus.Success); }
    }

    // The caller waits for the response itself, so nothing waits for this.
    public sealed class AppServiceDeferral
    {
        public void Complete() { }
    }

    public sealed class AppServiceResponse
    {
        internal AppServiceResponse(ValueSet message, AppServiceResponseStatus status) { Message = message; Status = status; }
        public ValueSet Message { get; }
        public AppServiceResponseStatus Status { get; }
    }

    /// <summary>
    /// Only two statuses exist here, while the platform's AppServiceResponseStatus also has others,
    /// such as ResourceLimitsExceeded and Unknown.
    /// </summary>
    public enum AppServiceResponseStatus { Success, Failure }
}
