/*
 * Carries a visit count for a named period of a callfile as a plain settable record; the empty
 * constructor sets nothing, so the ints start at 0 and the name at null.
 */
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class PeriodVisitsViewModel : IDeviceModelObject
    {
        #region Ctor

        public PeriodVisitsViewModel()
        {
        }

        public int CallfileId { get; set; }

        public string PeriodName { get; set; }

        public int VisitCount { get; set; }

        #endregion
    }
}
