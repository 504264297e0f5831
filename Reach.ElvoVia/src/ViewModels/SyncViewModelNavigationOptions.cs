/*
 * Navigation options telling the sync screen whether to continue to accepting visits.
 */
namespace Reach.ElvoVia.ViewModels
{
    public class SyncViewModelNavigationOptions
    {
		public bool GoToAcceptVisitsScreenAfterSync { get; set; }
    }
}
