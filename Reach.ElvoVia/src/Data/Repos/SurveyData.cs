/*
 * Builds a Survey object graph from the local tables and writes one back.
 * GetSurveyByCallfileVisitId looks up the visit and loads its callfile's survey through
 * GetSurveyByCallfileId. It then drops questions whose item maps do not match the visit's outlet.
 * GetSurveyByCallfileId fills the items and the option sets with their options, then maps, groups,
 * routes and hidden rows for each active item, then subject sets with their subjects. Insert
 * writes the survey and then each child collection through the matching repo class, summing the
 * counts they return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data.Repos
{
    public class SurveyData : BaseData, ISurveyData
    {
        /// <summary>
        /// Used only to fetch the visit's outlet when testing item maps.
        /// </summary>
        private IOutletData _OutletData;

        public SurveyData(IOutletData outletData)
        {
            _OutletData = outletData;
        }

        public Survey GetSurveyByCallfileVisitId(int callfileVisitId)
        {
            var currentVisit = CallfileVisitData.GetCallfileVisit(callfileVisitId);

            // A CallfileId of zero is treated as no callfile, so no survey is loaded and null is
            // returned.
            if (currentVisit.CallfileId != 0)
            {
                var survey = GetSurveyByCallfileId(currentVisit.CallfileId);
                if (survey != null)
                {
                    // This runs after loading because it reads the maps filled below. With an
                    // empty item list its loop body never runs, so the map collection left unset
                    // in that case is not touched.
                    RemoveNonVisibleItems(survey, currentVisit);
                }

                return survey;
            }

            return null;
        }

        public Survey GetSurveyByCallfileId(int callfileId)
        {
            // The subquery picks the callfile's SurveyId. FirstOrDefault gives null when the
            // callfile or its survey row is missing.
            var query = String.Format("SELECT * FROM Survey WHERE Id IN (SELECT SurveyId FROM Callfile WHERE Id={0})", callfileId);
            var survey = Database.GetByQueryString<Survey>(query).FirstOrDefault();

			if(survey != null)
			{
				survey.SurveyItemCollection = SurveyItemData.GetSurveyItemCollection(survey.Id);
				// The other collections are filled only when at least one item exists. The option
				// set query also needs a non-empty id list.
				if (survey.SurveyItemCollection != null && survey.SurveyItemCollection.Count > 0)
				{
					survey.SurveyItemOptionSetCollection = SurveyItemOptionSetData.GetSurveyItemOptionSetCollection(survey.SurveyItemCollection);

					if (survey.SurveyItemOptionSetCollection != null)
					{
						foreach (var surveyItemOptionSet in survey.SurveyItemOptionSetCollection)
						{
							surveyItemOptionSet.SurveyItemOptionCollection = SurveyItemOptionData.GetSurveyItemOptionCollection(surveyItemOptionSet.SurveyItemOptionSetId);
						}
					}

					// These four lists are created here and filled item by item, so each holds the
					// rows of all active items together, in item order.
					survey.SurveyItemMapCollection = new List<SurveyItemMap>();
					survey.SurveyItemGroupCollection = new List<SurveyItemGroup>();
					survey.SurveyItemRouteCollection = new List<SurveyItemRoute>();
					survey.SurveyItemHiddenCollection = new List<SurveyItemHidden>();
					foreach (var surveyItem in survey.SurveyItemCollection.Where(item => item.IsActive))
					{
						survey.SurveyItemMapCollection.AddRange(SurveyItemMapData.GetSurveyItemMapCollection(surveyItem.SurveyItemId));

						// A group shared by several items is added once per item; each copy
						// carries that item's id from the join.
						var surveyItemGroup = SurveyItemGroupData.GetSurveyItemGroupForSurveyItem(surveyItem.SurveyItemId);
						if (surveyItemGroup != null)
						{
							survey.SurveyItemGroupCollection.Add(surveyItemGroup);
						}

						survey.SurveyItemRouteCollection.AddRange(SurveyItemRouteData.GetSurveyItemRouteCollection(surveyItem.SurveyItemId));

						survey.SurveyItemHiddenCollection.AddRange(SurveyItemHiddenData.GetSurveyItemHiddenCollection(surveyItem.SurveyItemId));
					}

					survey.SurveyItemSubjectSetCollection = SurveyItemSubjectSetData.GetSurveyItemSubjectSets(survey.Id);
					if (survey.SurveyItemSubjectSetCollection != null)
					{
						foreach (var surveyItemSubjectSet in survey.SurveyItemSubjectSetCollection)
						{
							surveyItemSubjectSet.SurveyItemSubjectCollection = SurveyItemSubjectData.GetSurveyItemSubjectCollection(surveyItemSubjectSet.Id);
						}
					}
				}
			}

			return survey;
        }

		public int Insert(Survey survey)
		{
			// Counts affected rows across the survey and all its children. The children are
			// written only when the survey row itself reports a positive count.
			int count = 0;

			int surveyRowChangeCount = Database.InsertExisting<Survey>(survey);
			if (surveyRowChangeCount > 0)
			{
				count += surveyRowChangeCount;

				if (survey.SurveyItemCollection != null)
				{
					// Before the incoming items are inserted, every active item of the survey is
					// flagged inactive and its maps, routes and hidden rows are deleted. Items
					// absent from the new collection therefore stay inactive.
					SurveyItemData.SetAllItemsAsInactive(survey.SurveyId);
					count += survey.SurveyItemCollection.Sum(surveyItem => SurveyItemData.Insert(surveyItem));
				}
                
                if (survey.SurveyItemOptionSetCollection != null)
                {
                    count += survey.SurveyItemOptionSetCollection.Sum(surveyItemOptionSet => SurveyItemOptionSetData.Insert(surveyItemOptionSet));
                }

                if (survey.SurveyItemMapCollection != null)
                {
                    count += survey.SurveyItemMapCollection.Sum(sim => SurveyItemMapData.Insert(sim));
                }

                if (survey.SurveyItemGroupCollection != null)
                {
                    count += survey.SurveyItemGroupCollection.Sum(sig => SurveyItemGroupData.Insert(sig));
                }

                if (survey.SurveyItemRouteCollection != null)
                {
                    count += survey.SurveyItemRouteCollection.Sum(sir => SurveyItemRouteData.Insert(sir));
                }

                if (survey.SurveyItemHiddenCollection != null)
                {
                    count += survey.SurveyItemHiddenCollection.Sum(sih => SurveyItemHiddenData.Insert(sih));
                }

                if (survey.SurveyItemSubjectSetCollection != null)
                {
                    count += survey.SurveyItemSubjectSetCollection.Sum(siss => SurveyItemSubjectSetData.Insert(siss));
                }
            }

			return count;
		}

        /// <summary>
        /// Visibility filtering consists of the map check alone.
        /// </summary>
        private void RemoveNonVisibleItems(Survey survey, CallfileVisit currentVisit)
        {
            RemoveUnMappedQuestions(survey, currentVisit);
        }

        /// <summary>
        /// Walks the items from last to first so that RemoveAt(i) does not shift the indices still
        /// to visit. An item with no map rows is kept. An item with maps is kept when any of them
        /// matches the outlet by chain, outlet id or outlet group, chosen by MapId cast to
        /// SurveyItemMapType. Other MapId values never match. Example: an item mapped to chain 5
        /// and outlet 12 is kept at an outlet in chain 5 and removed at outlet 13 of chain 7.
        /// </summary>
        private void RemoveUnMappedQuestions(Survey survey, CallfileVisit currentVisit)
        {
            for (var i = survey.SurveyItemCollection.Count -1; i >= 0 ; i--)
            {
                var question = survey.SurveyItemCollection[i];
                var mapList = survey.SurveyItemMapCollection.Where(sim => sim.SurveyItemId == question.SurveyItemId).ToList();
                if (mapList.Count == 0)
                {
                    continue;
                }

                // The outlet is fetched only once an item is known to have maps, so items without
                // maps need no lookup.
                var outlet = _OutletData.GetOutlet(currentVisit.OutletId);
                var match = false;

                foreach (var sim in mapList)
                {
                    switch ((Enums.SurveyItemMapType)sim.MapId)
                    {
                        case Enums.SurveyItemMapType.Chain:
                            if (outlet.ChainId == sim.EntityId)
                            {
                                match = true;
                                // This break leaves only the switch. The match check after the
                                // switch ends the map loop.
                                break;
                            }
                            break;

                        case Enums.SurveyItemMapType.Outlet:
                            if (outlet.OutletId == sim.EntityId)
                            {
                                match = true;
                                break;
                            }
                            break;

                        case Enums.SurveyItemMapType.OutletGroup:
                            if (outlet.OutletGroupCollection != null)
                            {
                                if (outlet.OutletGroupCollection.Any(og => og.OutletGroupId == sim.EntityId))
                                {
                                    match = true;
                                    break;
                                }
                            }
                            break;
                    }

                    if (match)
                    {
                        break;
                    }
                }

                if (!match)
                {
                    survey.SurveyItemCollection.RemoveAt(i);
                }
            }
        }
    }
}
