/*
 * Reads outlets together with their groups, and inserts an outlet, its address and its group links
 * in one transaction. Insert clears the outlet's existing group maps before it inserts the
 * incoming groups, which rebuild the maps through OutletGroupData. Any exception rolls back the
 * transaction and rethrows it.
 */
using System.Linq;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data.Repos
{
    public class OutletData : BaseData, IOutletData
    {
        #region IOutletData Members

        public Outlet GetOutlet(int id)
        {
            Outlet outlet = Database.Get<Outlet>(id);
            if (outlet != null)
            {
                // Groups are attached only when the outlet exists; a missing id returns null.
                outlet.OutletGroupCollection = OutletGroupData.GetOutletGroupCollection(outlet.Id);
            }

            return outlet;   
        }
        
        public int Insert(Outlet outlet)
        {
            Database.BeginTransaction();
            var totalChanges = 0;

            try
            {
                var result = Database.InsertExisting(outlet);
                // The address and groups are written only after the outlet insert reports a
                // positive count; otherwise the transaction commits with nothing else written.
                if (result > 0)
                {
                    totalChanges += result;
                    if (outlet.OutletAddress != null)
                    {
                        var addressChanges = Database.InsertExisting(outlet.OutletAddress);
                        if (addressChanges > 0)
                        {
                            totalChanges += addressChanges;
                        }
                    }
                    // Old maps are removed first, so the outlet ends up linked only to the groups
                    // in the incoming collection.
                    OutletGroupMapData.DeleteGroupMapsForOutlet(outlet.OutletId);
                    if (outlet.OutletGroupCollection != null)
                    {
                        // The total adds the count each OutletGroupData.Insert returns, which is
                        // the group row insert result, not the map save.
                        totalChanges += outlet.OutletGroupCollection.Sum(outletGroup => OutletGroupData.Insert(outletGroup, outlet.OutletId));
                    }
                }
            }
            catch
            {
                // A failed write ends the transaction, so the connection is not left inside it.
                Database.Rollback();
                throw;
            }
            Database.Commit();
            return totalChanges;
        }

        #endregion
    }
}
