/*
 * ZonaModel holds two strings, and ZonaSumModel holds a list of ZonaModel plus a SelectedZona,
 * which stays null until it is set.
 */
using System.Collections.Generic;

namespace LoyaltyCard.Model
{
    public class ZonaModel
    {
        public string Sif { get; set; }
        public string Pozicija { get; set; }

        /// <summary>
        /// Only code in the same assembly can assign this object-typed value.
        /// </summary>
        public object GetZona { get; internal set; }
    }

    public class ZonaSumModel
    {
        public List<ZonaModel> GetZona { get; set; }

        public ZonaModel SelectedZona { get; set; }
    }
}
