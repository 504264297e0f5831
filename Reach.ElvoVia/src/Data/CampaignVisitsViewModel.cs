/*
 * Holds per-campaign counts (visits, declined unassigned visits and visits held only in memory)
 * together with the campaign's name, id and brief PDF. It carries no table key.
 */
using Android.Runtime;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [Preserve(AllMembers = true)]
    public class CampaignVisitsViewModel : IDeviceModelObject
    {
        public string CampaignName { get; set; }
        public int CampaignId { get; set; }
        public string BriefPDF { get; set; }
        public int VisitCount { get; set; }
        public int UnassignedVisitsDeclined { get; set; }
        public int StoredInMemoryOnly { get; set; }
    }
}
