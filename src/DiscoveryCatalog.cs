using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace WinStore.Core.Configuration
{
    /// <summary>
    /// Reads the operators and makers that discovery knows from Discovery.xml beside the assembly.
    /// </summary>
    internal static class DiscoveryCatalog
    {
        private const string CATALOG_FILE = "Discovery.xml";

        public static IEnumerable<XElement> Entries(string kind)
        {
            string folder = Path.GetDirectoryName(typeof(DiscoveryCatalog).Assembly.Location);
            return XDocument.Load(Path.Combine(folder, CATALOG_FILE)).Root.Elements(kind);
        }
    }
}
