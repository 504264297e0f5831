/*
 * Reads one outlet's name, address and chain fields into an OutletViewModel with a single joined
 * query.
 */
using System.Linq;
using System.Text;


namespace Reach.ElvoVia.Data.Repos
{
    public class OutletViewModelData : BaseData
    {
        public static OutletViewModel GetOutletDetails(int outletId)
        {
            var sql = new StringBuilder("SELECT o.Id OutletId, o.FullName OutletName, oa.UnitFloorNo, oa.BuildingName, oa.NumberAndStreet, oa.Town, oa.County, oa.Country, oa.Postcode1 Postcode, o.ChainRefExternal, o.Chain");
            // The inner join means an outlet without a matching OutletAddress row yields no row,
            // and the method returns null.
            sql.Append(" FROM Outlet o INNER JOIN OutletAddress oa ON o.Id = oa.Id");
            sql.Append(string.Format(" WHERE o.Id = {0}", outletId));
            string queryString = sql.ToString();
            return Database.GetByQueryString<OutletViewModel>(queryString).FirstOrDefault();
        }
    }
}
