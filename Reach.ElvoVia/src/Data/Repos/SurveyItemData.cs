/*
 * Loads, inserts and updates survey items with their date-time settings, retires a survey's active
 * items before a new set is written, and checks a date against an item's period.
 * GetSurveyItemCollection attaches a SurveyItemDateTime to each DateTime-type item, and Insert
 * writes that same child after the item. SurveyData.Insert calls SetAllItemsAsInactive before it
 * inserts the incoming items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Reach.ElvoVia.Data.Repos
{
	public class SurveyItemData : BaseData
	{
		public static SurveyItem Get(int id)
		{
			return Database.Get<SurveyItem>(id);
		}

		public static int Insert(SurveyItem surveyItem)
		{
			int count = 0;

			// The date-time row is written only when the item insert reports a positive count. The
			// total adds both counts.
			int surveyItemChanges = Database.InsertExisting<SurveyItem>(surveyItem);
			if (surveyItemChanges > 0)
			{
				count += surveyItemChanges;

				if (surveyItem.SurveyItemDateTime != null)
				{
					count += SurveyItemDateTimeData.Insert(surveyItem.SurveyItemDateTime);
				}
			}

			return count;
		}

        public static int Update(SurveyItem surveyItem)
        {
            return Database.Save(surveyItem);
        }

		public static List<SurveyItem> GetSurveyItemCollection(int surveyId)
		{
			// Only active items come back, ordered by parent and then by position, so the children
			// of one parent sit together in position order.
			var query = string.Format("SELECT * FROM SurveyItem WHERE SurveyId={0} AND IsActive = 1 ORDER BY ParentSurveyItemId, Position", surveyId);
			var surveyItemCollection = Database.GetByQueryString<SurveyItem>(query);

			if (surveyItemCollection != null)
			{
				foreach (var surveyItem in surveyItemCollection.Where(si => si.SurveyItemTypeId == (int)Enums.SurveyItemType.DateTime))
				{
					// One query runs per DateTime item. FirstOrDefault leaves SurveyItemDateTime
					// null when no row exists.
					query = string.Format("SELECT Id, SurveyItemId, DateTimeType, DateFormat, DefaultDate, MinDate, MaxDate, Is24Hour, DefaultTime, IsAM, DefaultToCurrentDate, DefaultToCurrentTime, DefaultDay, DefaultDayOfWeek, DefaultMonth, DefaultYear FROM SurveyItemDateTime WHERE SurveyItemId={0}", surveyItem.SurveyItemId);
					surveyItem.SurveyItemDateTime = Database.GetByQueryString<SurveyItemDateTime>(query).FirstOrDefault();
				}
			}

			return surveyItemCollection;
		}

        /// <summary>
        /// Purpose of this method is to set a complete Survey as Inactive, so that during sync all those old survey items can be updated accordingly.
        /// </summary>
        /// <param name="surveyId"></param>
        public static void SetAllItemsAsInactive(int surveyId)
        {
            var query = string.Format("SELECT * FROM SurveyItem WHERE SurveyId = {0} AND IsActive = 1 ORDER BY ParentSurveyItemId, Position", surveyId);
            var surveyItemCollection = Database.GetByQueryString<SurveyItem>(query);

            if (surveyItemCollection != null)
            {
                foreach (var surveyItem in surveyItemCollection)
                {
                    // Each item is saved as inactive and its maps, routes and hidden rows are
                    // removed, so a later load returns neither the item nor its rules.
                    surveyItem.IsActive = false;
                    Update(surveyItem);
                    SurveyItemMapData.DeleteForSurveyItemId(surveyItem.SurveyItemId);
                    Data.Repos.SurveyItemRouteData.DeleteRoutingInfoForSurveyItem(surveyItem.SurveyItemId);
                    Data.Repos.SurveyItemHiddenData.DeleteHidingInfoForSurveyItem(surveyItem.SurveyItemId);
                }
            }
        }

        public static bool IsSurveyItemDateValid(SurveyItem surveyItem, DateTime? dateToValidate)
        {
            // A missing date or DateTime.MinValue is checked as the current time.
            if (!dateToValidate.HasValue | dateToValidate.Equals(DateTime.MinValue)) { dateToValidate = DateTime.Now; }

            var lowBoundDate = DateTime.MinValue;
            var highBoundDate = DateTime.MaxValue;

            // Bounds are whole days: from midnight of the start date to 23:59:59 of the end date,
            // with no bound on a side whose date is missing. Example: a period from the 3rd to the
            // 5th accepts the 5th at 18:00 and rejects the 6th at 00:00.
            if (surveyItem.PeriodStartDayDate.HasValue)
            {
                lowBoundDate = new DateTime(surveyItem.PeriodStartDayDate.Value.Year, surveyItem.PeriodStartDayDate.Value.Month, surveyItem.PeriodStartDayDate.Value.Day);
            }

            if (surveyItem.PeriodEndDayDate.HasValue)
            {
                highBoundDate = new DateTime(surveyItem.PeriodEndDayDate.Value.Year, surveyItem.PeriodEndDayDate.Value.Month, surveyItem.PeriodEndDayDate.Value.Day, 23, 59, 59);
            }

            if (dateToValidate >= lowBoundDate)
            {
                return dateToValidate <= highBoundDate;
            }

            return false;
        }
	}
}
