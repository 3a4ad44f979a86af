// Stand-in for the system: the app's tile on the start screen, and the XML of its content.
using System.Xml.Linq;
using Windows.Data.Xml.Dom;

namespace Windows.UI.Notifications
{
    public static class TileUpdateManager
    {
        private static readonly TileUpdater _applicationUpdater = new TileUpdater();
        public static TileUpdater CreateTileUpdaterForApplication() => _applicationUpdater;
    }

    public sealed class TileUpdater
    {
        // Host's side: the tile that the start screen shows, null for the app's default tile.
        public TileNotification Shown { get; private set; }
        public void Update(TileNotification notification) { Shown = notification; }
        public void Clear() { Shown = null; }
    }

    public sealed class TileNotification
    {
        public TileNotification(XmlDocument content) { Content = content; }
        public XmlDocument Content { get; }
    }
}

namespace Windows.Data.Xml.Dom
{
    public sealed class XmlDocument
    {
        private XDocument _document;
        public void LoadXml(string xml) { _document = XDocument.Parse(xml); }
        public string GetXml() => _document.ToString(SaveOptions.DisableFormatting);
    }
}
