/*
 * View model with no behaviour beyond BaseViewModel; it only forwards the ViewModelContext and
 * carries the ClearTop marker.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.ViewModels
{
	[ClearTop]
	public class AcceptVisitsCampaignViewModel : BaseViewModel
	{
		public AcceptVisitsCampaignViewModel (ViewModelContext context) : base(context)
		{

		}


	}
}
