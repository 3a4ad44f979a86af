// Stand-in for the system: background tasks, their triggers and registrations, and (the host's
// side) an instance that runs a task as the system does.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Windows.ApplicationModel.Background
{
    public interface IBackgroundTask
    {
        void Run(IBackgroundTaskInstance taskInstance);
    }

    public interface IBackgroundTaskInstance
    {
        event BackgroundTaskCanceledEventHandler Canceled;
        uint SuspendedCount { get; }
        object TriggerDetails { get; }
        BackgroundTaskDeferral GetDeferral();
    }

    public delegate void BackgroundTaskCanceledEventHandler(IBackgroundTaskInstance sender, BackgroundTaskCancellationReason reason);

    public enum BackgroundTaskCancellationReason { Abort }

    public sealed class BackgroundTaskDeferral
    {
        private readonly BackgroundTaskInstance _instance;
        private int _completed;

        internal BackgroundTaskDeferral(BackgroundTaskInstance instance) { _instance = instance; }
        public void Complete() { if (Interlocked.Exchange(ref _completed, 1) == 0) _instance.Release(); }
    }

    /// <summary>
    /// Host's side: one run of a task, done when Run returns if it took no deferral, else when
    /// every deferral that it took is completed.
    /// </summary>
    public sealed class BackgroundTaskInstance : IBackgroundTaskInstance
    {
        private readonly TaskCompletionSource _done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        private int _openDeferrals;

        public BackgroundTaskInstance(object triggerDetails) { TriggerDetails = triggerDetails; }

        // This host never cancels a task.
        public event BackgroundTaskCanceledEventHandler Canceled { add { } remove { } }
        public uint SuspendedCount => 0;
        public object TriggerDetails { get; }

        public BackgroundTaskDeferral GetDeferral() { Interlocked.Increment(ref _openDeferrals); return new BackgroundTaskDeferral(this); }
        internal void Release() { if (Interlocked.Decrement(ref _openDeferrals) == 0) _done.TrySetResult(); }

        public Task RunAsync(IBackgroundTask task)
        {
            task.Run(this);
            if (Volatile.Read(ref _openDeferrals) == 0) _done.TrySetResult();
            return _done.Task;
        }
    }

    public interface IBackgroundTrigger { }

    public sealed class TimeTrigger : IBackgroundTrigger
    {
        public TimeTrigger(uint freshnessTime, bool oneShot) { FreshnessTime = freshnessTime; OneShot = oneShot; }
        public uint FreshnessTime { get; }
        public bool OneShot { get; }
    }

    public sealed class MobileBroadbandPinLockStateChangeTrigger : IBackgroundTrigger { }

    public sealed class BackgroundTaskBuilder
    {
        private IBackgroundTrigger _trigger;

        public string Name { get; set; }
        public string TaskEntryPoint { get; set; }
        public void SetTrigger(IBackgroundTrigger trigger) { _trigger = trigger; }
        public BackgroundTaskRegistration Register() => new BackgroundTaskRegistration(Name, TaskEntryPoint, _trigger);
    }

    public sealed class BackgroundTaskRegistration
    {
        private static readonly Dictionary<Guid, BackgroundTaskRegistration> _registered = new Dictionary<Guid, BackgroundTaskRegistration>();
        private readonly Guid _taskId = Guid.NewGuid();

        internal BackgroundTaskRegistration(string name, string taskEntryPoint, IBackgroundTrigger trigger)
        {
            (Name, TaskEntryPoint, Trigger) = (name, taskEntryPoint, trigger);
            lock (_registered) _registered.Add(_taskId, this);
        }

        // A snapshot, so that unregistering inside a loop over it is safe.
        public static IReadOnlyDictionary<Guid, BackgroundTaskRegistration> AllTasks { get { lock (_registered) return new Dictionary<Guid, BackgroundTaskRegistration>(_registered); } }
        public string Name { get; }
        public IBackgroundTrigger Trigger { get; }
        // Host's side: the class that the system creates to run the task.
        public string TaskEntryPoint { get; }
        public void Unregister(bool cancelTask) { lock (_registered) _registered.Remove(_taskId); }
    }
}
