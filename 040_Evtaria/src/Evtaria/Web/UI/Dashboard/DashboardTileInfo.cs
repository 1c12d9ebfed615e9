/*
 * Carries the data for one dashboard tile. When it is serialized to JSON through
 * JavaScriptSerializer, the enum colour is skipped and sent only as its text form through Color.
 */
using System;
using System.Web.Script.Serialization;
using Evtaria.Common.Definitions;
using Evtaria.Common.Resources;

namespace Evtaria.Web.UI.Dashboard
{
    [Serializable]
    public class DashboardTileInfo
    {
        public int? ItemId { get; set; }
        public int? DefinitionId { get; set; }
        public int? Id { get; set; }
        public int? Count { get; set; }
        public string Text { get; set; }
        public string SubText { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
        public string Icon { get; set; }
        public string Tag { get; set; }
        public string Color
        {
            // An unset TileColor gives an empty string here, not null.
            get { return TileColor.ToString(); }
        }

        [ScriptIgnore]
        public TileControlColors? TileColor { get; set; }
    }
}
