/*
 * Carries progress figures for one question group, covering overall and mandatory question counts
 * with their answered counts, plus flags for blocked entry and failed validation, all exposed as
 * data members for serialization.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
	/// <summary>
	/// Summary of one question group, serialized but not stored.
	/// </summary>
	[DataContract]
	[Preserve(AllMembers = true)]
    public class SurveyQuestionGroupsViewModel : IDeviceModelObject
    {
        public SurveyQuestionGroupsViewModel()
        {
            // Defaults
            DisableEntryInGroup = false;
            // Counts start at zero and are filled by the caller.
            TotalQuestionsInGroup = 0;
            AnsweredQuestionsInGroup = 0;
            TotalMandatoryQuestionsInGroup = 0;
            AnsweredMandatoryQuestionsInGroup = 0;
            FailedValidation = false;
        }

		[DataMember]
        public int SurveyItemGroupId { get; set; }

		[DataMember]
        public bool DisableEntryInGroup { get; set; }

		[DataMember]
        public string Description { get; set; }

		[DataMember]
        public int TotalQuestionsInGroup { get; set; }

		/// <summary>
		/// No check keeps answered counts at or below totals, so AnsweredQuestionsInGroup 12 with
		/// TotalQuestionsInGroup 10 is accepted as set.
		/// </summary>
		[DataMember]
        public int AnsweredQuestionsInGroup { get; set; }

		[DataMember]
        public int TotalMandatoryQuestionsInGroup { get; set; }

		[DataMember]
        public int AnsweredMandatoryQuestionsInGroup { get; set; }

		/// <summary>
		/// This flag is independent of the counts, so a fully answered group can still report
		/// FailedValidation true.
		/// </summary>
		[DataMember]
        public bool FailedValidation { get; set; }
    }
}
