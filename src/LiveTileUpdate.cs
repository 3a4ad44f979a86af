/*
 * Shows the stored operator's catalog Name on the app's medium tile, finding it by the Moid that
 * operator discovery wrote to StoreConfiguration. When no Operator entry matches, the tile is
 * cleared back to the app's default. Nothing is awaited, and the returned task is already
 * complete.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;
using WinStore.Core.Configuration;

namespace WinStore.LiveTile
{
    /// <summary>
    /// Names the device's operator store on the app's custom tile.
    /// </summary>
    public static class LiveTileUpdate
    {
        public static Task UpdateCustomTileAsync()
        {
            TileUpdater updater = TileUpdateManager.CreateTileUpdaterForApplication();
            string moid = StoreConfiguration.Moid;
            XElement found = DiscoveryCatalog.Entries("Operator").FirstOrDefault(o => (string)o.Attribute("Moid") == moid);
            if (found == null)
            {
                // No operator store: back to the app's default tile.
                updater.Clear();
                return Task.CompletedTask;
            }

            // For a Name of Contoso Mobile this builds <tile><visual><binding
            // template="TileMedium"><text>Contoso Mobile</text>, which is loaded from a string
            // because TileNotification takes the Windows DOM XmlDocument.
            var tile = new XElement("tile", new XElement("visual", new XElement("binding", new XAttribute("template", "TileMedium"), new XElement("text", (string)found.Attribute("Name")))));
            var content = new XmlDocument();
            content.LoadXml(tile.ToString());
            updater.Update(new TileNotification(content));
            return Task.CompletedTask;
        }
    }
}
