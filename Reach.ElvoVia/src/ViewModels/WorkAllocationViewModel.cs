/*
 * Same shape as the other ClearTop view models: it forwards its ViewModelContext to BaseViewModel
 * and adds no behaviour of its own.
 */
using Cirrious.MvvmCross.ViewModels;
using Cirrious.CrossCore;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.ViewModels
{
    [ClearTop]
    public class WorkAllocationViewModel : BaseViewModel
    {
        public WorkAllocationViewModel(ViewModelContext context) : base(context)
        {

        }
    }
}
