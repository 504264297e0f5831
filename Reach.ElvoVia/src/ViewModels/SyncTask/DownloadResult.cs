/*
 * Carries the outcome of a download sync step: a code, a success flag and the ids of campaigns and
 * outlets to refresh.
 */
using System;
using System.Collections.Generic;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.ViewModels.SyncTask
{
    public class DownloadResult
    {
        /// <summary>
        /// The lists start empty rather than null, so ids can be added without a null check.
        /// </summary>
        public DownloadResult()
        {
            this.CampaignIdsToRefresh = new List<Int32>();
            this.OutletIdsToRefresh = new List<Int32>();
        }

        public SyncCodes Code { get; set; }
        public bool Success { get; set; }
        public IList<Int32> CampaignIdsToRefresh { get; set; }
        public IList<Int32> OutletIdsToRefresh { get; set; }
    }
}
