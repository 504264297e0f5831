/*
 * Holds an outlet's name and address parts as plain settable strings. On each read it builds two
 * display lines from them: a street line and a town-and-county line. The outlet id and chain
 * members satisfy IDeviceModelObject, and nothing here validates the values.
 */
using System.Text;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class OutletViewModel : IDeviceModelObject
    {
        #region Props

        public string OutletName { get; set; }
        public string UnitFloorNo { get; set; }
        public string BuildingName { get; set; }
        public string NumberAndStreet { get; set; }
        public string Town { get; set; }
        public string County { get; set; }
        public string Country { get; set; }
        public string Postcode { get; set; }

        public string OutletAddressStreet
        {
            get
            {
                // Parts are appended in the order unit, building, street, and each of the first
                // two gets a trailing space. For example, unit "2", no building and street "10
                // Mill Lane" give "2 10 Mill Lane", and all three empty give an empty string.
                var stringBuilder = new StringBuilder();
                //check each value otherwise we end up with ',' comma printed in output with empty string if not all values presnt;
                if (!string.IsNullOrEmpty(UnitFloorNo)) stringBuilder.Append(string.Format("{0} ", UnitFloorNo));
                if (!string.IsNullOrEmpty(BuildingName)) stringBuilder.Append(string.Format("{0} ", BuildingName));
                if (!string.IsNullOrEmpty(NumberAndStreet)) stringBuilder.Append(string.Format("{0}", NumberAndStreet));
                
                return stringBuilder.ToString();
            }
        }

        public string OutletAddressTownCounty
        {
            get
            {
                var stringBuilder = new StringBuilder();
                // Unlike the street line, there is no emptiness check here and null formats as
                // empty: Town "Ashford" with County null gives "Ashford, ", and both null give ",
                // ".
                stringBuilder.Append(string.Format("{0}, {1}",
                    Town, County));
                return stringBuilder.ToString();
            }
        }

        #endregion

        #region IDeviceModelObject Members

        public int OutletId { get; set; }
        public string ChainRefExternal { get; set; }
        
        public string Chain { get; set; }

        #endregion
    }
}
