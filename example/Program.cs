// Does the system's part (see README), in one process so that local settings carry over as on a device.
using System.Diagnostics;
using System.Reflection;
using Windows.ApplicationModel.AppService;
using Windows.ApplicationModel.Background;
using Windows.Foundation.Collections;
using Windows.UI.Notifications;

// Sends the tasks' log, which Log writes through Trace, to the console.
Trace.Listeners.Add(new ConsoleTraceListener());
Assembly tasks = Assembly.Load("WinStoreTasks");
foreach (string arg in args)
{
    // Arguments are handled in order: one with '=' sets an environment variable, such as
    // SIM_PROVIDER_ID=00102, that the stub device reads for every later task, and any other names
    // a task class, optionally followed by ':' and a command.
    string[] variable = arg.Split('=', 2);
    string[] parts = arg.Split(':', 2);
    if (variable.Length == 2)
    {
        Environment.SetEnvironmentVariable(variable[0], variable[1]);
        continue;
    }
    // GetType needs the namespace-qualified name, and it throws when the assembly has no such
    // type.
    var task = (IBackgroundTask)Activator.CreateInstance(tasks.GetType(parts[0], true));
    AppServiceTriggerDetails service = parts.Length == 2 ? new AppServiceTriggerDetails("microsoft-storeconfig", new AppServiceConnection()) : null;
    // RunAsync calls Run before returning, so a task that hooks RequestReceived there gets the
    // message sent below; if none does, the reply is null and prints as an empty set.
    Task done = new BackgroundTaskInstance(service).RunAsync(task);
    if (service != null)
    {
        AppServiceResponse response = await service.AppServiceConnection.SendMessageAsync(new ValueSet { { "Command", parts[1] } });
        Console.WriteLine($"{parts[1]}: {string.Join(", ", response.Message ?? new ValueSet())}");
    }
    await done;
}
foreach (BackgroundTaskRegistration registration in BackgroundTaskRegistration.AllTasks.Values)
{
    string time = registration.Trigger is TimeTrigger timeTrigger ? $" {timeTrigger.FreshnessTime} min, one-shot {timeTrigger.OneShot}" : "";
    Console.WriteLine($"Registered {registration.Name} ({registration.TaskEntryPoint}) on {registration.Trigger.GetType().Name}{time}");
}
Console.WriteLine($"Tile: {TileUpdateManager.CreateTileUpdaterForApplication().Shown?.Content.GetXml() ?? "the app's default"}");
