/*
 * Inserts outlet groups and links them to outlets through OutletGroupMapData's shared map cache,
 * and reads the groups mapped to one outlet.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace Reach.ElvoVia.Data.Repos
{
    public class OutletGroupData : BaseData
    {
        public static int Insert(OutletGroup outletGroup, int outletId)
        {
            int result = Database.InsertExisting(outletGroup);
            var outletGroupMaps = OutletGroupMapData.OutletGroupMaps;
            // Reading OutletGroupMaps loads the shared cache on first use. A map is saved only
            // when no cached entry already pairs this group and outlet, which avoids duplicate
            // links.
            if (outletGroupMaps == null || !outletGroupMaps.Exists(ogm => ogm.OutletGroupId == outletGroup.OutletGroupId && ogm.OutletId == outletId))
            {
                OutletGroupMapData.Save(outletGroup.Id, outletId);
            }
            return result;
        }

        /// <summary>
        /// Return outlet collection for an individual outlet
        /// </summary>
        public static List<OutletGroup> GetOutletGroupCollection(int outletId)
        {
            // The query joins through OutletGroupMap, so only groups linked to the outlet are
            // returned.
            var queryString = new StringBuilder();
            queryString.Append("SELECT OutletGroup.Id, CompanyId, ChainId, Description FROM OutletGroup ");
            queryString.Append("INNER JOIN OutletGroupMap ON OutletGroupMap.OutletGroupId = OutletGroup.Id ");
            queryString.Append("WHERE OutletId=").Append(outletId);
            return Database.GetByQueryString<OutletGroup>(queryString.ToString());
        }
    }
}
