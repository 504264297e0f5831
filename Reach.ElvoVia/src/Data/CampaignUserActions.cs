/*
 * A stored record of one user's actions on one campaign: whether they viewed its PDF and whether
 * they declined it. SQLite assigns Id on insert.
 */
using SQLite;
using Reach.ElvoVia.Contracts.Repos;
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
    [Preserve(AllMembers = true)]
    public class CampaignUserActions : IModelObject, IDeviceModelObject
    {
        public int CampaignId { get; set; }
        public int UserId { get; set; }
        public bool UserViewedPdf { get; set; }
        public bool UserDeclinedCampaign { get; set; }
        [AutoIncrement]
        [PrimaryKey]
        public int Id { get; set; }
    }
}
