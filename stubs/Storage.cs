// Stand-in for the system: the app's local settings, kept in memory for the life of the process.
using System.Collections.Generic;

namespace Windows.Storage
{
    public sealed class ApplicationData
    {
        public static ApplicationData Current { get; } = new ApplicationData();
        public ApplicationDataContainer LocalSettings { get; } = new ApplicationDataContainer();
    }

    public enum ApplicationDataCreateDisposition { Always }

    public sealed class ApplicationDataContainer
    {
        private readonly Dictionary<string, ApplicationDataContainer> _containers = new Dictionary<string, ApplicationDataContainer>();

        public ApplicationDataContainerSettings Values { get; } = new ApplicationDataContainerSettings();

        // Always opens the existing container, or creates it.
        public ApplicationDataContainer CreateContainer(string name, ApplicationDataCreateDisposition disposition)
        {
            lock (_containers)
            {
                if (!_containers.ContainsKey(name)) _containers[name] = new ApplicationDataContainer();
                return _containers[name];
            }
        }
    }

    public sealed class ApplicationDataContainerSettings : Dictionary<string, object>
    {
        // A missing key reads as null.
        public new object this[string key] { get { return TryGetValue(key, out object value) ? value : null; } set { base[key] = value; } }
    }
}
