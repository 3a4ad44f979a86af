/*
 * Keeps task values as strings in a named container under local settings. Long values are written
 * as invariant-culture text and parsed back when read.
 */
using Windows.Storage;

namespace WinStoreTasks
{
    internal static class TaskSettings
    {
        private static object _Lock = new object();
        private static ApplicationDataContainer _TaskSettingsContainer = null;

        private static ApplicationDataContainer GetContainer()
        {
            // The lock only guards the lazy creation. The Always disposition opens the container
            // if it already exists and creates it otherwise.
            lock (_Lock)
            {
                if (null == _TaskSettingsContainer)
                {
                    _TaskSettingsContainer = ApplicationData.Current.LocalSettings.CreateContainer("TaskSettings", ApplicationDataCreateDisposition.Always);
                }
            }
            return _TaskSettingsContainer;
        }

        public static bool ValueExists(string key)
        {
            return GetContainer().Values.ContainsKey(key);
        }

        public static string GetStringValue(string key)
        {
            return GetContainer().Values[key] as string;
        }

        public static void SetStringValue(string key, string value)
        {
            GetContainer().Values[key] = value;
        }

        /// <summary>
        /// A stored value that is not a string, or is not a valid long, reads as 0. In that case
        /// 'as string' yields null or the text fails to parse, and TryParse leaves 0.
        /// </summary>
        public static long GetLongValue(string key)
        {
            string value = GetStringValue(key);
            long numValue = 0;
            long.TryParse(value, out numValue);
            return numValue;
        }

        public static void SetLongValue(string key, long value)
        {
            SetStringValue(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
