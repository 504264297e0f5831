using System;
using Reach.ElvoVia.Contracts.Repos;
using SQLite;
using System.Diagnostics;

using System.Runtime.Serialization;

namespace Reach.ElvoVia.Data
{
    [DataContract]
    [Android.Runtime.Preserve(AllMembers = true)]
    [DebuggerDisplay("Question Text = {VariantText}")]
    public class SurveyItem : IModelObject, IDeviceModelObject
    {
        public SurveyItem() { }

        [DataMember]
        [Ignore]
        public int SurveyItemId
        {
            get { return this.Id; }
            set { this.Id = value; }
        }

        [DataMember]
        public DateTime? PeriodStartDayDate { get; set; }

        /// <summary>
        /// Gets or sets the period end day date.
        /// </summary>
        /// <value>The period end day date.</value>
        [DataMember]
        public DateTime? PeriodEndDayDate { get; set; }

        /// <summary>
        /// Gets or sets the variant text.
        /// </summary>
        /// <value>The variant text.</value>
        [DataMember]
        [NotNull]
        public string VariantText { get; set; }

        /// <summary>
        /// Gets or sets the survey ID.
        /// </summary>
        /// <value>The survey ID.</value>
        [DataMember]
        [NotNull]
        public int SurveyId { get; set; }

        /// <summary>
        /// Gets or sets the max dependancy num range identifier.
        /// </summary>
        /// <value>The max dependancy num range identifier.</value>
        /// <remarks>legacy variable not used anymore</remarks>
        [DataMember]
        public int? MaxDependencyNumRangeId { get; set; }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        /// <value>The position.</value>
        [DataMember]
        public decimal Position { get; set; }

        /// <summary>
        /// Gets or sets the linked repeater survey item ID.
        /// </summary>
        /// <value>The linked repeater survey item ID.</value>
        [DataMember]
        public int? LinkedRepeaterSurveyItemId { get; set; }

        /// <summary>
        /// Gets or sets the survey item option set id.
        /// </summary>
        /// <value>The survey item option set id.</value>
        [DataMember]
        public int? SurveyItemOptionSetId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is flow vertical.
        /// </summary>
        /// <value><c>true</c> if this instance is flow vertical; otherwise, <c>false</c>.</value>
        [DataMember]
        [NotNull]
        public bool IsFlowVertical { get; set; }

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        /// <value>The minimum value.</value>
        [DataMember]
        [NotNull]
        public int MinValue { get; set; }

        /// <summary>
        /// Gets or sets the max value.
        /// </summary>
        /// <value>The max value.</value>
        [DataMember]
        [NotNull]
        public int MaxValue { get; set; }

        /// <summary>
        /// Gets or sets the is mandatory value
        /// </summary>
        /// <value>IsMandatory value - determines if question should require an answer to proceed</value>
        [DataMember]
        [NotNull]
        public bool IsMandatory { get; set; }


        [DataMember]
        [NotNull]
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets the sub text.
        /// </summary>
        /// <value>The sub text.</value>
        [DataMember]
        public string SubText { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is MinMax enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is MinMax enabled; otherwise, <c>false</c>.</value>
        [DataMember]
        [NotNull]
        public bool IsMinMaxEnabled { get; set; }

        /// <summary>
        /// Gets or sets the attribute set ID.
        /// </summary>
        /// <value>The attribute set ID.</value>
        [DataMember]
        public int? AttributeSetId { get; set; }

        /// <summary>
        /// Gets or sets the survey item group ID.
        /// </summary>
        /// <value>The survey item group ID.</value>
        [DataMember]
        public int? SurveyItemGroupId { get; set; }

        /// <summary>
        /// Gets or sets the decimal places.
        /// </summary>
        /// <value>The decimal places.</value>
        [DataMember]
        public short DecimalPlaces { get; set; }


        [DataMember]
        [NotNull]
        public bool IgnoreZero { get; set; }

        /// <summary>
        /// Gets or sets the survey item type ID.
        /// </summary>
        /// <value>The survey item type ID.</value>
        [DataMember]
        [NotNull]
        public int SurveyItemTypeId { get; set; }

        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        /// <value>The parameters.</value>
        [DataMember]
        [NotNull]
        public int Parameters { get; set; }

        /// <summary>
        /// Gets or sets the default survey item option id.
        /// </summary>
        /// <value>The default survey item option id.</value>
        [DataMember]
        public int? DefaultSurveyItemOptionId { get; set; }

        /// <summary>
        /// Gets or sets the parent survey item id.
        /// </summary>
        /// <value>The parent survey item id.</value>
        /// <remarks>-1 indicates that it doe snot have a parent</remarks>
        [DataMember]
        public int? ParentSurveyItemId { get; set; }

        /// <summary>
        /// Gets or sets the survey item subject set id.
        /// </summary>
        /// <value>The survey item subject set id.</value>
        [DataMember]
        public int? SurveyItemSubjectSetId { get; set; }

        /// <summary>
        /// Gets or sets the number of photos.
        /// </summary>
        /// <value>The number of photos.</value>
        [DataMember]
        [NotNull]
        public int NumberOfPhotos { get; set; }


        /// <summary>
        /// Gets or sets the number of photos mandatory.
        /// </summary>
        /// <value>The number of photos mandatory.</value>
        [DataMember]
        [NotNull]
        public int NumberOfPhotosMandatory { get; set; }

        [Ignore]
        [DataMember]
        public int? SurveyResponseId { get; set; }



        [Ignore]
        [DataMember]
        public SurveyItemDateTime SurveyItemDateTime { get; set; }

 
        [DataMember]
        public int? SurveyItemDateTimeId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [enforce mandatory photos].
        /// </summary>
        /// <value><c>true</c> if [enforce mandatory photos]; otherwise, <c>false</c>.</value>
        [DataMember]
        [NotNull]
        public bool EnforceMandatoryPhotos { get; set; }

        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        /// <value>The Id.</value>
        [PrimaryKey]
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// Gets a serialisable data time by chopping off the ticks.
        /// </summary>
        /// <param name="dateTime">Original date and time</param>
        /// <returns></returns>
        public DateTime GetSerialisableDateTime (DateTime dateTime)
        {
            return new DateTime(dateTime.Ticks / TimeSpan.TicksPerMillisecond * TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);
        }

        /// <summary>
        /// Nullable overload: null passes through, and other values are truncated the same way.
        /// </summary>
        public DateTime? GetSerialisableDateTime (DateTime? dateTime)
        {
            if (!dateTime.HasValue)
            {
                return null;
            }

            return new DateTime(dateTime.Value.Ticks / TimeSpan.TicksPerMillisecond * TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);
        }
    }
}
