/*
 * Keeps a static, process-wide list of all outlet group maps that is loaded from the database on
 * first read. Save and DeleteGroupMapsForOutlet update that list alongside the table, so later
 * duplicate checks in OutletGroupData see current links.
 */
using System.Collections.Generic;
using System.Linq;


namespace Reach.ElvoVia.Data.Repos
{
    public class OutletGroupMapData : BaseData
    {
        private static List<OutletGroupMap> _outletGroupMaps;

        public static List<OutletGroupMap> OutletGroupMaps
        {
            // The list is loaded once and is then served from memory until it is set again.
            get { return _outletGroupMaps ?? (_outletGroupMaps = GetAll()); }
            set
            {
                _outletGroupMaps = value;
            }
        }

        public static List<OutletGroupMap> GetAll()
        {
            string queryString = string.Format("SELECT * FROM OutletGroupMap");
            return Database.GetByQueryString<OutletGroupMap>(queryString);
        }

        public static void Save(int outletGroupId, int outletId)
        {
            var outletGroupMap = new OutletGroupMap { OutletGroupId = outletGroupId, OutletId = outletId };
            Database.Save(outletGroupMap);
            // The new map is added to the cache as well, so a second insert of the same pair is
            // recognized without another query.
            _outletGroupMaps.Add(outletGroupMap);
        }

        public static void DeleteGroupMapsForOutlet(int outletId)
        {
            // Each of the outlet's maps is deleted from the table and, when the cache is loaded,
            // removed from it by OutletGroupMapId.
            foreach (OutletGroupMap outletGroupMap in Database.FindMany<OutletGroupMap>(ogm => ogm.OutletId == outletId))
            {
                Database.Delete<OutletGroupMap>(outletGroupMap.Id);
                if (_outletGroupMaps != null)
                {
                    var matchingItem = _outletGroupMaps.FirstOrDefault(ogm => ogm.OutletGroupMapId == outletGroupMap.OutletGroupMapId);
                    if (matchingItem != null)
                    {
                        _outletGroupMaps.Remove(matchingItem);
                    }
                }
            }
        }
    }
}
